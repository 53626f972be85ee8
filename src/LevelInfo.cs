/// <summary>
/// One parsed level: type, difficulty, number, and its exam and result strings.
/// </summary>
public class LevelInfo
{
    public string leveltype = string.Empty;
    public string difficulty = string.Empty;
    public string levelNum = string.Empty;

    public string exam = string.Empty;
    public string result = string.Empty;
}
