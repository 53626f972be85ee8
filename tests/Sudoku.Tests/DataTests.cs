/*
 * Checks PlayerData's save rules inside the test process: FreshData points SUDOKU_DATA at a new
 * folder and reruns PlayerData's static initializer, and Restart reruns it alone so the data is
 * read back from the save.
 */
using Xunit;

/// <summary>
/// The save file's rules for unfinished games and unlocked limits, run in this process.
/// </summary>
public class DataTests
{
    static DontComplete Unfinished(string mode, string levelNum, int time)
    {
        var dc = new DontComplete { gameMode = mode, time = time };
        dc.levelInfo = new LevelInfo { leveltype = "9", difficulty = "1", levelNum = levelNum, exam = "exam", result = "result" };
        return dc;
    }

    [Fact]
    public void UnfinishedGamesKeepTheNewestSaveAndAtMostTwenty()
    {
        InProcess.FreshData();
        PlayerData.DontCompleteLevel(Unfinished("9_1", "1", 10));
        PlayerData.DontCompleteLevel(Unfinished("9_1", "1", 20));
        // A second save of the same mode and level replaces the first, so one entry remains with
        // time 20.
        Assert.Single(PlayerData.gameConfig.dontCompletes);
        Assert.Equal(20, PlayerData.GetDontCompleteLevel("9_1", "1").time);

        // Levels 2 to 21 make 21 saves in all; after the restart 20 remain and level 1, the first
        // saved, is gone.
        for (int i = 2; i <= 21; i++)
        {
            PlayerData.DontCompleteLevel(Unfinished("9_1", "" + i, i));
        }
        InProcess.Restart();
        Assert.Equal(20, PlayerData.gameConfig.dontCompletes.Count);
        Assert.Null(PlayerData.GetDontCompleteLevel("9_1", "1"));
        PlayerData.RemoveDontCompleteLevel("9_1", "21");
        Assert.Null(PlayerData.GetDontCompleteLevel("9_1", "21"));
    }

    [Fact]
    public void AnUnlockAddsFiveToTheStoredLimit()
    {
        InProcess.FreshData();
        PlayerData.UnlockYin(70);
        PlayerData.UnlockGuo(40);
        PlayerData.UnlockYin();
        PlayerData.UnlockGuo();
        // Each call without a number adds 5 to the limit stored by the call before: 70 + 5 and 40
        // + 5.
        Assert.Equal((75, 45), (PlayerData.GetYinMax(), PlayerData.GetGuoMax()));
    }
}
