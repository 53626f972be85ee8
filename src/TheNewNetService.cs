/*
 * Runs a one-against-one race over a BerryPeer connection, or a local simulated race when the
 * server answers MachineMode. Connect creates the peer, Update drives it each frame, SearchRoom
 * asks for a match and OnReceiveHandler dispatches the replies. A found match goes through
 * StartReally or StartMacmine. Both install the GameController input callback and call
 * SetPreparePanel, which after three seconds calls StartGame to build the board from mapseed and
 * start the clocks. Each side's progress lives in selfprogress and otherprogress. Finish stops
 * every coroutine, shows the result panel and reports the outcome over HTTP through SummaryResult.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using BerryServer;
using DG.Tweening;
using LitJson;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// One player's id, display name, avatar key and score. It is sent with SearchRoom, filled in bulk
/// from the StartGame message, and built locally for both sides of a simulated match. The avatar
/// string is appended to Texture/Avatar/ to load the sprite.
/// </summary>
public class PlayerInfo
{
    public int playerID;
    public string playerName;
    public string playerAvatar;
    public int playerScore;

    public PlayerInfo() { }

    public PlayerInfo(int playerID, string playrName, string playrAvatar, int playerScore)
    {
        this.playerID = playerID;
        this.playerName = playrName;
        this.playerAvatar = playrAvatar;
        this.playerScore = playerScore;
    }
}

public class TheNewNetService : MonoBehaviour, IUIKeyBoardEventListner, IBerryPeerListener
{
    /// <summary>
    /// Own score: sent with SearchRoom, shown on the prepare panel, and the base from which a
    /// simulated opponent's score is drawn.
    /// </summary>
    public static int score;

    /// <summary>
    /// Assigned in StartGame and used by Finish, so a match must have reached StartGame before it
    /// ends.
    /// </summary>
    UIPanelDuizhanFinish panel_finish;

    UIMainGameWindow gameWindow;

    Coroutine timeCoroutine;
    BerryPeer peer;
    /// <summary>
    /// True while the current match is simulated. It turns on the random opponent timer in
    /// SetPreparePanel and keeps Surrender from messaging the server.
    /// </summary>
    bool isMachine;
    /// <summary>
    /// Pool of twelve names; one is picked at random for a simulated opponent.
    /// </summary>
    string[] machineNames = new string[] { "player_12dd", "player_34d3", "player_h3g3", "player_5tt4", "player_6f43", "player_h42f", "player_132d", "player_523d", "player_sf32", "player_g42f", "player_32d3", "player_23ff" };

    /// <summary>
    /// Players of the last server match, cleared and refilled by each StartGame message.
    /// </summary>
    List<PlayerInfo> playerInfos = new List<PlayerInfo>();
    /// <summary>
    /// 自己的进度
    /// </summary>
    int selfprogress;
    /// <summary>
    /// Opponent's filled count. It comes from aysnProgress or the simulated timer, is set to the
    /// full count on PlayerWin, and is passed to the result panel.
    /// </summary>
    int otherprogress;
    /// <summary>
    /// Seconds counted by the match clock, one per tick; Finish formats it as the time shown.
    /// </summary>
    int time;
    /// <summary>
    /// Opponent avatar key and name, kept for the result panel.
    /// </summary>
    string otherHead;
    string otherName;

    /// <summary>
    /// Both sides build the board from this seed. In a server match it comes from StartGame. In a
    /// simulated match it is drawn locally.
    /// </summary>
    int mapseed = 0;
    void Start()
    {
        // Cached once; the progress callbacks, timers and message handlers all write into this
        // window's sliders and texts.
        gameWindow = HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow;

        // Registers this object as the keyboard's net event listener.
        GameController.Instance.gm.uikeyboard.SetUIkeyNetEvent(this);
    }

    /// <summary>
    /// Splits host at its last colon. For a value ending in ":9000", portStr is ":9000", the colon
    /// is stripped so 9000 is parsed, and host keeps everything before that colon. The string must
    /// contain a colon followed by digits, or Substring or Int32.Parse throws.
    /// </summary>
    public void Connect(string host)
    {
        string portStr = host.Substring(host.LastIndexOf(':'), host.Length - host.LastIndexOf(':'));

        host = host.Remove(host.LastIndexOf(':'), host.Length - host.LastIndexOf(':'));
        Debug.Log(host + "--" + portStr);
        int port = Int32.Parse(portStr.Replace(":", string.Empty));
        peer = new BerryPeer(this, host, port, ConnectType.TCP);

        peer.LoginServer();
    }

    /// <summary>
    /// Needs the peer created by Connect; before that, peer is null and the call throws.
    /// </summary>
    public void SendMessageData(MessageData md)
    {
        peer.GetClient().SendMessage(md);
    }

    #region 重写
    /// <summary>
    /// Only Error and OffLine are handled; other statuses are ignored. Every timer of this
    /// behaviour stops, so the clock and the simulated opponent freeze. The dialog's confirm closes
    /// the game window and Panel_RankPass and returns to Canvas_Main_New.
    /// </summary>
    public void OnConnectStatusChange(ConnectStatus connectStatus)
    {
        if (connectStatus == ConnectStatus.Error || connectStatus == ConnectStatus.OffLine)
        {
            base.StopAllCoroutines();
            UIDialog.Instance.ShowDialog("警告！！", "您已于服务器断开连接！！！", () =>
            {
                HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
                HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_RankPass").Shut();
                HWindowManager.Instance.GetWindow("Canvas_Main_New").Display();
            }, null);
        }
    }
    /// <summary>
    /// 正式开始
    /// </summary>
    public void StartReally()
    {
        // Marks the match as server-backed and starts the prepare countdown with the list from the
        // StartGame message.
        isMachine = false;
        SetPreparePanel(playerInfos);
        // The opponent is the first entry whose id differs from the own uid. The list must hold
        // such an entry, or Find returns null and reading playerAvatar throws.
        otherHead = playerInfos.Find((v1) => { return v1.playerID != PlayerData.userinfo.uid; }).playerAvatar;
        otherName = playerInfos.Find((v1) => { return v1.playerID != PlayerData.userinfo.uid; }).playerName;

        // Runs on every value input. Progress counts inputs minus errors: with 30 blanks, 12
        // inputs and 2 errors, selfprogress is 10, the slider is about 0.33 and the label reads
        // "10/30".
        GameController.Instance.OnValueInput = (int index, string value) =>
        {
            int blankNum = GameController.Instance.GetBlankCount();
            int inputNum = GameController.Instance.GetInputCount() - GameController.Instance.errorNums;
            gameWindow.slider_self.value = inputNum * 1f / blankNum;
            selfprogress = inputNum;
            gameWindow.slider_net.text_selfprogress.text = inputNum + "/" + GameController.Instance.GetBlankCount();

            Debug.LogError(inputNum * 1f / blankNum);
            // Timers are stopped before the finish message so nothing ticks after the result.
            // PlayerWin tells the server this side finished, and the opponent handles it as a loss.
            if (selfprogress >= blankNum)
            {
                base.StopAllCoroutines();

                MessageData md = new MessageData();

                md.SetOperationCode(OperationCode.PlayerWin);
                SendMessageData(md);

                // Finish(0) is the winning branch: the result panel shows Win1 and the win is
                // reported.
                Finish(0);
            }
            else
            {
                // The opponent receives this aysnProgress as a progress update.
                MessageData md = new MessageData();
                md.SetOperationCode(OperationCode.aysnProgress);
                md.AddInt(selfprogress);
                SendMessageData(md);
            }

        };
    }

    /// <summary>
    /// Sets up a simulated match without the server. It stops timers left from an earlier match and
    /// draws the opponent's name and an avatar key from 1 to 5. The opponent's score is the own
    /// score plus a draw from -3 to 2, clamped to 0..1000. The opponent's id of 110 only places it
    /// on the right card as long as it differs from the own uid.
    /// </summary>
    public void StartMacmine()
    {
        base.StopAllCoroutines();
        isMachine = true;
        Debug.Log("开启机器人");
        List<PlayerInfo> joinPlayerInfo = new List<PlayerInfo>();
        otherHead = "" + UnityEngine.Random.Range(1, 6);
        otherName = machineNames[UnityEngine.Random.Range(0, machineNames.Length)];
        joinPlayerInfo.Add(new PlayerInfo(PlayerData.userinfo.uid, PlayerData.userinfo.nikename, PlayerData.userinfo.avatar, score));

        joinPlayerInfo.Add(new PlayerInfo(110, otherName, otherHead, Mathf.Clamp(score + UnityEngine.Random.Range(-3, 3), 0, 1000)));
        SetPreparePanel(joinPlayerInfo);


        // Seed drawn locally from 0 to 9,999,999. Setting it after SetPreparePanel works because
        // StartGame reads mapseed only when the three-second timer fires.
        mapseed = UnityEngine.Random.Range(0, 10000000);


        // Same progress tracking as in StartReally, but nothing is sent; the simulated opponent
        // runs in SetPreparePanel's timer.
        GameController.Instance.OnValueInput = (int index, string value) =>
        {
            int blankNum = GameController.Instance.GetBlankCount();
            int inputNum = GameController.Instance.GetInputCount() - GameController.Instance.errorNums;
            gameWindow.slider_self.value = inputNum * 1f / blankNum;
            selfprogress = inputNum;
            gameWindow.slider_net.text_selfprogress.text = inputNum + "/" + GameController.Instance.GetBlankCount();

            Debug.LogError(inputNum * 1f / blankNum);
            if (selfprogress >= blankNum)
            {
                base.StopAllCoroutines();
                Finish(0);

            }
        };
    }

    #region 对战开始的准备计时器业务

    /// <summary>
    /// 对战开始的准备计时器业务
    /// </summary>
    /// <param name="joinPlayerInfo"></param>
    public void SetPreparePanel(List<PlayerInfo> joinPlayerInfo)
    {
        // Counters are reset here, so every match starts from zero.
        selfprogress = 0;
        otherprogress = 0;
        time = 0;
        GameMain.Instance.SetGameMode("net", -1);
        UIPanel panel = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Players");

        // The match is found: the window's search counter stops.
        panel.windowParent.StopAllCoroutines();
        panel.Display();
        Transform myPanelTs = panel.transform.Find("Image_left");
        Transform otherPanelTs = panel.transform.Find("Image_right");
        // An entry whose id equals the own uid fills the left card, and every other entry fills
        // the right one. With more than two entries, the last other entry is the one left showing.
        for (int i = 0; i < joinPlayerInfo.Count; i++)
        {
            Debug.Log(joinPlayerInfo[i].playerID + "-" + joinPlayerInfo[i].playerScore + "-" + joinPlayerInfo[i].playerName);

            if (joinPlayerInfo[i].playerID == PlayerData.userinfo.uid)
            {
                myPanelTs.Find("Text_name").GetComponent<Text>().text = joinPlayerInfo[i].playerName;
                myPanelTs.Find("Text_score").GetComponent<Text>().text = "" + joinPlayerInfo[i].playerScore;
                myPanelTs.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo[i].playerAvatar);

            }
            else
            {
                otherPanelTs.Find("Text_name").GetComponent<Text>().text = joinPlayerInfo[i].playerName;
                otherPanelTs.Find("Text_score").GetComponent<Text>().text = "" + joinPlayerInfo[i].playerScore;
                otherPanelTs.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo[i].playerAvatar);
            }
        }

        // After three seconds the panel closes and StartGame builds the board. The opponent timer
        // and the match clock start in the same callback, so they run alongside StartGame's own
        // three-second input countdown.
        base.StartCoroutine(HTimer.Timing(3f, () =>
        {
            panel.Shut();
            StartGame(joinPlayerInfo, "");
            if (isMachine)
            {
                int machineNum = 0;
                base.StartCoroutine(HTimer.IntervalTiming(1f, () =>
                {
                    // Each second the simulated opponent fills one blank with a chance of 9 in 100
                    // (draws 91 to 99). On a 30-blank board that takes about 333 seconds on
                    // average. Reaching the blank count stops all timers and ends the match as a
                    // loss.
                    if (UnityEngine.Random.Range(0, 100) > 90)
                    {
                        machineNum++;
                        int blankNum = GameController.Instance.GetBlankCount();
                        gameWindow.slider_ouhter.value = machineNum * 1f / blankNum;

                        Debug.LogError(machineNum);

                        gameWindow.slider_net.text_outherProgress.text = machineNum + "/" + GameController.Instance.GetBlankCount();
                        otherprogress = machineNum;
                        if (machineNum >= blankNum)
                        {
                            base.StopAllCoroutines();
                            Finish(1);
                        }
                    }
                }));
            }
            // Match clock: ticks every second for up to 1800 seconds, adding to time and showing
            // the timer's value; its end callback does nothing.
            base.StartCoroutine(HTimer.IntervalTiming(1800f, 1f, (v) =>
            {
                time++;
                gameWindow.slider_net.text_time.text = GameUtils.IntToTiemrStr((int)v);
            }, () =>
            {
            }));
        }));

    }



    /// <summary>
    /// 战斗开始业务
    /// </summary>
    /// <param name="joinPlayerInfo"></param>
    /// <param name="maps"></param>
    public void StartGame(List<PlayerInfo> joinPlayerInfo, string maps)
    {
        panel_finish = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_finish") as UIPanelDuizhanFinish;
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        string mapStr = GameCore.Instance.CreateRandomMap(mapseed, 3);
        GameMain.Instance.StartGame(0, false, mapStr, -1);


        // The own entry fills the self slider, name and score; any other entry fills the
        // opponent's. Both sliders start at zero.
        for (int i = 0; i < joinPlayerInfo.Count; i++)
        {
            if (joinPlayerInfo[i].playerID == PlayerData.userinfo.uid)
            {
                Debug.Log(gameWindow);
                gameWindow.slider_net.text_selfName.text = joinPlayerInfo[i].playerName;

                gameWindow.slider_net.text_selfScore.text = "" + joinPlayerInfo[i].playerScore;
                gameWindow.slider_self.value = 0;
                gameWindow.slider_self.transform.Find("Image_Head").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo[i].playerAvatar);

            }
            else
            {
                Debug.Log(joinPlayerInfo[i].playerName + "别人 " + joinPlayerInfo[i].playerID);
                gameWindow.slider_net.text_outherName.text = joinPlayerInfo[i].playerName;
                gameWindow.slider_net.text_outherScore.text = "" + joinPlayerInfo[i].playerScore;
                gameWindow.slider_ouhter.transform.Find("Image_Head").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo[i].playerAvatar);
                gameWindow.slider_ouhter.value = 0;

            }
        }


        // Labels start at "0/N", with N read from GameController after the board is started.
        gameWindow.slider_net.text_selfprogress.text = "0/" + GameController.Instance.GetBlankCount();
        gameWindow.slider_net.text_outherProgress.text = "0/" + GameController.Instance.GetBlankCount();

        //开始
        GameController.Instance.isLockInput = true;
        gameWindow.slider_net.InitStatus();



        // Input stays locked during a three-second countdown shown in back_timer. The end callback
        // unlocks input and calls PlayStatus.
        gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = "3";
        base.StartCoroutine(HTimer.IntervalTiming(3f, 1f, (t) =>
        {
            gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = (int)t + "";
        }, () =>
        {
            GameController.Instance.isLockInput = false;
            gameWindow.slider_net.PlayStatus();
        }));


    }



    #endregion

    /// <summary>
    /// Asks the server for a match with SearchPalyer and the own info. The handler below starts a
    /// real match on StartGame or a simulated one on MachineMode.
    /// </summary>
    public void SearchRoom()
    {
        MessageData md = new MessageData();
        md.SetOperationCode(OperationCode.SearchPalyer);
        PlayerInfo info = new PlayerInfo(PlayerData.userinfo.uid, PlayerData.userinfo.nikename, PlayerData.userinfo.avatar, score);
        md.AddObject(info);

        peer.GetClient().SendMessage(md);
    }

    /// <summary>
    /// On first connect, the nickname is sent with LoginServer.
    /// </summary>
    public void OnFristConnect(BerryClient client)
    {
        MessageData pd = new MessageData();
        pd.SetOperationCode(OperationCode.LoginServer);
        pd.AddString(PlayerData.userinfo.nikename);
        client.SendMessage(pd);
    }

    public void OnItemParentClick(UIKey key)
    {
        // Only logs the correct-input count (inputs minus errors); progress itself is handled by
        // the OnValueInput callback.
        int inputNum = GameController.Instance.GetInputCount() - GameController.Instance.errorNums;
        Debug.LogError(inputNum);
    }

    public void OnReceiveHandler(MessageData messageData)
    {
        // StartGame: match found; MachineMode: simulated opponent; aysnProgress: opponent progress;
        // PlayerWin: opponent finished; PlayerSurrender: opponent surrendered; CLOCKOVER: time limit.
        switch (messageData.GetOperationCode())
        {
            case OperationCode.StartTime:
                {
                    Debug.Log(messageData.GetInt());
                    break;
                }
            case OperationCode.StartGame:
                {
                    Debug.LogError("开战！！！！！");
                    // The list is cleared first so players of an earlier match do not remain. The
                    // seed int is read first, then the list is filled from the rest of the
                    // message.
                    playerInfos.Clear();
                    mapseed = messageData.GetInt();
                    messageData.Pakcet2Object(playerInfos);
                    Debug.LogError(playerInfos[0].playerName);
                    StartReally();
                    break;
                }
            case OperationCode.MachineMode:
                {
                    StartMacmine();
                    break;
                }
            case OperationCode.aysnProgress:
                {
                    // The opponent's count is taken as sent and shown as a fraction of the local
                    // blank count.
                    int progress = messageData.GetInt();
                    otherprogress = progress;
                    gameWindow.slider_ouhter.value = progress * 1f / GameController.Instance.GetBlankCount();
                    gameWindow.slider_net.text_outherProgress.text = progress + "/" + GameController.Instance.GetBlankCount();

                    break;
                }
            case OperationCode.PlayerWin:
                {
                    Debug.LogError("失败！");
                    // The opponent filled every blank; its last input came as this PlayerWin, not as aysnProgress.
                    otherprogress = GameController.Instance.GetBlankCount();
                    Finish(1);
                    break;
                }
            case OperationCode.OutherOffLine:
                {

                    break;
                }
            case OperationCode.PlayerSurrender:
                {
                    // PlayerSurrender means the opponent surrendered, so this side wins.
                    Finish(0);
                    // Finish runs first, so the result panel and win report come before the
                    // dialog; confirming closes the game window.
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10115"), GameUtils.TransText("10116"), () =>
                    {
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
                    }, null);
                    break;
                }
            case OperationCode.CLOCKOVER:
                {
                    Debug.Log("时间到！");
                    // The time limit ends the match without Finish: timers stop, no result is
                    // shown or reported, and the dialog leads back to Canvas_Main_New.
                    base.StopAllCoroutines();
                    UIDialog.Instance.ShowDialog("提示", "对战时间结束，请您重新匹配", () =>
                    {
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
                        HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_RankPass").Shut();
                        HWindowManager.Instance.GetWindow("Canvas_Main_New").Display();
                    }, null);
                    break;
                }

        }
    }
    #endregion
    /// <summary>
    /// 输赢面板动画
    /// </summary>
    /// <param name="i"></param>
    public void Finish(int i)
    {
        // All timers stop first, so neither the clock nor the simulated opponent changes the
        // values shown. SummaryResult starts its own timer afterwards, which this stop would
        // otherwise cancel.
        base.StopAllCoroutines();
        // 0 means this side won and shows Win1; any other value shows Win3. Both get own progress,
        // elapsed time, and the opponent's name, progress and avatar; the 2 is passed as is.
        if (i == 0)
        {
            panel_finish.Win1(selfprogress, GameUtils.IntToTiemrStr(time), otherName, otherprogress, 2, otherHead);
        }
        else
        {
            panel_finish.Win3(selfprogress, GameUtils.IntToTiemrStr(time), otherName, otherprogress, 2, otherHead);
        }
        SummaryResult(i);
    }

    /// <summary>
    /// 认输
    /// </summary>
    public void Surrender()
    {
        // Only a server match notifies the opponent, since a simulated one has no one to tell.
        // Either way this side loses through Finish(1).
        if (!isMachine)
        {
            MessageData res = new MessageData();
            res.SetOperationCode(OperationCode.PlayerSurrender);
            SendMessageData(res);
        }
        Finish(1);
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10117"), GameUtils.TransText("10118"), () =>
        {
            HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
        }, null);

    }


    /// <summary>
    /// 同步时间
    /// </summary>
    /// <param name="client"></param>
    public void OnSyncResponse(BerryClient client)
    {

    }

    /// <summary>
    /// Closes the peer and stops the timers; does nothing before Connect.
    /// </summary>
    public void Disconnect()
    {
        if (peer != null)
        {
            peer.CloseServer();

            base.StopAllCoroutines();
        }
    }

    /// <summary>
    /// The peer is pumped from the frame loop once Connect has created it.
    /// </summary>
    private void Update()
    {
        if (peer != null)
        {
            peer.Run();
        }
    }
    void OnApplicationQuit()
    {
        // Closing the application also closes the connection.
        Disconnect();
    }

    public void SummaryResult(int type)
    {

        // Type 0 posts to the win endpoint, and any other value posts to the failed one. The last
        // delegate builds the body from the own uid and -1. Both result delegates are empty, so
        // the outcome of the post is ignored. One second later the active window is refreshed.
        if (type == 0)//赢
        {

            BerryNetObj.Instance.HttpPostBytes("http://203.0.113.10:8080/VersuServer/num/saveWinGameData.action",
             (b) =>
             {
             }, (e) =>
             {
             }, () =>
             {
                 MessageData data = new MessageData();
                 data.AddInt( PlayerData.userinfo.uid);
                 data.AddInt( -1);
                 return data;
             });
        }
        else
        {
            BerryNetObj.Instance.HttpPostBytes("http://203.0.113.10:8080/VersuServer/num/saveFialedGameData.action",
            (b) =>
            {
            }, (e) =>
            {
            }, () =>
            {
                MessageData data = new MessageData();
                data.AddInt(PlayerData.userinfo.uid);
                data.AddInt(-1);
                return data;
            });
        }


        base.StartCoroutine(HTimer.Timing(1f, () =>
        {
            HWindowManager.Instance.RefirshActiveWindow();
        }));
    }
}
