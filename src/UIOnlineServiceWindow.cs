/*
 * Runs the online duel flow. On enable it shows a banner, connects the net service, caches the
 * game HUD window and resets the counters. SearchPlayer asks the service for a room and updates a
 * waiting counter once a second. Server messages reach OnReceiveHandler and are dispatched on
 * OperationCode bytes: login is answered with the device id, PrepareGame fills the players panel,
 * and StartGame builds the map and runs a countdown with input locked. Progress, time and bot
 * messages update the HUD. Finishing the puzzle sends PlayerWin, and closing the window
 * disconnects.
 */
using UnityEngine;
using UnityEngine.UI;
using BerryServer;
using ExitGames.Client.Photon;

/// <summary>
/// Byte message codes read and written through MessageData. OnReceiveHandler switches on them, and
/// LoginServer and PlayerWin are also sent out from this window.
/// </summary>
public class OperationCode {

    public const byte None = 00;
    public const byte LoginServer = 01;
    public const byte SearchPalyer = 02;
    public const byte StartGame = 03;
    public const byte StartTime = 04;
    public const byte aysnProgress = 05;
    public const byte OutherOffLine = 06;
    public const byte PlayerWin = 07;
    public const byte PlayerSurrender = 08;
    public const byte PrepareGame = 09;
    public const byte CLOCKOVER = 10;
    public const byte MachineMode = 11;
    public const byte OFFLINE = 12;

}

public  class UIOnlineServiceWindow : HWindowBase
{
    public RectTransform top;
    public UIPanelDuizhanFinish panel_finish;
    /// <summary>
    /// Set to Gaming on PrepareGame, and back to Lobby on PlayerWin, PlayerSurrender or a local
    /// finish.
    /// </summary>
    public OnlineStatus onlineStatus = OnlineStatus.Lobby;
    private BerryPeer berryRoomPeer ;

    private string roomID;
    private bool isMachine;
    private bool isRejoin;
    public TheNewNetService newNetService;

    /// <summary>
    /// A single instance is kept and passed to Pakcet2Object on every StartGame, while PrepareGame
    /// decodes into a fresh Bnuser2 each time.
    /// </summary>
    private Bnuser2 bu2 = new Bnuser2();
    public Button btnSearchPlayer;
    private UIMainGameWindow gameWindow;
    /// <summary>
    /// Filled-blank counts for the two players. outherCount is rebuilt from the progress fraction
    /// the server sends.
    /// </summary>
    int selfCount =0 , outherCount =0;
    int time = 0;
    /// <summary>
    /// Holds the search ticker. The StopAllCoroutines calls on enable, on disable and in the debug
    /// handler also stop it.
    /// </summary>
    Coroutine macthCoroutine;

    protected override void OnCreate()
    {

        base.OnCreate();
        // Same tall-screen test as the other windows, done in float: 2436/1125 is about 2.17,
        // which passes the > 2 test.
        if ((float)Screen.height / Screen.width > 2)
        {
            
            top.anchoredPosition = new Vector2(0, -270);
        }

        btnSearchPlayer.onClick.AddListener(delegate {
            SearchPlayer();
        });
    }

    public void HideDialogPage()
    {
        UIDialog.Instance.Shut();
    }

    public void HandleRoomOperationResponse(MessageData operationResponse)
    {
    }
    /// <summary>
    /// Any debug callback from matchmaking aborts the search, closes the window, drops the connection
    /// and shows an error dialog.
    /// </summary>
    public  void HandleMatchhDebug(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        StopAllCoroutines();
        CloseWindow();
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10113"),delegate { }, null);

    }
    public  void HandleOperationResponse(OperationResponse operationResponse)
    {
    }

    public void ReJoinRoom(string roomID,string server) {
    }

    public void SearchPlayer() {

        // Disabling the button keeps repeated taps from starting several searches. No code in this
        // class turns it back on.
        btnSearchPlayer.interactable = false;
        (GetChildPanel(UIPanelName.Panel_RankPass).transform.Find("Button_Match")).GetComponentInChildren<Text>().text = GameUtils.TransText("15012");

        Text textTips = (GetChildPanel(UIPanelName.Panel_RankPass) as UIPanelDuizhanRank).text_tips;

        newNetService.SearchRoom();
        int count = 0;
        // Ticks every second, increments count and substitutes it into text 15011, so the third
        // tick shows 3.
        macthCoroutine =  StartCoroutine(HTimer.IntervalTiming(1, delegate {
            string str = ChartManager.Instance.GetTextByID("15011");
            count++;
            textTips.text = GameUtils.StrReplace(str, string.Empty + count);
        }));
    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        // Stops coroutines left from an earlier session, such as an old search ticker or
        // countdown, before reconnecting.
        StopAllCoroutines();
        SDKManager.instance.ShowBanner();
        newNetService.Connect("203.0.113.10:8051");

        // Cached here because OnReceiveHandler writes every HUD value through gameWindow. Messages
        // that need it must arrive after this enable.
        gameWindow = HWindowManager.Instance.GetWindow(WindowName.Canvas_Main_Game) as UIMainGameWindow;

        // Clears the completion hook and the input callbacks, so handlers left from an earlier
        // match no longer fire.
        GameController.Instance.onGameComplete -= OnGamefinish;
        GameController.Instance.OnValueInput = null;
        GameController.Instance.OnOperateion = null;
        selfCount = 0;
        outherCount = 0;
        time = 0;
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        StopAllCoroutines();
    }

    public void CloseWindow()
    {
        Shut();
        // Shut runs first and the connection is dropped afterwards.
        newNetService.Disconnect();
    }


    void Update()
    {
    }


    public void OnReceiveHandler(MessageData messageData)
    {
        switch (messageData.GetOperationCode())
        {
            // The server's LoginServer message is answered with a LoginServer message carrying
            // this device's unique identifier, after any open dialog is closed.
            case OperationCode.LoginServer:
                UIDialog.Instance.Shut();
                MessageData md_1 = new MessageData();
                md_1.SetOperationCode(OperationCode.LoginServer);
                md_1.AddString(UnityEngine.SystemInfo.deviceUniqueIdentifier);
                newNetService.SendMessageData(md_1);
                break;

            case OperationCode.StartGame://开始对战游戏
                Debug.Log("开始游戏");
                GetChildPanel(UIPanelName.Players).Shut();
                messageData.Pakcet2Object(bu2);
                GameMain.Instance.SetGameMode(Constant.net,-1);
                // The map comes from numid and level in the packet, and the game then starts at
                // level index 0 in net mode.
                string map = GameCore.Instance.CreateRandomMap(bu2.numid, bu2.level);
                GameMain.Instance.StartGame(0, false, map, -1);
                HWindowManager.Instance.GetWindow(WindowName.Canvas_Main_Game).Display();

                for (int i = 0; i < bu2.list.Count; i++)
                {
                    // Players are split by comparing each UID with the local uid. The match fills
                    // the self fields and any other entry fills the opponent fields, so with more
                    // than two entries the last non-local one wins.
                    if(bu2.list[i].UID == PlayerData.userinfo.uid){
                        Debug.Log(bu2.list[i].name + "自己 " + bu2.list[i].UID);
                        gameWindow.slider_net.text_selfName.text = bu2.list[i].name;
                        gameWindow.slider_net.text_selfScore.text = string.Empty+bu2.list[i].score;
                        gameWindow.slider_self.value = 0;
                    }
                    else
                    {
                        Debug.Log(bu2.list[i].name + "别人 " + bu2.list[i].UID);
                        gameWindow.slider_net.text_outherName.text = bu2.list[i].name;
                        gameWindow.slider_net.text_outherScore.text = string.Empty+ bu2.list[i].score;
                        gameWindow.slider_ouhter.value = 0;
                    }
                }

                // Both labels start at zero of the same blank count; a 45-blank map shows "0/45".
                gameWindow.slider_net.text_selfprogress.text = "0/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = "0/" + GameController.Instance.GetBlankCount();

                // Input stays locked during the countdown and is unlocked only in the completion
                // delegate below.
                GameController.Instance.isLockInput = true;
                gameWindow.slider_net.InitStatus();
                gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = "3";
                // The label is set to "3" first because the tick callback only writes (int)t. When
                // the timer ends, input unlocks and PlayStatus runs.
                StartCoroutine(HTimer.IntervalTiming(3, 1, delegate (float t) {
                    gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = (int)t + string.Empty;
                }, delegate
                {
                    GameController.Instance.isLockInput = false;
                    gameWindow.slider_net.PlayStatus();
                }));

                
                break;

            case OperationCode.StartTime://刷新时间
                // The server sends the time as an int, and IntToTiemrStr formats it for the label.
                time = messageData.GetInt();
                gameWindow.slider_net.text_time.text = GameUtils.IntToTiemrStr(time);
                break;
            case OperationCode.aysnProgress://刷新插值的进度
                float p = messageData.GetFloat();//获取进度
                // Progress arrives as a fraction. With p = 0.5 and 45 blanks, (int)22.5 gives 22,
                // shown as "22/45", while the slider gets the raw 0.5.
                outherCount = (int)(p * GameController.Instance.GetBlankCount());
                gameWindow.slider_net.text_outherProgress.text = outherCount + "/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_ouhter.value = p;
                Debug.Log("收到同步操作");
                break;
            case OperationCode.PlayerWin://对方胜利
                // Only the status changes here; the HUD and the game are left as they are.
                onlineStatus = OnlineStatus.Lobby;
                break;
            case OperationCode.PlayerSurrender:
                onlineStatus = OnlineStatus.Lobby;
                break;
            case OperationCode.PrepareGame://准备游戏

                
                UIDialog.Instance.Shut();
                // The status changes to Gaming when the pairing is announced, before the StartGame
                // message.
                onlineStatus = OnlineStatus.Gaming;
                Bnuser2 bu = new Bnuser2();
                messageData.Pakcet2Object(bu);
                UIPanel p_players = GetChildPanel(UIPanelName.Players);
                p_players.Display();
                Transform tranPlayer_left = (p_players.transform.Find("Image_left"));
                Transform tranPlayer_right = (p_players.transform.Find("Image_right"));
                
                for (int i = 0; i< bu.list.Count; i++)
                {

                    // Same UID split as in StartGame: the local player goes to the left image and
                    // any other player to the right.
                    if (bu.list[i].UID == PlayerData.userinfo.uid)
                    {
                        (tranPlayer_left.Find("Text_name")).GetComponent<Text>().text = bu.list[i].name;
                        (tranPlayer_left.Find("Text_score")).GetComponent<Text>().text = string.Empty + bu.list[i].score;

                    }
                    else
                    {
                        (tranPlayer_right.Find("Text_name")).GetComponent<Text>().text = bu.list[i].name;
                        (tranPlayer_right.Find("Text_score")).GetComponent<Text>().text = string.Empty + bu.list[i].score;
                    }

                }
                break;


            case OperationCode.CLOCKOVER://超时
                break;
            case OperationCode.MachineMode://
                float pro_machine = messageData.GetFloat();//获取进度
                // Bot progress is rounded down to whole blanks before it drives the slider. 0.5
                // with 45 blanks gives 22/45, about 0.489, rather than 0.5.
                float result = (int)(pro_machine * GameController.Instance.GetBlankCount()) / (float)GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = (int)(pro_machine * GameController.Instance.GetBlankCount()) + "/" + GameController.Instance.GetBlankCount();
                Debug.Log("机器人的进度："+ result + "--" + pro_machine + "---" + pro_machine * GameController.Instance.GetBlankCount() + "--" + GameController.Instance.GetBlankCount());
                gameWindow.slider_ouhter.value = result;
                outherCount = (int)(pro_machine * GameController.Instance.GetBlankCount());
                break;
        }
    }


    public void Surrender()
    {
        newNetService.Surrender();
    }
    //游戏完成的委托
    public void OnGamefinish() {
        // Reports the local win as a PlayerWin message with no payload, then returns the status to
        // Lobby.
        MessageData messageData_1 = new MessageData();
        messageData_1.SetOperationCode(OperationCode.PlayerWin);
        newNetService.SendMessageData(messageData_1);
        onlineStatus = OnlineStatus.Lobby;

    }

    public void OnSyncResponse(BerryClient client) {
       
    }
}
