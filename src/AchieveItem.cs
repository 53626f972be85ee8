using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the achievements list (Panel_AchieveSystem).
/// </summary>
public class AchieveItem : MonoBehaviour
{
    public Text text_name;
    public Text text_describe;
    public Text text_coin;
    public Text text_process;
    public Image img_head;
    public Image img_bg;
    public GameObject obj_ok;

    /// <summary>
    /// Icons by achievement kind (0..6); set by the scene.
    /// </summary>
    public Sprite[] headSprites;
    /// <summary>
    /// Row backgrounds: 0 not earned, 1 earned; set by the scene.
    /// </summary>
    public Sprite[] bgSprites;
    public Color normalColor = Color.white;
    public Color achievedColor = new Color(1f, 0.84f, 0.3f);

    public int targetNum;

    public void SetAchieveNameAndDescribe(string name, string describe)
    {
        text_name.text = name;
        text_describe.text = describe;
    }

    public void SetAchieveCoinNum(int coinNum, int targetNum)
    {
        this.targetNum = targetNum;
        text_coin.text = coinNum.ToString();
    }

    public void SetHeadSprite(int headIndex)
    {
        if (headSprites != null && headIndex >= 0 && headIndex < headSprites.Length)
        {
            img_head.sprite = headSprites[headIndex];
        }
    }

    public void SetItemProcess(string process)
    {
        text_process.text = process;
    }

    /// <summary>
    /// hadAchieve: 0 not earned, 1 earned.
    /// </summary>
    public void SetItemBg(int hadAchieve)
    {
        if (bgSprites != null && hadAchieve >= 0 && hadAchieve < bgSprites.Length)
        {
            img_bg.sprite = bgSprites[hadAchieve];
        }
        text_name.color = hadAchieve > 0 ? achievedColor : normalColor;
    }

    public void SetOk(int hadAchieve)
    {
        obj_ok.SetActive(hadAchieve > 0);
    }
}
