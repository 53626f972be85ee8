/*
 * Shows one row for an unfinished game, held as a DontComplete, and forwards its two buttons to
 * callbacks. InitItem stores the record and writes the mode name, level and elapsed time, and
 * GetModeName builds the mode part from the same record. Start wires the buttons: continue passes
 * the record to the SetEvent callback, and delete passes this row to the SetDeleteEvent callback.
 * If a callback is left unset, its click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIDontListItem : MonoBehaviour
{

    public Text textProgressName;
    public Text textTime;



    public Button btn_delete;
    public Button btn_continue;
    /// <summary>
    /// Set by InitItem and passed to the continue callback; GetModeName reads it, so InitItem must
    /// run first.
    /// </summary>
    public DontComplete dontComplete;

    Action<DontComplete> onClickEvent;
    Action<UIDontListItem> onDeleteClickEvent;
    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        btn_continue.onClick.AddListener(OnPointerClick);
        btn_delete.onClick.AddListener(OnDeleteClick);
    }

    public void InitItem(DontComplete dontComplete)
    {
        this.dontComplete = dontComplete;

        // A game mode longer than one character gets a translated level text with the level number
        // inserted. A one-character mode gets "#" and the number, so level 7 reads as the mode
        // name plus "#7".
        textProgressName.text = GetModeName() + (dontComplete.gameMode.Length > 1 ? " " + GameUtils.StrReplace(GameUtils.TransText("10060"), dontComplete.levelInfo.levelNum) : "#" + dontComplete.levelInfo.levelNum);

        textTime.text = GameUtils.TransText("10096") + " "  + GameUtils.IntToTiemrStrLang(dontComplete.time);
    }

    public string GetModeName()
    {
        // The prefix uses the same length test as InitItem. Only the one-character modes "0" to
        // "4" add a mode text, so a longer mode or any other value returns the prefix alone, with
        // its trailing space.
        string header = (dontComplete.gameMode.Length > 1 ? GameUtils.TransText("10002") : GameUtils.TransText("10005")) + " " ;

        if (dontComplete.gameMode == "0")
        {
            header += GameUtils.TransText("15014");
        }
        else if (dontComplete.gameMode == "1")
        {
            header += GameUtils.TransText("15029");
        }
        else if (dontComplete.gameMode == "2")
        {
            header += GameUtils.TransText("15015");
        }
        else if (dontComplete.gameMode == "3")
        {
            header += GameUtils.TransText("15016");
        }
        else if (dontComplete.gameMode == "4")
        {
            header += GameUtils.TransText("15017");
        }

        return header;
    }

    public void OnPointerClick()
    {
        if (onClickEvent != null)
            onClickEvent.Invoke(dontComplete);
    }

    void OnDeleteClick()
    {
        if (onDeleteClickEvent != null)
            onDeleteClickEvent.Invoke(this);
    }

    public void SetDeleteEvent(Action<UIDontListItem> onClickEvent)
    {
        onDeleteClickEvent = onClickEvent;
    }

    public void SetEvent(Action<DontComplete> onClickEvent)
    {
        this.onClickEvent = onClickEvent;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {

    }
}
