/// <summary>
/// One recorded player operation. It is saved with MessageData (DontComplete.currentInfo in
/// udata.md), so it keeps to public fields of simple types and a parameterless constructor.
/// </summary>
public class OperationStep
{
    /// <summary>
    /// Flat cell index, row by row.
    /// </summary>
    public int index;
    /// <summary>
    /// The digit, "1".."9".
    /// </summary>
    public string value = string.Empty;
    /// <summary>
    /// true: the pencil mark of value was toggled; false: value was entered as the cell's digit.
    /// </summary>
    public bool isFlag;

    public OperationStep()
    {
    }

    public OperationStep(int index, string value, bool isFlag)
    {
        this.index = index;
        this.value = value;
        this.isFlag = isFlag;
    }
}
