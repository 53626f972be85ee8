/// <summary>
/// One place in an hourly challenge's ranking (Intlevel2.list); index is 0-based.
/// </summary>
public class IntlevelUser
{
    public int index;
    public int uid;
    public string nikename;
    public string avatar;
    public string time;
}
