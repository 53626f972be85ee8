using System.Collections.Generic;

/// <summary>
/// A row of the whole ranking ("whloemessage", "searchwholelevelrank", "whloeTimeRank"); gu holds
/// at least two counts that fill text 10064 in order.
/// </summary>
public class WholeRank
{
    public int index;
    public int uid;
    public string nickname;
    public string avatar;
    public int score;
    public List<WholeRankGu> gu = new List<WholeRankGu>();
}
