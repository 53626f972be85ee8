/*
 * Drives one grid-puzzle session. It parses the level text into LevelInfo records, picks a board
 * and level list for a mode string, starts or resumes a level, and runs a one-second timer. It
 * records results when GameController reports completion. SetGameMode must run before StartGame,
 * because it sets currentBoard, currentLevels and gridnum, which StartGame uses. Ranked modes such
 * as "9_3" save the highest finished count under the mode key and keep unfinished boards as
 * DontComplete records that StartGame resumes. Single-digit modes play a map passed in and post
 * the finish to a server, while "net" only sets up the board.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameMain : MonoBehaviour
{

    public static GameMain Instance;
    public string currentMode = string.Empty;
    public string zhengdianMap = string.Empty;
    public GameMode gameMode = GameMode.TIAOZHAN;

    public delegate void OnGameOver(LevelInfo levelInfo);
    public delegate void OnGameStart(LevelInfo levelInfo);

    public Canvas canvas_splash;

    public GamingStatus currentGameStatus;

    public ChessBoard4x4 ch4x4;
    public ChessBoard4x4 ch6x6;
    public ChessBoard4x4 ch9x9;
    public UIKeyBoard uikeyboard;

    public int currentLevel;
    public int zhengdianID;
    public int curretModeInt;

    private List<LevelInfo> levelinfos = new List<LevelInfo>();

    private FileIO fio;

    public List<LevelInfo> level6;
    public List<LevelInfo> level4;
    public List<LevelInfo> level9_1;
    public List<LevelInfo> level9_2;
    public List<LevelInfo> level9_3;
    public List<LevelInfo> level9_4;
    public List<LevelInfo> level9_5;
    public List<LevelInfo> level9_6;

    public OnGameStart onGameSrart;
    public OnGameOver onGameOver;


    public int gameTime;

    /// <summary>
    /// Starts at 4; SetGameMode sets it to the board size, and StartGame passes it to the keyboard.
    /// </summary>
    private int gridnum = 4;
    private Coroutine timerCorotine;
    private ChessBoard4x4 currentBoard;

    public List<LevelInfo> currentLevels;
    /// <summary>
    /// Each entry's index matches the curretModeInt that SetGameMode assigns for that mode; for
    /// example, "9_2" is index 3.
    /// </summary>
    public string[] modeInfo = new string[] { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };

    private void Awake()
    {
        Instance = this;
        fio = new FileIO(AssetPath.filepath);

        // Parsing happens in Awake so the level lists exist before Start and any later SetGameMode
        // call.
        InitMapData();
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(HTimer.Timing(2.5f, () =>
        {
            canvas_splash.enabled = false;
        }));

        // GameOver runs each time GameController raises onGameComplete.
        GameController.Instance.onGameComplete += GameOver;
        uikeyboard.onTipKeyEvent = delegate { uikeyboard.TipResult(); };
    }


    /// <summary>
    /// 是否存在关卡
    /// </summary>
    public int HasLevel(string mode, string num)
    {
        // Returns -1 when num is empty or nothing is saved for mode, and also when no LevelInfo
        // matches. Returns 1 when num is more than one past the saved count, and 0 when the level
        // exists. With saved "3", num "5" gives 1 (3 + 1 < 5), while num "4" goes to the table
        // lookup. The lookup reads ms[1], so mode must contain an underscore.
        int back = -1;//未存在

        string[] ms = mode.Split('_');
        string level = PlayerData.GetUserMate(mode);
        UnityEngine.Debug.Log(level + "---" + num);
        if (num == string.Empty || level == string.Empty)
        {
            return back;
        }

        if ((int.Parse(level) + 1) < int.Parse(num))
        {
            back = 1;
        }
        else
        {
            LevelInfo li = levelinfos.Find(v1 =>
            {
                return v1.leveltype == ms[0] && v1.difficulty == ms[1] && v1.levelNum == num;
            });
            if (li != null)
            {
                back = 0;//存在关卡
            }

        }

        return back;
    }

    public void InitMapData()
    {
        // Each line has the form "[type_difficulty_num]exam-result". For example,
        // "[9_2_15]abc-def" gives type "9", difficulty "2", levelNum "15", exam "abc" and result
        // "def".
        string str = AssetManager.Instance.LoadText("numlevel");
        if (str != string.Empty)
        {
            string allstr = str;
            var typestr = allstr.Split('\n');
            for (int i = 0; i < typestr.Length; i++)
            {
                // Drops blank lines and leftovers such as a lone carriage return from the '\n'
                // split.
                if (typestr[i].Length <= 2)
                {
                    continue;
                }

                LevelInfo linfo = new LevelInfo();
                string msg = typestr[i];
                string head = typestr[i].Substring(0, typestr[i].IndexOf(']') + 1);
                string[] hsm = head.Replace("[", string.Empty).Replace("]", string.Empty).Split('_');
                linfo.leveltype = hsm[0];
                linfo.difficulty = hsm[1];
                linfo.levelNum = hsm[2];

                msg = msg.Remove(0, typestr[i].IndexOf(']') + 1);
                var sms = msg.Split('-');
                linfo.exam = sms[0];
                linfo.result = sms[1];
                levelinfos.Add(linfo);

            }
        }

        // level4 and level6 ignore difficulty, while the 9x9 lists are split by difficulty 1 to 6.
        // Every list keeps file order, so a level's index is its position in the file.
        level4 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "4";
        });

        level6 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "6";
        });
        level9_1 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "1";
        });
        level9_2 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "2";
        });
        level9_3 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "3";
        });
        level9_4 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "4";
        });
        level9_5 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "5";
        });
        level9_6 = levelinfos.FindAll(v1 =>
        {
            return v1.leveltype == "9" && v1.difficulty == "6";
        });

    }

    public void SetGameMode(string mode, int level = -1)
    {
        // currentLevel defaults to the saved finished count. With "5" saved, play opens index 5,
        // the sixth level, unless an explicit level is given.
        currentLevel = 0;
        zhengdianMap = string.Empty;
        currentMode = mode;
        string val = PlayerData.GetUserMate(mode);//获取玩家数据
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).slider_net.gameObject.SetActive(false);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).top.SetActive(true);
        if (level != -1)
        {
            currentLevel = level;
        }
        else
        {
            if (val != string.Empty)
            {
                currentLevel = int.Parse(val);
            }
        }

        // Ranked modes set currentLevels and curretModeInt. Single-digit modes and "net" keep the
        // previous values of both and only choose a board. An unknown mode changes nothing here.
        switch (mode)
        {
            case "4_1":
                ch4x4.gameObject.SetActive(true);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch4x4;
                currentLevels = level4;
                gridnum = 4;
                curretModeInt = 0;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "6_1":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(true);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch6x6;
                currentLevels = level6;
                gridnum = 6;
                curretModeInt = 1;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_1":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_1;
                gridnum = 9;
                curretModeInt = 2;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_2":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_2;
                gridnum = 9;
                curretModeInt = 3;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_3":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_3;
                gridnum = 9;
                curretModeInt = 4;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_4":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_4;
                gridnum = 9;
                curretModeInt = 5;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_5":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_5;
                gridnum = 9;
                curretModeInt = 6;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_6":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_6;
                gridnum = 9;
                curretModeInt = 7;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "0":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(true);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch4x4;
                gridnum = 4;
                break;
            case "1":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(true);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch6x6;
                gridnum = 6;
                break;
            case "2":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;
            case "3":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;
            case "4":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;
            case "net":
                gameMode = GameMode.Net;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).slider_net.gameObject.SetActive(true);
                (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).top.SetActive(false);
                break;
            default:
                break;
        }

        // For ranked modes, a saved count equal to the list size is pulled back to the last index
        // so StartGame stays in range; for example, 30 levels with saved "30" gives 29.
        if (gameMode != GameMode.Net && mode.Length > 1)
        {
            if (currentLevel >= currentLevels.Count)
            {
                currentLevel--;
            }
        }

    }

    public void Restart()
    {
        // Passing iscontinue true stops a saved unfinished copy from being resumed. zhengdianMap
        // is empty in ranked modes, so those replay currentLevel, while map modes replay the
        // stored map.
        StartGame(0, true, zhengdianMap, currentLevel);
    }

    /// <summary>
    /// Unless iscontinue is set, a saved unfinished copy of the current ranked level (empty map) is
    /// resumed instead of starting fresh.
    /// </summary>
    public void StartGame(int time = 0, bool iscontinue = false, string map = "", int levelid = -1)
    {
        if (!iscontinue && map == string.Empty)
        {
            // Unfinished copies are keyed by mode and the 1-based level number; for example, index
            // 4 is looked up as "5".
            DontComplete dc = PlayerData.GetDontCompleteLevel(currentMode, string.Empty + (currentLevel + 1));

            if (dc != null)
            {
                ContinueGame(dc);
                return;
            }
        }

        GameController.Instance.Clear();
        gameTime = time;
        // Also ends any timer left running from the previous level before a new one starts.
        this.StopAllCoroutines();
        if (gameMode == GameMode.Net)
        {
            // Net games start no timer and leave the level index and progress text untouched.
            currentBoard.InitBoard(map);
            uikeyboard.InitKeyBorad(gridnum);
            this.currentGameStatus = GamingStatus.Prepare;
            return;
        }
        // The timer starts before the board so that the guide shown by onGameSrart pauses it.
        timerCorotine = StartCoroutine(Timing());
        if (map == string.Empty)
        {
            // A levelid other than -1 replaces currentLevel, which must then be a valid index into
            // currentLevels.
            currentLevel = levelid == -1 ? currentLevel : levelid;
            currentBoard.InitBoard(currentLevels[currentLevel].exam);

            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_progress.text = (currentLevel + 1) + "/" + GetCurrentLevelsMaxCount();
            if (onGameSrart != null)
            {
                onGameSrart(currentLevels[currentLevel]);
            }
        }
        else
        {
            // The map and id are kept so that Restart and GetCurrentLevelProgress can reuse them.
            zhengdianID = levelid;
            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_progress.text = string.Empty;
            currentBoard.InitBoard(map);
            zhengdianMap = map;
        }


        uikeyboard.InitKeyBorad(gridnum);


        this.currentGameStatus = GamingStatus.Prepare;
    }

    /// <summary>
    /// 获取当前的结果值
    /// </summary>
    /// <returns></returns>
    public string GetCurrentResult(int index)
    {
        // Returns one character of the current level's result string; index must be below that
        // string's length.
        return string.Empty + currentLevels[currentLevel].result.ToCharArray()[index];
    }

    /// <summary>
    /// 继续上次关卡
    /// </summary>
    public void ContinueGame(DontComplete dc)
    {
        // SetGameMode reloads currentLevel from saved data, so the ranked branch below sets it
        // again from the record.
        SetGameMode(dc.gameMode);

        if (gameMode == GameMode.ZHENGDIAN)
        {
            // The map game's board was saved in levelInfo.result and is passed back as the map.
            // With a non-empty map, StartGame skips its resume check even though iscontinue is
            // false.
            StartGame(dc.time, false, dc.levelInfo.result, -1);
            PlayerData.intlevel.nid = int.Parse(dc.levelInfo.levelNum);

            foreach (OperationStep osp in dc.currentInfo)
            {
                GameController.Instance.RegainOperation(osp);
            }
        }
        else
        {

            // levelNum is 1-based while currentLevel is an index, so "12" resumes index 11.
            // Passing iscontinue true keeps StartGame from loading this same record again.
            currentLevel = int.Parse(dc.levelInfo.levelNum) - 1;
            StartGame(dc.time, true);
            foreach (OperationStep osp in dc.currentInfo)
            {
                GameController.Instance.RegainOperation(osp);
            }
        }

        // A record with no steps comes back in Prepare, a state in which SaveLevelProgress writes
        // nothing.
        if (dc.currentInfo.Count > 0)
        {
            currentGameStatus = GamingStatus.Gaming;
        }
        else
        {
            currentGameStatus = GamingStatus.Prepare;
        }
    }


    //Pause 继续游戏
    public void ContinueGame(List<string> maps)
    {
        // Cells are laid out 9 to a row: entry i goes to Position2(i / 9, i % 9), so 20 gives (2,
        // 2). Entries equal to "0" are skipped.
        for (int i = 0; i < maps.Count; i++)
        {
            if (maps[i] != "0")
            {
                GameController.Instance.ValueInput(new Position2(i / 9, i % 9), maps[i], true);
            }
        }
    }

    public void NextLevel()
    {
        // Progress is saved before currentLevel changes, so it is filed under the level being
        // left.
        SaveLevelProgress(false);

        currentLevel++;
        // Resetting to 0 is followed by SetGameMode, which reloads currentLevel from the next
        // mode's saved count.
        if (currentLevel >= currentLevels.Count)
        {
            currentLevel = 0;
            // After the last level of a mode, play moves to the next mode in modeInfo; after "9_6"
            // it wraps to the first.
            SetGameMode(modeInfo[(modeInfo.ToList().IndexOf(currentMode) + 1) % modeInfo.Length]);
        }
        StartGame(0);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).RefreshFrontANDNextButtonStatus();
    }
    public void FrontLevel()
    {
        SaveLevelProgress(false);
        // Callers must keep currentLevel above 0, because StartGame indexes currentLevels with it.
        currentLevel--;
        StartGame(0);
    }

    public IEnumerator Timing()
    {
        // Returns HTimer's enumerator directly. Each 1f tick adds one to gameTime and redraws the
        // time label.
        return HTimer.IntervalTiming(1f, () =>
        {
            gameTime++;
            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_time.text = " [" + GameUtils.IntToTiemrStr(gameTime) + "]";
        });
    }

    public void GameOver()
    {
        // Net games end with no result. Test games move straight on, and StartGame's
        // StopAllCoroutines ends their timer.
        if (gameMode == GameMode.Net)
        {
            return;
        }
        if (gameMode == GameMode.Test)
        {
            NextLevel();
            return;
        }
        StopCoroutine(timerCorotine);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_time.text = " [00:00]";
        UIPanelLevelFinish ufinish = HWindowManager.Instance.GetWindow("Canvas_Main_Game").OpenPanel("Panel_Accounts") as UIPanelLevelFinish;
        ufinish.text_time.text = GameUtils.IntToTiemrStr(gameTime);

        if (gameMode == GameMode.TIAOZHAN)
        {
            ufinish.text_progerss.text = (currentLevel + 1) + "/" + GetCurrentLevelsMaxCount();
            //完成关卡数记录
            PlayerData.PutUserMate(currentMode, Math.Max(currentLevel + 1, PlayerData.GetUserMate(currentMode) == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate(currentMode))) + string.Empty);
            if (onGameOver != null)
            {
                onGameOver(currentLevels[currentLevel]);
            }
            // The copy is removed under the same 1-based key that StartGame checks.
            PlayerData.RemoveDontCompleteLevel(currentMode, string.Empty + (currentLevel + 1));
            HWindowManager.Instance.GetWindow("Canvas_Main_New").DoRefreshForce();
        }
        else
        {
            ufinish.text_progerss.text = GameUtils.TransText("10005");
            PlayerData.RemoveDontCompleteLevel(currentMode, string.Empty + PlayerData.intlevel.nid);

            // Both callbacks are empty, so the outcome of the post is not acted on here.
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechalleing"), (b) => { }, (e) => { }, () =>
            {
                // Fields are added in a fixed order: uid, time, code, mode number, registration id
                // and level id. int.Parse(currentMode) holds for the single-digit modes that reach
                // this branch.
                MessageData msg = new MessageData();
                msg.AddInt(PlayerData.GetUserInfo().uid);
                msg.AddInt(gameTime);

                msg.AddInt(GameCore.zhengdiaoCode);
                msg.AddInt(int.Parse(currentMode));
                msg.AddString(PlayerData.GetRegistrationId());
                msg.AddInt(PlayerData.intlevel.nid);

                return msg;
            });
        }

        gameTime = 0;
        // With this status, a later SaveLevelProgress removes the saved copy instead of storing
        // one.
        currentGameStatus = GamingStatus.GameOver;
    }


    public void ShowKeyBoard()
    {
    }

    public void CloseKeyBoard()
    {
        uikeyboard.Shut();
    }

    public void PauseGame()
    {
        // Stopping every coroutine halts the timer; CanclePause starts a fresh one, and gameTime
        // carries on from where it stopped.
        StopAllCoroutines();
    }
    public void CanclePause()
    {
        timerCorotine = StartCoroutine(Timing());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            PlayerData.PutUserMate("9_5", "49");
            UnityEngine.Debug.LogError("+++");
        }
    }


    public DontComplete GetCurrentLevelProgress()
    {
        DontComplete dc = new DontComplete();
        dc.gameMode = currentMode;
        // Map games store the map in levelInfo.result and the level id in levelNum. Ranked games
        // store the LevelInfo object taken from currentLevels.
        if (gameMode == GameMode.ZHENGDIAN)
        {
            dc.levelInfo = new LevelInfo();
            dc.levelInfo.result = zhengdianMap;
            dc.time = gameTime;
            dc.levelInfo.levelNum = PlayerData.intlevel.nid + string.Empty;
            dc.currentInfo = GameController.Instance.GetCurrentProgress();
        }
        else
        {
            dc.levelInfo = currentLevels[currentLevel];
            dc.time = gameTime;
            dc.currentInfo = GameController.Instance.GetCurrentProgress();
        }


        return dc;
    }

    public void SaveLevelProgress(bool ispause = false)
    {
        // Net and Test games are not saved. Only the Gaming and GameOver states write anything.
        if (gameMode == GameMode.Net || gameMode == GameMode.Test)
        {
            return;
        }
        if (currentGameStatus == GamingStatus.Prepare)
        {
        }
        else if (currentGameStatus == GamingStatus.Gaming)
        {
            PlayerData.DontCompleteLevel(GetCurrentLevelProgress());
            PlayerData.PutUserMate("isContinue", "true");
            PlayerData.PutUserMate("lastLevel", string.Empty);
        }
        else if (currentGameStatus == GamingStatus.GameOver)
        {

            // Uses currentLevel + 1, the same key that StartGame and GameOver use for this level.
            PlayerData.RemoveDontCompleteLevel(currentMode, (currentLevel + 1) + string.Empty);
            PlayerData.PutUserMate("isContinue", "false");
            PlayerData.PutUserMate("lastLevel", string.Empty);

        }
    }

    void OnApplicationQuit()
    {
        SaveLevelProgress(false);
    }

    void OnApplicationFocus()
    {
        SaveLevelProgress(true);
    }


    public int GetCurrentLevelsMaxCount()
    {
        // The total is the list size except for "9_5" and "9_6", whose totals come from
        // PlayerData.
        int back = currentLevels.Count;

        if (currentMode == "9_5")
        {
            back = PlayerData.GetYinMax();
        }
        if (currentMode == "9_6")
        {
            back = PlayerData.GetGuoMax();
        }

        return back;
    }
}
