/// <summary>
/// One mode slot of a level-map entry: grid type ("4", "6", "9"), difficulty ("1".."6") and the
/// 0-based index of the level inside that mode's list.
/// </summary>
public class LevelInfoWG
{
    public string leveltype;
    public string difficuty;
    public string levelNum;
}
