/*
 * Draws one row of a ranking: its number, its background sprites and which of its decorations are
 * shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRankPassItem : MonoBehaviour
{
    public Image img_HeadBG;

    public Image img_RankBG2;

    public Text text_upleft;

    public Image img_userHead;

    public Text txt_rank;

    public Text txt_nickName;

    public Text txt_totalScore;

    public Text txt_passinfo;

    public Color defaultColor;

    public Color selectColor;

    public Sprite spriteDefault;

    public Sprite spriteSelect;

    public Sprite[] spriteHeadBG;

    public GameObject top_E;

    public GameObject bottom_E;

    private void Start()
    {
    }

    /// <summary>
    /// The font size becomes 45 only when the bottom decoration shows without the top one; other
    /// combinations leave the size as it was.
    /// </summary>
    public void SetRLayout(bool isShowTop, bool isShowBottom)
    {
        top_E.SetActive(isShowTop);
        bottom_E.SetActive(isShowBottom);
        if (isShowBottom && !isShowTop)
        {
            txt_passinfo.GetComponent<Text>().fontSize = 45;
        }
    }

    /// <summary>
    /// This and SetSelectColor swap the sprite on this object's own Image between the two assigned
    /// sprites.
    /// </summary>
    public void SetDefaultColor()
    {
        base.GetComponent<Image>().sprite = spriteDefault;
    }

    public void SetSelectColor()
    {
        base.GetComponent<Image>().sprite = spriteSelect;
    }

    private void Update()
    {
    }

    public void SetIndex(int i, bool isMine)
    {
        // Rank 1 takes the first two entries of spriteHeadBG and every other rank takes the third
        // and fourth, so the array needs at least four sprites.
        text_upleft.text = i + string.Empty;
        txt_rank.color = Color.white;
        if (i == 1)
        {
            img_HeadBG.sprite = spriteHeadBG[0];
            img_RankBG2.sprite = spriteHeadBG[1];
        }
        else
        {
            img_HeadBG.sprite = spriteHeadBG[2];
            img_RankBG2.sprite = spriteHeadBG[3];
        }
    }
}
