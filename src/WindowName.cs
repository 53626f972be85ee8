/// <summary>
/// GameObject names of windows looked up with HWindowManager.GetWindow.
/// </summary>
public static class WindowName
{
    public const string Canvas_Main_Game = "Canvas_Main_Game";
}
