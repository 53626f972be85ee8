/// <summary>
/// A row of the levels-cleared ranking ("rankpass", "userpassrank") and the level part of the
/// WeChat login reply: index is the 1-based rank, the eight counts are the levels done per ranked
/// mode (4_1, 6_1, 9_1 ... 9_6).
/// </summary>
public class RankUserLevel
{
    public int index;
    public int uid;
    public string nikename;
    public string avatar;
    public int score;
    public int sigong;
    public int liugong;
    public int putong;
    public int zhuanjia;
    public int dashi;
    public int daoshi;
    public int yinshi;
    public int guoshou;
}
