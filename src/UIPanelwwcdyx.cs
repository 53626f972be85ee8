/*
 * Lists the player's unfinished games from the saved config so that each can be resumed or
 * deleted. Each opening rebuilds the list and wires every row to OnSelect and OnDelete. OnSelect
 * shuts the panel, starts the game window and continues that game, while OnDelete drops the entry
 * from PlayerData and removes its row. The banner is shown on display and removed on shut.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelwwcdyx : UIPanel
{
    public RectTransform top;

    public RectTransform center;

    public UIListView listView;

    protected override void OnCreate()
    {
        base.OnCreate();
        listView.Init();
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        listView.ClearItems();
        List<DontComplete> dontCompletes = PlayerData.gameConfig.dontCompletes;
        if (dontCompletes != null)
        {
            for (int i = 0; i < dontCompletes.Count; i++)
            {
                // Only entries whose gameMode string is shorter than two characters are listed:
                // for example "3" is listed, but "12" is not.
                if (dontCompletes[i].gameMode.Length < 2)
                {
                    UIDontListItem item = listView.AddItem(-1, false).GetComponent<UIDontListItem>();
                    item.SetEvent(OnSelect);
                    item.InitItem(dontCompletes[i]);
                    item.SetDeleteEvent(OnDelete);
                }
            }
        }
        SDKManager.instance.ShowBanner();
    }

    public override void OnShut()
    {
        base.OnShut();
        SDKManager.instance.RemoveBanner();
    }

    private void OnSelect(DontComplete dc)
    {
        Shut();
        windowParent.StartUpWindow("Canvas_Main_Game");
        GameMain.Instance.ContinueGame(dc);
    }

    private void OnDelete(UIDontListItem udli)
    {
        PlayerData.RemoveDontCompleteLevel(udli.dontComplete.gameMode, udli.dontComplete.levelInfo.levelNum);
        listView.RemoveItem(udli.gameObject);
    }
}
