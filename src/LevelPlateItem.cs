/*
 * Drives one level plate on the level map. It shows the level number, the plate sprite and the
 * star sprites, and toggles decoration objects. Clicking the plate opens the select-mode popup for
 * that level. Panel_PassLevel calls SetLevelText, SetShowBgPre, SetPlateColor and SetRedStarNum on
 * each plate as it builds the map.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlateItem : MonoBehaviour
{
    public Sprite[] plateSprites;

    public Sprite[] starSprites;
    public Transform starPaTrans;
    public Text text_levelNum;
    public Button clickPlateBtn;
    public GameObject bgPre;
    public int curLevel;
    public GameObject bgOne, bgAnother;

    public GameObject _L2Trees;
    public GameObject bigTree;
    public GameObject tree;
    public GameObject tree2;

    public int curIndex;

    /// <summary>
    /// Finds the popup by window and panel name. SetCurLevel must run before OnEnter, because
    /// OnEnter builds its rows from the level it stores.
    /// </summary>
    public void ShowSelectMode()
    {
        Transform mainPanel = HWindowManager.Instance.GetWindow("Canvas_Main_New").GetChildPanel("Panel_PassLevel").transform;
        SelectModePanel selectModePanelCure = mainPanel.GetComponentInChildren<SelectModePanel>();
        selectModePanelCure.SetCurLevel(curLevel);
        selectModePanelCure.GetComponent<BasePanel>().OnEnter();
    }

    /// <summary>
    /// isFlag shows one of the two backgrounds. Each call also moves tree and _L2Trees from their
    /// current positions, so repeated calls add up. Random.Range with ints excludes the maximum, so
    /// tree moves 75 to 149 left and 5 to 14 down.
    /// </summary>
    public void SetShowBgPre(bool isFlag = true, bool isShow_L2Trees = false, bool isShowTree = false
        , bool isShowTree2 = false, bool isShowBig = false)
    {
        bgOne.SetActive(isFlag);
        bgAnother.SetActive(!isFlag);
        _L2Trees.SetActive(isShow_L2Trees);
        bigTree.SetActive(isShowBig);
        tree.SetActive(isShowTree);
        tree2.SetActive(isShowTree2);

        Vector3 v = tree.transform.localPosition;
        tree.transform.localPosition = new Vector3(v.x - UnityEngine.Random.Range(75, 150), v.y - UnityEngine.Random.Range(5, 15), v.z);
        Vector3 v2 = _L2Trees.transform.localPosition;
        _L2Trees.transform.localPosition = new Vector3(v2.x - UnityEngine.Random.Range(10, 35), v2.y - UnityEngine.Random.Range(5, 15), v2.z);
    }

    /// <summary>
    /// Does nothing unless isShow is true. With isReset, i counts screen heights: i = 2 places
    /// bgPre at y = 2 * Screen.height.
    /// </summary>
    public void SetBgPreParent(Transform transPa, bool isReset, bool isShow = false, int i = 0)
    {
        if (isShow)
        {
            bgPre.SetActive(isShow);
            bgPre.transform.SetParent(transPa);
            if (isReset)
            {
                bgPre.transform.localPosition = new Vector3(0, i * Screen.height, 0);
            }
        }
    }
    public void SetPlateColor(int index = 0)
    {
        // Uses the first Button found in the children; index selects from plateSprites.
        GetComponentInChildren<Button>().GetComponent<Image>().sprite = plateSprites[index];
    }

    public void SetRedStarNum(int count = 0)
    {
        // First resets all three star children to starSprites[0], then fills the first count with
        // starSprites[1], so count is meant to be 0 to 3. For example, count 2 fills stars 0 and 1
        // and leaves star 2 empty.
        for (int i = 0; i < 3; i++)
        {
            starPaTrans.GetChild(i).GetComponent<Image>().sprite = starSprites[0];
        }
        for (int i = 0; i < count; i++)
        {
            starPaTrans.GetChild(i).GetComponent<Image>().sprite = starSprites[1];
        }
    }

    public void SetLevelText(int level = 1)
    {
        text_levelNum.text = level + string.Empty;
        // curLevel is the value ShowSelectMode passes to the popup.
        curLevel = level;
    }

    // Use this for initialization
    void Start()
    {
        clickPlateBtn.onClick.AddListener(() => { ShowSelectMode(); });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
