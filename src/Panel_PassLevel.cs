/*
 * Level-map screen. On display it builds level plates around the player's progress, then scrolls
 * to the current level and shows coins and the current title. isNew chooses between two layouts.
 * The first is a list-view window of about fourteen plates around "HadPassLevels". The second
 * places a plate for every level in DealLevelMain.inst.infos. Each plate's colour and stars come
 * from its "IsPlayed-N" user value, and OnShut clears the list so the next display rebuilds from
 * the stored progress.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_PassLevel : UIPanel, OnScrollChangeListener
{
    public Text text_Coins;
    public Text text_AwardName;
    public GameObject platePre;
    public GameObject bgPre;
    public Transform platesPaTrans;
    /// <summary>
    /// Sign of the horizontal button offset; PosIndex selects -1 or 1.
    /// </summary>
    private float[] posArr = new float[] { -1, 1 };
    private int posIndex;
    public GameObject selectModePanel;

    /// <summary>
    /// Recomputed in MoveToNextLevel from stored progress before use.
    /// </summary>
    private int levelT = 3;
    private int eNum = 3;

    public UIListView levelListView;

    private float xOffset = 200f;
    private float yOffset = 80f;
    public float btnXOffset = 200f;
    public int testNUm = 90;

    private Vector2 platPreSizeDelta;

    public RectTransform topRect;
    public bool isNew = true;//临时版本

    /// <summary>
    /// Any value outside 0 to 1 falls back to 0, so PosIndex++ alternates 0, 1, 0: 1 plus 1 gives
    /// 2, which is stored as 0.
    /// </summary>
    public int PosIndex
    {
        get { return posIndex; }
        set
        {
            if (value <= 1 && value >= 0)
            {
                posIndex = value;
            }
            else
            {
                posIndex = 0;
            }
        }
    }

    /// <summary>
    /// 生成关卡牌子
    /// </summary>
    private void MakePlates()
    {
        PosIndex = 1;

        platPreSizeDelta = platePre.GetComponent<RectTransform>().sizeDelta;

        if (isNew)
        {
            // A missing key counts as 0 levels passed.
            int hadPassLevel = PlayerData.GetUserMate("HadPassLevels") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("HadPassLevels"));
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>本地数据通关最大数：" + hadPassLevel);
            // The window covers indices hadPassLevel - 7 to hadPassLevel + 6, clamped.
            // hadPassLevel 20 gives indices 13 to 26, levels 14 to 27. hadPassLevel 3 gives levels
            // 1 to 10. hadPassLevel 295 gives min 288 and max 300 + 2 = 302, so levels 289 to 302
            // are built. The plates for indices 300 and 301 have their buttons hidden below.
            int min = Mathf.Clamp(hadPassLevel - 7, 0, 292);
            int max = Mathf.Clamp(hadPassLevel + 7, 0, 300);
            int cha = 0;
            if (hadPassLevel > 292)
            {
                max += 2;
            }
            for (int i = min; i < max; i++)
            {
                // Even indices use posArr[1], placing the button right; odd indices place it left.
                PosIndex = i % 2 == 0 ? 1 : 0;
                Transform levelTrans = levelListView.AddItem().transform;
                levelTrans.SetParent(platesPaTrans);
                levelTrans.localScale = Vector3.one;
                levelTrans.localPosition = Vector3.zero;

                // Height comes from the level index, not the position in the window, so a plate
                // sits at the same height whichever window it is built in. For example, with a
                // plate height of 100, i = 13 gives 100 + 180 * 13 = 2440.
                levelTrans.localPosition = new Vector3(0, platPreSizeDelta.y + (yOffset + platPreSizeDelta.y) * i, 0);

                Vector3 v = levelTrans.GetComponentInChildren<Button>().transform.localPosition;
                levelTrans.GetComponentInChildren<Button>().transform.localPosition = new Vector3(posArr[PosIndex] * btnXOffset, v.y, v.z);

                levelTrans.GetComponent<LevelPlateItem>().SetLevelText(i + 1);

                // The decorations follow the level index: the background alternates, and trees
                // appear on multiples of 5, 8, 11 and 15.
                levelTrans.GetComponent<LevelPlateItem>().SetShowBgPre(
                    i % 2 == 0, i % 5 == 0, i % 8 == 0, i % 11 == 0, i % 15 == 0);

                // cha counts plates within this window from 0. After the loop, curRNum holds the
                // number of plates built.
                levelTrans.GetComponent<LevelPlateItem>().curIndex = cha;
                cha++;
                if (i == hadPassLevel)
                {
                    Debug.Log("8888888888888:" + cha);
                }
                DealLevelMain.inst.curRNum = cha;
                // After the increment, cha is 8 on the eighth plate built, which has its button
                // component enabled.
                if (cha == 8)
                {
                    levelTrans.GetComponentInChildren<Button>().enabled = true;
                }

                // Plates up to index hadPassLevel are clickable, which includes the first unpassed
                // level. With hadPassLevel 5, levels 1 to 6 can be clicked.
                bool isClick = i > hadPassLevel ? false : true;
                levelTrans.GetComponentInChildren<Button>().interactable = isClick;

                string myLevelInfo = PlayerData.GetUserMate("IsPlayed-" + (i + 1));

                int index = 0;//已通关
                int starNum = 0;//已获得三空星数量
                if (myLevelInfo != string.Empty)
                {
                    // "IsPlayed-N" is dash-separated. Field 1 is the plate sprite index and field
                    // 2 is the star count; field 0 is not read. A missing value gives colour 0 and
                    // no stars.
                    index = int.Parse(myLevelInfo.Split('-')[1]);
                    starNum = int.Parse(myLevelInfo.Split('-')[2]);
                }
                levelTrans.GetComponent<LevelPlateItem>().SetPlateColor(index);
                levelTrans.GetComponent<LevelPlateItem>().SetRedStarNum(starNum);

                if (hadPassLevel > 292 && i >= 300)
                {
                    levelTrans.GetComponentInChildren<Button>().gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // The content height is set to 200 per level, and every level gets a plate. Each plate
            // sits 200 higher than the previous one, offset by the prefab's width. PosIndex++
            // makes the x offset alternate between +150 and -150.
            Vector2 sizeDelta = platesPaTrans.GetComponent<RectTransform>().sizeDelta;
            platesPaTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, DealLevelMain.inst.infos.Count * 200f);
            for (int i = 0; i < DealLevelMain.inst.infos.Count; i++)
            {
                GameObject go = Instantiate(platePre);
                go.transform.SetParent(platesPaTrans); ;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                Vector3 v3 = go.transform.localPosition;
                go.transform.localPosition = new Vector3(v3.x + posArr[PosIndex] * 150, v3.y + 200 * i + platePre.GetComponent<RectTransform>().sizeDelta.x, v3.z);
                go.GetComponent<LevelPlateItem>().SetLevelText(i + 1);
                string myLevelInfo = PlayerData.GetUserMate("IsPlayed-" + (i + 1));
                int index = 0;//已通关
                int starNum = 0;//已获得三空星数量
                if (myLevelInfo != string.Empty)
                {
                    index = int.Parse(myLevelInfo.Split('-')[1]);
                    starNum = int.Parse(myLevelInfo.Split('-')[2]);
                }
                go.GetComponent<LevelPlateItem>().SetPlateColor(index);
                go.GetComponent<LevelPlateItem>().SetRedStarNum(starNum);

                PosIndex++;
            }
        }
    }

    /// <summary>
    /// 自动对齐到当前关卡
    /// </summary>
    private void MoveToNextLevel()
    {
        // levelT is the first unpassed level: passed + 1, or 1 when nothing is stored.
        levelT = PlayerData.GetUserMate("HadPassLevels") == string.Empty ? 1 : int.Parse(PlayerData.GetUserMate("HadPassLevels")) + 1;
        // eNum falls by one every 50 levels: 3 for levels 1 to 50, down to -2 above 250.
        eNum = levelT > 0 && levelT <= 50 ? 3 : levelT > 50 && levelT <= 100 ? 2 : levelT > 100 && levelT <= 150 ? 1 : levelT > 150 && levelT <= 200 ? 0 : levelT > 200 && levelT <= 250 ? -1 : -2;

        float vV = 0.5714286f;

        // For the last six levels the position is scaled from the end. With 300 levels, levelT 298
        // gives (14 - 2) / 14 ≈ 0.857, and levelT 295 gives 9 / 14 ≈ 0.643.
        if (levelT > DealLevelMain.inst.infos.Count - 6)
        {
            vV = (14 - (DealLevelMain.inst.infos.Count - levelT)) / 14f;
        }
        // Levels 1 to 3 override any earlier value and use position 0.
        if (levelT < 4) { vV = 0f; }
        levelListView.scrollRect.verticalNormalizedPosition = vV;
        Debug.Log(levelListView.scrollRect.verticalNormalizedPosition + "go to level " + levelT + "  纵观数：" + DealLevelMain.inst.infos.Count);

    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // On screens more than twice as tall as wide, the top bar is moved down to y = -270.
        if (Screen.height / (float)Screen.width > 2f)
        {
            topRect.anchoredPosition = new Vector2(0, -270);
        }
        levelListView.Init();
        // Auto-align is off, so the scroll position set in MoveToNextLevel is not snapped to an
        // item.
        levelListView.SetAutoAlign(false);
        levelListView.SetOnScrollChangeListener(this);
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        Debug.Log("进入...");
        MakePlates();
        // MoveToNextLevel is run through HTimer.FrameNext in a coroutine rather than immediately
        // after MakePlates.
        StartCoroutine(HTimer.FrameNext(() => { MoveToNextLevel(); }));


        text_Coins.text = PlayerData.userinfo.glod + string.Empty;

        text_AwardName.text = DealLevelMain.inst.GetAwardName();
    }

    public override void OnRefersh()
    {
        base.OnRefersh();
    }
    public override void OnShut()
    {
        base.OnShut();

        levelListView.ClearItems();
    }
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
