using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing boards in the Player; the rules, and the tip key (its modes reach 9x9 boards only by random seeds), on the main scene in this process.
/// </summary>
[Collection("engine")]
public class BoardTests : IDisposable
{
    const string G = "Canvas_Main_Game/", Key = "click " + G + "UIKeyBoard/gridlayout/Key_", Flag = "click " + G + "UIKeyBoard/btn_flag";

    public void Dispose() => Environment.SetEnvironmentVariable("SUDOKU_SERVER", null);

    static Player Start(TestServer server, string mode)
    {
        var p = new Player(server.Address).Start();
        p.Do("send UIController " + mode);
        CloseGuide(p);
        return p;
    }

    static void CloseGuide(Player p)
    {
        if (!p.Show("Canvas_GUIDE").Contains("not active")) p.Do("key Escape");
    }

    static string T(Player p, string path) => p.Text(G + path);

    static void Put(Player p, string board, int cell, char digit) => p.Do($"click {G}{board}/Cell_{cell}", Key + digit);

    static void Fill(Player p, string board, string exam, string result)
    {
        for (int i = 0; i < exam.Length; i++) if (exam[i] == '0') Put(p, board, i, result[i]);
    }

    static string Board(Player p, string board, int n)
    {
        char[] cells = Enumerable.Repeat('0', n * n).ToArray();
        foreach (Match m in Regex.Matches(p.Show(G + board), @"Cell_(\d+)/text_value: ""(\d)"""))
            cells[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value[0];
        return new string(cells);
    }

    static int Seconds(Player p) => int.Parse(Regex.Match(T(p, "top/text_time"), @"(\d+)\]").Groups[1].Value);

    [Fact]
    public void RankedLevelsOf4x4And9x9PlayToTheResultPanelAndCountAsDone()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        foreach (var (mode, board) in new[] { ("4_1", "ch4x4"), ("9_1", "ch9x9") })
        {
            var (exam, result) = Levels.Get(mode + "_1");
            int blank = exam.IndexOf('0');
            char wrong = result[blank] == '1' ? '2' : '1';
            p.Do("send UIController StartGame " + mode);
            CloseGuide(p);
            Assert.Equal(exam, Board(p, board, board[2] - '0'));
            Put(p, board, blank, wrong);
            Assert.Equal(wrong.ToString(), T(p, $"{board}/Cell_{blank}/text_value"));
            p.Do("wait 3");
            Fill(p, board, exam, result);
            Assert.Equal("1/5", T(p, "Panel_Accounts/text_progerss"));
            Assert.Matches("^00:0[34]$", T(p, "Panel_Accounts/text_time"));
            p.Do("key Escape", "send UIController StartGame " + mode);
            CloseGuide(p);
            Assert.Equal("2/5", T(p, "top/text_progress"));
            p.Do("send UIController BackMainUI");
        }
    }

    [Fact]
    public void PencilMarksToggleInFlagModeAndGiveWayToADigit()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        p.Do($"click {G}ch4x4/Cell_3", Flag, Key + "1", Key + "4", Key + "3", Key + "1");
        Assert.Equal(("34", null), (T(p, "ch4x4/Cell_3/text_flag"), T(p, "ch4x4/Cell_3/text_value")));
        p.Do(Flag, Key + "3");
        Assert.Equal((null, "3"), (T(p, "ch4x4/Cell_3/text_flag"), T(p, "ch4x4/Cell_3/text_value")));
    }

    [Fact]
    public void AHalfPlayedLevelLeftForTheMenuResumesWithItsCellsAndTime()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        Put(p, "ch4x4", 3, '3');
        Put(p, "ch4x4", 7, '2');
        p.Do($"click {G}ch4x4/Cell_8", Flag, Key + "4", "wait 4");
        int left = Seconds(p);
        p.Do("send UIController BackMainUI", "wait 2");
        Assert.Contains("not active", p.Show("Canvas_Main_Game"));
        p.Do("send UIController StartGame 4_1");
        CloseGuide(p);
        p.Do("wait 2.5");
        Assert.Equal("4123324204320004", Board(p, "ch4x4", 4));
        Assert.Equal("4", T(p, "ch4x4/Cell_8/text_flag"));
        Assert.InRange(Seconds(p), left + 2, left + 3);
    }

    [Fact]
    public void RandomBoardsOf4x4And6x6FromZhengDianArePlayable()
    {
        // Types 2-4 (9x9, SudokuCore) hang for some random seeds: they are played below with fixed seeds.
        using var server = new TestServer();
        using var p = Start(server, "ZhengDian 1");
        string map = Board(p, "ch6x6", 6), solved = GameCore.Solve(map);
        int blank = map.IndexOf('0');
        Put(p, "ch6x6", blank, solved[blank]);
        Assert.Equal((1, solved[blank].ToString()), (GameCore.CountSolutions(map, 2), T(p, $"ch6x6/Cell_{blank}/text_value")));
        p.Do("send UIController BackMainUI", "send UIController ZhengDian 0");
        map = Board(p, "ch4x4", 4);
        Assert.Equal(1, GameCore.CountSolutions(map, 2));
        Fill(p, "ch4x4", map, GameCore.Solve(map));
        Assert.Equal(GameUtils.TransText("10005"), T(p, "Panel_Accounts/text_progerss"));
        Assert.Matches("^00:0[0-2]$", T(p, "Panel_Accounts/text_time"));
    }

    [Fact]
    public void TheTestGameSolvesALevelByItselfAndGoesOn()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        p.Do("send UIController StartTestGame 9_1.0", "wait 0.8");
        Assert.Equal("2/5", T(p, "top/text_progress"));
        string exam = Levels.Get("9_1_2").exam, shown = Board(p, "ch9x9", 9);
        Assert.True(Enumerable.Range(0, 81).All(i => exam[i] == '0' || shown[i] == exam[i]) && shown.Count(c => c == '0') < exam.Count(c => c == '0'));
    }

    [Fact]
    public void TheBackKeyPausesTheClockUntilCancelAndRestartClearsTheBoard()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        Put(p, "ch4x4", 3, '3');
        p.Do("wait 2", "key Escape");
        int paused = Seconds(p);
        p.Do("wait 2", "key Escape");
        Assert.DoesNotContain("not active", p.Show(G + "Panel_Pause"));
        Assert.Equal(paused, Seconds(p));
        p.Do("send GameMain CanclePause", $"send {G}Panel_Pause Shut", "wait 2.5");
        Assert.InRange(Seconds(p), paused + 2, paused + 3);
        p.Do("key Escape", "send GameMain Restart", $"send {G}Panel_Pause Shut");
        CloseGuide(p);
        p.Do("wait 1.5");
        Assert.Equal((null, 1), (T(p, "ch4x4/Cell_3/text_value"), Seconds(p)));
    }

    [Fact]
    public void TheTipKeyOfARanked9x9LevelLeavesOnlyTheSelectedCellsDigitPlain()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 9_1");
        var (exam, result) = Levels.Get("9_1_1");
        int blank = exam.IndexOf('0');
        p.Do($"click {G}ch9x9/Cell_{blank}", Key + "tip");
        string keys = p.Show(G + "UIKeyBoard/gridlayout");
        for (char d = '1'; d <= '9'; d++)
            Assert.Contains($"Key_{d} [button] [image {(d == result[blank] ? "key" + (d - '1') : "key_tips")}]", keys);
    }

    // ---------------------------------------------------------------- in this process

    static GameMain LoadMain()
    {
        InProcess.FreshData();
        Environment.SetEnvironmentVariable("SUDOKU_SERVER", "127.0.0.1:1:1");
        StandIn.RegisterScene("main", MainScene.Build);
        StandIn.LoadScene("main");
        StandIn.RunFrames(2);
        return GameMain.Instance;
    }

    static UISelectItem C(GameMain gm, int i) => Cell(gm.ch4x4, i);

    static UISelectItem Cell(ChessBoard4x4 b, int i) => b.transform.Find("Cell_" + i).GetComponent<UISelectItem>();

    static void Tap(ChessBoard4x4 board, int cell, string key)
    {
        Cell(board, cell).OnPointerClick(null);
        GameMain.Instance.uikeyboard.gridlayout.transform.Find("Key_" + key).GetComponent<Button>().onClick.Invoke();
    }

    static void Show(GameMain gm, string mode, string map)
    {
        gm.SetGameMode(mode);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        gm.StartGame(0, map == "", map, 0);
    }

    static string Solution(int n) => string.Concat(Enumerable.Range(0, n).Select(GameController.Instance.GetResultValue));

    [Fact]
    public void TheTipKeyOfA9x9BoardMarksTheDigitsTheSelectedCellCannotTake()
    {
        GameMain gm = LoadMain();
        string map = Levels.Get("9_1_1").exam;
        Show(gm, "2", map);
        Tap(gm.ch9x9, 34, "tip");
        var used = Enumerable.Range(0, 81).Where(i => i / 9 == 3 || i % 9 == 7 || (i / 27 == 1 && i % 9 / 3 == 2)).Select(i => map[i]).ToHashSet();
        foreach (UIKey key in gm.uikeyboard.keys.Select(k => k.GetComponent<UIKey>()))
            Assert.Equal(used.Contains(key.key[0]) ? Color.black : Color.white, key.text_key.color);
        Tap(gm.ch9x9, 34, "tip");
        Assert.All(gm.uikeyboard.keys, k => Assert.Equal(Color.white, k.GetComponent<UIKey>().text_key.color));
    }

    [Fact]
    public void CluesStayWrongDigitsCountLockedInputAndSolvedCellsAreRefusedAndStepsAreRecorded()
    {
        GameMain gm = LoadMain();
        var ctl = GameController.Instance;
        int values = 0, operations = 0;
        ctl.OnValueInput = (i, v) => values++;
        ctl.OnOperateion = s => operations++;
        Show(gm, "4_1", "");
        Tap(gm.ch4x4, 0, "2");
        Assert.Equal(("4", SelectType.Static, GamingStatus.Prepare), (C(gm, 0).GetValue(), C(gm, 0).selectType, gm.currentGameStatus));
        Tap(gm.ch4x4, 3, "4");
        Assert.Equal(("4", true, 1, GamingStatus.Gaming), (C(gm, 3).GetValue(), C(gm, 3).IsError(), ctl.errorNums, gm.currentGameStatus));
        ctl.isLockInput = true;
        Tap(gm.ch4x4, 7, "1");
        ctl.isLockInput = false;
        Tap(gm.ch4x4, 3, "3");
        Tap(gm.ch4x4, 3, "2");
        Assert.Equal(("", "3", false), (C(gm, 7).GetValue(), C(gm, 3).GetValue(), C(gm, 3).IsError()));
        foreach (string mark in new[] { "2", "4", "2" }) ctl.ValueInput(new Position2(1, 3), mark, false);
        Assert.Equal(("4", "3:4:False 3:3:False 7:2:True 7:4:True 7:2:True"), (string.Concat(C(gm, 7).GetFlagValue()), string.Join(" ", ctl.GetCurrentProgress().Select(o => o.index + ":" + o.value + ":" + o.isFlag))));
        Assert.Equal((6, 2, 1, 7, 2, 5), (ctl.GetBlankCount(), ctl.GetInputCount(), ctl.errorNums, ctl.GetEmptySelectItem().index, values, operations));
    }

    [Fact]
    public void TheSolutionIsTheRankedLevelsWhenItFitsTheCluesElseTheSolvers()
    {
        GameMain gm = LoadMain();
        string other = "2134431212343412", blank = new string('0', 16);
        gm.level4[0] = new LevelInfo { exam = blank, result = other };
        Show(gm, "4_1", "");
        Assert.Equal(other, Solution(16));
        gm.level4[0].exam = "1" + blank.Substring(1);
        Show(gm, "4_1", "");
        Assert.Equal(GameCore.Solve(gm.level4[0].exam), Solution(16));
        Show(gm, "0", blank);
        Assert.Equal(GameCore.Solve(blank), Solution(16));
        Assert.NotEqual(other, Solution(16));
    }

    [Fact]
    public void RandomMapsRepeatForTheirSeedAndA9x9OnePlaysToTheEnd()
    {
        GameMain gm = LoadMain();
        int[] seeds = { 11, 12, -631264989, -1849392506, -950662541 };
        string map = null;
        for (int type = 0; type < seeds.Length; type++)
        {
            map = GameCore.Instance.CreateRandomMap(seeds[type], type);
            Assert.Equal((seeds[type], map, new[] { 16, 36, 81, 81, 81 }[type]), (GameCore.zhengdiaoCode, GameCore.Instance.CreateRandomMap(seeds[type], type), map.Length));
            Assert.True(type < 2 ? GameCore.CountSolutions(map, 2) == 1 : GameUtils.CreateRandomSudu(seeds[type], type + 1) == map);
            if (type != 1) continue;
            Show(gm, "1", map);
            Cell(gm.ch6x6, 14).OnPointerClick(null);
            var expected = Enumerable.Range(0, 36).Where(i => i != 14 && map[i] != '0' && (i / 6 == 2 || i % 6 == 2 || (i / 12 == 1 && i % 6 < 3)));
            Assert.Equal(expected, GameController.Instance.GetDontInputValue().Select(c => c.index).OrderBy(i => i));
        }
        Show(gm, "4", map);
        string solved = GameCore.Solve(map);
        for (int i = 0; i < 81; i++) if (map[i] == '0') GameController.Instance.ValueInput(new Position2(i / 9, i % 9), solved[i].ToString(), true);
        Assert.Equal(GameUtils.TransText("10005"), ((UIPanelLevelFinish)HWindowManager.Instance.GetWindow("Canvas_Main_Game").PeekPanel()).text_progerss.text);
        Assert.Empty(StandIn.Exceptions);
    }
}
