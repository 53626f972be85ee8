/*
 * Each opening shows the player's gold, the current award name and the banner; on screens more
 * than twice as tall as wide, OnCreate moves the top block down and sets the center block to
 * position zero.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPanelZ : UIPanel
{
    public RectTransform top;

    public RectTransform center;

    public Text textGlod;

    public Text text_AwardName;

    protected override void OnCreate()
    {
        base.OnCreate();
        if ((float)Screen.height / Screen.width > 2f)
        {
            top.anchoredPosition = new Vector2(0f, -230f);
            center.anchoredPosition = new Vector2(0f, 0f);
        }
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        textGlod.text = PlayerData.userinfo.glod + string.Empty;
        text_AwardName.text = DealLevelMain.inst.GetAwardName();
        SDKManager.instance.ShowBanner();
    }
}
