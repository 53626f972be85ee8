using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the splash scene (there is no scene file): the splash window, which logs in and loads
/// "main", the dialog it may show and the HTTP helper. Also holds the small helpers MainScene uses.
/// Objects are built inactive and woken together at the end, as a loaded scene is, so every field
/// is set before any Awake runs.
/// </summary>
public static class SplashScene
{
    private static readonly List<GameObject> roots = new List<GameObject>();

    public static void Build()
    {
        Root("BerryNetObj").AddComponent<BerryNetObj>();
        Dialog();
        GameObject splash = Root("Canvas_Splash");
        splash.AddComponent<Canvas>();
        UISplashWindow window = splash.AddComponent<UISplashWindow>();
        window.splashWindow = splash.AddComponent<HWindowBase>();
        Wake();
    }

    internal static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }

    internal static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A root object that wakes with the scene (Wake).
    /// </summary>
    internal static GameObject Root(string name)
    {
        GameObject go = Make(name, null, false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// Activates the roots in the order they were made: their Awakes run now, their Starts on the
    /// next frame.
    /// </summary>
    internal static void Wake()
    {
        foreach (GameObject go in roots)
        {
            go.SetActive(true);
        }
        roots.Clear();
    }

    /// <summary>
    /// Points a field at another object; the blank placeholder the engine made for it goes.
    /// </summary>
    internal static T Swap<T>(Object placeholder, T value)
    {
        Component component = placeholder as Component;
        Object.DestroyImmediate(component != null ? component.gameObject : placeholder);
        return value;
    }

    internal static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Resources.Load<Sprite>("Texture/" + name + i);
        }
        return sprites;
    }

    /// <summary>
    /// The message box: title, message and both buttons inside "dialog", the text inside "loading".
    /// </summary>
    internal static void Dialog()
    {
        UIDialog dialog = Root("UIDialog").AddComponent<UIDialog>();
        foreach (Component c in new Component[] { dialog.text_title, dialog.text_message, dialog.btn_ok, dialog.btn_cancel })
        {
            c.transform.SetParent(dialog.dialog.transform, false);
        }
        dialog.text_loading.transform.SetParent(dialog.loading.transform, false);
    }
}
