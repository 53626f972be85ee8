/*
 * Drives the client's menus, help pages, guide, saved unfinished games and exits through a Player
 * connected to a TestServer. Shown treats an object as on screen when Show's reply holds none of
 * the three absence markers, and Rows counts indexed siblings by probing "[0]", "[1]" and so on
 * with Shown. Features behind the privacy gate are reached with Player.ThroughGate, except in the
 * test that checks the gate itself.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Privacy gate, help pages, guide, unfinished games, night mode, exit and the developer aids, as a user runs them.
/// </summary>
public class MenuTests
{
    const string Dialog = "UIDialog/dialog/text_message";
    const string Policy = "Canvas_Main_New/UIPanel_PrivacyPolicy";
    const string Time = "Canvas_Main_Game/top/text_time";

    static bool Shown(Player player, string path)
    {
        string reply = player.Show(path);
        // Any reply without one of the markers counts as shown, whatever else it says.
        return !reply.Contains("not active") && !reply.Contains("not on screen") && !reply.Contains("no object");
    }

    // How many of the siblings named so are on screen.
    static int Rows(Player player, string path)
    {
        int n = 0;
        // Counting stops at the first sibling not shown: with [0] and [1] shown and [2] hidden the
        // result is 2, even if [3] is shown.
        while (Shown(player, path + "[" + n + "]"))
        {
            n++;
        }
        return n;
    }

    [Fact]
    public void EachGateAsksUntilThePolicyIsAcceptedThenOpensItsFeature()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        // Each of the six gates asks for the policy, and cancelling it leaves all of them closed.
        foreach (string gate in new[] { "DisplayDuiZhan", "DisplayRanking", "DisplayZhengdian", "DisplayWeiXinLogin", "DisplayFeedBack", "DisplaySeek" })
        {
            player.Do("send UIController " + gate);
            Assert.Contains("您需要阅读隐私策略协议才能", player.Text(Dialog));
            player.Do("click UIDialog/dialog/btn_cancel");
        }
        // Show with no path returns the whole screen, so one reply checks that no feature and no
        // dialog is left open.
        string screen = player.Show();
        foreach (string feature in new[] { "UIPanel_PrivacyPolicy", "Canvas_Online", "Canvas_Main/", "Panel_Zhengdian_Rank", "Panel_UI_Zd", "Panel_seach", Dialog })
        {
            Assert.DoesNotContain(feature, screen);
        }

        // Confirming the dialog opens the policy panel; CanclePolicy closes it without opening the
        // feature.
        player.Do("send UIController DisplayFeedBack", "click UIDialog/dialog/btn_ok");
        Assert.True(Shown(player, Policy));
        player.Do("send " + Policy + " CanclePolicy");
        Assert.False(Shown(player, Policy));
        Assert.False(Shown(player, "Canvas_Main/Panel_feedback"));

        // Once the policy is accepted, the gates open their features at once with no dialog.
        player.ThroughGate("DisplayFeedBack");
        Assert.False(Shown(player, Policy));
        Assert.True(Shown(player, "Canvas_Main/Panel_feedback"));
        player.Do("send UIController DisplaySeek");
        Assert.Null(player.Text(Dialog));
        Assert.True(Shown(player, "Canvas_Main_New/Panel_seach"));
    }

    [Fact]
    public void HelpPagesFillThePanelOfTheWindowTheyAreGiven()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        const string help = "Canvas_Main_New/Panel_Help";
        // Each tuple gives the help page, its title and the expected counts of text and image
        // children it fills in.
        foreach (var (page, title, texts, images) in new[] { ("ShuduJQ", "数独技巧", 32, 10), ("ShuDuAbout", "关于游戏", 10, 0),
            ("ShuduDUIZHAN", "对战规则", 13, 0), ("ShuduGZ", "数独规则", 11, 2), ("ShuduZhengdian", "整点挑战规则", 16, 0) })
        {
            // The second word names the canvas whose help panel the page fills.
            player.Do("send UIController " + page + " Canvas_Main_New", "wait 0.1");
            Assert.Equal(title, player.Text(help + "/text_title"));
            Assert.Equal(texts, Rows(player, help + "/sr/Content/HelpText(Clone)"));
            Assert.Equal(images, Rows(player, help + "/sr/Content/image"));
        }
        player.Do("key Escape");
        Assert.False(Shown(player, help));

        // The versus rules open over the versus lobby, and the back key closes them first.
        player.ThroughGate("DisplayDuiZhan");
        // Opened over the versus lobby, the help closes on the first Escape and the lobby's match
        // button stays.
        player.Do("send UIController ShuduDUIZHAN Canvas_Online", "key Escape");
        Assert.False(Shown(player, "Canvas_Online/Panel_Help"));
        Assert.True(Shown(player, "Canvas_Online/Panel_RankPass/Button_Match"));
    }

    [Fact]
    public void TheGuidePausesTheClockUntilTheFirstRankedLevelIsFinished()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        // While the guide is up the clock shows no text, even after 3 seconds.
        player.Do("send UIController StartGame 4_1", "wait 3");
        Assert.True(Shown(player, "Canvas_GUIDE"));
        Assert.Null(player.Text(Time));
        player.Do("key Escape", "wait 2");
        Assert.False(Shown(player, "Canvas_GUIDE"));
        // The clock starts only when the guide closes: the 2 seconds after Escape show as 00:02.
        Assert.Equal(" [00:02]", player.Text(Time));

        // Not finished yet: the next start shows it again.
        player.Do("send UIController BackMainUI", "send UIController StartGame 4_1");
        Assert.True(Shown(player, "Canvas_GUIDE"));
        player.Do("key Escape");
        player.Solve("ch4x4", "4_1_1");
        Assert.True(Shown(player, "Canvas_Main_Game/Panel_Accounts"));
        // After the first ranked level is finished, the next level starts with no guide and a
        // running clock.
        player.Do("send Canvas_Main_Game/Panel_Accounts NextLevel", "wait 1");
        Assert.False(Shown(player, "Canvas_GUIDE"));
        Assert.Equal("2/5", player.Text("Canvas_Main_Game/top/text_progress"));
        Assert.Equal(" [00:01]", player.Text(Time));
    }

    [Fact]
    public void UnfinishedHourlyBoardsAreListedContinuedAndDeleted()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        const string list = "Canvas_Main_New/Panel_wwcdyx";
        const string row = list + "/listView/scrollRect/Content/UnfinishedRow(Clone)";
        player.ThroughGate("DisplayZhengdian");
        player.Do("click Canvas_Main_New/Panel_UI_Zd/btn_type0");
        const string first = "Canvas_Main/Panel_zhngdianlist/listview/scrollRect/Content/ChallengeRow(Clone)[0]";
        // The challenge rows come from the server, so the test waits for the first one.
        player.WaitFor("#1 ", first + "/txt_levelID");
        // A row's buttons are wired in its Start, a frame after it appears.
        player.Do("wait 0.1", "click " + first + "/btn_start", "wait 1");
        // An empty cell is '0' in the board string; the first one is filled with '1'.
        int blank = player.Board("ch4x4").IndexOf('0');
        string cell = "Canvas_Main_Game/ch4x4/Cell_" + blank;
        player.Put("ch4x4", blank, '1');
        // The 3 seconds played are saved with the board when leaving.
        player.Do("wait 3", "send UIController BackMainUI");
        // Another round starts on its own board and clock, and leaving it unplayed saves nothing.
        player.Do("click Canvas_Main_New/Panel_UI_Zd/btn_type0");
        player.WaitFor("#2 ", first.Replace("[0]", "[1]") + "/txt_levelID");
        player.Do("wait 0.1", "click " + first.Replace("[0]", "[1]") + "/btn_start", "wait 2");
        Assert.Equal(" [00:01]", player.Text(Time));
        player.Do("send UIController BackMainUI");
        // A ranked game left unfinished is not listed here.
        player.Do("send UIController StartGame 4_1", "key Escape");
        player.Put("ch4x4", 3, '3');
        player.Do("send UIController BackMainUI");

        player.Do("send Canvas_Main_New OpenChildPanel Panel_wwcdyx");
        // Only the hourly board played for 3 seconds is listed.
        Assert.Equal(1, Rows(player, row));
        Assert.Equal("整点挑战 四宫#1", player.Text(row + "/textProgressName"));
        Assert.Equal("用时 00:00:03", player.Text(row + "/textTime"));

        player.Do("click " + row + "/btn_continue", "wait 1");
        Assert.False(Shown(player, list));
        Assert.Equal("1", player.Text(cell + "/text_value"));
        // Continuing restores the entry and its clock: the saved 3 seconds plus the 1-second wait
        // read 00:04.
        Assert.Equal(" [00:04]", player.Text(Time));

        player.Do("send UIController BackMainUI", "send Canvas_Main_New OpenChildPanel Panel_wwcdyx", "click " + row + "/btn_delete");
        Assert.False(Shown(player, row));
        // Reopening the list shows the deletion is kept.
        player.Do("key Escape", "send Canvas_Main_New OpenChildPanel Panel_wwcdyx");
        Assert.False(Shown(player, row));
    }

    [Fact]
    public void NightModeTogglesTheMaskAndBothExitsQuit()
    {
        using var server = new TestServer();
        // The using block lets this player exit before the second one starts.
        using (var player = new Player(server.Address).Start())
        {
            Assert.False(Shown(player, "UIController/nightMask"));
            player.Do("send UIController NightMode");
            Assert.True(Shown(player, "UIController/nightMask"));
            player.Do("send UIController NightMode");
            Assert.False(Shown(player, "UIController/nightMask"));

            player.Do("key Escape");
            Assert.Equal("确定要退出游戏吗？", player.Text(Dialog));
            // Cancel keeps the game running, and Escape asks again.
            player.Do("click UIDialog/dialog/btn_cancel", "key Escape");
            Assert.False(player.HasExited);
            // The reply of the click reports the quit.
            Assert.Contains("quit", player.Do("click UIDialog/dialog/btn_ok"));
            Assert.True(player.HasExited);
        }
        using var again = new Player(server.Address).Start();
        // ExitGame quits at once, without a dialog.
        Assert.Contains("quit", again.Do("send UIController ExitGame"));
        Assert.True(again.HasExited);
    }

    [Fact]
    public void TheDeveloperAidsShowTheFrameRateAndTheirKeysDoWhatTheyRead()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        Assert.StartsWith("FPS:", player.Text("ShowFPS/text"));

        // I and O add the lists once more without clearing them (G is in MapTests).
        player.Do("send Canvas_Main_New OpenChildPanel Panel_AchieveSystem");
        const string achievements = "Canvas_Main_New/Panel_AchieveSystem/achieveListView/scrollRect/Content/AchieveRow(Clone)";
        // The achievement list must hold rows, or the doubling check below would pass with 0.
        int rows = Rows(player, achievements);
        Assert.NotEqual(0, rows);
        player.Do("key I");
        Assert.Equal(2 * rows, Rows(player, achievements));

        player.Do("key Escape", "send Canvas_Main_New OpenChildPanel Panel_AwardName");
        const string titles = "Canvas_Main_New/Panel_AwardName/awardListView/scrollRect/Content/AwardRow(Clone)";
        // Six titles before O, twelve after, and O also shows the unlock panel.
        Assert.Equal(6, Rows(player, titles));
        Assert.False(Shown(player, "DealLevelMain/unlockPanel"));
        player.Do("key O");
        Assert.Equal(12, Rows(player, titles));
        Assert.True(Shown(player, "DealLevelMain/unlockPanel"));
    }
}
