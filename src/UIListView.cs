using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll list: each AddItem instantiates itemPrefab under contentRect. Items are laid out top-down
/// (anchoredPosition.y = -offset, items anchored at the top of the content) when aligned.
/// </summary>
public class UIListView : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform contentRect;
    public GameObject itemPrefab;

    private readonly List<GameObject> items = new List<GameObject>();
    private bool isInit;
    private bool autoAlign = true;
    private Vector2 contentStartPosition;
    private OnScrollChangeListener scrollListener;

    /// <summary>
    /// One-time setup; later calls do nothing.
    /// </summary>
    public void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        contentStartPosition = contentRect.anchoredPosition;
        scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
    }

    public void SetAutoAlign(bool autoAlign)
    {
        this.autoAlign = autoAlign;
    }

    public void SetOnScrollChangeListener(OnScrollChangeListener listener)
    {
        Init();
        scrollListener = listener;
    }

    /// <summary>
    /// Adds one item at the end (every caller passes index -1) and returns it; aligns the list when
    /// auto-align is on and align is true.
    /// </summary>
    public GameObject AddItem(int index = -1, bool align = true)
    {
        GameObject item = Instantiate(itemPrefab);
        item.transform.SetParent(contentRect);
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        items.RemoveAll(i => i == null);
        items.Add(item);
        if (autoAlign && align)
        {
            AlignVertical();
        }
        return item;
    }

    public void RemoveItem(GameObject item)
    {
        if (items.Remove(item) && autoAlign)
        {
            AlignVertical();
        }
        if (item != null)
        {
            Destroy(item);
        }
    }

    /// <summary>
    /// Destroys every item and puts the content back where it started.
    /// </summary>
    public void ClearItems()
    {
        foreach (GameObject item in items)
        {
            if (item != null)
            {
                Destroy(item);
            }
        }
        items.Clear();
        if (isInit)
        {
            contentRect.anchoredPosition = contentStartPosition;
        }
        if (autoAlign)
        {
            AlignVertical();
        }
    }

    /// <summary>
    /// Lays the items out top-down, each as tall as its sizeDelta.y, or as height when height is
    /// not negative, inside the padding and spacing of the content's VerticalLayoutGroup if it has
    /// one (every caller passes index -1: all items move). The content's height becomes the total.
    /// </summary>
    public void AlignVertical(float height = -1, int index = -1)
    {
        items.RemoveAll(i => i == null);
        VerticalLayoutGroup layout = contentRect.GetComponent<VerticalLayoutGroup>();
        float top = layout != null ? layout.padding.top : 0;
        float bottom = layout != null ? layout.padding.bottom : 0;
        float spacing = layout != null ? layout.spacing : 0;
        float y = top;
        for (int i = 0; i < items.Count; i++)
        {
            RectTransform rect = items[i].GetComponent<RectTransform>();
            if (rect == null)
            {
                continue;
            }
            if (i > 0)
            {
                y += spacing;
            }
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y);
            y += height >= 0 ? height : rect.sizeDelta.y;
        }
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, y + bottom);
    }

    public void MoveTop()
    {
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void MoveEnd()
    {
        scrollRect.verticalNormalizedPosition = 0;
    }

    private void OnScrollValueChanged(Vector2 value)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollChange(value.x, value.y);
        }
    }
}
