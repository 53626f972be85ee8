/// <summary>
/// A row of the hourly-points ranking ("MyRank", "MyTimeRank", "levelTimeRank"); index is the
/// 1-based rank and pic the avatar number.
/// </summary>
public class Leveltime
{
    public int index;
    public int uid;
    public string name;
    public string pic;
    public int score;
}
