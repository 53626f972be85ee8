using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level map, achievement and title data (tables LevelDataWG, AchievementSystem and
/// UnlockAwardName, loaded in Awake) and the bookkeeping of achievements and their coins.
/// </summary>
public class DealLevelMain : MonoBehaviour
{
    public static DealLevelMain inst;

    public List<LevelDataWG> infos = new List<LevelDataWG>();
    public List<AchievementSystem> achieveInfos = new List<AchievementSystem>();
    public List<UnlockAwardName> awardNameInfos = new List<UnlockAwardName>();

    /// <summary>
    /// Number of plates the level map built.
    /// </summary>
    public int curRNum;
    /// <summary>
    /// Coin reward of the mode row selected in the level popup.
    /// </summary>
    public int passAwardCoinsNum;
    /// <summary>
    /// 1-based map level being played.
    /// </summary>
    public int playingLevelNum;

    /// <summary>
    /// Popup shown when a title unlocks (BasePanel + UnlockTitlePanel); set by the scene.
    /// </summary>
    public GameObject unlockPanel;

    /// <summary>
    /// Text id of the title shown before any title is unlocked.
    /// </summary>
    private const string noTitleTextId = "16001";

    private void Awake()
    {
        inst = this;
        infos = TableFileReader.Instance.LoadToBean<LevelDataWG>("LevelDataWG");
        achieveInfos = TableFileReader.Instance.LoadToBean<AchievementSystem>("AchievementSystem");
        awardNameInfos = TableFileReader.Instance.LoadToBean<UnlockAwardName>("UnlockAwardName");
    }

    /// <summary>
    /// The highest unlocked title (user-mate "WG_&lt;index&gt;" set), or the no-title text.
    /// </summary>
    public string GetAwardName()
    {
        for (int i = awardNameInfos.Count - 1; i >= 0; i--)
        {
            if (PlayerData.GetUserMate("WG_" + i) != string.Empty)
            {
                return awardNameInfos[i].titleName;
            }
        }
        return GameUtils.TransText(noTitleTextId);
    }

    /// <summary>
    /// Data of the 1-based map level; null when the map has no such level.
    /// </summary>
    public LevelDataWG GetLevelData(int levelNum)
    {
        if (levelNum < 1 || levelNum > infos.Count)
        {
            return null;
        }
        return infos[levelNum - 1];
    }

    public List<AchievementSystem> GetNeedAchieveList(int achieveTypeID)
    {
        return achieveInfos.FindAll(v1 => v1.achieveTypeID == achieveTypeID);
    }

    /// <summary>
    /// Pays the achievement's coins into the local gold and saves the config.
    /// </summary>
    public void AddAchieveCoins(int achieveId)
    {
        AchievementSystem achieve = achieveInfos.Find(v1 => v1.ID == achieveId);
        if (achieve == null)
        {
            return;
        }
        PlayerData.userinfo.glod += achieve.achieveCoinNum;
        PlayerData.SaveGameConfig();
    }

    /// <summary>
    /// Stores the number of earned achievements ("WGAch_&lt;ID&gt;" = "1") as user-mate "WGAchs".
    /// </summary>
    public void SaveAchsCounts()
    {
        int count = 0;
        for (int i = 0; i < achieveInfos.Count; i++)
        {
            if (PlayerData.GetUserMate("WGAch_" + achieveInfos[i].ID) == "1")
            {
                count++;
            }
        }
        PlayerData.PutUserMate("WGAchs", count + string.Empty);
    }

    /// <summary>
    /// Earns every not yet earned achievement of the type whose target is reached by value (coins
    /// for 4001, the earned count for 4002).
    /// </summary>
    public void Achieve4001(int achieveTypeID, int value)
    {
        List<AchievementSystem> list = GetNeedAchieveList(achieveTypeID);
        bool earned = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].achieveTypeNum <= value && PlayerData.GetUserMate("WGAch_" + list[i].ID) == string.Empty)
            {
                PlayerData.PutUserMate("WGAch_" + list[i].ID, "1");
                AddAchieveCoins(list[i].ID);
                earned = true;
            }
        }
        if (earned)
        {
            SaveAchsCounts();
        }
    }
}
