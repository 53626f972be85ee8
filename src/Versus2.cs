/// <summary>
/// A versus ranking row ("fixRank", inside Versus3): rankNum is the 1-based rank, score the
/// versus points, num the wins.
/// </summary>
public class Versus2
{
    public int rankNum;
    public int uid;
    public string name;
    public string avatar;
    public int score;
    public int num;
}
