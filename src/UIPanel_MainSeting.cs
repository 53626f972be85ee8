/*
 * Settings panel. Each display restores the sound toggle from the stored "audio" value; when none
 * is stored it turns sound on and saves "true". It also hides the WeChat button until a server
 * check returns "1". Start labels the language button from the stored language and saves every
 * sound toggle change.
 */
using BerryServer;
using UnityEngine;
using UnityEngine.UI;

public class UIPanel_MainSeting : UIPanel
{

    public Button button_lang;//语言切换
    public HUIToggle toggle_sound;
    public GameObject button_wechat;
    /// <summary>
    /// A stored language equal to neither entry leaves the button label unchanged.
    /// </summary>
    private string[] langs = new string[2] { "zh_CN", "en_US" };
    
    protected override void OnCreate()
    {
        base.OnCreate();
        
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();

        string music_state = PlayerData.GetUserMate("audio");
        if (music_state != string.Empty)
        {
            // The toggle listener saves "True" or "False", which bool.Parse accepts
            // case-insensitively. Any other stored text throws here.
            AudioManager.Instance.SetAudioStatus(bool.Parse(music_state));
            toggle_sound.isOn = bool.Parse(music_state);
            Debug.Log("music state:" + toggle_sound.isOn);
        }
        else
        {
            AudioManager.Instance.SetAudioStatus(true);
            PlayerData.PutUserMate("audio", "true");
            toggle_sound.isOn = true;
            Debug.Log("else music state:" + toggle_sound.isOn);
        }
        // The button is hidden first, so it stays hidden on a network error or on any status other
        // than "1".
        button_wechat.SetActive(false);
        BerryNetObj.Instance.HttpGetBytes(HttpUrls.GetURL(HttpUrls.ioschacktime), delegate (byte[] bytes) {
            string status = MessageData.CreateMessage(bytes).GetString();
            if (status == "1")
            {
                button_wechat.SetActive(true);
            }
        }, delegate (string error) {
            
        });
    }

    public override void OnShut()
    {
        base.OnShut();
        SDKManager.instance.RemoveBanner();
    }

    public override void Start()
    {
        base.Start();
        string lang = PlayerData.GetUserMate("lang");
        if (lang == langs[0])
        {
            button_lang.GetComponentInChildren<Text>().text = "中文";
        }
        else if (lang == langs[1])
        {
            button_lang.GetComponentInChildren<Text>().text = "EN";
        }
        // Each change applies the new audio state at once and saves it under "audio".
        toggle_sound.onValueChanged.AddListener(delegate (bool v) {
            AudioManager.Instance.SetAudioStatus(v);
            PlayerData.PutUserMate("audio", string.Empty + v);

        });
    }
}
