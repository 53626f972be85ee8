/*
 * Popup that lists up to three difficulty rows for the chosen level and starts the game.
 * LevelPlateItem sets the level and calls OnEnter. OnEnter loads that level's data, builds a
 * ModeItem for each non-null LevelNID and scales the panel in. Each row's BtnStart selects it and
 * writes its level type, difficulty and level number back into the public fields. EnterGame then
 * uses those fields to start the game one frame later, after recording the level and closing the
 * popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectModePanel : BasePanel, OnScrollChangeListener
{
    private CanvasGroup can;
    public Text text_curLevel;
    public float endScal = 1;
    public float needTime = 0.5f;
    public float oriScal;

    public UIListView listViewMode;
    public Vector3 cherkMarkPos = Vector3.zero;
    public Transform checkMarkTrans;
    public int curSelectLevelNum;
    private LevelDataWG data;

    public string levelType;
    public string difficuty;
    public string levelNum;
    public Sprite[] selectSprites;

    /// <summary>
    /// Set in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static SelectModePanel inst;
    private Vector3 contentInitPos;

    public RectTransform topRect;

    void Awake()
    {
        inst = this;
    }
    // Use this for initialization
    void Start()
    {
        InitPanelMethod();
    }

    private void InitPanelMethod()
    {
        // The panel starts invisible and ignores input; visibility is controlled through the
        // CanvasGroup, not by deactivating the object.
        can = GetComponent<CanvasGroup>();
        can.alpha = 0;
        can.blocksRaycasts = false;
        checkMarkTrans.gameObject.SetActive(false);
        // The content position is captured once, so each open can reset the scroll to its starting
        // place.
        contentInitPos = listViewMode.contentRect.localPosition;
    }

    public void SetDefaultSprite()
    {
        // Every row gets the unselected sprite; ModeItem.BtnStart then marks one row as selected.
        for (int i = 0; i < listViewMode.contentRect.childCount; i++)
        {
            listViewMode.contentRect.GetChild(i).GetComponent<Image>().sprite = selectSprites[0];
        }
    }

    private void InitModeItem()
    {
        // The scroll is reset and the check mark hidden before rows are created, because creating
        // a row selects it again.
        listViewMode.contentRect.localPosition = contentInitPos;
        checkMarkTrans.gameObject.SetActive(false);
        data = DealLevelMain.inst.GetLevelData(curSelectLevelNum);
        listViewMode.Init();
        listViewMode.SetAutoAlign(false);
        listViewMode.SetOnScrollChangeListener(this);

        // Rows are created in the order 1, 2, 3, and each CreatItem calls BtnStart. The last row
        // created therefore ends up selected: with all three present, the third row is.
        if (data.Level1ID != null)
        {
            CreatItem(data.Level1ID, 0);
        }
        if (data.Level2ID != null)
        {
            CreatItem(data.Level2ID, 1);
        }
        if (data.Level3ID != null)
        {
            CreatItem(data.Level3ID, 2);
        }
    }

    private void CreatItem(LevelInfoWG levelID, int index)
    {
        Transform modeItem = listViewMode.AddItem().transform;
        ModeItem modeItemCur = modeItem.GetComponent<ModeItem>();
        modeItemCur.SetCurLeveInfo(levelID.leveltype, levelID.difficuty, levelID.levelNum);
        // leveltype is passed as the mode, so it is expected to be "4", "6" or "9" for the grid
        // numeral to appear.
        modeItemCur.InitStarModeCoins(levelID.leveltype, GetCoinsAward(index), index);
        modeItemCur.BtnStart();
    }

    private int GetCoinsAward(int index)
    {
        // The level counts as played when "IsPlayed-" plus the level has any value. A played level
        // gets the Normal coin count and an unplayed one gets the First count. For example, an
        // unplayed level with index 1 gives Level2FirstCoinNum, and an index outside 0 to 2
        // returns 10.
        int hadPassLevel = PlayerData.GetUserMate("IsPlayed-" + curSelectLevelNum) == string.Empty ? 0 : 1;
        int i = 10;
        switch (index)
        {
            case 0:
                if (hadPassLevel > 0)
                {
                    i = data.Level1NormalCoinNum;
                }
                else
                {
                    i = data.Level1FirstCoinNum;
                }
                break;
            case 1:
                if (hadPassLevel > 0)
                {
                    i = data.Level2NormalCoinNum;
                }
                else
                {
                    i = data.Level2FirstCoinNum;
                }
                break;
            case 2:
                if (hadPassLevel > 0)
                {
                    i = data.Level3NormalCoinNum;
                }
                else
                {
                    i = data.Level3FirstCoinNum;
                }
                break;
            default:
                break;
        }
        return i;
    }

    public override void OnEnter()
    {
        // Rows are built before the popup becomes visible and grows from zero scale; a close still
        // shrinking is dropped.
        transform.DOKill();
        InitModeItem();
        can.alpha = 1;
        can.blocksRaycasts = true;
        transform.localScale = Vector3.zero;
        transform.DOScale(endScal, needTime);
    }
    public override void OnExit()
    {
        // Input stops immediately, but alpha stays at 1. Rows are cleared only after the shrink to
        // oriScal finishes, and OnEnter's DOKill cancels that clearing if the popup reopens first.
        can.blocksRaycasts = false;
        transform.DOScale(oriScal, needTime).OnComplete(() =>
        {
            ClearToInit();
        });
    }

    public void SetCurLevel(int level)
    {
        text_curLevel.text = "第" + level + "关";
        // Must run before OnEnter, which reads curSelectLevelNum to load the level data.
        curSelectLevelNum = level;
    }

    private void ClearToInit()
    {
        // The check mark sits in a row (ModeItem.BtnStart), so it is taken out before the rows go.
        checkMarkTrans.SetParent(transform);
        listViewMode.ClearItems();
    }

    public void EnterGame()
    {
        // The level is recorded before closing. StartGame receives levelType and difficuty joined
        // by an underscore plus the parsed levelNum; for example, "6", "2" and "15" give ("6_2",
        // 15).
        DealLevelMain.inst.playingLevelNum = curSelectLevelNum;
        OnExit();
        StartCoroutine(HTimer.FrameNext(() => { UIController.instance.StartGame(levelType + "_" + difficuty, int.Parse(levelNum)); }));
    }

    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// The scroll callbacks exist to satisfy OnScrollChangeListener and have empty bodies.
    /// </summary>
    public void OnScrollChange(float x, float y)
    {

    }

    public void OnScrollDragBegin(float x, float y)
    {

    }

    public void OnScrollDrag(float x, float y)
    {

    }

    public void OnScrollDragEnd(float x, float y)
    {

    }
}
