/*
 * One difficulty row in the select-mode popup, showing the grid size as a Chinese numeral, the
 * coin reward and a single star icon. Selecting it, by click or when SelectModePanel creates it,
 * moves the popup's shared check mark onto the row. It also records the reward and star count, and
 * copies this row's level info into the popup fields that EnterGame reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeItem : MonoBehaviour
{
    public Text textMode;
    public Text textCurCoins;
    public Transform starPaTrans;
    public Button selfBtn;
    public int curStarNum;
    public int awardCoinsNum;
    private string modeStr;
    private string curLevelType;
    private string curDifficuty;
    private string curLevelNum;

    // Use this for initialization
    void Start()
    {
        selfBtn.onClick.AddListener(() => { BtnStart(); });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitStarModeCoins(string mode, int coinsNum, int index)
    {
        // Only "4", "6" and "9" set modeStr; any other value keeps the previous one. On a fresh
        // item modeStr is null, so the text becomes just "宫".
        switch (mode)
        {
            case "4":
                modeStr = "四";
                break;
            case "6":
                modeStr = "六";
                break;
            case "9":
                modeStr = "九";
                break;
            default:
                break;
        }
        textMode.text = modeStr + "宫";
        textCurCoins.text = coinsNum + string.Empty;
        awardCoinsNum = coinsNum;
        // index 0 to 2 gives 1 to 3 stars. Only the star child at that index stays active: index 1
        // gives curStarNum 2 with only the second star shown.
        curStarNum = index + 1;
        for (int i = 0; i < starPaTrans.childCount; i++)
        {
            if (i == index)
            {
                starPaTrans.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                starPaTrans.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void SetCurLeveInfo(string levelType, string difficuty, string levelNum)
    {
        this.curLevelType = levelType;
        this.curDifficuty = difficuty;
        this.curLevelNum = levelNum;
    }

    public void BtnStart()
    {
        // Moves the shared check mark under this row and resets its position, visibility and
        // scale.
        Transform mainPanel = HWindowManager.Instance.GetWindow("Canvas_Main_New").GetChildPanel("Panel_PassLevel").transform;

        SelectModePanel selectModePanelCure = mainPanel.GetComponentInChildren<SelectModePanel>();
        selectModePanelCure.checkMarkTrans.SetParent(transform);
        selectModePanelCure.checkMarkTrans.localPosition = selectModePanelCure.cherkMarkPos;
        selectModePanelCure.checkMarkTrans.gameObject.SetActive(true);
        selectModePanelCure.checkMarkTrans.localScale = Vector3.one;
        DealLevelMain.inst.passAwardCoinsNum = awardCoinsNum;
        // The star count is saved as a string under the user key "curStarNum".
        PlayerData.PutUserMate("curStarNum", curStarNum + string.Empty);
        // All rows are first reset to the unselected sprite, then this row gets selectSprites[1],
        // so exactly one row looks selected.
        selectModePanelCure.SetDefaultSprite();
        GetComponent<Image>().sprite = selectModePanelCure.selectSprites[1];

        selectModePanelCure.levelType = this.curLevelType;
        selectModePanelCure.difficuty = this.curDifficuty;
        selectModePanelCure.levelNum = this.curLevelNum;
    }
}
