/*
 * Each test runs its own TestServer and Player process and plays through text commands (send,
 * click, key, wait, show), checking the texts and key images the game prints. Start reaches the
 * main menu, sends a UIController mode message and closes the first-play guide before any tap on
 * the board. T and Seconds read one object under Canvas_Main_Game afresh through show each time
 * they are called.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Playing boards in the Player: ranked levels, random boards, marks, tips, pause and resume.
/// </summary>
public class BoardTests
{
    /// <summary>
    /// Key is completed by a key name such as "3" or "tip"; Flag toggles pencil-mark mode.
    /// </summary>
    const string G = "Canvas_Main_Game/", Key = "click " + G + "UIKeyBoard/gridlayout/Key_", Flag = "click " + G + "UIKeyBoard/btn_flag";

    static Player Start(TestServer server, string mode)
    {
        var p = new Player(server.Address).Start();
        p.Do("send UIController " + mode);
        p.CloseGuide();
        return p;
    }

    static string T(Player p, string path) => p.Text(G + path);

    /// <summary>
    /// Takes the first digits before ']' in the clock text, e.g. "12]" gives 12; with none,
    /// int.Parse gets an empty string and throws.
    /// </summary>
    static int Seconds(Player p) => int.Parse(Regex.Match(T(p, "top/text_time"), @"(\d+)\]").Groups[1].Value);

    [Fact]
    public void ARankedLevelKeepsItsCluesAndSolvedCellsAndCountsAsDoneWhenSolved()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        var (exam, result) = Levels.Get("4_1_1");
        Assert.Equal(exam, p.Board("ch4x4"));
        p.Put("ch4x4", 0, '2');
        p.Put("ch4x4", 3, '1');
        // Cell 0 still shows its clue 4 after the tap of 2, while the blank cell 3 takes the 1.
        Assert.Equal(("4", "1"), (T(p, "ch4x4/Cell_0/text_value"), T(p, "ch4x4/Cell_3/text_value")));
        p.Put("ch4x4", 3, result[3]);
        p.Put("ch4x4", 3, '1');
        // Once cell 3 holds its solution digit, a later wrong key leaves it unchanged.
        Assert.Equal(result[3].ToString(), T(p, "ch4x4/Cell_3/text_value"));
        p.Do("wait 3");
        string shown = p.Solve("ch4x4", "4_1_1");
        Assert.Contains("text_progerss: \"1/5\"", shown);
        // The 3 seconds waited show as 00:03, or 00:04 when the solving taps took another second.
        Assert.Matches("text_time: \"00:0[34]\"", shown);
        p.Do("key Escape", "send UIController StartGame 4_1");
        p.CloseGuide();
        Assert.Equal("2/5", T(p, "top/text_progress"));
    }

    [Fact]
    public void PencilMarksToggleInFlagModeAndGiveWayToADigit()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        p.Do($"click {G}ch4x4/Cell_3", Flag, Key + "1", Key + "4", Key + "3", Key + "1");
        // The second tap of 1 unmarks it, leaving 4 and 3, which show in digit order with no
        // value.
        Assert.Equal(("34", null), (T(p, "ch4x4/Cell_3/text_flag"), T(p, "ch4x4/Cell_3/text_value")));
        p.Do(Flag, Key + "3");
        // Out of flag mode, the digit 3 replaces the marks, so text_flag is no longer on screen.
        Assert.Equal((null, "3"), (T(p, "ch4x4/Cell_3/text_flag"), T(p, "ch4x4/Cell_3/text_value")));
    }

    [Fact]
    public void AHalfPlayedLevelLeftForTheMenuResumesWithItsCellsAndTime()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        p.Put("ch4x4", 3, '3');
        p.Put("ch4x4", 7, '2');
        p.Do($"click {G}ch4x4/Cell_8", Flag, Key + "4", "wait 4");
        int left = Seconds(p);
        p.Do("send UIController BackMainUI", "wait 2");
        Assert.Contains("not active", p.Show("Canvas_Main_Game"));
        p.Do("send UIController StartGame 4_1");
        p.CloseGuide();
        p.Do("wait 2.5");
        Assert.Equal("4123324204320004", p.Board("ch4x4"));
        Assert.Equal("4", T(p, "ch4x4/Cell_8/text_flag"));
        // The clock gained only the 2.5 s waited after resuming, not the 2 s spent in the menu.
        Assert.InRange(Seconds(p), left + 2, left + 3);
    }

    [Fact]
    public void ZhengDianDealsRandom6x6And4x4Boards()
    {
        using var server = new TestServer();
        using var p = Start(server, "ZhengDian 1");
        foreach (string board in new[] { "ch6x6", "ch4x4" })
        {
            string map = p.Board(board), solved = GameCore.Solve(map);
            int blank = map.IndexOf('0');
            p.Put(board, blank, solved[blank]);
            Assert.Equal(solved[blank].ToString(), T(p, $"{board}/Cell_{blank}/text_value"));
            // Each pass ends by going to the menu and starting ZhengDian 0, which gives the 4x4
            // board that the second pass reads.
            p.Do("send UIController BackMainUI", "send UIController ZhengDian 0");
        }
    }

    [Fact]
    public void TheTestGameSolvesALevelByItselfAndGoesOn()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        p.Do("send UIController StartTestGame 9_1.0", "wait 0.8");
        Assert.Equal("2/5", T(p, "top/text_progress"));
        string exam = Levels.Get("9_1_2").exam, shown = p.Board("ch9x9");
        // Every clue of 9_1_2 is on screen and some of its blanks are filled, so within 0.8 s the
        // test game solved the first level and went on.
        Assert.True(Enumerable.Range(0, 81).All(i => exam[i] == '0' || shown[i] == exam[i]) && shown.Count(c => c == '0') < exam.Count(c => c == '0'));
    }

    [Fact]
    public void TheBackKeyPausesTheClockUntilCancelAndRestartClearsTheBoard()
    {
        using var server = new TestServer();
        using var p = Start(server, "StartGame 4_1");
        p.Put("ch4x4", 3, '3');
        p.Do("wait 2", "key Escape");
        int paused = Seconds(p);
        p.Do("wait 2", "key Escape");
        Assert.DoesNotContain("not active", p.Show(G + "Panel_Pause"));
        // The second Escape leaves the pause panel up and the clock unchanged.
        Assert.Equal(paused, Seconds(p));
        p.Do("send GameMain CanclePause", $"send {G}Panel_Pause Shut", "wait 2.5");
        Assert.InRange(Seconds(p), paused + 2, paused + 3);
        p.Do("key Escape", "send GameMain Restart", $"send {G}Panel_Pause Shut");
        p.CloseGuide();
        p.Do("wait 1.5");
        // Restart empties cell 3 and restarts the clock, which reads 1 after the 1.5 s wait.
        Assert.Equal((null, 1), (T(p, "ch4x4/Cell_3/text_value"), Seconds(p)));
    }

    [Fact]
    public void TheTipKeyOfAnHourly9x9BoardMarksTheDigitsACellCannotTakeAndOfARankedLevelAllButItsDigit()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        p.ThroughGate("DisplayZhengdian");
        p.Do("click Canvas_Main_New/Panel_UI_Zd/btn_type2");
        const string first = "Canvas_Main/Panel_zhngdianlist/listview/scrollRect/Content/ChallengeRow(Clone)[0]";
        p.WaitFor("#7 ", first + "/txt_levelID");
        p.Do("wait 0.1", "click " + first + "/btn_start", "wait 1");
        string map = p.Board("ch9x9");
        int blank = map.IndexOf('0');
        p.Do($"click {G}ch9x9/Cell_{blank}", Key + "tip");
        // Cells sharing the blank's row (i / 9), column (i % 9) or box (band i / 27, stack i % 9 /
        // 3); e.g. blank 40 gives row 4, column 4, band 1, stack 1.
        var taken = Enumerable.Range(0, 81).Where(i => i / 9 == blank / 9 || i % 9 == blank % 9 || (i / 27 == blank / 27 && i % 9 / 3 == blank % 9 / 3)).Select(i => map[i]);
        string keys = p.Show(G + "UIKeyBoard/gridlayout");
        for (char d = '1'; d <= '9'; d++)
            Assert.Contains($"Key_{d} [button] [image {(taken.Contains(d) ? "key_tips" : "key" + (d - '1'))}]", keys);
        p.Do(Key + "tip");
        Assert.DoesNotContain("key_tips", p.Show(G + "UIKeyBoard/gridlayout"));

        p.Do("send UIController BackMainUI", "send UIController StartGame 9_1");
        var (exam, result) = Levels.Get("9_1_1");
        blank = exam.IndexOf('0');
        p.Do($"click {G}ch9x9/Cell_{blank}", Key + "tip");
        keys = p.Show(G + "UIKeyBoard/gridlayout");
        for (char d = '1'; d <= '9'; d++)
            Assert.Contains($"Key_{d} [button] [image {(d == result[blank] ? "key" + (d - '1') : "key_tips")}]", keys);
    }
}
