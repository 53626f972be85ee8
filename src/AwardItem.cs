using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the titles list (Panel_AwardName). unlock is -1 while the title is locked.
/// </summary>
public class AwardItem : MonoBehaviour
{
    public Text text_name;
    public Text text_process;
    public Image img_head;
    public GameObject obj_lock;

    /// <summary>
    /// Title icons, one per title in list order; set by the scene.
    /// </summary>
    public Sprite[] headSprites;
    public Color unlockColor = Color.white;
    public Color lockColor = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// index is one-based (the first title is 1).
    /// </summary>
    public void SetHeadSprite(int unlock, int index)
    {
        if (headSprites != null && index >= 1 && index <= headSprites.Length)
        {
            img_head.sprite = headSprites[index - 1];
        }
        img_head.color = unlock == -1 ? lockColor : unlockColor;
    }

    public void SetAwardName(int unlock, string titleName)
    {
        text_name.text = titleName;
        text_name.color = unlock == -1 ? lockColor : unlockColor;
    }

    public void SetLockAndPercentValue(int unlock, string process, int index)
    {
        obj_lock.SetActive(unlock == -1);
        text_process.text = process;
    }
}
