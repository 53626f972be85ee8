/// <summary>
/// A feedback comment ("commentpage").
/// </summary>
public class UserComment2
{
    public string name;
    public string time;
    public string commentext;
}
