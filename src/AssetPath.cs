using UnityEngine;

/// <summary>
/// Paths of the game's writable data.
/// </summary>
public static class AssetPath
{
    /// <summary>
    /// The persistent data folder, ending with a separator so a file name can be appended.
    /// </summary>
    public static string filepath
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
