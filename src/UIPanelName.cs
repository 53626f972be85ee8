/// <summary>
/// GameObject names of panels looked up with GetChildPanel / OpenPanel.
/// </summary>
public static class UIPanelName
{
    public const string Panel_Pause = "Panel_Pause";
    public const string Panel_RankPass = "Panel_RankPass";
    public const string Players = "Players";
    public const string Panel_Main = "Panel_Main";
}
