/// <summary>
/// One hourly challenge: nid is its number, levelCode the seed its board is made from; ttime
/// (its time slot), usernum (players who took part) and ptime (players who finished) are shown as
/// they come.
/// </summary>
public class Intlevel
{
    public int nid;
    public int levelCode;
    public string ttime;
    public int usernum;
    public int ptime;
}
