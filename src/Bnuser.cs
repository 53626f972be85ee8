/// <summary>
/// One player of a versus match (Bnuser2.list).
/// </summary>
public class Bnuser
{
    public int UID;
    public string name;
    public int score;
}
