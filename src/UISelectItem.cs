using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One board cell. Tapping it selects it in GameController. It shows either its digit (text_value)
/// or, while it has no digit, its pencil marks (text_flag). Clue cells are Static.
/// </summary>
public class UISelectItem : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Flat cell index, row by row.
    /// </summary>
    public int index;
    /// <summary>
    /// The cell's digit; "" when empty.
    /// </summary>
    public Text text_value;
    /// <summary>
    /// The pencil marks, shown as the marked digits in order (e.g. "137").
    /// </summary>
    public Text text_flag;
    public SelectType selectType = SelectType.Dynamic;

    static readonly Color clueColor = new Color(0.2f, 0.2f, 0.2f);
    static readonly Color inputColor = new Color(0.15f, 0.4f, 0.85f);
    static readonly Color errorColor = new Color(0.9f, 0.2f, 0.2f);
    static readonly Color flagColor = new Color(0.5f, 0.5f, 0.5f);
    static readonly Color selectColor = new Color(1f, 0.92f, 0.6f);

    // Allocated in Init for every cell: a clone must never share its prefab's array.
    private string[] flags = new string[0];
    private bool isError = false;
    private bool isSelect = false;

    /// <summary>
    /// Sets up the cell for a board of gridNum x gridNum; clue '0' means a blank (Dynamic) cell,
    /// any other digit a clue (Static).
    /// </summary>
    public void Init(int index, int gridNum, char clue)
    {
        this.index = index;
        flags = new string[gridNum];
        for (int i = 0; i < gridNum; i++)
        {
            flags[i] = string.Empty;
        }
        isError = false;
        isSelect = false;
        if (clue != '0')
        {
            selectType = SelectType.Static;
            SetText(string.Empty + clue);
        }
        else
        {
            selectType = SelectType.Dynamic;
            SetText(string.Empty);
        }
        Refresh();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.SelectItem(this);
        }
    }

    /// <summary>
    /// The digit shown in the cell ("" when empty).
    /// </summary>
    public string GetValue()
    {
        return text_value != null && text_value.text != null ? text_value.text : string.Empty;
    }

    /// <summary>
    /// Shows a digit entered by the player; isError marks it wrong.
    /// </summary>
    public void SetValue(string value, bool isError)
    {
        this.isError = isError;
        SetText(value);
        Refresh();
    }

    /// <summary>
    /// Pencil marks: entry i is "i+1" when digit i+1 is marked, "" otherwise.
    /// </summary>
    public string[] GetFlagValue()
    {
        return (string[])flags.Clone();
    }

    /// <summary>
    /// Toggles the pencil mark of digit (1..grid size).
    /// </summary>
    public void ToggleFlag(int digit)
    {
        flags[digit - 1] = flags[digit - 1] == string.Empty ? string.Empty + digit : string.Empty;
        Refresh();
    }

    public void SetSelect(bool select)
    {
        isSelect = select;
        Refresh();
    }

    /// <summary>
    /// Empties the cell: no digit, no marks, not selected.
    /// </summary>
    public void ClearItem()
    {
        for (int i = 0; i < flags.Length; i++)
        {
            flags[i] = string.Empty;
        }
        isError = false;
        isSelect = false;
        SetText(string.Empty);
        Refresh();
    }

    void SetText(string value)
    {
        if (text_value != null)
        {
            text_value.text = value;
        }
    }

    // Text colour: clue dark, player digit blue, wrong digit red. The cell's own Image (if any)
    // is tinted while selected.
    void Refresh()
    {
        string value = GetValue();
        if (text_value != null)
        {
            text_value.color = selectType == SelectType.Static ? clueColor : (isError ? errorColor : inputColor);
        }
        if (text_flag != null)
        {
            string marks = string.Empty;
            if (value == string.Empty)
            {
                for (int i = 0; i < flags.Length; i++)
                {
                    marks += flags[i];
                }
            }
            text_flag.text = marks;
            text_flag.color = flagColor;
        }
        Image bg = GetComponent<Image>();
        if (bg != null)
        {
            bg.color = isSelect ? selectColor : Color.white;
        }
    }
}
