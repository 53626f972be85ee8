/*
 * Shows a leaderboard panel with three modes picked through toggleRootRank: a level-pass board
 * (mode 0), a score board (mode 1) and a versus-wins board (mode 2). Each loader posts to
 * BerryNetObj.HttpPostBytes with a success handler, a failure handler and a body-builder lambda.
 * It decodes the reply with MessageData into rank records, adds one UIRankPassItem per record to
 * listview, highlights the local player's row by uid, moves the bottom strip to the last sibling
 * and scrolls to the end. The shared page field ties together three kinds of load: first-page
 * loads that reset it to 1, own-rank loads that derive it from the first record's index, and
 * next-page loads that pre-increment it in their body builder. The bottom strip shows the player's
 * own entry, filled from a dedicated request, from the player's row in the list, or from locally
 * stored values. Every failure handler calls TipsWarning, whose dialog callback shuts the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hooks the UIPanel lifecycle through OnCreate, OnDisplay and OnShut; Shut, called from
/// TipsWarning, is not defined in this class and comes from the base type.
/// </summary>
public class UIPanelRankZhengdian : UIPanel
{
    public RectTransform top;
    public RectTransform center;
    /// <summary>
    /// Holds the rank rows. First-page and own-rank loads call ClearItems before adding rows, while
    /// next-page loads append to what is already there.
    /// </summary>
    public UIListView listview;

    /// <summary>
    /// Its anchored y is read once in OnCreate into topDefault.
    /// </summary>
    public RectTransform topimg;
    /// <summary>
    /// The player's own-rank strip. Loaders call SetSiblingIndex(10000) on it after adding rows,
    /// which Unity clamps to the last position among its siblings. The versus loaders also switch
    /// it on or off.
    /// </summary>
    public RectTransform bottom;
    public Text text_refreshTips;
    public Text text_lastUpdateTime;
    public UIToggleRoot toggleRoot;
    /// <summary>
    /// Mode selector: OnCreate sets its select callback to OnToggleSelectRankMode, and OnDisplay
    /// selects toggle 0.
    /// </summary>
    public UIToggleRoot toggleRootRank;
    /// <summary>
    /// Sent as the second int of the request body by RefreshMineInfo and MineRank; nothing in this
    /// class assigns it.
    /// </summary>
    public int currentSelectIndex;
    /// <summary>
    /// 0 means level pass, 1 means score, and any other value means versus. It is set at the end of
    /// OnToggleSelectRankMode and read by the bottom button and NextListRank to pick a loader.
    /// </summary>
    public int currentSelectMode;

    /// <summary>
    /// 1-based page number shared by all loaders. For example, if MineRankZhangdian's first record
    /// has index 37, page becomes 37/10+1 = 4, and the next NextListRank call asks for page 5.
    /// </summary>
    private int page = 1;
    public Button btn_bottom_mineRank;
    public Text text_bottom_rank;
    public Text text_bottom_name;
    /// <summary>
    /// SetShow toggles this text and text_bottom_rankDetail; most bottom-strip fills show this one
    /// and hide the detail.
    /// </summary>
    public Text text_bottom_totalScore;
    public Text text_bottom_rankDetail;

    /// <summary>
    /// Bottom-strip avatar, loaded with Resources.Load from "Texture/Avatar/" followed by an avatar
    /// id.
    /// </summary>
    public Image imgAvatar;

    /// <summary>
    /// Set in OnCreate from topimg.anchoredPosition.y.
    /// </summary>
    float topDefault;
    float defaultContentY;
    /// <summary>
    /// Chooses RefreshListGuoGuan's endpoint and reply format. True means rankpass with
    /// RankUserLevel records using 1-based index; false means levelrank with LevelNum records using
    /// 0-based index.
    /// </summary>
    public bool isOld;
    protected override void OnCreate()
    {
        // Base setup runs first, then the list and callbacks are prepared; the toggle callback
        // must be registered here before OnDisplay selects a toggle.
        base.OnCreate();
        listview.Init();
        // Alignment is driven by the loaders instead: RefreshRank, RefreshList and NextList call
        // AlignVertical per row, and next-page loads align each row by height through AlignHeight.
        listview.SetAutoAlign(false);//不自动对齐的应用
        topDefault = topimg.anchoredPosition.y;


        // Routes every mode change to OnToggleSelectRankMode with the toggle's index.
        toggleRootRank.SetToggleSelect(OnToggleSelectRankMode);
        // The own-rank button reloads the list around the player for the current mode: 0 goes to
        // MineRankGuoGuan, 1 to MineRankZhangdian, and any other value to MineDuizhanRank.
        btn_bottom_mineRank.onClick.AddListener(() =>
        {
          

            if (currentSelectMode == 0)
            {
                MineRankGuoGuan();
            }
            else if (currentSelectMode == 1)
            {
                MineRankZhangdian();
            }
            else
            {
                MineDuizhanRank();
            }

        });
    }

    void RefreshMineInfoRand()
    { 
        // Fills the bottom strip for the score mode from a single Leveltime reply to MyRank. The
        // rank goes into the 10058 text and the score into the 10059 text; the avatar comes from
        // local PlayerData, not from the reply.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("MyRank"), (byte[] b) =>
        {

            Leveltime rank = new Leveltime();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            text_bottom_name.text = rank.name;
            Debug.Log("name111:" + rank.name);
            string str = ChartManager.Instance.GetTextByID("10058");
            Debug.Log(str);
            // The ref overload of StrReplace puts the filled text back into str; elsewhere the
            // returning overload is used inline.
            GameUtils.StrReplace(ref str, rank.index + string.Empty);
            text_bottom_rank.text = str;
            string str2 = ChartManager.Instance.GetTextByID("10059");
            GameUtils.StrReplace(ref str2, string.Empty + rank.score);
            text_bottom_totalScore.text = str2;
            // rankDetail is cleared here and hidden by the SetShow(true, false) call that follows,
            // leaving only totalScore visible.
            text_bottom_rankDetail.text = string.Empty;

            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
            SetShow(true, false);
        }, (string e) =>
        {
            // Any failure opens TipsWarning, whose dialog callback shuts the panel.
            TipsWarning();
        }, () =>
        {
            // Body builder: the MessageData it returns is the request payload, here only the uid.
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            return msg;
        });
    }
    void RefreshMineInfo()
    {
        // Same bottom-strip fill as RefreshMineInfoRand, but from a WholeRank reply to
        // whloemessage, with uid and currentSelectIndex in the body. It also fills the 10064 text
        // and never calls SetShow, so the visibility of the two texts stays as it was.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloemessage"), (byte[] b) =>
        {



            WholeRank rank = new WholeRank();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            text_bottom_name.text = rank.nickname;
            Debug.Log("name22221:" + rank.nickname);
            string str = ChartManager.Instance.GetTextByID("10058");
            Debug.Log(str);
            GameUtils.StrReplace(ref str, rank.index + string.Empty);
            text_bottom_rank.text = str;
            string str2 = ChartManager.Instance.GetTextByID("10059");
            GameUtils.StrReplace(ref str2, string.Empty + rank.score);
            text_bottom_totalScore.text = str2;


            string str3 = ChartManager.Instance.GetTextByID("10064");
            // Two StrReplace calls in a row: the first gets gu[0].num and the second gu[1].num, so
            // gu must hold at least two entries.
            GameUtils.StrReplace(ref str3, rank.gu[0].num + string.Empty);
            GameUtils.StrReplace(ref str3, rank.gu[1].num + string.Empty);
            text_bottom_rankDetail.text = str3;

            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(this.currentSelectIndex);
            return msg;
        });
    }

    void MineRankZhangdian()
    {

        // Score-mode own-rank load: resets page, clears the list, shows the loading tip and posts
        // the uid to MyTimeRank, then lists the returned Leveltime page around the player.
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("MyTimeRank"), (byte[] b) =>
        {
            // The loading tip is closed first thing in the reply, before the empty check, so an
            // empty reply still closes it.
            UIDialog.Instance.ShowLoadingTips("加载中请稍后",false);
            if (b.Length > 0)
            {
                List<Leveltime> ranks = new List<Leveltime>();
               
                MessageData.CreateMessage(b).Pakcet2Object(ranks);

                // Derives the page from the first record using integer division: an index of 25
                // gives 25/10+1 = 3, the page NextListRank will advance from.
                page = ranks[0].index / 10 + 1;
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                    item.txt_nickName.text = ranks[i].name;
                    // Ranks 1 to 3 get their own texts (10061, 10062, 10063). Every other rank
                    // gets the 10058 text with the number substituted, e.g. index 8 fills 10058
                    // with "8".
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].pic);
                    item.txt_passinfo.text = string.Empty;
                    // SetIndex receives the rank and whether this row belongs to the local player,
                    // matched by uid against PlayerData.userinfo.
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();
                    }
                    else
                    {
                        item.SetDefaultColor();
                    }
          
                }
                // Puts the bottom strip back in the last sibling position after the new rows were
                // added.
                bottom.SetSiblingIndex(10000);

                // Scrolling to the end is handed to an HTimer.FrameNext coroutine instead of being
                // done inline while rows are being added.
                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            return msg;
        });
    }
    void MineRank()
    {
        // Own-rank load for WholeRank records from searchwholelevelrank, sent uid and
        // currentSelectIndex. Each row shows the 10064 text filled with its two gu counts.
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("searchwholelevelrank"), (byte[] b) =>
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<WholeRank> ranks = new List<WholeRank>();
                MessageData.CreateMessage(b).Pakcet2Object(ranks);
                page = ranks[0].index / 10 + 1;
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                    item.txt_nickName.text = ranks[i].nickname;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    string str3 = ChartManager.Instance.GetTextByID("10064");
                    GameUtils.StrReplace(ref str3, ranks[i].gu[0].num + string.Empty);
                    GameUtils.StrReplace(ref str3, ranks[i].gu[1].num + string.Empty);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.txt_passinfo.text = str3;
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    // OnClick receives the row's button, its record and its 0-based position in
                    // this reply.
                    OnClick(item.GetComponent<Button>(), ranks[i], i);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();
                    }
                    else
                    {
                        item.SetDefaultColor();
                    }
                }
                bottom.SetSiblingIndex(10000);

                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(this.currentSelectIndex);
            return msg;
        });
    }

    void OnToggleSelect(int index)
    {
    }
    /// <summary>
    /// Resets paging, shows the bottom strip that the match-wins loaders hide, and starts the loader
    /// for the chosen mode. The mode is recorded only after the loader has been started.
    /// </summary>
    void OnToggleSelectRankMode(int index)
    {
        // Resetting page here also covers the versus branch; RefreshRank(1) and the level-pass
        // loader set it again.
        page = 1;
        bottom.gameObject.SetActive(true);
        if (index == 0)
        {
            Debug.Log("过关模式。。。");
            RefreshListGuoGuan();
        }
        else if (index == 1)
        {
            Debug.Log("积分。。。");
            // Score mode sends two separate requests that touch different widgets:
            // RefreshMineInfoRand fills the bottom strip, and RefreshRank(1) fills the list.
            RefreshMineInfoRand();
            RefreshRank(1);
        }
        else
        {
            Debug.Log("胜场数。。。");
            RefreshDuizhanRank();
        }
        currentSelectMode = index;
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        // Shows the banner ad on every display; OnShut removes it.
        SDKManager.instance.ShowBanner();

        // Selects the first mode toggle, whose callback OnCreate set to OnToggleSelectRankMode.
        toggleRootRank.SelectToggle(0);
        // page is reset after the toggle selection; the loaders also set it themselves.
        page = 1;
    }

    public override void OnShut()
    {
        base.OnShut();
        // Paired with ShowBanner in OnDisplay.
        SDKManager.instance.RemoveBanner();
        
    }


    void RefreshRank(int index)
    {
        // Score-mode list load for an explicit page: sets page to the argument, clears the list
        // and posts that page number to levelTimeRank.
        page = index;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("levelTimeRank"), (byte[] b) =>
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<Leveltime> ranks = new List<Leveltime>();


                MessageData.CreateMessage(b).Pakcet2Object(ranks);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                    // Score rows use SetRLayout(true, false); versus and new level-pass rows use
                    // (false, true).
                    item.SetRLayout(true, false);
                    item.txt_nickName.text = ranks[i].name;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.txt_passinfo.text = string.Empty;
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].pic);
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    Debug.Log(i + "  " + ranks[i].uid + "  校长整点排行：" + PlayerData.userinfo.uid);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();

                    }
                    else
                    {
                        item.SetDefaultColor();
                    }

                    // Called after every added row rather than once after the loop, since
                    // auto-align was turned off in OnCreate.
                    listview.AlignVertical();




                }
                bottom.SetSiblingIndex(10000);

                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));

            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            // The body holds only the page number, not the uid, so the player's row is highlighted
            // only if it happens to fall on this page.
            msg.AddInt(page);
            return msg;
        });
    }

    void RefreshList(int index)
    {
        // Loads the first page of whloeTimeRank as WholeRank records, sending page 1 and the index
        // argument.
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloeTimeRank"), (byte[] b) =>
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<WholeRank> ranks = new List<WholeRank>();
                MessageData.CreateMessage(b).Pakcet2Object(ranks);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                    item.txt_nickName.text = ranks[i].nickname;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                    item.txt_totalScore.text = ranks[i].score + string.Empty;

                    string str3 = ChartManager.Instance.GetTextByID("10064");
                    GameUtils.StrReplace(ref str3, ranks[i].gu[0].num + string.Empty);
                    GameUtils.StrReplace(ref str3, ranks[i].gu[1].num + string.Empty);
                    item.txt_passinfo.text = str3;
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    OnClick(item.GetComponent<Button>(), ranks[i], i);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();
                    }
                    else
                    {
                        item.SetDefaultColor();
                    }
                    // Aligns after each row, as in RefreshRank.
                    listview.AlignVertical();


                }
                bottom.SetSiblingIndex(10000);
                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));

            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            msg.AddInt(index);
            return msg;
        });
    }


    void NextListRank()
    {
        // Appends the next page for the current mode without clearing and without scrolling to the
        // end. Mode 0 goes to NextListGuoGuan, mode 1 is handled inline against levelTimeRank, and
        // any other mode goes to NextDuizhanRank.
        if (currentSelectMode == 0)
        {
            NextListGuoGuan();
        }
        else if (currentSelectMode == 1)
        {
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("levelTimeRank"), (byte[] b) =>
            {
                UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
                if (b.Length > 0)
                {
                    List<Leveltime> ranks = new List<Leveltime>();


                    MessageData.CreateMessage(b).Pakcet2Object(ranks);
                    for (int i = 0; i < ranks.Count; i++)
                    {

                        UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                        item.txt_nickName.text = ranks[i].name;
                        item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                        item.txt_totalScore.text = ranks[i].score + string.Empty;
                        item.txt_passinfo.text = string.Empty;
                        item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].pic);
                        item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                        if (ranks[i].uid == PlayerData.userinfo.uid)
                        {
                            item.SetSelectColor();

                        }
                        else
                        {


                            item.SetDefaultColor();
                        }
                        // Each appended row is aligned by its own height through AlignHeight.
                        AlignHeight(item.GetComponent<RectTransform>());
                    }
                    // Stops any scroll fling so the appended rows don't carry the view further.
                    listview.scrollRect.velocity = Vector2.zero;
                    bottom.SetSiblingIndex(10000);

                }
            }, (string e) =>
            {
                TipsWarning();
            }, () =>
            {
                MessageData msg = new MessageData();
                // ++page runs when the body is built, so the request carries the page after the
                // current one; page stays advanced whether or not a reply arrives.
                msg.AddInt(++page);
                return msg;
            });
        }
        else
        {
            NextDuizhanRank();
        }
    }

    void AlignHeight(RectTransform rect)
    {
        // Inside the HTimer.FrameNext coroutine, the scroll velocity is zeroed and AlignVertical
        // is called with the row's sizeDelta.y. The height is read when the coroutine runs, not
        // when AlignHeight is called.
        StartCoroutine(HTimer.FrameNext(() =>
        {
            Debug.Log(rect.sizeDelta);
            listview.scrollRect.velocity = Vector2.zero;
            listview.AlignVertical(rect.sizeDelta.y);
        }));

    }

    void NextList()
    {
        // Appends whloeTimeRank rows for the current page value, which it sends without
        // incrementing. Unlike the other next-page loads, it shows the loading tip, aligns per row
        // and scrolls to the end.
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloeTimeRank"), (byte[] b) =>
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<WholeRank> ranks = new List<WholeRank>();
                MessageData.CreateMessage(b).Pakcet2Object(ranks);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                    item.txt_nickName.text = ranks[i].nickname;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? (ChartManager.Instance.GetTextByID("10062")) : (ranks[i].index == 3 ? (ChartManager.Instance.GetTextByID("10063")) : (GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty)));
                    item.txt_totalScore.text = ranks[i].score + string.Empty;

                    string str3 = ChartManager.Instance.GetTextByID("10064");
                    GameUtils.StrReplace(ref str3, ranks[i].gu[0].num + string.Empty);
                    GameUtils.StrReplace(ref str3, ranks[i].gu[1].num + string.Empty);
                    item.txt_passinfo.text = str3;
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    OnClick(item.GetComponent<Button>(), ranks[i], i);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();
                    }
                    else
                    {
                        item.SetDefaultColor();
                    }
                    listview.AlignVertical();


                }
                bottom.SetSiblingIndex(10000);
                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));

            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            return msg;
        });
    }

    /// <summary>
    /// Called for each WholeRank row from MineRank, RefreshList and NextList with its button,
    /// record and 0-based position.
    /// </summary>
    public void OnClick(Button btn, WholeRank rul, int i)
    {
    }

    void MineDuizhanRank()
    {
        // Versus own-rank load: posts the uid to myRank and clears the list only when the reply
        // arrives, so the old rows stay visible while waiting. The reply is a Versus3 wrapper
        // whose list holds Versus2 rows ranked by rankNum.
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("myRank"), (byte[] b) =>
        {
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<Versus2> ranks = new List<Versus2>();
                Versus3 versus3 = new Versus3();
                MessageData.CreateMessage(b).Pakcet2Object(versus3);
                ranks = versus3.list;
                // Same /10+1 rule applied to the first rankNum: a rankNum of 41 gives page 5.
                page = ranks[0].rankNum / 10 + 1;

                // The bottom strip is shown only when versus3.page is 0 and hidden otherwise.
                bottom.gameObject.SetActive(versus3.page==0);

                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();


                    item.txt_nickName.text = ranks[i].name;
                    item.txt_rank.text = ranks[i].rankNum == 1 ? GameUtils.TransText("10061") : ranks[i].rankNum == 2 ? GameUtils.TransText("10062") : ranks[i].rankNum == 3 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].rankNum + string.Empty);
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
               
                    item.SetIndex(ranks[i].rankNum, ranks[i].uid == PlayerData.userinfo.uid);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    // passinfo shows the 10092 text followed by the win count num.
                    item.txt_passinfo.text = GameUtils.TransText("10092") + ranks[i].num;

                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();

                    }
                    else
                    {

                        item.SetDefaultColor();

                    }

                    StartCoroutine(HTimer.FrameNext(() =>
                    {
                        listview.MoveEnd();
                    }));
                }
                  bottom.SetSiblingIndex(10000);

            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            return msg;
        });
    }

    void RefreshDuizhanRank()
    {

        // Versus first page: clears the list and posts uid and page 1 to versusRank, then orders
        // the rows by win count and numbers them by position. The stored WGOnLine-uid flag decides
        // whether the player's own entry is fetched separately from fixRank.
        listview.ClearItems();
        page = 1;
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"), (byte[] b) =>
        {
            // The flag is reset at the start of each reply; it becomes "1" only if the player's
            // row is in this reply.
            PlayerData.PutUserMate("WGOnLine-" + PlayerData.userinfo.uid, "0");
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<Versus2> ranks = new List<Versus2>();
                Versus3 versus3 = new Versus3();
                MessageData.CreateMessage(b).Pakcet2Object(versus3);
                ranks = versus3.list;
                // Sorts descending by num (v2 compared with v1). List.Sort is not stable, so rows
                // with equal num can come out in any relative order.
                ranks.Sort((v1, v2) =>
                {
                    return v2.num.CompareTo(v1.num);
                });
                // Hidden for the versus board; OnToggleSelectRankMode reactivates it on the next
                // mode change.
                bottom.gameObject.SetActive(false);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem(-1, false).GetComponent<UIRankPassItem>();
                    item.SetRLayout(false, true);
                    item.txt_nickName.text = ranks[i].name;
                    // The rank text comes from the position after sorting, not from rankNum:
                    // position 0 gets 10061, 1 gets 10062, 2 gets 10063, and position 5 gets 10058
                    // filled with "6".
                    item.txt_rank.text = i == 0 ? GameUtils.TransText("10061") : i == 1 ? GameUtils.TransText("10062") : i == 2 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), (i + 1) + string.Empty);
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.SetIndex(i + 1, ranks[i].uid == PlayerData.userinfo.uid);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.txt_passinfo.text = GameUtils.TransText("10092") + ranks[i].num;
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {

                        // Player found: the flag is set to "1", and the row's rank text, name and
                        // win count are copied into the bottom strip.
                        PlayerData.PutUserMate("WGOnLine-" + PlayerData.userinfo.uid, "1");
                        Debug.Log(ranks[i].uid + "  校长>>>>>>>>>>>>OnLineRank>>>>>>>>>>>>>>>找到你啦  本地" + PlayerData.GetUserInfo().uid + " 排行榜内本人胜场数:text_bottom_rank" + this.text_bottom_rank.text);

                        item.SetSelectColor();
                        text_bottom_rank.text = item.txt_rank.text;
                        text_bottom_name.text = ranks[i].name;
                        text_bottom_totalScore.text = GameUtils.TransText("10092") + ranks[i].num;
                        text_bottom_rankDetail.text = string.Empty;
                        SetShow(true, false);


                    }
                    else
                    {

                        item.SetDefaultColor();
                        StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd();}));

                    }

                }

                  bottom.SetSiblingIndex(10000);


            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(page);
            return msg;
        });
        // The flag is read right after the versusRank request is handed to HttpPostBytes, so it
        // holds whatever earlier replies left. Any value other than "1", including an unset one,
        // triggers the fixRank request.
        if (PlayerData.GetUserMate("WGOnLine-" + PlayerData.userinfo.uid) != "1")
        {
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("fixRank"), (byte[] b) =>
            {

                Versus2 rank = new Versus2();
                MessageData.CreateMessage(b).Pakcet2Object(rank);
                text_bottom_name.text = rank.name;
                Debug.Log("name1333:" + rank.name);
                text_bottom_rank.text = GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank.rankNum + string.Empty);
                // totalScore is first set to the 15005 text plus the score, then replaced by the
                // rankDetail text, and rankDetail is cleared. With score 120 and num 7, the strip
                // ends up showing the 10092 text followed by 7.
                text_bottom_totalScore.text = GameUtils.TransText("15005") + rank.score;
                text_bottom_rankDetail.text = GameUtils.TransText("10092") + rank.num;
                imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank.avatar);
                text_bottom_totalScore.text = text_bottom_rankDetail.text;
                text_bottom_rankDetail.text = string.Empty;
                SetShow(true, false);
                Debug.Log(rank.num+" 在线对战排行榜里面没有我.." + this.text_bottom_rank.text + "  rankinfo.rankNum" + rank.rankNum);
            }, (string e) =>
            {
                TipsWarning();
            }, () =>
            {
                MessageData msg = new MessageData();
                msg.AddInt(PlayerData.GetUserInfo().uid);
                return msg;
            });
        }
        else
        {
            Debug.Log("在线对战本地储存1》》》》》》》》");
        }
    }

    void NextDuizhanRank()
    {
        // Appends the next versus page: posts uid and ++page to versusRank. Unlike
        // RefreshDuizhanRank, it keeps the server's order and rankNum, hides the bottom strip on a
        // non-empty reply and aligns each row by height.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"), (byte[] b) =>
        {
            List<Versus2> ranks = new List<Versus2>();
            Versus3 versus3 = new Versus3();
            if (b.Length > 0)
            {
                MessageData.CreateMessage(b).Pakcet2Object(versus3);
                ranks = versus3.list;
                bottom.gameObject.SetActive(false);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();

                    item.txt_nickName.text = ranks[i].name;
                    item.txt_rank.text = ranks[i].rankNum == 1 ? GameUtils.TransText("10061") : ranks[i].rankNum == 2 ? GameUtils.TransText("10062") : ranks[i].rankNum == 3 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].rankNum + string.Empty);
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.SetIndex(ranks[i].rankNum, ranks[i].uid == PlayerData.userinfo.uid);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.txt_passinfo.text = GameUtils.TransText("10092") + ranks[i].num;

                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();


                    }
                    else
                    {

                        item.SetDefaultColor();

                    }

                    AlignHeight(item.GetComponent<RectTransform>());
                }
                listview.scrollRect.velocity = Vector2.zero;
                bottom.SetSiblingIndex(10000);
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(++page);
            return msg;
        });
    }

    void SetShow(bool totalScoreShow, bool rankDetailShow)
    {
        // Shows or hides the two bottom-strip score texts independently; every caller in this
        // class passes (true, false).
        text_bottom_totalScore.gameObject.SetActive(totalScoreShow);
        text_bottom_rankDetail.gameObject.SetActive(rankDetailShow);
    }
    void MineRankGuoGuan()
    {
        // Level-pass own-rank load: posts the uid to userpassrank, clears the list when the reply
        // arrives and lists the RankUserLevel rows around the player.
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("userpassrank"), (byte[] b) =>
        {
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            if (b.Length > 0)
            {
                List<RankUserLevel> ranks = new List<RankUserLevel>();
                MessageData.CreateMessage(b).Pakcet2Object(ranks);


                // Same /10+1 rule: a first index of 12 gives page 2 for the next NextListGuoGuan
                // call.
                page = ranks[0].index / 10 + 1;
                
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();

                    item.txt_nickName.text = ranks[i].nikename;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? GameUtils.TransText("10062") : ranks[i].index == 3 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty);
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    // Shows the first nonzero count in the order guoshou, yinshi, daoshi, dashi,
                    // zhuanjia, putong, liugong, each with its own text and a dot. If all are
                    // zero, it falls back to the 10035 text and sigong. For example, guoshou 0,
                    // yinshi 0 and daoshi 5 give the 10041 text + ".5".
                    item.txt_passinfo.text = (ranks[i].guoshou > 0 ? (GameUtils.TransText("10042") + "." + ranks[i].guoshou) :
                        (ranks[i].yinshi > 0 ? (GameUtils.TransText("10040") + "." + ranks[i].yinshi) :
                        (ranks[i].daoshi > 0 ? (GameUtils.TransText("10041") + "." + ranks[i].daoshi) :
                        (ranks[i].dashi > 0 ? (GameUtils.TransText("10039") + "." + ranks[i].dashi) :
                        (ranks[i].zhuanjia > 0 ? (GameUtils.TransText("10038") + "." + ranks[i].zhuanjia) :
                        (ranks[i].putong > 0 ? (GameUtils.TransText("10037") + "." + ranks[i].putong) :
                        (ranks[i].liugong > 0 ? (GameUtils.TransText("10036") + "." + ranks[i].liugong) : (GameUtils.TransText("10035") + "." + ranks[i].sigong + string.Empty))))))));
                    // OnClickGuoGuan receives a 1-based position here.
                    OnClickGuoGuan(item.GetComponent<Button>(), ranks[i], i + 1);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();


                    }
                    else
                    {

                        item.SetDefaultColor();

                    }
                }
                bottom.SetSiblingIndex(10000);
                StartCoroutine(HTimer.FrameNext(() =>
                {
                    listview.MoveEnd();
                }));

              
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            return msg;
        });
    }

    void RefreshListGuoGuan()
    {
        // Level-pass first page: page 1 is sent in both formats, and isOld picks the endpoint and
        // how the reply is read.
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        page = 1;
        string type = isOld? "rankpass":"levelrank";
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(type), (byte[] b) =>
        {
            // Old format: RankUserLevel rows with a 1-based index and the same passinfo cascade as
            // MineRankGuoGuan.
            if (isOld) {
                UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
                List<RankUserLevel> ranks = new List<RankUserLevel>();
                if (b.Length > 0)
                {
                    MessageData.CreateMessage(b).Pakcet2Object(ranks);
                    for (int i = 0; i < ranks.Count; i++)
                    {

                        UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();

                        item.txt_nickName.text = ranks[i].nikename;
                        item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? GameUtils.TransText("10062") : ranks[i].index == 3 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty);
                        item.txt_totalScore.text = ranks[i].score + string.Empty;
                        item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                        item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                        item.txt_passinfo.text = (ranks[i].guoshou > 0 ? (GameUtils.TransText("10042") + "." + ranks[i].guoshou) :
                            (ranks[i].yinshi > 0 ? (GameUtils.TransText("10040") + "." + ranks[i].yinshi) :
                            (ranks[i].daoshi > 0 ? (GameUtils.TransText("10041") + "." + ranks[i].daoshi) :
                            (ranks[i].dashi > 0 ? (GameUtils.TransText("10039") + "." + ranks[i].dashi) :
                            (ranks[i].zhuanjia > 0 ? (GameUtils.TransText("10038") + "." + ranks[i].zhuanjia) :
                            (ranks[i].putong > 0 ? (GameUtils.TransText("10037") + "." + ranks[i].putong) :
                            (ranks[i].liugong > 0 ? (GameUtils.TransText("10036") + "." + ranks[i].liugong) : (GameUtils.TransText("10035") + "." + ranks[i].sigong + string.Empty))))))));
                        if (ranks[i].uid == PlayerData.userinfo.uid)
                        {
                            item.SetSelectColor();


                        }
                        else
                        {

                            item.SetDefaultColor();

                        }
                    }
                    Debug.LogError("sjfsjijsiisjis" + listview.scrollRect.verticalNormalizedPosition);
                    bottom.SetSiblingIndex(10000);
                    // Scrolls to the end through HTimer.Timing with 0.02 rather than FrameNext.
                    StartCoroutine(HTimer.Timing(0.02f, () => { listview.MoveEnd(); }));
                }
            }
            else { 
            Debug.Log("走新街口l...");
                // New format: LevelNum rows, each with passinfo set to levelNum followed by the
                // 15013 text. The WG-uid flag is reset to "0" here and set to "1" when the
                // player's row is seen.
                PlayerData.PutUserMate("WG-" + PlayerData.userinfo.uid, "0");
                UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
                List<LevelNum> ranks = new List<LevelNum>();
                if (b.Length > 0)
                {
                    MessageData.CreateMessage(b).Pakcet2Object(ranks);
                    for (int i = 0; i < ranks.Count; i++)
                    {

                        UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();

                        item.txt_nickName.text = ranks[i].nickeName;
                        // index is 0-based: 0 gets 10061, 1 gets 10062, 2 gets 10063, and any
                        // other index is shown as index+1, e.g. index 9 appears as 10.
                        item.txt_rank.text = ranks[i].index==0 ? GameUtils.TransText("10061") : ranks[i].index == 1 ? GameUtils.TransText("10062") : ranks[i].index == 2 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), (ranks[i].index+1) + string.Empty);
                        item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].headid);
                        item.txt_passinfo.text = ranks[i].levelNum + GameUtils.TransText("15013");
                        // SetIndex also receives the 1-based rank, and rows are matched to the
                        // player by id instead of uid.
                        item.SetIndex(ranks[i].index+1, ranks[i].id == PlayerData.userinfo.uid); item.SetRLayout(false, true);
                        if (ranks[i].id == PlayerData.userinfo.uid)
                        {
                            item.SetSelectColor();
                            this.text_bottom_name.text = ranks[i].nickeName;
                            this.text_bottom_rank.text = item.txt_rank.text;
                            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].headid);
                            text_bottom_totalScore.text = item.txt_passinfo.text;
                            text_bottom_rankDetail.text = string.Empty;
                            SetShow(true, false);
                            PlayerData.PutUserMate("WG-" + PlayerData.userinfo.uid, "1");
                        }
                        else
                        {
                            item.SetDefaultColor();

                            // Until the player's row is seen, each other row rewrites the bottom
                            // strip from local data. Rows before the player's row are then
                            // overwritten by it, and rows after it skip this branch because the
                            // flag is already "1". If the player is absent, every row writes the
                            // same fallback.
                            if (PlayerData.GetUserMate("WG-" + PlayerData.userinfo.uid) != "1") {
                                text_bottom_name.text = PlayerData.GetUserInfo().nikename;
                                // HadPassLevels is read from user storage; an empty value counts
                                // as 0, and any other value goes through int.Parse.
                                int pass = PlayerData.GetUserMate("HadPassLevels") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("HadPassLevels"));
                                this.text_bottom_totalScore.text = pass + GameUtils.TransText("15013"); 
                                // The generator is seeded with the pass count right before
                                // GameUtils.Random(21, 10000) draws the number shown as the
                                // player's rank.
                                GameUtils.SetSeed(pass);
                                int rank = GameUtils.Random(21, 10000);
                                this.text_bottom_rank.text = GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank + string.Empty);
                                this.imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.GetUserInfo().avatar);
                                text_bottom_rankDetail.text = string.Empty;
                                SetShow(true, false);
                            }
                        }

                    }
                    Debug.LogError("sjfsjijsiisjis" + listview.scrollRect.verticalNormalizedPosition);
                    bottom.SetSiblingIndex(10000);
                    StartCoroutine(HTimer.Timing(0.02f, () => { listview.MoveEnd(); }));
                }
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            return msg;
        });
    }
    void NextListGuoGuan()
    {
        // Appends the next level-pass page: always posts ++page to rankpass and reads
        // RankUserLevel rows, whatever isOld is set to.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("rankpass"), (byte[] b) =>
        {
            List<RankUserLevel> ranks = new List<RankUserLevel>();
            if (b.Length > 0)
            {
                MessageData.CreateMessage(b).Pakcet2Object(ranks);
                for (int i = 0; i < ranks.Count; i++)
                {

                    UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();

                    item.txt_nickName.text = ranks[i].nikename;
                    item.txt_rank.text = ranks[i].index == 1 ? GameUtils.TransText("10061") : ranks[i].index == 2 ? GameUtils.TransText("10062") : ranks[i].index == 3 ? GameUtils.TransText("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), ranks[i].index + string.Empty);
                    item.txt_totalScore.text = ranks[i].score + string.Empty;
                    item.SetIndex(ranks[i].index, ranks[i].uid == PlayerData.userinfo.uid);
                    item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + ranks[i].avatar);
                    item.txt_passinfo.text = (ranks[i].guoshou > 0 ? (GameUtils.TransText("10042") + "." + ranks[i].guoshou) :
                        (ranks[i].yinshi > 0 ? (GameUtils.TransText("10040") + "." + ranks[i].yinshi) :
                        (ranks[i].daoshi > 0 ? (GameUtils.TransText("10041") + "." + ranks[i].daoshi) :
                        (ranks[i].dashi > 0 ? (GameUtils.TransText("10039") + "." + ranks[i].dashi) :
                        (ranks[i].zhuanjia > 0 ? (GameUtils.TransText("10038") + "." + ranks[i].zhuanjia) :
                        (ranks[i].putong > 0 ? (GameUtils.TransText("10037") + "." + ranks[i].putong) :
                        (ranks[i].liugong > 0 ? (GameUtils.TransText("10036") + "." + ranks[i].liugong) : (GameUtils.TransText("10035") + "." + ranks[i].sigong + string.Empty))))))));
                    OnClickGuoGuan(item.GetComponent<Button>(), ranks[i], i);
                    if (ranks[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();


                    }
                    else
                    {

                        item.SetDefaultColor();

                    }
                    // Each appended row is aligned by its own height, as in the other next-page
                    // loads.
                    AlignHeight(item.GetComponent<RectTransform>());
                }
                listview.scrollRect.velocity = Vector2.zero;
                bottom.SetSiblingIndex(10000);
            }
        }, (string e) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(++page);
            return msg;
        });
    }
    /// <summary>
    /// Called for each RankUserLevel row with its button, its record and a position index.
    /// </summary>
    public void OnClickGuoGuan(Button btn, RankUserLevel rul, int i)
    {

      
    }

    void TipsWarning()
    {
        // Shared failure handler for every request: shows a dialog with the 10094 and 10093 texts,
        // and the callback passed to ShowDialog calls Shut, which closes the panel.
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10093"), () =>
        {
            Shut();
        });
    }
}
