/*
 * Provides a language-keyed text table and a MonoBehaviour that forwards ad and share calls to
 * YZADHandler. ChartManager is created on first access to Instance. There it picks a language,
 * saves it under the "lang" user key only if nothing is stored yet, and loads the "Text_" table
 * for that language. SDKManager registers itself in Awake. ShareWX captures the screen, stamps an
 * image into a corner, saves the result as a PNG and wires the share window's two actions to that
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PlayModeInfo
{
}

public class ChartManager
{
    private static ChartManager _instance;

    static string lang_zh_CN = "zh_CN";
    static string lang_en_US = "en_US";

    List<TextInfo> textInfos = new List<TextInfo>();

    /// <summary>
    /// Static and shared by every caller; SetLangText changes it, and the first access to Instance
    /// sets it.
    /// </summary>
    static string lang = string.Empty;

    public static ChartManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChartManager();

                if (Application.systemLanguage.ToString().Contains("Chinese"))
                {
                lang= lang_zh_CN;

                }
                else
                {
                lang = lang_zh_CN; 

                }



                // A saved "lang" value takes precedence over the system-language choice; the
                // detected value is stored only when nothing was saved yet.
                if (PlayerData.GetUserMate("lang") == string.Empty)
                {
                    UnityEngine.Debug.LogError(lang);
                    PlayerData.PutUserMate("lang", lang);
                }
                else
                {
                    lang = PlayerData.GetUserMate("lang");
                }

                // The table loads before Instance returns, so GetTextByID can be used from the
                // very first access.
                _instance.InitTables();

            }
            return _instance;
        }
    }

    public static List<UIText> uITexts = new List<UIText>();

    public void InitTables()
    {
       textInfos= TableFileReader.Instance.LoadToBean<TextInfo>("Text_"+lang);
    }

    /// <summary>
    /// 设置文本语言
    /// </summary>
    /// <param name="la"></param>
    public void SetLangText(string la)
    {
        // Any code other than these two leaves lang unchanged but still reloads the table.
        if (la == "en_US")
        {
            lang = lang_en_US;
        }
        else if (la == "zh_CN")
        {
            lang = lang_zh_CN;
        }

        InitTables();
    }

    public string GetTextByID(string id)
    {
        string back = string.Empty;

        // Linear scan in which the first entry with a matching id wins; an unknown id gives back
        // an empty string.
        TextInfo ti = textInfos.Find((v1) =>
        {
            return v1.id == id;
        });

        if (ti != null)
        {
            back = ti.content;
        }

        return back;
    }
}

public class TextInfo
{
    public string id;
    public string content;
}

public class SDKManager : MonoBehaviour
{

    public static SDKManager instance;

    void Awake()
    {
        instance = this;

        InitSDK();
    }

    public void ShowBanner()
    {
        YZADHandler.ShowAdBanner();
    }

    public void RemoveBanner()
    {
        YZADHandler.CloseBanner();
    }

    public void ShowVideo(Action<string, string> onShowSucess, Action<string, string, string> onShowFailed, Action<string, string> onReward)
    {
        // The same callbacks are also adapted for YZADHandler: one failure message e fills all
        // three failure arguments, and a reward passes two empty strings.
        Together.TGSDK.AdShowSuccessCallback = onShowSucess;
        Together.TGSDK.AdShowFailedCallback = onShowFailed;
        Together.TGSDK.AdRewardSuccessCallback = onReward;

        YZADHandler.SetVideoEvent(()=> { }, (e) =>
        {
            onShowFailed(e, e, e);
        },()=> { onReward(string.Empty, string.Empty); });


        YZADHandler.ShowVideoAd();
    }

    IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels copy the fully rendered screen.
        yield return new WaitForEndOfFrame();

        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D texture = null;
        if (texture == null)
        {
            texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        }
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();

        Texture2D textureQrCode = Resources.Load<Texture2D>("Texture/qrcode");
        for (int i = 0; i < textureQrCode.width; i++)
        {
            for (int j = 0; j < textureQrCode.height; j++)
            {
                // Copies the image into the top-right corner, flipped on both axes; i = 0 goes to
                // the last column, x = width - 1.
                texture.SetPixel(texture.width - 1 - i, texture.height - 1 - j, textureQrCode.GetPixel(i, j));
            }
        }
        texture.Apply();

        byte[] bvytes = texture.EncodeToPNG();
        // Only the encoded PNG bytes are kept, so the texture is destroyed straight away.
        Destroy(texture);

        FileIO fileIO = new FileIO(AssetPath.filepath);

        fileIO.SaveFile("Shot4Share.png", bvytes);

        (HWindowManager.Instance.GetWindow<UIWindowShare>()).SetShareEvent(() =>
        {
            // The two share actions differ only in the bool passed to Share; both use the same
            // saved file path.
            Share(AssetPath.filepath + "Shot4Share.png", true);
        }, () =>
        {
            Share(AssetPath.filepath + "Shot4Share.png", false);
        });
    }


    void Share(string bitmap, bool isTimelineCb)
    {

        YZADHandler.WXSharePlatform(bitmap, isTimelineCb);
    }

    public void ShareWX()
    {
        StartCoroutine(TakeScreenshot());
    }

    void InitSDK()
    {
        YZADHandler.InitADSdk("YOUR_AD_APP_KEY", "82");
    }


    void OnApplicationQuit()
    {
    }


    void OnApplicationFocus()
    {
    }

}
