/*
 * Guide window tied to game events. Start subscribes to game start and game over. On start, if the
 * user meta "isGuide" is still empty and the mode is not Net, it displays "Canvas_GUIDE". Game
 * over stores "true" under that key, so the guide can appear only until the first game ends. While
 * enabled it pauses the game; disabling resumes the game and moves the pager back to page 0.
 */
using UnityEngine;

public class UIPanelGuide : HWindowBase
{
    public RectTransform top;
    public RectTransform center;

    public UIViewPager viewPager;

    private void Start()
    {
        // OnCreate is called by hand from Start, before the tall-screen layout and the event
        // subscriptions.
        OnCreate();
        if ((float)Screen.height / Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -148);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 296);
            center.anchoredPosition = new Vector2(0, -90);
        }

        GameMain.Instance.onGameSrart += OnGameStart;
        GameMain.Instance.onGameOver += OnGameOver;
    }
        
    public void ShowGuide(string msg)
    {
        Display();
    }

    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        // Pausing is paired with CanclePause in OnWindowDisable, so every enable and disable of
        // this window toggles the game's pause.
        GameMain.Instance.PauseGame();
       
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        GameMain.Instance.CanclePause();

        // Resets the pager so the next opening starts on the first page.
        viewPager.Move(0);
    }

    /// <summary>
    /// 游戏开始的时候
    /// </summary>
    public void OnGameStart(LevelInfo li)
    {
        string isguide = PlayerData.GetUserMate("isGuide");
        if (isguide == string.Empty)
        {
            if(GameMain.Instance.gameMode != GameMode.Net)
            {
                HWindowManager.Instance.GetWindow("Canvas_GUIDE").Display();
            }
        }
    }
    /// <summary>
    /// 游戏结束的时候
    /// </summary>
    public void OnGameOver(LevelInfo li)
    {
        SaveStatus();
    }


    public void SaveStatus()
    {
        string isguide = PlayerData.GetUserMate("isGuide");
        // The key is written only while it is empty; once it is set, later games leave it
        // unchanged.
        if (isguide == string.Empty)
        {
            PlayerData.PutUserMate("isGuide","true");
        }
    }

    public void OnKeyInput(string key)
    {
 
    }
}
