using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the windows (one HWindowBase per Canvas, looked up by GameObject name) and the list
/// of displayed windows in display order; the last one is the top window.
/// </summary>
public class HWindowManager
{
    private static HWindowManager instance;

    public static HWindowManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HWindowManager();
            }
            return instance;
        }
    }

    private readonly List<HWindowBase> activeWindows = new List<HWindowBase>();
    private readonly Dictionary<string, HWindowBase> windowCache = new Dictionary<string, HWindowBase>();

    /// <summary>
    /// Finds the window by GameObject name, inactive windows included; null if there is none.
    /// </summary>
    public HWindowBase GetWindow(string windowName)
    {
        HWindowBase window;
        // A cached window is reused while it is alive and still carries that name (scenes change).
        if (windowCache.TryGetValue(windowName, out window) && window != null && window.name == windowName)
        {
            return window;
        }
        windowCache.Remove(windowName);
        foreach (HWindowBase w in Object.FindObjectsOfType<HWindowBase>(true))
        {
            if (w.name == windowName)
            {
                windowCache[windowName] = w;
                return w;
            }
        }
        Debug.LogError("HWindowManager: no window named " + windowName);
        return null;
    }

    public T GetWindow<T>() where T : HWindowBase
    {
        T[] windows = Object.FindObjectsOfType<T>(true);
        if (windows.Length > 0)
        {
            return windows[0];
        }
        Debug.LogError("HWindowManager: no window of type " + typeof(T).Name);
        return null;
    }

    /// <summary>
    /// The last displayed window, or null when none is displayed.
    /// </summary>
    public HWindowBase PeekWindow()
    {
        DropDestroyed();
        return activeWindows.Count > 0 ? activeWindows[activeWindows.Count - 1] : null;
    }

    public int GetActiveWindowCount()
    {
        DropDestroyed();
        return activeWindows.Count;
    }

    public void RefirshActiveWindow()
    {
        DropDestroyed();
        foreach (HWindowBase window in new List<HWindowBase>(activeWindows))
        {
            window.DoRefresh();
        }
    }

    /// <summary>
    /// Puts the window on top of the displayed list (HWindowBase.Display).
    /// </summary>
    internal void PushWindow(HWindowBase window)
    {
        activeWindows.Remove(window);
        activeWindows.Add(window);
    }

    internal void RemoveWindow(HWindowBase window)
    {
        activeWindows.Remove(window);
    }

    private void DropDestroyed()
    {
        activeWindows.RemoveAll(w => w == null);
    }
}
