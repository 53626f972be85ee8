/*
 * Keeps the player's persisted state in one static GameConfig: user info, a key/value list of
 * string settings, and unfinished levels. The static constructor loads that config from udata.md
 * under AssetPath.filepath when the file exists, and otherwise keeps the defaults. Each mutating
 * helper changes gameConfig in memory and then calls SaveGameConfig, which serializes the whole
 * object through MessageData and rewrites the file. Unlock limits for the two modes are stored as
 * strings in the key/value list and cached in static integer fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class PlayerData
{
    static public GameConfig gameConfig;

    static private FileIO FIO;

    static public UserInfo userinfo = new UserInfo();

    static public Intlevel intlevel = new Intlevel();

    public static int Scoreguoguan = 0;

    public static int ScoreZhengdian = 0;

    /// <summary>
    /// Default unlock limits, used until a stored value replaces them; GetYinMax and GetGuoMax
    /// overwrite these fields from the stored entries each time they run.
    /// </summary>
    public static int open_yin = 50;
    public static int open_guo = 30;

    public static Action actChectUData;

    static PlayerData()
    {
        gameConfig= new GameConfig();

        FIO = new FileIO(AssetPath.filepath);

        // Without the file, gameConfig keeps its empty lists, and userinfo stays a separate new
        // UserInfo rather than gameConfig.userInfo.
        if (FIO.HasFile("udata.md"))
        {
            MessageData objectData = MessageData.CreateMessage(FIO.ReadFile("udata.md"));

            // Fills the existing gameConfig in place from the decoded file; userinfo is then
            // pointed at the loaded object so both references agree.
            objectData.Pakcet2Object(gameConfig);
            userinfo = gameConfig.userInfo;
        }
        else
        {

            Debug.Log("本地没有data文件，问校长要。。");
            if (actChectUData != null)
                actChectUData();
        }
    }

    public static bool HasCahceFile()
    {
        return FIO.HasFile("udata.md");
    }


    public static string GetRegistrationId()
    {
        return string.Empty;
    }

    public static void SetUserInfo(UserInfo user)
    {
        // Only memory changes here; the new user reaches udata.md on the next SaveGameConfig,
        // which any Put or level helper triggers.
        userinfo = user;
        gameConfig.userInfo = userinfo;
    }


    /// <summary>
    /// 获取用户信息
    /// </summary>
    /// <returns></returns>
    public static UserInfo GetUserInfo()
    {
        return gameConfig.userInfo;
    }
    /// <summary>
    /// 更新添加usermate对象 使用前先用hasusermate检查是否存在
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void PutUserMate(string key, string value)
    {
        // Lookup is a linear scan by exact key and takes the first match, so updating an existing
        // key never adds a second entry.
        UserMate m = gameConfig.userMateList.Find(v1 => v1.key == key);
        if (m == null)
        {
            gameConfig.userMateList.Add(new UserMate(key, value));
        }
        else
        {
            m.value = value;
        }
        SaveGameConfig();
    }
    /// <summary>
    /// 添加未完成等级
    /// </summary>
    /// <param name="e"></param>
    public static void DontCompleteLevel(DontComplete _dontComplete)
    {
        // An entry is identified by game mode plus level number. A replacement is removed and
        // re-added, so the most recently saved entry is always last.
        DontComplete m = gameConfig.dontCompletes.Find(v1 => v1.gameMode == _dontComplete.gameMode && v1.levelInfo.levelNum == _dontComplete.levelInfo.levelNum);
        if (m == null)
        {
            ///这里是没有的添加
            gameConfig.dontCompletes.Add(_dontComplete);
            ///这里是限制为20个以内，太多会崩吧
            if (gameConfig.dontCompletes.Count > 20)
            {
                // Because updates move entries to the end, index 0 is the oldest entry; adding a
                // 21st drops it, which keeps the count at 20.
                gameConfig.dontCompletes.RemoveAt(0);
            }
        }
        else
        {
            ///这里是如果有的话，用新的替换
            gameConfig.dontCompletes.Remove(m);
            gameConfig.dontCompletes.Add(_dontComplete);
        }
        SaveGameConfig();
    }


    public static void RemoveDontCompleteLevel(string gameMode,string levelNum)
    {
        DontComplete m = gameConfig.dontCompletes.Find(v1 => v1.gameMode == gameMode && v1.levelInfo.levelNum == levelNum);
        if (m != null)
        {
            ///这里是如果有的话，移除
            gameConfig.dontCompletes.Remove(m);
            SaveGameConfig();
        }
    }

    /// <summary>
    /// 获取未完成等级
    /// </summary>
    /// <param name="e"></param>
    public static DontComplete GetDontCompleteLevel(string gameMode, string levelNum)
    {
        return gameConfig.dontCompletes.Find(v1 => v1.gameMode == gameMode && v1.levelInfo.levelNum == levelNum);
    }

    /// <summary>
    /// 获取usermate值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetUserMate(string key)
    {
        // A missing key yields an empty string, the same result as a key stored with an empty
        // value.
        string String = string.Empty;
        UserMate m = gameConfig.userMateList.Find(v1 => v1.key == key);
        if (m != null)
        {
            String = m.value;
        }

        return String;
    }

    /// <summary>
    /// 检测是否有此usermate
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool HasUserMate(string key)
    {
        UserMate m = gameConfig.userMateList.Find(v1 => v1.key == key);
        if (m == null)
            return false;
        return true;
    }

    public static void SetLevelInfo(RankUserLevel rankUserLevel)
    {
        // A zero rank is stored as an empty string, not "0". Each PutUserMate saves the file, so
        // this method writes it eight times.
        PlayerData.PutUserMate("4_1", rankUserLevel.sigong == 0 ? string.Empty : "" + rankUserLevel.sigong);
        PlayerData.PutUserMate("6_1", rankUserLevel.liugong == 0 ? string.Empty : "" + rankUserLevel.liugong);
        PlayerData.PutUserMate("9_1", rankUserLevel.putong == 0 ? string.Empty : "" + rankUserLevel.putong);
        PlayerData.PutUserMate("9_2", rankUserLevel.zhuanjia == 0 ? string.Empty : "" + rankUserLevel.zhuanjia);
        PlayerData.PutUserMate("9_3", rankUserLevel.dashi == 0 ? string.Empty : "" + rankUserLevel.dashi);
        PlayerData.PutUserMate("9_4", rankUserLevel.daoshi == 0 ? string.Empty : "" + rankUserLevel.daoshi);
        PlayerData.PutUserMate("9_5", rankUserLevel.yinshi == 0 ? string.Empty : "" + rankUserLevel.yinshi);
        PlayerData.PutUserMate("9_6", rankUserLevel.guoshou == 0 ? string.Empty : "" + rankUserLevel.guoshou);
    }

    public static void SaveGameConfig()
    {
        MessageData data = new MessageData();
        data.AddObject(gameConfig);
        // Replaces the file's whole contents with the serialized GameConfig, including both lists
        // and the user info.
        FIO.SaveFile("udata.md", data.ToDataBytes());
    }

    /// <summary>
    /// Passing a level stores it exactly as given. With no level, the limit goes up by 5 from the
    /// stored value and stops once it reaches 100.
    /// </summary>
    public static void UnlockYin(int level = -1)
    {
        if (level != -1)
        {
            // An explicit level bypasses the cap and leaves the open_yin field holding the old
            // value until GetYinMax next reads the stored one.
            PutUserMate("open_yin", "" + level);
        }
        else
        {
            // GetYinMax refreshes open_yin first, so the increment builds on the stored value;
            // e.g. stored 95 becomes 100, and the next call sees 100 and changes nothing.
            if (GetYinMax() < 100)
            {
                open_yin += 5;
                PutUserMate("open_yin", "" + open_yin);
            }
        }
    }

    public static void UnlockGuo(int level = -1)
    {
        if (level != -1)
        {
            PutUserMate("open_guo", "" + level);
        }
        else
        {
            // Same scheme as UnlockYin, with the "open_guo" entry and the open_guo field.
            if (GetGuoMax() < 100)
            {
                open_guo += 5;
                PutUserMate("open_guo", "" + open_guo);
            }
        }
    }

    public static int GetYinMax()
    {
        if (HasUserMate("open_yin"))
        {
            // int.Parse throws if the stored text is not an integer, for example an empty value.
            open_yin = int.Parse(GetUserMate("open_yin"));
        }
        return open_yin;
    }

    public static int GetGuoMax()
    {
        if (HasUserMate("open_guo"))
        {
            open_guo = int.Parse(GetUserMate("open_guo"));
        }
        return open_guo;
    }
}

/// <summary>
/// The root object serialized to udata.md; SaveGameConfig writes nothing else.
/// </summary>
public class GameConfig
{
    public List<UserMate> userMateList = new List<UserMate>();

    public List<DontComplete> dontCompletes = new List<DontComplete>();
    public UserInfo userInfo = new UserInfo();
}

public class UserMate
{
    public string key;
    public string value;
    public UserMate()
    {

    }
    public UserMate(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}


/// <summary>
/// Snapshot of an unfinished level. gameMode together with levelInfo.levelNum is the key the
/// PlayerData helpers search by, and currentInfo holds the steps recorded so far.
/// </summary>
public class DontComplete
{
    /// <summary>
    /// 记录GameMode 这里要跟GameMode里的字符串一致，到时候读取时根据两者判断
    /// </summary>
    public string gameMode;
    /// <summary>
    /// 记录当前时间
    /// </summary>
    public int time;
    /// <summary>
    /// 记录国关正典等级信息
    /// </summary>
    public LevelInfo levelInfo = new LevelInfo();
    ///记录currentInfo 操作次数
    /// currentInfo 当前的操作
    public List<OperationStep> currentInfo = new List<OperationStep>();
}
