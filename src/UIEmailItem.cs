/*
 * Shows one mail in a list and reports clicks on it. SetMailInfo stores the MailMsg and fills the
 * title, time text and icon. A pointer click passes this row to the callback from SetAction, or
 * does nothing if none is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEmailItem : MonoBehaviour, IPointerClickHandler
{
    public Text textEmailTitle;
    public Text textEmailTime;
    public Image iamgeEmailIcon;
    public Sprite[] sprites;

    public MailMsg mailInfo;

    Action<UIEmailItem> onItemClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onItemClick != null)
        {
            onItemClick.Invoke(this);
        }
    }

    public void SetMailInfo(MailMsg mailInfo)
    {
        this.mailInfo = mailInfo;
        textEmailTitle.text = mailInfo.mailHead;

        string r = ChartManager.Instance.GetTextByID("10032");

        // An exisTime above 1 switches to text 10031, with the value put in by StrReplace through
        // ref; 1 or less keeps text 10032.
        if (mailInfo.exisTime > 1)
        {
            r = ChartManager.Instance.GetTextByID("10031");
            GameUtils.StrReplace(ref r, mailInfo.exisTime + "");
        }

        textEmailTime.text = r;


        // isIncludeGlod above zero picks sprites[0], otherwise sprites[1], so the array needs at
        // least two entries.
        if (mailInfo.isIncludeGlod > 0)
        {
            iamgeEmailIcon.sprite = sprites[0];
        }
        else
        {
            iamgeEmailIcon.sprite = sprites[1];
        }
    }

    public void SetAction(Action<UIEmailItem> aciton)
    {
        onItemClick = aciton;
    }
}
