/*
 * Runs hourly challenges, search, the rankings and the versus lobby against a TestServer, filling
 * the server directly with server.Login and server.Post so that ranks and counts come from those
 * posts. Code(nid) gives the map code of challenge nid, and boards are compared with
 * GameCore.Instance.CreateRandomMap of that code. ElevenAhead sets up a fixed standing for the
 * ranking test, and Rows and Bottom read the ranking panel into strings. The last test disposes
 * the server to check how each list reports it is unreachable.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

/// <summary>
/// Hourly challenges, search, the rankings and the versus lobby, as a user runs them against the server stand-in.
/// </summary>
public class OnlineListTests
{
    const string Row = "Canvas_Main/Panel_zhngdianlist/listview/scrollRect/Content/ChallengeRow(Clone)";
    const string Rank = "Canvas_Main_New/Panel_Zhengdian_Rank";
    const string Search = "Canvas_Main_New/Panel_seach";
    const string Me = "玩家10001"; // the Player logs in first

    /// <summary>
    /// Map code of challenge nid: Code(1) = 21117, Code(2) = 22234.
    /// </summary>
    static int Code(int nid) => 20000 + nid * 1117;

    [Fact]
    public void AFinishedHourlyChallengeShowsThePlayerAmongItsResults()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        for (int i = 1; i <= 3; i++)
        {
            // Three other users finish challenge 1 in 1, 2 and 3 seconds, as users 10002 to 10004.
            server.Post("Wholechalleing", server.Login("other" + i), i, Code(1), 0, "", 1);
        }
        player.ThroughGate("DisplayZhengdian");
        player.Do("click Canvas_Main_New/Panel_UI_Zd/btn_type0");
        player.WaitFor("#1   08:00场", Row + "[0]");
        Assert.Equal("完成人数：3", player.Text(Row + "[0]/txt_FinishNums"));
        Assert.Equal("未完成", player.Text(Row + "[0]/txt_isComplete"));

        player.Do("wait 0.5", "click " + Row + "[0]/btn_start", "wait 1");
        string exam = player.Board("ch4x4");
        // The board is built from challenge 1's code, and no loading dialog remains over it.
        Assert.Equal(GameCore.Instance.CreateRandomMap(Code(1), 0), exam);
        Assert.Null(player.Text("UIDialog/loading/text_loading"));
        player.Do("wait 5");
        player.Solve("ch4x4", exam, GameCore.Solve(exam));
        player.WaitFor("Panel_Accounts", "Canvas_Main_Game");
        string time = player.Text("Canvas_Main_Game/Panel_Accounts/text_time");
        Assert.Equal("整点挑战", player.Text("Canvas_Main_Game/Panel_Accounts/text_progerss"));

        player.Do("send Canvas_Main_Game/Panel_Accounts SetBack");
        // Back on the list, the player's finish makes four.
        player.WaitFor("完成人数：4", Row + "[0]");
        Assert.Equal("4 人参与", player.Text(Row + "[0]/txt_challangeNums"));
        Assert.Equal("已完成 用时" + time, player.Text(Row + "[0]/txt_isComplete"));
        for (int i = 0; i < 3; i++)
        {
            // The first three rows are ordered by time, so the others' 1 to 3 seconds come before
            // the player.
            Assert.Equal("玩家" + (10002 + i), player.Text(Row + "[0]/Rank" + i + "/Text_Name"));
            Assert.Equal("00:0" + (i + 1), player.Text(Row + "[0]/Rank" + i + "/Text_Time"));
        }
        // The player's own row is fourth and shown as a mark, not a name.
        Assert.Matches(@"^4\. +我$", player.Text(Row + "[0]/Rank3/Text_Name"));
        Assert.Equal(time, player.Text(Row + "[0]/Rank3/Text_Time"));
        // Challenge 2 is untouched by any of this.
        Assert.Equal("完成人数：0", player.Text(Row + "[1]/txt_FinishNums"));
        // The finish is counted for the hourly achievements: 301 is earned, 302 shows 1 of 5.
        player.Do("send UIController BackMainUI", "send Canvas_Main_New OpenChildPanel Panel_AchieveSystem");
        Assert.Equal("1/5", player.Text("Canvas_Main_New/Panel_AchieveSystem/achieveListView/scrollRect/Content/AchieveRow(Clone)[7]/text_process"));
    }

    [Fact]
    public void SearchStartsAPlayedLevelOrAChallengeByItsNumber()
    {
        using var server = new TestServer();
        // Two levels of 4_1 are already passed.
        using var player = new Player(server.Address, null, Player.SavedData("4_1", "2")).Start();
        player.ThroughGate("DisplaySeek");
        // Selects a mode, types the text and searches; returns the dialog message after dismissing
        // it, or null when no dialog appears and the level starts.
        string Find(string mode, string text)
        {
            player.Do("click " + Search + "/" + mode, "type " + Search + "/input_sort " + text, "click " + Search + "/btn_search");
            string message = player.Text("UIDialog/dialog/text_message");
            if (message != null)
            {
                player.Do("click UIDialog/dialog/btn_ok");
            }
            return message;
        }
        // Empty text is not found, level 4 lies beyond the passed levels, and 6_1 has no level
        // played.
        Assert.Equal("没有找到这一关", Find("tr_level/4_1", ""));
        Assert.Equal("请先完成前面的关卡", Find("tr_level/4_1", "4"));
        Assert.Equal("没有找到这一关", Find("tr_level/6_1", "1"));
        Assert.Null(Find("tr_level/4_1", "1"));
        Assert.Equal("1/5", player.Text("Canvas_Main_Game/top/text_progress"));
        Assert.Equal(Levels.Get("4_1_1").exam, player.Board("ch4x4"));
        // Finishing the replayed level keeps the two levels passed: the mode goes on at level 3.
        player.CloseGuide();
        player.Solve("ch4x4", "4_1_1");
        player.Do("send UIController BackMainUI", "send UIController StartGame 4_1");
        // A replay does not lower the count of levels passed: 4_1 continues at level 3.
        Assert.Equal("3/5", player.Text("Canvas_Main_Game/top/text_progress"));

        player.Do("send UIController BackMainUI", "send UIController DisplaySeek");
        Assert.Equal("没有找到这一关", Find("tr_mode/Toggle_Online", "#9")); // #9 is a 9x9 challenge
        // The online toggle chosen above stays selected for "#2".
        player.Do("type " + Search + "/input_sort #2", "click " + Search + "/btn_search");
        player.WaitFor("Cell_", "Canvas_Main_Game/ch4x4");
        string exam = player.Board("ch4x4");
        Assert.Equal(GameCore.Instance.CreateRandomMap(Code(2), 0), exam);
        // The finish goes to challenge #2, found by its code (the game posts a stale challenge number).
        player.Solve("ch4x4", exam, GameCore.Solve(exam));
        player.WaitFor("Panel_Accounts", "Canvas_Main_Game");
        player.Do("send UIController BackMainUI", "send UIController DisplayZhengdian", "click Canvas_Main_New/Panel_UI_Zd/btn_type0");
        // The finish is counted on row [1], challenge #2, and not on row [0].
        player.WaitFor("完成人数：1", Row + "[1]");
        Assert.Equal("完成人数：0", player.Text(Row + "[0]/txt_FinishNums"));
    }

    // The player (10001) is 12th everywhere: eleven others passed more levels, finished more challenges, won more.
    static void ElevenAhead(TestServer server)
    {
        // The player passes one level, finishes challenge 1 in 60 seconds and wins once; each of
        // the eleven others, users 10002 to 10012 by login order, passes two levels, finishes both
        // challenges faster and wins twice.
        server.Post("passLevelz", 10001, 1, 0, 3);
        server.Post("Wholechalleing", 10001, 60, Code(1), 0, "", 1);
        server.Post("saveWinGameData", 10001, -1);
        for (int i = 0; i < 11; i++)
        {
            int uid = server.Login("other" + i);
            server.Post("passLevelz", uid, 1, 0, 3);
            server.Post("passLevelz", uid, 2, 0, 3);
            server.Post("Wholechalleing", uid, 10 + i, Code(1), 0, "", 1);
            server.Post("Wholechalleing", uid, 10 + i, Code(2), 0, "", 2);
            server.Post("saveWinGameData", uid, -1);
            server.Post("saveWinGameData", uid, -1);
        }
    }

    // The rows on screen as "rank name [own]" (the own row has the second background).
    static string[] Rows(Player player)
    {
        // Reads rows from index 0 until one has no object.
        var rows = new System.Collections.Generic.List<string>();
        for (int i = 0; ; i++)
        {
            string shown = player.Show(Rank + "/listview/scrollRect/Content/RankRow(Clone)[" + i + "]");
            if (shown.StartsWith("no object"))
            {
                return rows.ToArray();
            }
            // Field takes the quoted value after "name: " in the row's reply, or "" if it is
            // absent.
            string Field(string name) => Regex.Match(shown, name + @": ""(.*)""").Groups[1].Value;
            // The own row is the one drawn with image rankRow1.
            rows.Add(Field("txt_rank") + " " + Field("txt_nickName") + (shown.Contains("] [button] [image rankRow1]") ? " own" : ""));
        }
    }

    static string Bottom(Player player)
    {
        // Joins rank, name and score of the bottom strip with spaces; a missing text adds nothing
        // but its space.
        return player.Text(Rank + "/text_bottom_rank") + " " + player.Text(Rank + "/text_bottom_name") + " " + player.Text(Rank + "/text_bottom_totalScore");
    }

    [Fact]
    public void TheRankingsListWhatTheServerRecordedAndMyRankFindsThePlayer()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        ElevenAhead(server);
        player.ThroughGate("DisplayRanking");
        // The player's own strip: levels cleared is not on the first page (a made-up rank), the others from MyRank and fixRank.
        string[] bottoms = { Me + " 0关", "第12名 " + Me + " 积分：5", "第12名 " + Me + " 胜场：1" };
        string[] tabs = { "Toggle_Level", "Toggle_Hourly", "Toggle_Versus" };
        for (int t = 0; t < tabs.Length; t++)
        {
            player.Do("click " + Rank + "/toggleRootRank/" + tabs[t], "wait 1");
            string[] rows = Rows(player);
            // The first page holds 10 rows, from users 10002 to 10011.
            Assert.Equal(10, rows.Length);
            Assert.Equal("冠军 玩家10002", rows[0]);
            Assert.Equal("第10名 玩家10011", rows[9]);
            Assert.EndsWith(bottoms[t], Bottom(player));
            player.Do("click " + Rank + "/btn_bottom_mineRank", "wait 1");
            // MyRank shows the page with the player: rows 11 and 12, the player's own.
            Assert.Equal(new[] { "第11名 玩家10012", "第12名 " + Me + " own" }, Rows(player));
        }
        // The strip that the match wins hid is back on the other tabs.
        player.Do("click " + Rank + "/toggleRootRank/Toggle_Level", "wait 1");
        Assert.DoesNotContain("not active", player.Show(Rank + "/bottom"));
    }

    [Fact]
    public void TheVersusLobbyShowsThePlayersRankAndScoreAndTheRewardOfThatRank()
    {
        const string Reward = "Canvas_Online/Panel_RankReward/Item0/";
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        // No match played: no rank and no reward.
        player.ThroughGate("DisplayDuiZhan");
        player.Do("send Canvas_Online OpenChildPanel Panel_RankReward");
        player.WaitFor("暂无排名", Reward + "Text");
        Assert.Equal("暂无奖励", player.Text(Reward + "Text (1)"));
        // Escape closes the reward panel and the lobby so the lobby can be opened again below.
        player.Do("key Escape", "key Escape", "key Escape");

        int other = server.Login("other");
        // The other user wins three matches, the player wins two and loses one, so the player
        // ranks second.
        foreach (int uid in new[] { other, other, other, 10001, 10001 })
        {
            server.Post("saveWinGameData", uid, -1);
        }
        server.Post("saveFialedGameData", 10001, -1);
        player.Do("send UIController DisplayDuiZhan");
        player.WaitFor("第2名", "Canvas_Online/Panel_RankPass/text_bottom_rank");
        Assert.Equal("积分： 2", player.Text("Canvas_Online/Panel_RankPass/text_bottom_totalScore"));

        player.Do("send Canvas_Online OpenChildPanel Panel_RankReward");
        player.WaitFor("\"2\"", Reward + "Text");
        // Rank 2 earns a reward of 300.
        Assert.Equal("300", player.Text(Reward + "Text (1)"));
    }

    [Fact]
    public void WithoutTheServerEachListSaysSoAndCloses()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        player.ThroughGate("DisplayZhengdian");
        // The server is disposed after the gate is passed, so each list below finds it
        // unreachable.
        server.Dispose();
        void Fails(string command, string message, string closed)
        {
            player.Do(command);
            player.WaitFor(message, "UIDialog/dialog");
            player.Do("click UIDialog/dialog/btn_ok");
            // After OK the dialog is fully gone, Show returning only blanks.
            Assert.Equal("", player.Show("UIDialog").Trim());
            // The feature's canvas or panel is left inactive.
            Assert.StartsWith("not active", player.Show(closed));
        }
        Fails("click Canvas_Main_New/Panel_UI_Zd/btn_type1", "网络连接失败", "Canvas_Main");
        Fails("send UIController DisplayRanking", "网络连接失败", Rank);
        Fails("send UIController DisplayDuiZhan", "本功能需要在联网时进行", "Canvas_Online");
    }
}
