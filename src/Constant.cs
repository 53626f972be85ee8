/// <summary>
/// Shared constants.
/// </summary>
public static class Constant
{
    /// <summary>
    /// Resources folder of the textures, e.g. texture_path_root + "Avatar/3".
    /// </summary>
    public const string texture_path_root = "Texture/";

    /// <summary>
    /// Game mode key of a versus match (GameMain.SetGameMode).
    /// </summary>
    public const string net = "net";
}
