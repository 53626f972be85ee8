using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One key of the in-game keyboard: a digit "1".."9" or the "tip" key. The key's own Button runs the
/// click handlers in the order they were added; its own Image is the background.
/// </summary>
public class UIKey : MonoBehaviour
{
    /// <summary>
    /// The key's value: "1".."9" or "tip".
    /// </summary>
    public string key = string.Empty;
    /// <summary>
    /// Toggle state kept by UIKeyBoard (mark shown on a digit key, highlighting on the tip key).
    /// </summary>
    public bool isFlag = false;
    /// <summary>
    /// The label showing the digit.
    /// </summary>
    public Text text_key;
    /// <summary>
    /// The small marker shown in flag (pencil mark) mode.
    /// </summary>
    public Image image_flag;

    private Action<UIKey> onClick;
    private bool isListening = false;

    void Awake()
    {
        HideFlag();
    }

    /// <summary>
    /// Adds a click handler; handlers already added stay (UIKeyBoard adds two).
    /// </summary>
    public void SetOnClickEvent(Action<UIKey> onClick)
    {
        if (!isListening)
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
                isListening = true;
            }
        }
        this.onClick += onClick;
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }

    /// <summary>
    /// Sets the key's value and its label.
    /// </summary>
    public void SetTextValue(string value)
    {
        SetValue(value);
        if (text_key != null)
        {
            text_key.text = value;
        }
    }

    /// <summary>
    /// Sets the key's value only. The object is renamed "Key_" + value so each key has its own name.
    /// </summary>
    public void SetValue(string value)
    {
        key = value;
        gameObject.name = "Key_" + value;
    }

    public void SetSprite(Sprite sprite)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    public void SetColor(Color color)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = color;
        }
    }

    public void SetTextColor(Color color)
    {
        if (text_key != null)
        {
            text_key.color = color;
        }
    }

    /// <summary>
    /// Shows the flag marker in the given colour.
    /// </summary>
    public void SetFlag(Color color)
    {
        if (image_flag != null)
        {
            image_flag.gameObject.SetActive(true);
            image_flag.color = color;
        }
    }

    public void HideFlag()
    {
        if (image_flag != null)
        {
            image_flag.gameObject.SetActive(false);
        }
    }
}
