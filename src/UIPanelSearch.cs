/*
 * Looks up a level by its number and starts it. The mode toggle chooses between a local check
 * through GameMain.HasLevel and a server search that returns a level code. The level toggle
 * chooses the level index that both paths use. The search button's listener is added once in
 * OnCreate and reads the stored toggle indices and the input text. On a hit it shuts this panel,
 * shows the game window, sets the game mode and starts the game, and OnDisplay resets toggles,
 * state and input each time the panel opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPanelSearch : UIPanel
{
    public RectTransform top;

    public RectTransform center;

    public Button btn_mode;

    public Button btn_level;

    public UIToggleRoot tr_mode;

    public UIToggleRoot tr_level;

    public Button btn_search;

    public Button btn_back;

    public InputField input_sort;

    public List<Text> toggleTexts;

    public GameObject tipsText;

    /// <summary>
    /// Index of the chosen mode toggle; 0 searches locally, and any other value queries the server.
    /// </summary>
    private int currentModeSelect;

    /// <summary>
    /// Index of the chosen level toggle, used to pick the modeInfo entry on the local path and sent
    /// as an int on the server path.
    /// </summary>
    public int currentLevelSelect;

    protected override void OnCreate()
    {
        base.OnCreate();
        tr_mode.SetToggleSelect(OnToggleModeSelect);
        tr_level.SetToggleSelect(OnToggleLevelSelect);
        // Layout for screens more than twice as tall as wide: for example, 2340 by 1080 gives
        // 2.17, so the top block moves down and grows taller.
        if ((float)Screen.height / Screen.width > 2f)
        {
            top.anchoredPosition = new Vector2(0f, -140f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281f);
        }
        btn_search.onClick.AddListener(delegate
        {
            if (currentModeSelect == 0)
            {
                Debug.Log("过关模式...");
                int levelState = GameMain.Instance.HasLevel(GameMain.Instance.modeInfo[currentLevelSelect], input_sort.text);
                // A state of -1 or an empty input shows one message, a state of 1 shows another,
                // and any other state starts the game.
                if (input_sort.text == string.Empty || levelState == -1)
                {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10132"));
                    Debug.Log(GameUtils.TransText("10132"));
                }
                else if (levelState == 1)
                {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10133"));
                    Debug.Log(GameUtils.TransText("10133"));
                }
                else
                {
                    Debug.Log(levelState + "进入");
                    Shut();
                    HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                    GameMain.Instance.SetGameMode(GameMain.Instance.modeInfo[currentLevelSelect], -1);
                    // The typed number is passed less one, so typing 5 passes 4.
                    GameMain.Instance.StartGame(0, false, string.Empty, int.Parse(input_sort.text) - 1);
                }
            }
            else
            {
                UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10134"), true);
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("searchwholelevel"), delegate (byte[] b)
                {
                    UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
                    MessageData messageData = MessageData.CreateMessage(b);
                    int levelCode = messageData.GetInt();
                    Debug.Log("-------------" + levelCode);
                    if (levelCode == -1)
                    {
                        UIDialog.Instance.ShowDialog(GameUtils.TransText("10132"));
                    }
                    else
                    {
                        Shut();
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                        // Unlike the local path, the mode here is the level index turned into a
                        // string, and the map is generated from the code the server returned.
                        GameMain.Instance.SetGameMode(currentLevelSelect + string.Empty, -1);
                        string mapContent = GameCore.Instance.CreateRandomMap(levelCode, currentLevelSelect);
                        GameMain.Instance.StartGame(0, false, mapContent, levelCode);
                    }
                }, delegate
                {
                    UIDialog.Instance.TipsWarning();
                }, delegate
                {
                    // Request body: the level index as an int, followed by the raw input text.
                    MessageData messageData = new MessageData();
                    messageData.AddInt(currentLevelSelect);
                    messageData.AddString(input_sort.text);
                    return messageData;
                });
                Debug.Log("mode:" + currentModeSelect + " level:" + currentLevelSelect + " sort:" + input_sort.text);
            }
        });
    }

    private void OnToggleModeSelect(int index)
    {
        switch (index)
        {
            case 0:
                tipsText.SetActive(false);
                break;
            case 1:
                tipsText.SetActive(true);
                break;
        }
        currentModeSelect = index;
    }

    private void OnToggleLevelSelect(int index)
    {
        currentLevelSelect = index;
    }

    /// <summary>
    /// Every opening starts from mode 0 with the tips hidden, level 0, an empty input and no
    /// banner.
    /// </summary>
    protected override void OnDisplay()
    {
        base.OnDisplay();
        tr_mode.SelectToggle(0);
        tr_level.SelectToggle(0);
        OnToggleModeSelect(0);
        input_sort.text = string.Empty;
        SDKManager.instance.RemoveBanner();
    }
}
