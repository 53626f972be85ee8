/// <summary>
/// One level of the level map: up to three mode slots (null = no slot) and their coin rewards for
/// the first clear and for later clears.
/// </summary>
public class LevelDataWG
{
    public LevelInfoWG Level1ID;
    public int Level1FirstCoinNum;
    public int Level1NormalCoinNum;
    public LevelInfoWG Level2ID;
    public int Level2FirstCoinNum;
    public int Level2NormalCoinNum;
    public LevelInfoWG Level3ID;
    public int Level3FirstCoinNum;
    public int Level3NormalCoinNum;
}
