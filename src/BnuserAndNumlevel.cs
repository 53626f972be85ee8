/// <summary>
/// The WeChat login reply ("wxlogin"): the bound account and its level progress.
/// </summary>
public class BnuserAndNumlevel
{
    public UserInfo UserInfo = new UserInfo();
    public RankUserLevel numlevel = new RankUserLevel();
}
