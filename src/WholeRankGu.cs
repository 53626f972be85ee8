/// <summary>
/// One count of a WholeRank row.
/// </summary>
public class WholeRankGu
{
    public int num;
}
