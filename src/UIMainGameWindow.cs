/*
 * Drives the in-game HUD window. On creation it moves the top and centre layout for screens more
 * than twice as tall as they are wide, and wires the previous/next buttons to step the level
 * through GameMain. On each enable it removes or shows the banner depending on whether the mode is
 * Net, and schedules RefreshFrontANDNextButtonStatus for the next frame. That method returns early
 * unless the mode is TIAOZHAN. Escape opens the pause panel and pauses the game. Two coroutines
 * read the finished frame into a texture and stamp the qrcode resource into its corner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public  class UIMainGameWindow : HWindowBase
{

    public RectTransform rectTop;
    public RectTransform rectCenter;
    public Button btn_menu;
    public Button btn_pause;
    public Button btn_front;
    public Button btn_next;
    public Slider slider_self;
    /// <summary>
    /// UIOnlineServiceWindow sets this to the opponent's progress fraction, between 0 and 1, and
    /// resets it to 0 when a net game starts.
    /// </summary>
    public Slider slider_ouhter;
    public Text text_progress;
    public Text text_time;
    public GameObject top;
    /// <summary>
    /// Holds the names, scores, progress labels, timer and countdown that UIOnlineServiceWindow
    /// fills during a net match.
    /// </summary>
    public UIPanelDuiZhanTop slider_net;
    public GameObject nightMask;


    int btn_pauseCount = 0;
    protected override void OnCreate()
    {
        base.OnCreate();
        // The float cast matters: a 2436x1125 screen gives about 2.17 and counts as tall, while
        // integer division would give 2 and fail the > 2 test.
        if((float)Screen.height / Screen.width > 2)
        {
            rectTop.anchoredPosition = new Vector2(0, -133);
            rectTop.sizeDelta = new Vector2(rectTop.sizeDelta.x, 266);
            rectCenter.anchoredPosition = new Vector2(0, -379);
        }
        btn_menu.onClick.AddListener(delegate {
        });

       btn_pause.onClick.AddListener(delegate {
        });

        // GameMain changes the level first, so the refresh that follows reads the updated
        // currentLevel.
        btn_front.onClick.AddListener(delegate {
            GameMain.Instance.FrontLevel();
            RefreshFrontANDNextButtonStatus();
        });

        btn_next.onClick.AddListener(delegate {
            GameMain.Instance.NextLevel();
            RefreshFrontANDNextButtonStatus();
        });
    }

   

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        
    }

    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            SDKManager.instance.RemoveBanner();
        }
        else
        {
            SDKManager.instance.ShowBanner();
        }

        // FrameNext only defers this refresh by one frame. The lines below still run right away,
        // so both buttons are hidden before the refresh ever runs.
        StartCoroutine(HTimer.FrameNext(delegate {
            RefreshFrontANDNextButtonStatus();
        }));

        btn_front.gameObject.SetActive(false);
        btn_next.gameObject.SetActive(false);
        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            btn_front.gameObject.SetActive(false);
            btn_next.gameObject.SetActive(false);
            return;
        }
    }

    public override void Escape()
    {
        OpenPanel(UIPanelName.Panel_Pause);
        GameMain.Instance.PauseGame();
    }

    public void RefreshFrontANDNextButtonStatus()
    {
        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            return;
        }
        btn_front.gameObject.SetActive(false);
        string v = PlayerData.GetUserMate(GameMain.Instance.currentMode);
        // Compares the next index with the level count. With 10 levels, currentLevel 9 gives 10 >=
        // 10 and takes the first branch.
        if (GameMain.Instance.currentLevel + 1 >= GameMain.Instance.GetCurrentLevelsMaxCount())
        {
            btn_next.gameObject.SetActive(false);
        }
        else
        {
            btn_next.gameObject.SetActive(false);
        }
    }

    public void ShareWithNative()
    {
        SDKManager.instance.ShareWX();
    }

    IEnumerator CaptureCoroutine()
    {
        // ReadPixels must run after rendering has finished, so the coroutine waits for the end of
        // the frame before reading the screen.
        yield return new WaitForEndOfFrame();
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D texture = null;
        if (texture == null)
        {
            // The texture is sized to the full screen, uses RGB24 and has no mipmaps, so it
            // matches the rect passed to ReadPixels.
            texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        }
        texture.ReadPixels(rect, 0, 0);//读取屏幕像素信息并存储为纹理数据，  
        // Apply uploads the pixels just read. The SetPixel writes below need their own Apply
        // afterwards.
        texture.Apply();
        // The loops read every pixel of this resource. It must exist, be readable and be no larger
        // than the screen, or SetPixel goes out of the texture.
        Texture2D textureQrCode = Resources.Load<Texture2D>(Constant.texture_path_root + "qrcode");
        for (int x = 0; x < textureQrCode.width; x++)
        {
            for (int y = 0; y < textureQrCode.height; y++)
            {
                // The qrcode image is stamped into the top-right corner, flipped on both axes,
                // since x=0,y=0 lands at width-1,height-1.
                texture.SetPixel(texture.width - 1 - x, texture.height - 1 - y, textureQrCode.GetPixel(x, y));
            }
        }
        texture.Apply();
    }

    IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();
        // The size is taken once, after the frame has ended, so the read rect, the texture and the
        // corner offsets all use the same size.
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        Texture2D textureQrCode = Resources.Load<Texture2D>(Constant.texture_path_root + "qrcode");
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        for (int x = 0;x < textureQrCode.width; x++)
        {
            for (int y = 0; y < textureQrCode.height; y++)
            {
                tex.SetPixel(width - x, height - y, textureQrCode.GetPixel(x,y));
            }
        }
        tex.Apply();
        Destroy(tex);
    }

}
