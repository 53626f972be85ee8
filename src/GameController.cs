using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the active board: selection, digit and pencil-mark input, checking against the solution,
/// counters, the recorded operations and the completion event. The board (ChessBoard4x4) hands
/// over its cells and map through SetBoard.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    public GameMain gm;

    /// <summary>
    /// Fired once when every blank holds its solution digit.
    /// </summary>
    public event Action onGameComplete;
    /// <summary>
    /// After each digit input (wrong ones too): cell index, digit.
    /// </summary>
    public Action<int, string> OnValueInput;
    /// <summary>
    /// After each operation (digit or pencil mark).
    /// </summary>
    public Action<OperationStep> OnOperateion;

    /// <summary>
    /// Number of wrong digits entered.
    /// </summary>
    public int errorNums;
    public bool isLockInput;
    public UISelectItem currentSelectItem;

    private List<UISelectItem> items = new List<UISelectItem>();
    private string map = string.Empty;
    private string result = string.Empty;
    private int gridNum;
    private int boxRows;
    private int boxCols;
    private int inputCount;
    private bool isComplete;
    private List<OperationStep> steps = new List<OperationStep>();

    void Awake()
    {
        Instance = this;
    }

    GameMain Main
    {
        get { return gm != null ? gm : GameMain.Instance; }
    }

    /// <summary>
    /// Takes over a freshly built board. The solution is the level's result for a ranked level
    /// (TIAOZHAN or Test) and the solver's answer for any other board.
    /// </summary>
    public void SetBoard(List<UISelectItem> boardItems, string boardMap)
    {
        Clear();
        items = boardItems;
        map = boardMap;
        gridNum = (int)Math.Round(Math.Sqrt(map.Length));
        GameCore.GetBoxSize(gridNum, out boxRows, out boxCols);
        result = FindResult();
        if (result == null)
        {
            Debug.LogError("GameController: the board has no solution: " + map);
            result = string.Empty;
        }
    }

    string FindResult()
    {
        GameMain main = Main;
        if (main != null && (main.gameMode == GameMode.TIAOZHAN || main.gameMode == GameMode.Test))
        {
            return main.currentLevels[main.currentLevel].result;
        }
        return GameCore.Solve(map);
    }

    /// <summary>
    /// Empties the board state: cells' values and marks, selection, steps, counters, lock and
    /// completion. The callbacks stay.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                items[i].ClearItem();
            }
        }
        items = new List<UISelectItem>();
        map = string.Empty;
        result = string.Empty;
        gridNum = 0;
        currentSelectItem = null;
        steps.Clear();
        errorNums = 0;
        inputCount = 0;
        isLockInput = false;
        isComplete = false;
    }

    /// <summary>
    /// Selects a cell of the current board (clue cells too). In flag mode the keyboard shows the
    /// cell's marks.
    /// </summary>
    public void SelectItem(UISelectItem item)
    {
        if (item == null || !items.Contains(item))
        {
            return;
        }
        if (currentSelectItem != null)
        {
            currentSelectItem.SetSelect(false);
        }
        currentSelectItem = item;
        item.SetSelect(true);

        GameMain main = Main;
        if (main != null && main.uikeyboard != null && main.uikeyboard.isflag)
        {
            main.uikeyboard.InitFlagInfo(item.GetFlagValue());
        }
    }

    /// <summary>
    /// Keyboard handler: the key's digit goes into the selected cell, or toggles that pencil mark
    /// while the keyboard is in flag mode. The "tip" key is not handled here.
    /// </summary>
    public void OnKeyBoardInput(UIKey key)
    {
        if (key == null || !IsDigit(key.key))
        {
            return;
        }
        if (currentSelectItem == null)
        {
            return;
        }
        GameMain main = Main;
        bool flagMode = main != null && main.uikeyboard != null && main.uikeyboard.isflag;
        if (flagMode)
        {
            FlagInput(currentSelectItem, key.key, true);
        }
        else
        {
            ValueInput(currentSelectItem, key.key);
        }
    }

    /// <summary>
    /// Enters a digit into a cell. Returns true when it is the cell's solution digit (accepted);
    /// false when it is wrong, or the cell is Static or already solved, or input is locked or the
    /// board complete.
    /// </summary>
    public bool ValueInput(UISelectItem item, string value)
    {
        return ApplyValue(item, value, true);
    }

    /// <summary>
    /// Writes value at (row, col) of the current board. flag true: value is entered as the cell's
    /// digit, exactly like ValueInput(item, value) (GameMain.ContinueGame(List<string>) passes true
    /// for the plain digits of a saved grid); flag false: the pencil mark of value is toggled.
    /// Returns true when the digit was accepted (or the mark toggled).
    /// </summary>
    public bool ValueInput(Position2 pos, string value, bool flag)
    {
        if (pos == null || pos.row < 0 || pos.col < 0 || pos.row >= gridNum || pos.col >= gridNum)
        {
            return false;
        }
        UISelectItem item = items[pos.row * gridNum + pos.col];
        if (flag)
        {
            return ApplyValue(item, value, true);
        }
        return FlagInput(item, value, true);
    }

    /// <summary>
    /// Replays a recorded operation as the input did (counted and recorded again), without
    /// changing GameMain's status. Input lock does not apply.
    /// </summary>
    public void RegainOperation(OperationStep step)
    {
        if (step == null || step.index < 0 || step.index >= items.Count)
        {
            return;
        }
        if (step.isFlag)
        {
            FlagInput(items[step.index], step.value, false);
        }
        else
        {
            ApplyValue(items[step.index], step.value, false);
        }
    }

    bool ApplyValue(UISelectItem item, string value, bool byPlayer)
    {
        if (!CanInput(item, byPlayer) || !IsDigit(value))
        {
            return false;
        }
        if (IsSolved(item))
        {
            return false;
        }
        bool correct = value == GetResultValue(item.index);
        inputCount++;
        if (!correct)
        {
            errorNums++;
        }
        item.SetValue(value, !correct);
        OperationStep step = new OperationStep(item.index, value, false);
        steps.Add(step);
        if (byPlayer)
        {
            SetGaming();
        }

        // CanInput refuses input once complete, so this is the first completion.
        isComplete = CheckComplete();
        if (OnValueInput != null)
        {
            OnValueInput(item.index, value);
        }
        if (OnOperateion != null)
        {
            OnOperateion(step);
        }
        if (isComplete && onGameComplete != null)
        {
            onGameComplete();
        }
        return correct;
    }

    bool FlagInput(UISelectItem item, string value, bool byPlayer)
    {
        if (!CanInput(item, byPlayer) || !IsDigit(value))
        {
            return false;
        }
        item.ToggleFlag(int.Parse(value));
        OperationStep step = new OperationStep(item.index, value, true);
        steps.Add(step);
        if (byPlayer)
        {
            SetGaming();
        }
        if (OnOperateion != null)
        {
            OnOperateion(step);
        }
        return true;
    }

    bool CanInput(UISelectItem item, bool byPlayer)
    {
        if (item == null || isComplete || (byPlayer && isLockInput))
        {
            return false;
        }
        if (item.selectType == SelectType.Static || !items.Contains(item))
        {
            return false;
        }
        return true;
    }

    void SetGaming()
    {
        GameMain main = Main;
        if (main != null)
        {
            main.currentGameStatus = GamingStatus.Gaming;
        }
    }

    bool IsDigit(string value)
    {
        return value != null && value.Length == 1 && value[0] >= '1' && value[0] <= (char)('0' + gridNum);
    }

    bool IsSolved(UISelectItem item)
    {
        return result.Length > item.index && item.GetValue() == string.Empty + result[item.index];
    }

    bool CheckComplete()
    {
        return result.Length == map.Length && items.Count == map.Length && GetEmptySelectItem() == null;
    }

    /// <summary>
    /// The recorded operations, in order (a new list).
    /// </summary>
    public List<OperationStep> GetCurrentProgress()
    {
        return new List<OperationStep>(steps);
    }

    /// <summary>
    /// Blank cells of the puzzle.
    /// </summary>
    public int GetBlankCount()
    {
        int count = 0;
        for (int i = 0; i < map.Length; i++)
        {
            if (map[i] == '0')
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Digits entered, wrong ones included.
    /// </summary>
    public int GetInputCount()
    {
        return inputCount;
    }

    /// <summary>
    /// The first non-clue cell that does not hold its solution digit (empty or wrong); null if none.
    /// </summary>
    public UISelectItem GetEmptySelectItem()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null && items[i].selectType != SelectType.Static && !IsSolved(items[i]))
            {
                return items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Solution digit of a flat cell index ("" when there is none).
    /// </summary>
    public string GetResultValue(int index)
    {
        if (index < 0 || index >= result.Length)
        {
            return string.Empty;
        }
        return string.Empty + result[index];
    }

    /// <summary>
    /// Solution digit of the selected cell ("" when nothing is selected).
    /// </summary>
    public string GetCorrectValue()
    {
        if (currentSelectItem == null)
        {
            return string.Empty;
        }
        return GetResultValue(currentSelectItem.index);
    }

    /// <summary>
    /// The other cells in the selected cell's row, column and box that hold a digit.
    /// </summary>
    public List<UISelectItem> GetDontInputValue()
    {
        List<UISelectItem> list = new List<UISelectItem>();
        if (currentSelectItem == null || gridNum == 0)
        {
            return list;
        }
        int row = currentSelectItem.index / gridNum;
        int col = currentSelectItem.index % gridNum;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null || items[i] == currentSelectItem || items[i].GetValue() == string.Empty)
            {
                continue;
            }
            int r = i / gridNum, c = i % gridNum;
            bool sameBox = r / boxRows == row / boxRows && c / boxCols == col / boxCols;
            if (r == row || c == col || sameBox)
            {
                list.Add(items[i]);
            }
        }
        return list;
    }
}
