/// <summary>
/// One title, unlocked once the first-clear stars reach titleNeedStarNUM.
/// </summary>
public class UnlockAwardName
{
    public string titleName;
    public int titleNeedStarNUM;
}
