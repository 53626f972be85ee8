/*
 * Plays versus matches against one TestServer, either between two Players or between one Player
 * and the server's simulated opponent. Enter opens the lobby. Match puts two players into one
 * game: both search, each sees the other's name on the right, and both wait out 3.2 seconds before
 * the board. The tests then set cells with Put and read the progress bar and the finish panel.
 * They end on the lobby ranking, a surrender, the time limit or a stopped server.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Versus matches (对战) in the Player against the server stand-in's socket server: two players
/// racing on one seeded board, the simulated opponent, surrender, the time limit and a lost connection.
/// </summary>
public class VersusTests
{
    const string Online = "Canvas_Online/";
    const string Lobby = Online + "Panel_RankPass/";
    const string Finish = Online + "Panel_finish/";
    const string Bar = "Canvas_Main_Game/slider_net/";
    const string Board = "Canvas_Main_Game/ch9x9";
    const string Message = "UIDialog/dialog/text_message";

    /// <summary>Opens the versus window the first time (the privacy consent comes first).</summary>
    static void Enter(Player p)
    {
        p.ThroughGate("DisplayDuiZhan");
        p.WaitFor("开始匹配", Lobby + "Button_Match");
    }

    /// <summary>Both search; both see the players panel (the other on the right), then the board.</summary>
    static void Match(Player a, Player b)
    {
        Enter(a);
        Enter(b);
        a.Do("click " + Lobby + "Button_Match");
        b.Do("click " + Lobby + "Button_Match");
        a.WaitFor("玩家10002", Online + "Players/Image_right");
        b.WaitFor("玩家10001", Online + "Players/Image_right");
        a.Do("wait 3.2");
        b.Do("wait 3.2");
    }

    [Fact]
    public void TwoPlayersRaceOnOneBoardAndTheResultsAreRanked()
    {
        using var server = new TestServer();
        server.Server.BotDelay = 600;
        using var a = new Player(server.Address).Start();
        using var b = new Player(server.Address).Start();
        Match(a, b);
        // The board string holds 81 digits, with 0 for a blank. The solved string has the right
        // digit at the same index, so blanks lists the cells to fill.
        string exam = a.Board("ch9x9"), result = GameCore.Solve(exam);
        Assert.Equal(exam, b.Board("ch9x9"));
        int[] blanks = Enumerable.Range(0, 81).Where(i => exam[i] == '0').ToArray();

        // The 3-2-1 countdown locks input; then the clock runs.
        a.Put("ch9x9", blanks[0], result[blanks[0]]);
        // A move made during the countdown leaves the cell empty. After 4 seconds the clock reads
        // 29:5x and the same move counts, so b sees 1 of N.
        Assert.Null(a.Text($"{Board}/Cell_{blanks[0]}/text_value"));
        a.Do("wait 4");
        Assert.StartsWith("29:5", a.Text(Bar + "text_time"));
        a.Put("ch9x9", blanks[0], result[blanks[0]]);
        b.WaitFor($"\"1/{blanks.Length}\"", Bar + "text_outherProgress");
        b.Do("wait 4");
        // b fills the last blank. a then fills every blank but the first, which is already done;
        // that completes the board and wins.
        b.Put("ch9x9", blanks[^1], result[blanks[^1]]);
        a.WaitFor($"\"1/{blanks.Length}\"", Bar + "text_outherProgress");

        foreach (int i in blanks.Skip(1)) a.Put("ch9x9", i, result[i]);
        Assert.Equal("恭喜你，赢了！", a.Text(Finish + "text_tips1"));
        Assert.Equal($"完成{blanks.Length}格", a.Text(Finish + "text_self2"));
        Assert.Equal("完成1格", a.Text(Finish + "text_outher2"));
        b.WaitFor("很遗憾，输了", Finish + "text_tips1");
        // The loser's panel counts all the winner's cells: the progress (op 5) and the last one (op 7).
        Assert.Equal($"完成{blanks.Length}格", b.Text(Finish + "text_outher2"));

        // Both results reach the versus ranking; the lobby no longer counts a search or shows the players.
        a.Do("wait 2");
        // The winner scores 2 and ranks first; the loser scores -2 and ranks second.
        a.WaitFor("积分： 2", Lobby + "text_bottom_totalScore");
        Assert.Equal("第1名", a.Text(Lobby + "text_bottom_rank"));
        b.Do("wait 2");
        b.WaitFor("积分： -2", Lobby + "text_bottom_totalScore");
        Assert.Equal("第2名", b.Text(Lobby + "text_bottom_rank"));
        Assert.Null(a.Text(Lobby + "text_tips"));
        Assert.Contains("not active", a.Show(Online + "Players"));
        Assert.Equal("开始匹配", a.Text(Lobby + "Button_Match/Text"));
    }

    [Fact]
    public void ALonePlayerRacesTheSimulatedOpponent()
    {
        using var server = new TestServer();
        server.Server.BotDelay = 0.5;
        using var p = new Player(server.Address).Start();
        Enter(p);
        p.Do("click " + Lobby + "Button_Match");
        // The simulated opponent's name is read from the right-hand player card, where it starts
        // with player_.
        string name = Regex.Match(p.WaitFor("player_", Online + "Players/Image_right"), @"Text_name: ""(player_\w+)""").Groups[1].Value;
        p.Do("wait 3.2");
        Assert.Equal(name, p.Text(Bar + "text_outherName"));
        Assert.Equal("玩家10001", p.Text(Bar + "text_selfName"));

        // About one cell in eleven seconds.
        p.Do("wait 100");
        int bot = int.Parse(p.Text(Bar + "text_outherProgress").Split('/')[0]);
        // The range is loose: 100 seconds at about 11 seconds per cell gives some 9 cells.
        Assert.InRange(bot, 1, 30);

        // Escape opens the pause panel before the surrender. The loser's finish panel shows the
        // opponent's cell count, and the loser's score ends at -2.
        p.Do("key Escape", "send Canvas_Online Surrender");
        Assert.Equal("很遗憾，输了", p.Text(Finish + "text_tips1"));
        Assert.Equal($"完成{bot}格", p.Text(Finish + "text_outher2"));
        p.Do("click UIDialog/dialog/btn_ok");
        p.WaitFor("积分： -2", Lobby + "text_bottom_totalScore");
    }

    [Fact]
    public void SurrenderFromThePausePanelGivesTheOpponentTheWin()
    {
        using var server = new TestServer();
        server.Server.BotDelay = 600;
        using var a = new Player(server.Address).Start();
        using var b = new Player(server.Address).Start();
        Match(a, b);
        a.Do("wait 3", "key Escape");
        // Paused during a match, the panel shows its net content and hides the default content.
        Assert.DoesNotContain("not active", a.Show("Canvas_Main_Game/Panel_Pause/netContent"));
        Assert.Contains("not active", a.Show("Canvas_Main_Game/Panel_Pause/defaultContent"));

        a.Do("send Canvas_Online Surrender");
        Assert.Equal("你已认输，本局判负。", a.Text(Message));
        Assert.Equal("很遗憾，输了", a.Text(Finish + "text_tips1"));
        b.WaitFor("对手已认输，你赢了！", Message);
        Assert.Equal("对手认输", b.Text("UIDialog/dialog/text_title"));
        Assert.Equal("恭喜你，赢了！", b.Text(Finish + "text_tips1"));
        // The winner's game canvas closes while the dialog and the finish panel come up.
        Assert.Contains("not active", b.Show("Canvas_Main_Game"));
    }

    [Fact]
    public void TheTimeLimitAndALostConnectionLeadBackToTheMainWindow()
    {
        using var server = new TestServer();
        server.Server.BotDelay = 600;
        // The short match time makes the limit run out soon after the match starts, for both
        // players.
        server.Server.MatchTime = 4;
        using var a = new Player(server.Address).Start();
        using var b = new Player(server.Address).Start();
        Match(a, b);
        foreach (Player p in new[] { a, b })
        {
            p.WaitFor("对战时间结束，请您重新匹配", Message);
            p.Do("click UIDialog/dialog/btn_ok");
            Assert.Contains("not active", p.Show("Canvas_Online"));
            Assert.Contains("not active", p.Show("Canvas_Main_Game"));
            // "玩家1000" is a prefix of both 玩家10001 and 玩家10002.
            Assert.Contains("玩家1000", p.Text("Canvas_Main_New/Panel_Main/textUsername"));
        }

        a.Do("send UIController DisplayDuiZhan");
        a.Do("wait 2");
        // The server stops while a's lobby is open; the OK of the disconnect dialog returns a to
        // the main menu.
        server.Server.Stop();
        a.WaitFor("您已于服务器断开连接！！！", Message);
        a.Do("click UIDialog/dialog/btn_ok");
        Assert.Contains("not active", a.Show("Canvas_Online"));
        Assert.NotNull(a.Text("Canvas_Main_New/Panel_Main/textUsername"));
    }
}
