using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's data, run in this process: the save file, the shipped levels, texts and banned words.
/// </summary>
[Collection("engine")]
public class DataTests
{
    static DontComplete Unfinished(string mode, string levelNum, int time)
    {
        var dc = new DontComplete { gameMode = mode, time = time };
        dc.levelInfo = new LevelInfo { leveltype = "9", difficulty = "1", levelNum = levelNum, exam = "exam", result = "result" };
        dc.currentInfo.Add(new OperationStep(3, "7", false));
        dc.currentInfo.Add(new OperationStep(4, "2", true));
        return dc;
    }

    [Fact]
    public void KeysAndUnfinishedGamesSurviveARestart()
    {
        InProcess.FreshData();
        PlayerData.PutUserMate("9_1", "3");
        PlayerData.PutUserMate("9_1", "4");
        PlayerData.PutUserMate("policy", "1");
        PlayerData.DontCompleteLevel(Unfinished("9_1", "5", 42));

        InProcess.Restart();

        Assert.Equal("4", PlayerData.GetUserMate("9_1"));
        Assert.True(PlayerData.HasUserMate("policy"));
        Assert.False(PlayerData.HasUserMate("isGuide"));
        DontComplete back = PlayerData.GetDontCompleteLevel("9_1", "5");
        Assert.Equal(42, back.time);
        Assert.Equal("exam", back.levelInfo.exam);
        Assert.Equal(new[] { "3:7:False", "4:2:True" }, back.currentInfo.Select(s => s.index + ":" + s.value + ":" + s.isFlag));
    }

    [Fact]
    public void UnfinishedGamesKeepTheNewestSaveAndAtMostTwenty()
    {
        InProcess.FreshData();
        PlayerData.DontCompleteLevel(Unfinished("9_1", "1", 10));
        PlayerData.DontCompleteLevel(Unfinished("9_1", "1", 20));
        Assert.Single(PlayerData.gameConfig.dontCompletes);
        Assert.Equal(20, PlayerData.GetDontCompleteLevel("9_1", "1").time);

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
    public void ShippedLevelsFillEveryModeAndAnswerHasLevel()
    {
        InProcess.FreshData();
        GameMain main = new GameObject("GameMain").AddComponent<GameMain>();
        foreach (var list in new[] { main.level4, main.level6, main.level9_1, main.level9_2, main.level9_3, main.level9_4, main.level9_5, main.level9_6 })
        {
            Assert.NotEmpty(list);
            Assert.All(list, l => Assert.Equal(l.exam.Length, l.result.Trim().Length));
        }
        Assert.All(main.level4, l => Assert.Equal(16, l.exam.Length));

        // Never played: no record. Saved "1" allows levels up to 2.
        Assert.Equal(-1, main.HasLevel("9_1", "1"));
        PlayerData.PutUserMate("9_1", "1");
        Assert.Equal(-1, main.HasLevel("9_1", string.Empty));
        Assert.Equal(0, main.HasLevel("9_1", "2"));
        Assert.Equal(1, main.HasLevel("9_1", "3"));
    }

    [Fact]
    public void TextsComeFromTheChineseTable()
    {
        InProcess.FreshData();
        Assert.Equal("提示", GameUtils.TransText("10094"));
        Assert.Contains("%s", ChartManager.Instance.GetTextByID("10058"));
        Assert.Equal(string.Empty, GameUtils.TransText("99999"));
    }

    [Fact]
    public void BannedWordsAreRefusedAnywhereInTheText()
    {
        InProcess.FreshData();
        Assert.True(GameUtils.StrCheck("数独真好玩"));
        Assert.False(GameUtils.StrCheck("你是笨蛋吗"));
        Assert.False(GameUtils.StrCheck("外挂"));
    }
}
