/*
 * Fills one challenge-level row from an Intlevel2 and starts that level when its button is
 * pressed. SetInfo first resets every rank slot through Clear, then writes up to four leaderboard
 * entries and resizes the background to match. The button is wired in Start; it shows a loading
 * tip, and after 0.5 s DelayMethod builds a map from the level code and starts the game.
 * DelayMethod then records the level in PlayerData and swaps the list panel for the game window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIZhengdianItem : MonoBehaviour
{
    public Text txt_levelID;

    public Text txt_challangeNums;

    public Text txt_isComplete;

    public Text txt_FinishNums;

    public List<GameObject> ranks;

    public Button btn_start;

    /// <summary>
    /// Last data passed to SetInfo; DelayMethod reads its level code.
    /// </summary>
    private Intlevel2 il2;

    public int type;

    public Transform bgTrans;

    public Color[] myColorArr;

    private void Start()
    {
        btn_start.onClick.AddListener(OnClickButton);
    }

    private void Update()
    {
    }

    public void SetInfo(Intlevel2 il2, int leveltype)
    {
        this.il2 = il2;
        type = leveltype;
        txt_levelID.text = "#" + il2.intlevel.nid + "   " + il2.intlevel.ttime + GameUtils.TransText("10051");
        txt_challangeNums.text = il2.intlevel.usernum + " " + GameUtils.TransText("10111");
        txt_FinishNums.text = GameUtils.TransText("10049") + il2.intlevel.ptime;
        // A state of "0" shows one fixed text; any other state is appended to a label.
        txt_isComplete.text = il2.state != "0" ? GameUtils.TransText("10034") + il2.state : GameUtils.TransText("10011");
        Clear();
        // Slots 0 to 2 get a name, color and avatar. Slot 3 gets the entry's index plus 1 and the
        // same label that replaces the player's own name, so the loop fills at most four slots.
        for (int i = 0; i < il2.list.Count; i++)
        {
            ranks[i].SetActive(true);
            if (i > 3)
            {
                break;
            }
            // Background sizes are set on every pass, so the last entry decides: four or more
            // entries give the tall layout, two give the short one, and none keeps the previous
            // sizes.
            if (i == 3)
            {
                ranks[3].SetActive(true);
                ranks[3].transform.Find("Text_Name").GetComponent<Text>().text = (il2.list[i].index + 1) + ".               " + GameUtils.TransText("10112");
                Transform image2 = bgTrans.Find("Image (2)");
                image2.GetComponent<RectTransform>().sizeDelta = new Vector2(1823.8f, 943.12f);
                image2.localPosition = new Vector3(0f, -634.84f, 0f);
                Transform image3 = bgTrans.Find("Image (3)");
                image3.GetComponent<RectTransform>().sizeDelta = new Vector2(1860f, 1007.5f);
                image3.localPosition = new Vector3(0f, -630.934f, 0f);
            }
            else
            {
                ranks[3].SetActive(false);
                ranks[i].transform.Find("Img_Bg").GetComponent<Image>().color = myColorArr[0];
                Transform image2 = bgTrans.Find("Image (2)");
                image2.GetComponent<RectTransform>().sizeDelta = new Vector2(1823.8f, 738.6f);
                image2.localPosition = new Vector3(0f, -511.05f, 0f);
                Transform image3 = bgTrans.Find("Image (3)");
                image3.GetComponent<RectTransform>().sizeDelta = new Vector2(1860f, 771.6f);
                image3.localPosition = new Vector3(0f, -513f, 0f);
                // The player's own entry shows the translated label instead of a nickname and
                // takes the highlight color myColorArr[1].
                if (il2.list[i].uid == PlayerData.userinfo.uid)
                {
                    ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = GameUtils.TransText("10112");
                    ranks[i].transform.Find("Img_Bg").GetComponent<Image>().color = myColorArr[1];
                }
                else
                {
                    ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = string.Empty + il2.list[i].nikename;
                    ranks[i].transform.Find("Img_Bg").GetComponent<Image>().color = myColorArr[0];
                }
                // A name equal to this literal forces the plain color back.
                if (ranks[i].transform.Find("Text_Name").GetComponent<Text>().text == "暂无数据")
                {
                    ranks[i].transform.Find("Img_Bg").GetComponent<Image>().color = myColorArr[0];
                }
                ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + il2.list[i].avatar);
            }
            // The time is written for every filled slot, including slot 3.
            ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = string.Empty + il2.list[i].time;
        }
    }

    public void OnClickButton()
    {
        Debug.Log("(((((" + type);
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("15035"), true);
        // Invoke finds DelayMethod by its name string, so renaming that method breaks the click.
        Invoke("DelayMethod", 0.5f);
    }

    private void DelayMethod()
    {
        Debug.Log("0.5s啦，开始计算等待。。>>>>>>>>>" + type);
        string map = string.Empty;
        Debug.Log(type);
        // Types 0 and 1 build the map with GameCore.CreateRandomMap; larger types use
        // CreateRandomSudu with the type plus 1, so type 2 passes 3.
        if (type <= 1)
        {
            map = GameCore.Instance.CreateRandomMap(il2.intlevel.levelCode, type);
        }
        else
        {
            map = GameUtils.CreateRandomSudu(il2.intlevel.levelCode, type + 1);
        }
        Debug.Log(map);
        GameMain.Instance.SetGameMode(type + string.Empty, -1);
        GameMain.Instance.StartGame(0, false, map, il2.intlevel.levelCode);
        PlayerData.intlevel = il2.intlevel;
        HWindowManager.Instance.GetWindow("Canvas_Main").GetChildPanel("Panel_zhngdianlist").Shut();
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("15035"), false);
    }

    private IEnumerator AddTime()
    {
        yield return new WaitForSeconds(1f);
    }

    public void Clear()
    {
        for (int i = 0; i < ranks.Count; i++)
        {
            ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = GameUtils.TransText("10050");
            ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = GameUtils.TransText("10050");
            // Slots without an Image_Avatar child keep their sprite; the others get the avatar at
            // the fixed resource path.
            if (ranks[i].transform.Find("Image_Avatar") != null)
            {
                ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/19");
            }
        }
    }
}
