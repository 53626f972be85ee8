/*
 * Persistent singleton that relays native video-ad events to the delegates stored on it. It also
 * runs a WeChat login chain: AuthorizeToWx trades an authorization code for an access token and
 * openid, then fetches the user info with them. The result goes to OnGetUserMessage, which posts
 * it with the device identifier to the URL registered as "wxlogin" and updates PlayerData from the
 * reply.
 */
using System;
using LitJson;
using UnityEngine;

public class YZADObject : MonoBehaviour
{
    private static YZADObject instance;
    //视频广告回调
    public Action onVideoSkip;          //跳过视频广告
    public Action onVideoCompleted;     //完成视频广告
    public Action<String> onVideoError; //视频广告错误
    private static string appid = "YOUR_WECHAT_APP_ID";
    private static string secret = "YOUR_WECHAT_APP_SECRET";
    public static YZADObject Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("YZADSDK");

            // HideAndDontSave keeps the object out of the hierarchy and scene saves, and
            // DontDestroyOnLoad keeps it alive across scene loads, so later calls return the same
            // instance.
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<YZADObject>();

        }
        return instance;
    }
    /// <summary>
    /// 微信登陆成功接口
    /// </summary>
    /// <param name="msg"></param>
    void OnGetUserMessage(string msg)
    {
        UIDialog.Instance.ShowDialog("code info", msg, () => { }, null);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("wxlogin"), (b1) =>
        {
            // A reply of at most 4 bytes is treated as a plain binding. A longer reply is decoded
            // into BnuserAndNumlevel and replaces the user info and level data. Both branches set
            // "weixin", so YZADHandler.WXLogin will not start login again.
            if (b1.Length<=4)
            {
                UIDialog.Instance.ShowDialog("提示", "绑定成功！", () => { }, null);
                PlayerData.PutUserMate("weixin", "true");
            }
            else {                
                PlayerData.PutUserMate("weixin", "true");
                var redata = new BnuserAndNumlevel();
                MessageData.CreateMessage(b1).Pakcet2Object(redata);
                PlayerData.userinfo = redata.UserInfo;
                PlayerData.SetLevelInfo(redata.numlevel);
                UIDialog.Instance.ShowDialog("提示", "数据同步成功！", () => { }, null);
            }
        }, (b2) =>
        {
            UIDialog.Instance.ShowDialog("code info", b2, () => { }, null);
        }, () =>
        {
            // Builds the request body with the device identifier first, then the user-info text.
            var msgdata = new MessageData();
            msgdata.AddString(SystemInfo.deviceUniqueIdentifier);
            msgdata.AddString(msg);
            return msgdata;
        });
    }
    /// <summary>
    /// 根据code授权
    /// </summary>
    /// <param name="msg"></param>
    void AuthorizeToWx(string msg)
    {
        BerryNetObj.Instance.HttpGet("https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appid + "&secret=" + secret + "&code=" + msg + "&grant_type=authorization_code", (json) =>
        {
            var _data = JsonMapper.ToObject(json);
            string access_token = _data["access_token"].ToString();
            string openid = _data["openid"].ToString();
            // This second request runs only after the first succeeds, and uses its access_token
            // and openid.
            BerryNetObj.Instance.HttpGet("https://api.weixin.qq.com/sns/userinfo?access_token=" + access_token + "&openid=" + openid, (info) =>
            {
                OnGetUserMessage(info);
            }, (error) => {
                UIDialog.Instance.ShowDialog("code info", error, () => { }, null);
            });
        }, (error) => {
            UIDialog.Instance.ShowDialog("code info", error, () => { }, null);
        });

    }

    public void OnVideoError(string error)
    {
        // If no callback is set, the event is skipped.
        if (onVideoError != null)
        {
            onVideoError(error);
        }
    }

    public void OnVideoSkip()
    {
        if (onVideoSkip != null)
        {
            onVideoSkip();
        }
    }

    public void OnVideoCompleted()
    {
        if (onVideoCompleted != null)
        {
            onVideoCompleted();
        }
    }
}
