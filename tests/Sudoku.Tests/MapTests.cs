/*
 * Drives a running game client through a TestServer with Player commands ("click", "send", "key",
 * "wait") and checks the screen by reading object paths with Text and Show. The path constants and
 * the Plate and Achieve helpers build hierarchy paths, where "[k]" picks the k-th cloned sibling.
 * Open starts a Player and opens one child panel of the main canvas, and Play enters a game from
 * the mode popup and solves it, returning the result screen for assertions. Tests prepare state
 * either with Player.SavedData or with a named user, so that a second Player started with the same
 * name sees what the server kept.
 */
using Xunit;

/// <summary>
/// Level map, result screen, achievements, titles and the mode list with its unlocks, as a user runs them.
/// </summary>
public class MapTests
{
    const string Map = "Canvas_Main_New/Panel_PassLevel", Popup = Map + "/selectModePanel";
    /// <summary>
    /// Rows names the cloned mode rows of the popup; callers append "[i]" to pick one, or use it
    /// bare where only one row is checked.
    /// </summary>
    const string Rows = Popup + "/listViewMode/scrollRect/Content/ModeRow(Clone)";
    const string Result = "Canvas_Main_Game/Panel_Accounts", Modes = "Canvas_Main_New/Panel_Challange";
    /// <summary>
    /// OpenPanel ends in a space so a panel name can be concatenated straight onto the send
    /// command.
    /// </summary>
    const string Progress = "Canvas_Main_Game/top/text_progress", OpenPanel = "send Canvas_Main_New OpenChildPanel ";
    const string Ok = "click UIDialog/dialog/btn_ok", Message = "UIDialog/dialog/text_message";
    const string Achieves = "Canvas_Main_New/Panel_AchieveSystem/achieveListView/scrollRect/Content/AchieveRow(Clone)";

    /// <summary>
    /// k counts plates on screen, not levels: at the start Plate(6) is level 7, but with 295 levels
    /// passed Plate(0) is level 289.
    /// </summary>
    static string Plate(int k) => Map + "/platesPaTrans/Plate(Clone)[" + k + "]";
    static string Achieve(int i) => Achieves + "[" + i + "]";

    /// <summary>
    /// data goes to the Player as its saved data (from Player.SavedData); null starts without any,
    /// and no user name is given.
    /// </summary>
    static Player Open(TestServer server, string panel, string data = null)
    {
        var p = new Player(server.Address, null, data).Start();
        p.Do(OpenPanel + panel);
        return p;
    }

    /// <summary>Picks a row of the open popup (null: the preselected last), starts, closes the guide if shown,
    /// solves the level; returns the result screen.</summary>
    static string Play(Player p, string row, string board, string level)
    {
        // row is appended to Rows as it stands, so it must be a bracketed index such as "[0]";
        // null leaves the preselected row chosen.
        if (row != null) p.Do("click " + Rows + row + "/selfBtn");
        // The short wait lets the game screen come up before the guide is checked and the board is
        // solved.
        p.Do("send " + Popup + " EnterGame", "wait 0.1");
        p.CloseGuide();
        return p.Solve(board, level);
    }

    [Fact]
    public void TheMapOpensOnlyReachedPlatesAndStartsTheChosenLevel()
    {
        using var server = new TestServer();
        using var p = Open(server, "Panel_PassLevel");
        Assert.Equal("7", p.Text(Plate(6) + "/text_levelNum"));
        // With no level passed only seven plates exist, so index 7 has no object.
        Assert.Contains("no object", p.Show(Plate(7)));
        Assert.Contains("clickPlateBtn [button] [image plate0]", p.Show(Plate(0)));
        // The harmless mistake: level 2 is not reached yet.
        Assert.Contains("not interactable", p.Do("click " + Plate(1) + "/clickPlateBtn"));
        // The refused click must not open the mode popup.
        Assert.Contains("not on screen", p.Show(Popup));

        p.Do("click " + Plate(0) + "/clickPlateBtn");
        // Level 1 offers a single mode row, preselected with its checkmark and worth 10 coins.
        Assert.Equal("第1关", p.Text(Popup + "/text_curLevel"));
        Assert.Equal("四宫", p.Text(Rows + "/textMode"));
        Assert.Equal("10", p.Text(Rows + "/textCurCoins"));
        Assert.Contains(Rows + "/checkMarkTrans [image checkmark]", p.Show(Popup));
        p.Do("send " + Popup + " EnterGame", "wait 0.1");
        // Progress counts within the mode's own list: level 1 of five.
        Assert.Equal("1/5", p.Text(Progress));
        Assert.Equal("4", p.Text("Canvas_Main_Game/ch4x4/Cell_0/text_value"));
    }

    [Fact]
    public void FinishingMapLevelsPaysCoinsUnlocksATitleAndAReplayKeepsTheBestStars()
    {
        using var server = new TestServer();
        // The named user "map-coins" lets the second Player at the end of this test read the same
        // server record.
        using var p = new Player(server.Address, "map-coins").Start();
        p.Do(OpenPanel + "Panel_PassLevel");

        // Level 1 (1 star): achievement 101 pays its 10 coins locally at once, the server's answers follow.
        p.Do("click " + Plate(0) + "/clickPlateBtn");
        string shown = Play(p, null, "ch4x4", "4_1_1");
        Assert.Contains("starAniPa_E/Star0(Clone) [image star1]", shown);
        Assert.DoesNotContain("Star1(Clone)", shown);
        Assert.Contains("uiText_FirstPass: \"首次通关\"", shown);
        // 110 already includes the 10 coins of achievement 101, paid before any server reply.
        Assert.Contains("text_curTotalCoins: \"110\"", shown);
        Assert.Contains("text_percentValue: \"1/2\"", shown);
        // The first-pass coins come from the server, so the test waits for them instead of reading
        // at once.
        p.WaitFor("text_FirstPassCoins: \"10\"", Result);

        p.Do("send " + Result + " SetBack");
        string plate = p.Show(Plate(0));
        Assert.Contains("Star0 [image star1]", plate);
        // A cleared plate switches from image plate0 to plate1, and the next plate gets a
        // clickable button.
        Assert.Contains("clickPlateBtn [button] [image plate1]", plate);
        Assert.Contains("clickPlateBtn [button] [image plate0]", p.Show(Plate(1)));

        // Level 2 with its preselected last row (6x6, 2 stars): 3 first-clear stars reach the first title.
        p.Do("key Escape", "click " + Plate(1) + "/clickPlateBtn");
        // 1 star from level 1 plus 2 stars here make the 3 first-clear stars that the percent text
        // shows as "3/6".
        shown = Play(p, null, "ch6x6", "6_1_1");
        Assert.Contains("Star1(Clone)", shown);
        Assert.Contains("text_curTotalCoins: \"110\"", shown);
        Assert.Contains("text_percentValue: \"3/6\"", shown);
        Assert.Contains("text_curAwardName: \"数独新手\"", shown);
        Assert.Equal("数独新手", p.Text("DealLevelMain/unlockPanel/text_lockedTitle"));
        // The server's 22 coins arrive later: 110 + 22 = 132.
        p.WaitFor("text_curTotalCoins: \"132\"", Result);
        Assert.Equal("22", p.Text(Result + "/text_FirstPassCoins"));

        // Replay of level 2 with its 1-star row: the popup offers normal coins; no achievement, no title stars.
        p.Do("send " + Result + " SetBack", "key Escape", "click " + Plate(1) + "/clickPlateBtn");
        // On replay the popup shows row [0] at 6 coins while the checkmark stays on row [1], the
        // preselected last row.
        Assert.Equal("6", p.Text(Rows + "[0]/textCurCoins"));
        Assert.Contains(Rows + "[1]/checkMarkTrans [image checkmark]", p.Show(Popup));
        // Row [0] is the 4x4 mode, giving the 1-star clear that adds nothing to the title stars or
        // achievements.
        shown = Play(p, "[0]", "ch4x4", "4_1_2");
        Assert.Contains("uiText_FirstPass: \"通关\"", shown);
        Assert.DoesNotContain("Star1(Clone)", shown);
        Assert.Contains("text_curTotalCoins: \"132\"", shown);
        Assert.Contains("text_percentValue: \"3/6\"", shown);
        // The client sends the best stars, so the server pays the 2-star row's normal coins.
        p.WaitFor("text_curTotalCoins: \"143\"", Result);
        // 132 + 11 = 143: the server pays 11 coins, not the 6 the popup showed for the row played.
        Assert.Equal("11", p.Text(Result + "/text_FirstPassCoins"));
        p.Do("send " + Result + " SetBack");
        // The plate keeps the second star from the earlier 2-star clear.
        Assert.Contains("Star1 [image star1]", p.Show(Plate(1)));

        // NextLevel plays the next level of the same mode list.
        p.Do("send " + Result + " NextLevel");
        // NextLevel from 4_1_2 goes to 4_1_3, shown as "3/5", and hides the result screen.
        Assert.Equal("3/5", p.Text(Progress));
        Assert.Contains("not active", p.Show(Result));

        // Another install of the same user gets back the title and each mode's count.
        using var again = new Player(server.Address, "map-coins").Start();
        again.Do(OpenPanel + "Panel_Challange");
        // The new install has no local progress, so these counts and the title on the map come
        // from the server.
        Assert.Equal(("2/5", "2/5"), (again.Text(Modes + "/Text_4_1"), again.Text(Modes + "/Text_6_1")));
        again.Do("key Escape", OpenPanel + "Panel_PassLevel");
        Assert.Equal("数独新手", again.Text(Map + "/text_AwardName"));
    }

    [Fact]
    public void AThreeStarFirstClearPaysItsAchievement()
    {
        using var server = new TestServer();
        // Saved keys mark two levels passed with their played records and achievement 101 already
        // earned, so plate 2 (level 3) is reachable.
        using var p = Open(server, "Panel_PassLevel", Player.SavedData("HadPassLevels", "2", "WGAch_101", "1", "IsPlayed-1", "1-1-1", "IsPlayed-2", "2-1-2"));
        p.Do("click " + Plate(2) + "/clickPlateBtn");
        string shown = Play(p, null, "ch9x9", "9_1_1");
        Assert.Contains("Star2(Clone)", shown);
        Assert.Contains("text_curTotalCoins: \"110\"", shown);
        p.Do(OpenPanel + "Panel_AchieveSystem");
        // An earned achievement row uses background achieveBg1; row 4 is the three-star one.
        Assert.Contains("img_bg [image achieveBg1]", p.Show(Achieve(4)));
    }

    [Fact]
    public void AchievementsListEveryRowWithProgressAndStateFromTheSavedKeys()
    {
        using var server = new TestServer();
        // Each saved key feeds the progress of one or more achievement rows, such as HadPassLevels
        // "7" giving "7/10" and "7/20".
        using var p = Open(server, "Panel_AchieveSystem", Player.SavedData("HadPassLevels", "7", "WGAch_101", "1", "WGAch_102", "1",
            "WGAch_201", "1", "WGAch3Star", "2", "LimitTimeCounts", "1", "OnlineCounts", "4", "FinishCounts", "2"));
        // Listing earns 601 (100 gold) and 701 (4 earned), but shows the state read before.
        string[] progress = { null, null, "7/10", "7/20", null, "2/3", "1/1", "1/5", "4/1", "4/10", "2/1", "2/10", "110/100", "110/500", "4/3", "5/8" };
        // A null entry is an earned row: background achieveBg1 and no progress text; every other
        // row shows background achieveBg0 and "current/target".
        for (int i = 0; i < progress.Length; i++)
        {
            Assert.Contains("img_bg [image achieveBg" + (progress[i] == null ? 1 : 0) + "]", p.Show(Achieve(i)));
            Assert.Equal(progress[i], p.Text(Achieve(i) + "/text_process"));
        }
        // The list has exactly 16 rows, indexes 0 to 15.
        Assert.Contains("no object", p.Show(Achieve(16)));
        Assert.Equal("初出茅庐", p.Text(Achieve(0) + "/text_name"));

        // Reopening the list shows rows 12 and 14 earned by the first listing, so their progress
        // text is gone.
        p.Do(OpenPanel + "Panel_AchieveSystem");
        Assert.Null(p.Text(Achieve(12) + "/text_process"));
        Assert.Null(p.Text(Achieve(14) + "/text_process"));
        p.Do(OpenPanel + "Panel_Challange");
        // The earned rewards are added to gold, which the mode panel now reads as 130.
        Assert.Equal("130", p.Text(Modes + "/textGlod"));
    }

    [Fact]
    public void TitlesListEveryRowWithItsLockAndTheSharedProgress()
    {
        using var server = new TestServer();
        // WG_0 unlocks only the first title; CurProcessWG is one shared string that every row
        // shows as its progress.
        using var p = Open(server, "Panel_AwardName", Player.SavedData("WG_0", "1", "CurProcessWG", "3/6"));
        string[] titles = { "数独新手", "数独学徒", "数独能手", "数独高手", "数独专家", "数独大师" };
        for (int i = 0; i < titles.Length; i++)
        {
            string row = "Canvas_Main_New/Panel_AwardName/awardListView/scrollRect/Content/AwardRow(Clone)[" + i + "]";
            Assert.Equal(titles[i], p.Text(row + "/text_name"));
            Assert.Equal("3/6", p.Text(row + "/text_process"));
            // Only row 0 is without the lock image.
            Assert.Equal(i > 0, p.Show(row).Contains("obj_lock [image lock]"));
        }
        p.Do(OpenPanel + "Panel_PassLevel");
        Assert.Equal("数独新手", p.Text(Map + "/text_AwardName"));
    }

    [Fact]
    public void TheModeListShowsProgressAndServerLimitsAndGoldUnlocksMoreLevels()
    {
        using var server = new TestServer();
        // The using block disposes this Player before the second Player of the same user starts.
        using (var p = new Player(server.Address, "map-modes", Player.SavedData("4_1", "2")).Start())
        {
            // Key G (a developer aid) saves 49 levels of 9_5: the 50th is the last below the limit.
            p.Do("key G", "send UIController StartGame 9_5");
            Assert.Contains("text_progerss: \"50/50\"", p.Solve("ch9x9", "9_5_50"));
            p.Do("send UIController BackMainUI", OpenPanel + "Panel_Challange");
            Assert.Equal("3/5", p.Text(Modes + "/Text_4_1"));
            Assert.Equal("50/50", p.Text(Modes + "/Text_9_5"));
            Assert.Equal("0/30", p.Text(Modes + "/Text_9_6"));
            p.Do("send UIController StartGame 9_5");
            // The limit is reached, so starting 9_5 again leaves the game canvas inactive.
            Assert.Contains("not active", p.Show("Canvas_Main_Game"));

            // Unlocking 9_5 asks 100 gold to raise its limit from 50 to 55.
            p.Do("send " + Modes + " UnlockLevel yin");
            Assert.Equal("花费100金币解锁关卡上限至55?", p.Text(Message));
            p.Do(Ok);
            p.WaitFor("解锁成功！", "UIDialog");
            // All gold is spent, and the next level opens as 51 of 55.
            Assert.Equal("0", p.Text(Modes + "/textGlod"));
            Assert.Equal("51/55", p.Text(Modes + "/Text_9_5"));

            // The harmless mistake: Guo costs 600 and no gold is left.
            p.Do(Ok, "send " + Modes + " UnlockLevel guo");
            Assert.Equal("花费600金币解锁关卡上限至35?", p.Text(Message));
            p.Do(Ok);
            p.WaitFor("金币不足！", "UIDialog");
            // The failed purchase leaves 9_6 at its limit of 30 and the gold at 0.
            Assert.Equal("0/30", p.Text(Modes + "/Text_9_6"));
            Assert.Equal("0", p.Text(Modes + "/textGlod"));
            p.Do(Ok, "send UIController StartGame 9_5");
            Assert.Equal("51/55", p.Text(Progress));
            // The new game is level 51 of 9_5, with the board of 9_5_51.
            Assert.Equal(Levels.Get("9_5_51").exam, p.Board("ch9x9"));
        }
        // Another install of the same user shows the server's raised limit from its next display on.
        using var again = new Player(server.Address, "map-modes").Start();
        // The first display asks the server; after the wait, the second display shows its limit of
        // 55, with no local levels passed.
        again.Do(OpenPanel + "Panel_Challange", "wait 1", OpenPanel + "Panel_Challange");
        Assert.Equal("0/55", again.Text(Modes + "/Text_9_5"));
    }

    [Fact]
    public void NextAfterTheLastLevelOfTheLastModeGoesBackToTheFirstMode()
    {
        using var server = new TestServer();
        // 99 of 9_6 passed and its limit raised to 100 make the next level the last one of the
        // last mode.
        using var p = new Player(server.Address, null, Player.SavedData("9_6", "99", "open_guo", "100")).Start();
        p.Do("send UIController StartGame 9_6");
        Assert.Contains("text_progerss: \"100/100\"", p.Solve("ch9x9", "9_6_100"));
        p.Do("send " + Result + " NextLevel");
        // "1/5" is level 1 of the first mode list again.
        Assert.Equal("1/5", p.Text(Progress));
    }

    [Fact]
    public void NearTheEndTheMapShowsPlatesUpToLevel300AndTheirModes()
    {
        using var server = new TestServer();
        // With 295 levels passed the map shows 14 plates, from level 289 at Plate(0) to 302 at
        // Plate(13).
        using var p = Open(server, "Panel_PassLevel", Player.SavedData("HadPassLevels", "295"));
        Assert.Equal("289", p.Text(Plate(0) + "/text_levelNum"));
        Assert.Equal("302", p.Text(Plate(13) + "/text_levelNum"));
        // Plate 12 is level 301, past the last level 300, and has no button.
        Assert.DoesNotContain("clickPlateBtn", p.Show(Plate(12)));
        // Plate 8 is level 297, beyond the next level, so its button is not interactable.
        Assert.Contains("clickPlateBtn [button, not interactable]", p.Show(Plate(8)));
        // Plate 7 is level 296, the next level to play.
        p.Do("click " + Plate(7) + "/clickPlateBtn");
        Assert.Equal("第296关", p.Text(Popup + "/text_curLevel"));
        Assert.Equal("九宫", p.Text(Rows + "[2]/textMode"));
        Assert.Equal("620", p.Text(Rows + "[2]/textCurCoins"));
        p.Do("send " + Popup + " EnterGame", "wait 0.1");
        // Level 296 is played as level 2 of the 30 levels of 9_6.
        Assert.Equal("2/30", p.Text(Progress));
        // Cell 2 shows the third character of the level's exam string.
        Assert.Equal(Levels.Get("9_6_2").exam.Substring(2, 1), p.Text("Canvas_Main_Game/ch9x9/Cell_2/text_value"));
    }
}
