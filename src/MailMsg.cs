/// <summary>
/// A mail ("pageMail"): exisTime is the days left, isIncludeGlod the coins attached (0 = none).
/// </summary>
public class MailMsg
{
    public int id;
    public string mailHead;
    public string mailText;
    public int exisTime;
    public int isIncludeGlod;
}
