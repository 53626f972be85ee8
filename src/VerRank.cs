/// <summary>
/// A row of the versus rank rewards ("verRank"): the rank (0 = none) and its reward.
/// </summary>
public class VerRank
{
    public int rank;
    public int num;
}
