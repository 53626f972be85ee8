/// <summary>
/// One achievement: earned when the counter of its type (achieveTypeID: 1001 levels passed, 1002
/// three-star clears, 2001 hourly clears, 3001 online, 3002 finishes, 4001 coins, 4002
/// achievements) reaches achieveTypeNum; pays achieveCoinNum coins.
/// </summary>
public class AchievementSystem
{
    public int ID;
    public string achieveName;
    public string achieveDescribe;
    public int achieveCoinNum;
    public int achieveTypeNum;
    public int achieveTypeID;
}
