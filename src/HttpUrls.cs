/// <summary>
/// Addresses of the game server's HTTP actions.
/// </summary>
public static class HttpUrls
{
    private const string root = "http://203.0.113.10:8080/VersuServer/num/";

    /// <summary>
    /// Action keys to pass to GetURL; each one names a single server action.
    /// </summary>
    public const string getopenLevelios = "getopenLevelios";
    public const string openNextLevelios = "openNextLevelios";
    public const string changePic = "changePic";
    public const string ioschacktime = "ioschacktime";

    public static string GetURL(string key)
    {
        // Joins root, key and ".action" with no separator, so GetURL(changePic) ends in
        // "changePic.action".
        return root + key + ".action";
    }
}
