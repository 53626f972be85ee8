/*
 * Drives the game's top-level UI from button handlers and the back key: it starts normal, test and
 * random-map games, fills the shared help panel, returns to the main menu, and gates several
 * features behind a privacy-policy check. Windows and panels are looked up by name through
 * HWindowManager. Game state is changed through GameMain and GameController, either before or
 * after the game window is shown. Update sends the Escape or B key to the topmost active child
 * panel, or else to the top window. A stored "policy" user entry decides whether a feature opens
 * at once or first goes through a confirm dialog and the policy panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public GameObject nightMask;
    /// <summary>
    /// Cached Java class handle; it stays null until Helper is first read.
    /// </summary>
    AndroidJavaClass helper;
    public AndroidJavaClass Helper {
        // Creates the helper class on the first read and calls its static init with the current
        // activity from UnityPlayer. Later reads return the cached handle without calling init
        // again.
        get {
            if (helper!= null) {
                return helper;
            }
            helper = new AndroidJavaClass("com.berry.helper.UnityHelper");
            // The UnityPlayer class handle is needed only to fetch the activity, so the using
            // block disposes it while helper is kept.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                helper.CallStatic("init", jo);
            }
            return helper;
        }
    }

    /// <summary>
    /// Set in Awake so other code can reach the controller; if several instances wake, the last one
    /// to run Awake wins.
    /// </summary>
    public static UIController instance;
    bool isNight = false;
    void Awake() {
        instance = this;
    }
    void Start () {
        // Keeps the screen from dimming or locking while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
	/// <summary>
	/// Example: in a window with one open child panel, only the panel receives Escape, and the
	/// window is reached only on a press where no child panel is active. A panel whose Escape
	/// override is empty, as in UIPanelGamePause, swallows the key while it is the peeked panel.
	/// </summary>
	void Update () {
	    //esc 按键处理
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.B)) {
            HWindowBase window = HWindowManager.Instance.PeekWindow();
            //优先关闭当前window的子panel
            if (window != null && window.GetActiveChildCount() >= 1) {
                UIPanel panel = window.PeekPanel();
                Debug.Log(panel.name);
                panel.Escape();
            }else {
                // Falls back to the top window only when the manager reports at least one active
                // window.
                if (HWindowManager.Instance.GetActiveWindowCount() >= 1)
                {
                    window.Escape();

                }
            }
        }
    }

    public void JoinDunzhan()
    {
        // onlineStatus is reset to Default before Display, so the window opens in its default
        // state whatever status an earlier visit left.
        UIOnlineServiceWindow online = HWindowManager.Instance.GetWindow("Canvas_Online") as UIOnlineServiceWindow;
        online.onlineStatus = OnlineStatus.Default;
        online.Display();
    }

    public void WeixinLogin()
    {
        YZADHandler.WXLogin();
    }
    public void NightMode() {
        // isNight starts false, so the first call shows the mask and the next call hides it.
        isNight = !isNight;
        nightMask.SetActive(isNight);
    }
    public void CommentApp() {
        
    }

    public void ExitGame()
    {
        // Application.Quit is ignored in the Unity editor and ends the app in a built player.
        Application.Quit();
    }
    /// <summary>
    /// mode is expected as two parts joined by '_', for example "9_5"; with no underscore, reading
    /// modelvel[1] throws. A one-argument call binds to this overload, because C# prefers it to
    /// StartGame(string, int), which would need its default filled in.
    /// </summary>
    public void StartGame(string mode)
    {
        // The mode is set before the level check, so an early return below leaves the new mode set
        // without starting a game.
        GameMain.Instance.SetGameMode(mode, -1);
        string[] modelvel= mode.Split('_');
        if (modelvel[1] =="5")
        {
            // Reads the last stored level under key "9_5" and adds one; an empty value means no
            // level yet and gives 0. Example: stored "3" gives levelIndex 4, and if
            // GetCurrentLevelsMaxCount returns 3, the method returns without showing the game
            // window. A stored value that is not an integer makes int.Parse throw.
            var levelKey = PlayerData.GetUserMate("9_5") == string.Empty ? "0" : (int.Parse(PlayerData.GetUserMate("9_5")) + 1).ToString();
            var levelIndex = int.Parse(levelKey);
            if (levelIndex > GameMain.Instance.GetCurrentLevelsMaxCount()) {
                return;
            }
        }
        if (modelvel[1] == "6")
        {
            // Same check as above, using the value stored under "9_6".
            var levelKey = PlayerData.GetUserMate("9_6") == string.Empty ? "0" : (int.Parse(PlayerData.GetUserMate("9_6")) + 1).ToString();
            var levelIndex = int.Parse(levelKey);
            if (levelIndex > GameMain.Instance.GetCurrentLevelsMaxCount())
            {
                return;
            }
        }
        // The game window is shown before GameMain.StartGame runs. The empty last argument is the
        // map config, which only ZhengDian fills with a generated one.
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        GameMain.Instance.StartGame(0, false, string.Empty);
    }

    /// <summary>
    /// Sets the mode with an explicit level (default -1, the value the one-argument overload
    /// passes) and starts without any stored-level check.
    /// </summary>
    public void StartGame(string mode,int level=-1)
    {
        GameMain.Instance.SetGameMode(mode, level);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        GameMain.Instance.StartGame(0, false, string.Empty);
    }

    /// <summary>
    /// mode has the form "&lt;mode&gt;.&lt;level&gt;"; for example, "9_5.12" sets mode "9_5" and
    /// passes level 12 to StartGame. A missing '.' or a non-numeric level makes the indexing or
    /// int.Parse throw.
    /// </summary>
    public void StartTestGame(string mode) {
        var levelInfo = mode.Split('.');
        GameMain.Instance.SetGameMode(levelInfo[0]);
        // Assigned after SetGameMode, so Test is the value that remains whatever SetGameMode
        // itself wrote.
        GameMain.Instance.gameMode = GameMode.Test;
        // Here the game starts before its window is displayed, the reverse of the other start
        // paths.
        GameMain.Instance.StartGame(0, false, string.Empty,int.Parse(levelInfo[1]));
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        bool iserror = true;
        // Every 0.001 s fills one empty cell with its solution value; the condition lambda reads
        // iserror, so timing continues while inputs are accepted and stops at a rejected one.
        StartCoroutine(HTimer.IntervalTiming(0.001f, () => {
            UISelectItem item=GameController.Instance.GetEmptySelectItem();
            string value = GameController.Instance.GetResultValue(item.index);
            iserror= !GameController.Instance.ValueInput(item, value);
        }, () => !iserror));

    }

    /// <summary>
    /// Each help method follows one pattern: find the named window's "Panel_Help" child, display
    /// it, clear earlier entries, then append a title and entries in order. Entries are numeric
    /// text ids or literal strings; size 60 marks section headings and 45 body lines, as the
    /// literal entries in ShuduGZ show.
    /// </summary>
    public void ShuDuAbout(string window) {
       UIPanelHelp panel= HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(10065);
        panel.AddText(20016, 45, FontStyle.Normal);
        panel.AddText(20017, 60, FontStyle.Normal);
        panel.AddText(20018, 45, FontStyle.Normal);
        panel.AddText(20019, 60, FontStyle.Normal);
        panel.AddText(20020, 45, FontStyle.Normal);
        panel.AddText(20021, 60, FontStyle.Normal);
        panel.AddText(20022, 45, FontStyle.Normal);
        panel.AddText(20023, 60, FontStyle.Normal);
        panel.AddText(20024, 45, FontStyle.Normal);
        // Three blank lines after the last entry leave empty space at the end of the content.
        panel.AddText("\n\n\n", 45, FontStyle.Normal);
    } 

    /// <summary>
    /// Same layout as ShuDuAbout with its own ids. The window argument picks whose help panel is
    /// filled, so one method serves several windows.
    /// </summary>
    public void ShuduDUIZHAN(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(20075);
        panel.AddText(20063, 60, FontStyle.Normal);
        panel.AddText(20064, 45, FontStyle.Normal);
        panel.AddText(20065, 60, FontStyle.Normal);
        panel.AddText(20066, 45, FontStyle.Normal);
        panel.AddText(20067, 45, FontStyle.Normal);
        panel.AddText(20068, 60, FontStyle.Normal);
        panel.AddText(20069, 45, FontStyle.Normal);
        panel.AddText(20070, 60, FontStyle.Normal);
        panel.AddText(20071, 45, FontStyle.Normal);
        panel.AddText(20072, 45, FontStyle.Normal);
        panel.AddText(20073, 60, FontStyle.Normal);
        panel.AddText(20074, 45, FontStyle.Normal);
        panel.AddText("\n\n\n", 45, FontStyle.Normal);
    }
    /// <summary>
    /// Unlike the id-based methods, the title and text here are literal strings, mixed with sprites
    /// that AssetManager loads by name.
    /// </summary>
    public void ShuduGZ(string window) {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle("数独规则");
        panel.AddText("数独的规则", 60, FontStyle.Normal);
        panel.AddText("在空格内填入数字1-9，使得每行、每列和每个宫内数字都不重复。", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz1"),2.0f);
        panel.AddText("注意：数独题目满足条件的答案是唯一的。", 45, FontStyle.Normal);
        panel.AddText("数独的元素", 60, FontStyle.Normal);
        panel.AddText("数独的元素主要包括行、列和宫。这三者划分出数独有三种不同形态的区域，而数独规则就是要求在这些区域内出现的数字都为1~9。", 45, FontStyle.Normal);
        panel.AddText("元素坐标图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz2"),2.0f);
        panel.AddText("行：数独盘面内横向一组九格的区域，用字母表示其位置；", 45, FontStyle.Normal);
        panel.AddText("列：数独盘面内纵向一组九格的区域，用数字表示其位置；", 45, FontStyle.Normal);
        panel.AddText("宫：数独盘面内3×3格被粗线划分的区域，用中文数字表示其位置。", 45, FontStyle.Normal);
        panel.AddText("格的坐标：利用表示行位置的字母和表示列位置的数字定位数独盘面内每个格子的具体位置，如A3格，F8格等。", 45, FontStyle.Normal);
        panel.AddText("\n\n\n", 45, FontStyle.Normal);
        
    }
    /// <summary>
    /// Ten numbered sections, each with a 60-size heading, 45-size explanation text and one sprite
    /// followed by a description of it.
    /// </summary>
    public void ShuduJQ(string window) {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle("数独技巧");
        panel.AddText("1. 宫内排除法", 60, FontStyle.Normal);
        panel.AddText("排除法就是利用数独中行、列和宫内不能填入相同数字的规则，利用已出现的数字对同行、同列和同宫内其他格进行排斥相同数字的方法。", 45, FontStyle.Normal);
        panel.AddText("宫内排除法就是将一个宫作为目标，用某个数字对它进行排除，最终得到这个宫内只有一格出现该数字的方法。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz3"),2.0f);
        panel.AddText("如上图所示，A2、B4和F7三格内的1都对三宫进行排除，这时三宫内只有C9格可以填入1，本图例就是对三宫运用的排除法。", 45, FontStyle.Normal);
        panel.AddText("2. 行列排除法", 60, FontStyle.Normal);
        panel.AddText("行列排除法就是将一行或一列作为目标，用某个数字对它进行排除，最终得到这个行列内只有一格出现该数字的方法。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz4"),2.0f);
        panel.AddText("如上图所示，D2和B8两格内的6都对F行进行排除，这时F行内只有F5格可以填入6，本图例就是对F行运用的排除法。", 45, FontStyle.Normal);


        panel.AddText("3. 区块排除法", 60, FontStyle.Normal);
        panel.AddText("区块排除法就是先利用宫内排除法在某个宫内形成一个区块，利用该区块的排除再结合其他已知数共同确定某宫内只有一格出现该数字的方法。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz5"),2.0f);
        panel.AddText("如上图所示，B4格的7对五宫进行排除，在五宫内形成了一个含数字7的区块。无论该区块中F5格是7还是F6格是7，都可以对F行其他格的7进行排除。再结合H7格的7同时对六宫进行排除，得到六宫内只有D8格可以填7。", 45, FontStyle.Normal);


        panel.AddText("4. 宫内数对占位法", 60, FontStyle.Normal);
        panel.AddText("数对占位法指的是在某个区域中使得某两数只能出现在某两格内，这时虽然无法判断这两个数字的位置，但可以利用两数的占位排斥掉其他数字出现在这两格，再结合排除法就可以间接填出下个数字。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz6"),2.0f);
        panel.AddText("如图所示，利用D行和7列中的已知数3、5对六宫排除，得到在E8和F8两格形成了一个数对，该数对排斥其他数字填入这两格。这时再利用D4和F1两格中的7对六宫进行排除，得到六宫中只有E7格可以填入7。", 45, FontStyle.Normal);

        panel.AddText("5. 唯余解法", 60, FontStyle.Normal);
        panel.AddText("唯余法就是利用数独中每格内都只有9种数字的可能性，如果某格中有8种数字都不能填，只能填入唯一未出现数字的方法。技巧示意图：", 45, FontStyle.Normal);
       
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz7"),2.0f);
        panel.AddText("如上图所示，C行有已知数1、2；三宫有已知数3、4、5；9列有已知数5、6、7、8，上述8种不同的数字，同时对C9格产生影响，使得C9格不能填入这8种数字，得到C9格内只能填入数字9，否则就出现同行、同列或同宫中数字相同的情况。", 45, FontStyle.Normal);


        panel.AddText("6. 行列区块法", 60, FontStyle.Normal);
        panel.AddText("行列区块法指的是利用行列排除，在某行或列内制造出一个区块，利用该区块对该区块所在宫的其他格进行删除的方法。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz8"),2.0f);
        panel.AddText("如上图所示，A9和I2两格的1对5列进行排除，使得5列的1只能在D5、E5和F5三格之中，这时在5列内制造了一个含5的区块，该区块同时也存在于五宫中，所以可以排除掉五宫其它格中的1。这时再结合D行和6列的已知数字，可以唯余得到D6格内只能填入9。", 45, FontStyle.Normal);


        panel.AddText("7. 行列内数对占位法", 60, FontStyle.Normal);
        panel.AddText("数对占位法，在上面的宫内数对占位法中，我们已经学过数对占位法，这里讲的是数对出现行列里的情况，这时的观察难度会大大增加，本技巧也属于难度较大的技巧之一。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz9"),2.0f);
        panel.AddText("如图所示，利用四宫和8列的已知数2、7，同时对F行进行排除，在F行得到数字2、7只能填在F6和F9两格内，这时在F行的这两格内形成2、7数对。再观察A7和H8两格的8对六宫的排除，六宫内只有E9格内可以填入8。", 45, FontStyle.Normal);
        panel.AddText("8. 数组占位法", 60, FontStyle.Normal);
        panel.AddText("数组占位法是在数对占位法基础上，由两数占两格变为三数占三格的方法。技巧使用理论与数对占位法是相同的，但观察难度提升了很多。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz10"),2.0f);
        panel.AddText("如图所示，利用E行和5列内的已知数2、4、6同时对五宫进行排除，得到在五宫内数字2、4、6只能填在D4、F4和F6三格内。由于五宫内数组2、4、6的占位，再观察B6和I5两格内的7对五宫进行排除，得到五宫内只有E4格可以填入7。上例是在宫内形成的数组占位，同理数组也可以在行列中出现。", 45, FontStyle.Normal);
       
        panel.AddText("9．显性数对", 60, FontStyle.Normal);
        panel.AddText("显性数对是指利用对格内数字的唯余，使某两格内都只剩余相同的两个候选数，恰好这两格又在同行、同列或同宫的情况。这种情况形成的数对称为显性数对，或唯余数对。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz11"),2.0f);
        panel.AddText("如图所示，B6和F6两格由于被周围数字的影响，这两格内都只剩余候选数5、6，恰好这两格又都处于6列内。这时，6列的5和6只能在这两格内并结合G1格的5对八宫进行排除，得到八宫的5只能填在I4格内。", 45, FontStyle.Normal);
        panel.AddText("10. 显性数组", 60, FontStyle.Normal);
        panel.AddText("显性数组是在显性数对基础上进行提高的技巧。指利用对格内数字的唯余，使某三格内都只剩余相同的三个候选数，恰好这三格又在同行、同列或同宫的情况。技巧示意图：", 45, FontStyle.Normal);
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz12"),2.0f);
        panel.AddText("如图所示，E3、E7和E9三格由于被周围数字的影响，这三格内都只剩余候选数4、5、9，恰好这三格又都处于E行内。并结合B4和H6格的4对五宫进行排除，得到五宫的4只能填在F5格内。", 45, FontStyle.Normal);
        panel.AddText("\n\n\n", 45, FontStyle.Normal);
    }
    /// <summary>
    /// Same id-based pattern as ShuDuAbout, using ids 20000 to 20015.
    /// </summary>
    public void ShuduZhengdian(string window) {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(20000);
        panel.AddText(20001, 60, FontStyle.Normal);
        panel.AddText(20002, 45, FontStyle.Normal);
        panel.AddText(20003, 45, FontStyle.Normal);
        panel.AddText(20004, 45, FontStyle.Normal);
        panel.AddText(20005, 60, FontStyle.Normal);
        panel.AddText(20006, 45, FontStyle.Normal);
        panel.AddText(20007, 45, FontStyle.Normal);
        panel.AddText(20008, 60, FontStyle.Normal);
        panel.AddText(20009, 45, FontStyle.Normal);
        panel.AddText(20010, 45, FontStyle.Normal);
        panel.AddText(20011, 45, FontStyle.Normal);
        panel.AddText(20012, 45, FontStyle.Normal);
        panel.AddText(20013, 45, FontStyle.Normal);
        panel.AddText(20014, 60, FontStyle.Normal);
        panel.AddText(20015, 45, FontStyle.Normal);
        panel.AddText("\n\n\n",45,FontStyle.Normal);


    }

    //返回主菜单
    public void BackMainUI()
    {
        // Progress is saved and the status reset before GameController.Clear runs, and the game
        // window is shut before the main window refreshes.
        GameMain.Instance.SaveLevelProgress(false);
        GameMain.Instance.currentGameStatus = GamingStatus.Default;
        GameController.Instance.Clear();
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
        HWindowManager.Instance.GetWindow("Canvas_Main_New").DoRefresh();
    }
    //整点挑战
    public void ZhengDian(int type) {
        // A fresh seed makes each call generate a new map config, which is passed to StartGame
        // where the fixed-level paths pass an empty string.
        string config=GameCore.Instance.CreateRandomMap(GameUtils.CreateRandomSeed(), type);
        Debug.Log(config);
        // type + string.Empty turns the int into the mode string; for example, type 3 gives "3".
        GameMain.Instance.SetGameMode(type + string.Empty);
        GameMain.Instance.StartGame(0,false, config);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
    }

    /// <summary>
    /// Without a stored "policy" entry, JoinDunzhan is handed to the policy panel through
    /// CheckPolicy instead of running now; with it, JoinDunzhan runs at once. The Display methods
    /// below split the same way.
    /// </summary>
    public void DisplayDuiZhan()
    {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能体验对战玩法", JoinDunzhan);
        }else{
            JoinDunzhan();
        }
    }

    public void DisplayRanking()
    {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能查看排行榜", () =>
            {
                HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_Zhengdian_Rank");
            });
        }
        else
        {
            HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_Zhengdian_Rank");
        }
    }

    public void DisplayZhengdian()
    {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能体验整点挑战玩法", () => {
                HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_UI_Zd");
            });
        }
        else
        {
            HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_UI_Zd");
        }
    }

    public void DisplayWeiXinLogin()
    {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能使用微信绑定功能", WeixinLogin);
        }
        else
        {
            WeixinLogin();
        }
    }

    public void DisplayFeedBack()
    {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能使意见反馈功能", () =>
            {
                HWindowManager.Instance.GetWindow("Canvas_Main").Display();
                HWindowManager.Instance.GetWindow("Canvas_Main").OpenChildPanel("Panel_feedback");
            });
        }
        else
        {
            HWindowManager.Instance.GetWindow("Canvas_Main").Display();
            HWindowManager.Instance.GetWindow("Canvas_Main").OpenChildPanel("Panel_feedback");
        }
    }

    public void DisplaySeek() {
        if (!PlayerData.HasUserMate("policy"))
        {
            CheckPolicy("您需要阅读隐私策略协议才能体验整点挑战玩法", () => {
                HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_seach");
            });
        }
        else
        {
            HWindowManager.Instance.GetWindow("Canvas_Main_New").OpenChildPanel("Panel_seach");
            
        }
    }

    /// <summary>
    /// Shows a confirm dialog. Confirming fetches the policy panel, stores action on it and
    /// displays it; the empty second callback means cancelling does nothing. action defaults to
    /// null, in which case the panel receives null.
    /// </summary>
    void CheckPolicy(string discription,Action action=null) {
        UIDialog.Instance.ShowDialog("提示", discription, () =>
        {
            UIPanelPrivacyPolicy policy = HWindowManager.Instance.GetWindow("Canvas_Main_New").GetChildPanel("UIPanel_PrivacyPolicy") as UIPanelPrivacyPolicy;
            // action is set before Display, so the panel already holds it when it opens.
            policy.action = action;
            policy.Display();
        }, () => {
      
        });

    }

    public void Vibrate() {
    }
}
