/*
 * Share window whose two buttons get new handlers on each SetShareEvent call. The banner is
 * removed while the window is enabled and shown again when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIWindowShare : HWindowBase
{
    public Button btnShareWechat;
    public Button btnShareWechatMomments;

    public void SetShareEvent(UnityAction sharewechat, UnityAction sharewechatmomments)
    {
        Display();
        Debug.Log("开始分享图片2");
        // Old listeners are removed first, so repeated calls replace the handlers instead of
        // stacking them.
        btnShareWechat.onClick.RemoveAllListeners();
        btnShareWechatMomments.onClick.RemoveAllListeners();
        btnShareWechat.onClick.AddListener(sharewechat);
        btnShareWechatMomments.onClick.AddListener(sharewechatmomments);
    }

    protected override void OnWindowEnable() {
        base.OnWindowEnable();
        SDKManager.instance.RemoveBanner();
        Debug.Log(">>>>一出广告");
    }

    protected override void OnWindowDisable() {
        base.OnWindowDisable();
        SDKManager.instance.ShowBanner();
        Debug.Log(">>>>show广告");
    }
}
