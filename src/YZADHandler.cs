/*
 * Static bridge from Unity to the Android activity. Each public method forwards to a private one
 * that invokes a named Java method on UnityPlayer.currentActivity through AndroidJavaObject.Call.
 * The static constructor runs before the class is first used; it fetches that activity once and
 * creates the YZADObject singleton, which holds the video-ad callbacks set here.
 */
using UnityEngine;
using System;

public class YZADHandler
{
    private static AndroidJavaClass _jc;
    private static AndroidJavaObject _jo;
    static YZADHandler()
    {
        Init();
    }
    static void Init()
    {
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Instance() is called to create the persistent YZADSDK object; the returned reference is
        // not kept.
        var ad = YZADObject.Instance();
    }
    /// <summary>
    /// android调用
    /// </summary>
    /// <param name="msg"></param>
    static void TosatPlatform(string msg)
    {
        _jo.Call("MakeToast", msg);
    }
    /// <summary>
    /// 微信登陆
    /// </summary>
    static void WXLoginPlatform()
    {
        _jo.Call("loginToWeiXin");
    }
    //微信分享
    public static void WXSharePlatform(string bitmap,bool isTimelineCb)
    {
        _jo.Call("shareWXBitmap", bitmap, isTimelineCb);
    }
    /// <summary>
    /// 初始化参数
    /// </summary>
    static void InitAppParamsPlatform(string appKey, string appID)
    {
        _jo.Call("initADSdk", appKey, appID);
    }
    /// <summary>
    /// 视频广告
    /// </summary>
    static void ShowVideoADPlatform()
    {
        _jo.Call("playVideoAd");
    }
    /// <summary>
    /// 展示广告
    /// </summary>
    static void ShowADBannerPlatform()
    {
        _jo.Call("showAdBanner");
    }
    /// <summary>
    /// 关闭广告
    /// </summary>
    static void CloseADBannerPlatform()
    {
        _jo.Call("closeAdBanner");
    }
    public static void WXLogin()
    {
        // Login starts only while the "weixin" user mate entry is empty. Once it is set, a dialog
        // is shown instead and no Java call is made.
        if (string.IsNullOrEmpty(PlayerData.GetUserMate("weixin")))
        {
            YZADHandler.WXLoginPlatform();
        }else
        {
            UIDialog.Instance.ShowDialog("提示", "微信已绑定", () => { }, null);
        }
        
    }
    public static void Toast(string msg)
    {
        TosatPlatform(msg);
    }

    public static void InitADSdk(string appkey, string appid)
    {
        InitAppParamsPlatform(appkey, appid);
    }
    /// <summary>
    /// 开始播放视频广告
    /// </summary>
    public static void ShowVideoAd()
    {
        ShowVideoADPlatform();
    }
    /// <summary>
    /// 开始展示Banner广告
    /// </summary>
    public static void ShowAdBanner()
    {
        ShowADBannerPlatform();
    }
    /// <summary>
    /// 关闭Banner广告
    /// </summary>
    public static void CloseBanner()
    {
        CloseADBannerPlatform();
    }
    public static void SetVideoEvent(Action onSkip, Action<String> onError, Action onCompleted)
    {
        // Each call replaces all three callbacks. Passing null silences that event, since
        // YZADObject checks for null before invoking.
        YZADObject.Instance().onVideoSkip= onSkip;
        YZADObject.Instance().onVideoError = onError;
        YZADObject.Instance().onVideoCompleted = onCompleted;
    }
}
