/*
 * Shared enums, callback interfaces and string constants used across the game's UI, request,
 * table-parsing, download and match code. Most enums carry no explicit values. The status enums
 * and the byte-based match and room codes fix their numbers explicitly. Panels and list views
 * implement or accept these interfaces as listeners, so a type can register for events without a
 * concrete base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameMode
{
    ZHENGDIAN,
    TIAOZHAN,
    Net,
    Test,
    Free
}
public enum RequestType
{
    GET,
    POST,
}
public enum DisplayMode
{
    Default,
    SingleTop,
    Single,
    SingleBack,
    DefaultTop,
    Base
}
public enum PanelType
{
    Default,
    SingleTop,
    SingleBack,
    Base
}

public enum ButtonType
{
    NetItem1,
    NetItem2
}
public enum AssetType
{
    Loacl
}
public enum PanelDisplayType
{
    DefaultDisplay,
    DefaultShut
}
public interface IBerryGetListener
{
    void OnResponse(string s);
    void OnErrorResponse(string error);
}
/// <summary>
/// Matches the GET listener except for GetParams, which returns string key-value pairs.
/// </summary>
public interface IBerryPostListener
{
    void OnResponse(string s);
    void OnErrorResponse(string error);
    Dictionary<string, string> GetParams();
}
public interface IUIPanelListener
{
    void OnPanelDisplay();
    void OnPanelDisplay(object data);
    void OnPanelShut();
    void OnPanelRefersh();
}
public interface IUIKeyBoardEventListner
{
    void OnItemParentClick(UIKey key);
}
/// <summary>
/// Observers are registered under a name, and RemoveUIObserver takes only that name, so the name is
/// the key. NotifayUIObserver and IUIObserver.Refresh pass no data.
/// </summary>
public interface IUISubject
{
    void RegisterUIObserver(string name, IUIObserver uiobserver);
    void RemoveUIObserver(string name);
    void NotifayUIObserver();
}
public interface IUIObserver
{
    void Refresh();
}

public interface OnWindowEventListener
{
    /// <summary>
    /// 窗口创建
    /// </summary>
    void OnCreateEvent();
    /// <summary>
    /// 窗口激活
    /// </summary>
    void OnWindowEanbleEvent();
    /// <summary>
    /// 窗口关闭
    /// </summary>
    void OnWindowDisableEvent();
    /// <summary>
    /// 窗口刷新
    /// </summary>
    void OnRefershEvent();
}
public enum WindowStatus
{
    Display,
    Close
}
public enum PanelStatus
{
    Close,
    Show
}

public enum ToggleType
{
    CheckBox,
    Radio,
    Multiterm
}

/// <summary>
/// InitTable takes raw content before the title row and content rows are read. The Convert2 methods
/// take their own content string and do not depend on InitTable.
/// </summary>
public interface ITableAnalystd
{
    void InitTable(string content);
    string[] GetTableTitle();
    List<string[]> GetTableContent();
    object Convert2List(Type type, string content);
    T[] Convert2Array<T>(string content);
    object Convert2Object(Type type, string content);
}
public enum SelectType
{
    Dynamic,
    Static,
    Disable,
    Mask
}

public enum TriggerType
{
    EnterTrigger,
    ClickTrigger
}

public interface OnPageChangeListener
{
    void OnPageMoveEnd(int position);
    void OnPageMove(int postion, Vector2 value);
}
/// <summary>
/// Panel_PassLevel and SelectModePanel implement this and register it through
/// UIListView.SetOnScrollChangeListener; both leave every method body empty.
/// </summary>
public interface OnScrollChangeListener
{
    void OnScrollChange(float x, float y);

    void OnScrollDragBegin(float x, float y);

    void OnScrollDrag(float x, float y);

    void OnScrollDragEnd(float x, float y);
}

public interface IDownLoading
{
    void OnProgressChange(float current, float gross);
    void OnDownLoadComplete();
    void OnError(string error);
}

/// <summary>
/// Explicit values keep each status stable when stored or sent as an integer.
/// </summary>
public enum OnlineStatus
{
    Default = 0,
    Gaming = 1,
    Lobby = 2
}

public enum GamingStatus
{
    Default = 0,
    Prepare = 1,
    Gaming = 2,
    GameOver = 3
}
/// <summary>
/// Codes are byte-sized and not contiguous; Join uses 255, the largest byte value.
/// </summary>
public enum MatchOperationCode : byte
{
    /// <summary>
    /// 检测
    /// </summary>
    Ping = 101,
    /// <summary>
    /// 匹配
    /// </summary>
    Match = 102,
    /// <summary>
    /// 超时
    /// </summary>
    Timeout = 104,

    /// <summary>
    /// 初始化
    /// </summary>
    Join = 255,

    /// <summary>
    /// 服务器同步事件
    /// </summary>
    Asny = 200,

    /// <summary>
    /// 玩家投降
    /// </summary>
    PlayerSurrender = 202,

    RoomItem = 203,

    RebotMatch = 204,

    Item1 = 205,
    Item2 = 206,

    /// <summary>
    /// 重连
    /// </summary>
    ReJoin = 217,

    /// <summary>
    /// 时间同步
    /// </summary>
    SnyTime = 218

}
/// <summary>
/// These values, 250 to 252, coincide with no MatchOperationCode value, so the two sets stay
/// distinguishable as bytes.
/// </summary>
public enum RoomOperation : byte
{
    /// <summary>
    /// 删除房间
    /// </summary>
    Remove = 250,

    /// <summary>
    /// 取消匹配
    /// </summary>
    Revocation = 251,

    /// <summary>
    /// 重新匹配
    /// </summary>
    Regain = 252,
}
public static class GPGSIds
{
    public const string event_all_finish = "YOUR_EVENT_ALL_FINISH_ID";
    public const string leaderboard = "YOUR_LEADERBOARD_ID";
    public const string achievement = "YOUR_ACHIEVEMENT_ID";
}
