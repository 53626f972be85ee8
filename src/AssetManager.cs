using UnityEngine;

/// <summary>
/// Loads text and sprites from Resources by name.
/// </summary>
public class AssetManager
{
    private static AssetManager _instance;

    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Text of the TextAsset, or an empty string when there is none.
    /// </summary>
    public string LoadText(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        if (asset == null)
        {
            return string.Empty;
        }
        return asset.text;
    }

    public Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>(name);
    }
}
