/*
 * Shows a paged, pull-to-refresh list of challenge levels fetched from the server for one level
 * type. OnDisplay shows the parent window, fills the coins and award name, and calls RefreshList,
 * which clears the list and loads page 1. Dragging past the bottom calls NextList, which appends
 * the following page. Both post uid, level type and page to the same URL and turn each Intlevel2
 * in the reply into a UIZhengdianItem. The scroll callbacks share defaultContentY, set when a drag
 * starts, to measure how far the content has been pulled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPanelZhengDian : UIPanel
{
    public RectTransform top;

    public RectTransform center;

    public UIListView listview;

    public RectTransform topimg;

    public RectTransform bottom;

    /// <summary>
    /// Level type sent with every request and handed to each item; set through SetLevelCode.
    /// </summary>
    public int leveltype;

    public Text text_refreshTips;

    public Text text_lastUpdateTime;

    public Text text_title;

    /// <summary>
    /// Pages count from 1. RefreshList resets to 1, and NextList adds one while building its
    /// request and takes it back when the request fails.
    /// </summary>
    private int page = 1;

    /// <summary>
    /// Last chosen type, reused by SetInFormer; it stays 4 until SetLevelCode runs.
    /// </summary>
    public int selectNum = 4;

    /// <summary>
    /// Rest y of topimg, captured in OnCreate so that OnScrollChange can offset it by the pull.
    /// </summary>
    private float topDefault;

    public Text text_Coins;

    public Text text_AwardName;

    /// <summary>
    /// Content y at the start of the drag; it is 0 before the first drag.
    /// </summary>
    private float defaultContentY;

    protected override void OnCreate()
    {
        base.OnCreate();
        // On screens more than twice as tall as wide, the blocks are resized and the list gets 120
        // units of top padding.
        if ((float)Screen.height / Screen.width > 2f)
        {
            top.anchoredPosition = new Vector2(0f, -270f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 475f);
            center.sizeDelta = new Vector2(1920f, -476f);
            center.anchoredPosition = new Vector2(0f, -238f);
            listview.contentRect.GetComponent<VerticalLayoutGroup>().padding.top = 120;
        }
        topDefault = topimg.anchoredPosition.y;
        listview.Init();
        listview.SetAutoAlign(false);
    }

    /// <summary>
    /// Reapplies the stored type, which also resets the title, then opens the list panel through
    /// the main window.
    /// </summary>
    public void SetInFormer()
    {
        SetLevelCode(selectNum);
        HWindowManager.Instance.GetWindow("Canvas_Main").GetChildPanel("Panel_zhngdianlist").Display();
    }

    public void SetLevelCode(int type)
    {
        leveltype = type;
        selectNum = type;
        // Types 0 to 4 each get a title; any other type keeps the old title but is still stored.
        switch (type)
        {
            case 0:
                text_title.text = GameUtils.TransText("10035");
                break;
            case 1:
                text_title.text = GameUtils.TransText("10036");
                break;
            case 2:
                text_title.text = GameUtils.TransText("10037");
                break;
            case 3:
                text_title.text = GameUtils.TransText("10038");
                break;
            case 4:
                text_title.text = GameUtils.TransText("10039");
                break;
        }
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        // Paired with OnShut, which clears the list and shuts the parent window again.
        windowParent.Display();
        text_Coins.text = PlayerData.GetUserInfo().glod + string.Empty;
        text_AwardName.text = DealLevelMain.inst.GetAwardName();
        RefreshList();
        SDKManager.instance.ShowBanner();
    }

    public override void OnShut()
    {
        base.OnShut();
        listview.ClearItems();
        windowParent.Shut();
    }

    public void RefreshList()
    {
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        // Set before the post so the body delegate reads page 1.
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechallengelevel"), delegate (byte[] b)
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            List<Intlevel2> list = new List<Intlevel2>();
            MessageData.CreateMessage(b).Pakcet2Object(list);
            for (int i = 0; i < list.Count; i++)
            {
                UIZhengdianItem item = listview.AddItem(-1, false).GetComponent<UIZhengdianItem>();
                item.SetInfo(list[i], leveltype);
                listview.AlignVertical(-1);
            }
            // The footer's height goes to a final AlignVertical call. One frame later a large
            // sibling index moves the footer after the items just added, and 0.05 s after that the
            // list scrolls to its end.
            listview.AlignVertical(bottom.sizeDelta.y, -1);
            StartCoroutine(HTimer.FrameNext(delegate
            {
                bottom.SetSiblingIndex(10000);
                StartCoroutine(HTimer.Timing(0.05f, delegate
                {
                    listview.MoveEnd();
                }));
            }));
        }, delegate
        {
            // A failed refresh opens a dialog whose confirm action shuts this panel.
            TipsWarning();
        }, delegate
        {
            MessageData messageData = new MessageData();
            messageData.AddInt(PlayerData.GetUserInfo().uid);
            messageData.AddInt(leveltype);
            messageData.AddInt(page);
            return messageData;
        });
    }

    public void NextList()
    {
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechallengelevel"), delegate (byte[] b)
        {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            List<Intlevel2> list = new List<Intlevel2>();
            MessageData.CreateMessage(b).Pakcet2Object(list);
            for (int i = 0; i < list.Count; i++)
            {
                // Items are added with the second flag true, unlike in RefreshList, and each one
                // is aligned to its own height on the next frame.
                UIZhengdianItem item = listview.AddItem(-1, true).GetComponent<UIZhengdianItem>();
                AlignHeight(item.GetComponent<RectTransform>());
                item.SetInfo(list[i], leveltype);
            }
            // Zeroing the velocity stops the scroll's inertia after appending, and the footer is
            // again moved after the new items.
            listview.scrollRect.velocity = Vector2.zero;
            bottom.SetSiblingIndex(10000);
        }, delegate (string s)
        {
            page--;
            UIDialog.Instance.ShowDialog(s);
        }, delegate
        {
            MessageData messageData = new MessageData();
            messageData.AddInt(PlayerData.GetUserInfo().uid);
            messageData.AddInt(leveltype);
            // The page number advances when the body is built, before any reply arrives; a failed
            // request steps it back, so the next pull asks for the same page.
            messageData.AddInt(++page);
            return messageData;
        });
    }

    private void AlignHeight(RectTransform rect)
    {
        // Waits one frame before reading the item's size and passing its height to AlignVertical.
        StartCoroutine(HTimer.FrameNext(delegate
        {
            Debug.Log(rect.sizeDelta);
            listview.scrollRect.velocity = Vector2.zero;
            listview.AlignVertical(rect.sizeDelta.y, -1);
        }));
    }

    public void OnScrollDragBegin(float x, float y)
    {
        defaultContentY = listview.contentRect.anchoredPosition.y;
    }

    public void OnScrollDragEnd(float x, float y)
    {
        // pullDistance is how far the content moved down. For example, a start of 0 and an end of -350
        // gives 350, which is a pull past the top. Each direction also needs the normalized
        // position to be outside 0..1.
        float pullDistance = defaultContentY - listview.contentRect.anchoredPosition.y;
        // Releasing after a pull down of more than 300 with the view past the top reloads from
        // page 1.
        if (pullDistance > 300f && y > 1f)
        {
            Debug.LogError("上拉刷新");
            RefreshList();
        }
        // Releasing after a push up of more than 300 past the bottom loads the next page; for
        // example, a start of 1000 and an end of 1400 gives -400.
        if (pullDistance < -300f && y < 0f)
        {
            Debug.LogError("下拉加载");
            NextList();
        }
    }

    public void OnScrollChange(float x, float y)
    {
        float pullDistance = defaultContentY - listview.contentRect.anchoredPosition.y;
        // The hint texts switch at the same 300-unit thresholds that OnScrollDragEnd uses.
        if (pullDistance > 300f)
        {
            text_refreshTips.text = GameUtils.TransText("10089");
        }
        else
        {
            text_refreshTips.text = GameUtils.TransText("10090");
        }
        if (pullDistance < -300f)
        {
            bottom.GetComponentInChildren<Text>().text = GameUtils.TransText("10091");
        }
        else
        {
            bottom.GetComponentInChildren<Text>().text = GameUtils.TransText("10087");
        }
        // topimg shows only when the normalized position is at or beyond an edge: 0.5 hides it,
        // while 1.0 or 1.2 shows it.
        if (y > 0f && y < 1f)
        {
            topimg.gameObject.SetActive(false);
        }
        else
        {
            topimg.gameObject.SetActive(true);
        }
        // The image follows the pull: a pullDistance of 100 places it 100 units below its rest position.
        topimg.anchoredPosition = new Vector2(topimg.anchoredPosition.x, topDefault - pullDistance);
    }

    public void OnScrollDrag(float x, float y)
    {
    }

    private void TipsWarning()
    {
        // Uses two translated texts and a confirm action that shuts the panel; no cancel action is
        // given.
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10093"), delegate
        {
            Shut();
        }, null);
    }
}
