/*
 * Scrollable help page that callers fill. AddText and AddImage create objects under content,
 * record them in listCache, and two frames later scroll to the top. Text and titles can be given
 * directly or as IDs looked up through ChartManager. ClearContent destroys every object created
 * through these methods and empties the cache, so the page can be rebuilt from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelHelp : UIPanel
{
    public RectTransform top;
    public RectTransform center;

    public ScrollRect sr;

    public GameObject TextObj;
    public Transform content;

    public Text text_title;

    List<GameObject> listCache = new List<GameObject>();

    protected override void OnCreate()
    {
        base.OnCreate();

        // On screens taller than twice their width, the header and body are moved and resized.
        if ((float)Screen.height / Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -140);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281);
            // A negative sizeDelta height makes the rect 300 units shorter than its anchor span.
            center.sizeDelta = new Vector2(1080, -300);
            center.anchoredPosition = new Vector2(0, -150);
        }
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
    }

    public override void OnShut()
    {
        base.OnShut();

    }

    public void AddText(int id,int fontSize = 45,FontStyle fontStyle = FontStyle.Normal)
    {
        // id + string.Empty turns the int into the lookup key, so 205 becomes "205".
        string text = ChartManager.Instance.GetTextByID(id + string.Empty);
        AddText(text,fontSize,fontStyle);
    }

    public void AddText(string text ,int fontSize = 45,FontStyle fontStyle = FontStyle.Normal)
    {
        GameObject go = Instantiate(TextObj);
        go.GetComponent<Text>().text = text;
        go.GetComponent<Text>().fontSize = fontSize;
        go.GetComponent<Text>().fontStyle = fontStyle;
        go.transform.SetParent(content);
        go.transform.localScale = Vector3.one;
        // After parenting, z is reset to 0 so the element lies in the canvas plane.
        go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0);
        listCache.Add(go);

        StartCoroutine(HTimer.FrameNext(() =>
        {
            // One frame later the size grows by 1%, so 1000x200 becomes 1010x202.
            go.GetComponent<RectTransform>().sizeDelta = go.GetComponent<RectTransform>().sizeDelta + (go.GetComponent<RectTransform>().sizeDelta * 0.01f);
            StartCoroutine(HTimer.FrameNext(() =>
            {
                // A further frame later, a value of 1 scrolls the view to the top.
                sr.verticalNormalizedPosition = 1;
            }));
        }));
    }

    public void AddImage(Sprite sprite,float scale)
    {
        GameObject go = new GameObject("image");
        go.AddComponent<Image>().sprite = sprite;
        // SetNativeSize sets the rect to the sprite's own pixel size before any scaling.
        go.GetComponent<Image>().SetNativeSize();
        go.transform.SetParent(content);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
        listCache.Add(go);

        StartCoroutine(HTimer.FrameNext(() =>
        {
            // The native size is scaled, then 1% of the native size is added: 400x300 with scale 2
            // becomes 800x600 plus 4x3, which is 804x603.
            go.GetComponent<RectTransform>().sizeDelta = go.GetComponent<RectTransform>().sizeDelta * scale + (go.GetComponent<RectTransform>().sizeDelta * 0.01f);
            StartCoroutine(HTimer.FrameNext(() =>
            {
                sr.verticalNormalizedPosition = 1;
            }));
        }));
    }

    public void SetTitle(string title)
    {
        text_title.text = title;
    }

    public void SetTitle(int id)
    {
        string title = ChartManager.Instance.GetTextByID(id + string.Empty);
        SetTitle(title);
    }

    public void ClearContent()
    {
        for (int i = 0; i < listCache.Count; i++)
        {
            // Destroy takes effect at the end of the frame, so the objects stay visible until
            // then.
            Destroy(listCache[i]);
        }
        // Clearing the cache keeps later ClearContent calls from touching objects that are already
        // destroyed.
        listCache.Clear();
    }
}
