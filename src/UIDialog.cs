using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's message box and loading tip. Both roots stay inactive while nothing is shown.
/// </summary>
public class UIDialog : MonoBehaviour
{
    public static UIDialog Instance;

    public GameObject dialog;
    public Text text_title;
    public Text text_message;
    public Button btn_ok;
    public Button btn_cancel;
    public GameObject loading;
    public Text text_loading;

    void Awake()
    {
        Instance = this;
        dialog.SetActive(false);
        loading.SetActive(false);
    }

    /// <summary>
    /// Message with the standard title and an OK button only.
    /// </summary>
    public void ShowDialog(string message)
    {
        ShowDialog(GameUtils.TransText("10094"), message, null, null);
    }

    /// <summary>
    /// The cancel button is shown only when onCancel is given. Either button hides the dialog and
    /// then runs its action, so an action may open the next dialog. The dialog takes the place of a
    /// loading tip (the error paths show their dialog while their tip is up).
    /// </summary>
    public void ShowDialog(string title, string message, Action onOk, Action onCancel = null)
    {
        text_title.text = title;
        text_message.text = message;
        btn_ok.onClick.RemoveAllListeners();
        btn_ok.onClick.AddListener(delegate
        {
            dialog.SetActive(false);
            if (onOk != null)
            {
                onOk();
            }
        });
        btn_cancel.onClick.RemoveAllListeners();
        btn_cancel.gameObject.SetActive(onCancel != null);
        if (onCancel != null)
        {
            btn_cancel.onClick.AddListener(delegate
            {
                dialog.SetActive(false);
                onCancel();
            });
        }
        loading.SetActive(false);
        dialog.SetActive(true);
    }

    public void ShowLoadingTips(string message, bool show = true)
    {
        if (show)
        {
            text_loading.text = message;
        }
        loading.SetActive(show);
    }

    /// <summary>
    /// The network-problem dialog.
    /// </summary>
    public void TipsWarning()
    {
        ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10093"), null, null);
    }

    /// <summary>
    /// Hides the dialog and the loading tip.
    /// </summary>
    public void Shut()
    {
        dialog.SetActive(false);
        loading.SetActive(false);
    }
}
