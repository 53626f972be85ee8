using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window: one Canvas with child panels found by GameObject name. Displaying it shows its
/// DefaultDisplay panels; shutting it shuts every shown child panel first.
/// </summary>
public class HWindowBase : MonoBehaviour
{
    private bool isCreate;
    private bool isDisplay;
    private readonly List<UIPanel> childPanels = new List<UIPanel>();
    // Shown child panels in display order; the last one is the top panel.
    private readonly List<UIPanel> activePanels = new List<UIPanel>();

    /// <summary>
    /// A window that is active when its scene loads is displayed. A window that was displayed
    /// before its first frame (Display activates it) keeps its place in the window list.
    /// </summary>
    void Start()
    {
        if (!isDisplay)
        {
            Display();
        }
    }

    /// <summary>
    /// Runs once: collects the child panels. A window created without being displayed starts shut.
    /// </summary>
    protected virtual void OnCreate()
    {
        if (isCreate)
        {
            return;
        }
        isCreate = true;
        CollectPanels();
        if (!isDisplay)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void OnWindowEnable()
    {
    }

    protected virtual void OnWindowDisable()
    {
    }

    /// <summary>
    /// Back key when no child panel is shown.
    /// </summary>
    public virtual void Escape()
    {
        Shut();
    }

    public void Display()
    {
        if (isDisplay)
        {
            HWindowManager.Instance.PushWindow(this);
            return;
        }
        isDisplay = true;
        if (!isCreate)
        {
            OnCreate();
        }
        gameObject.SetActive(true);
        HWindowManager.Instance.PushWindow(this);
        foreach (UIPanel panel in new List<UIPanel>(GetPanels()))
        {
            if (panel != null && panel.displayType == PanelDisplayType.DefaultDisplay)
            {
                panel.Display();
            }
        }
        OnWindowEnable();
    }

    public void Shut()
    {
        if (!isDisplay)
        {
            gameObject.SetActive(false);
            return;
        }
        isDisplay = false;
        HWindowManager.Instance.RemoveWindow(this);
        DropDestroyedPanels();
        // Top panel first; each panel's Shut removes it from activePanels.
        List<UIPanel> shown = new List<UIPanel>(activePanels);
        for (int i = shown.Count - 1; i >= 0; i--)
        {
            if (shown[i] != null)
            {
                shown[i].Shut();
            }
        }
        OnWindowDisable();
        gameObject.SetActive(false);
    }

    public void DoRefresh()
    {
        if (isDisplay)
        {
            DoRefreshForce();
        }
    }

    public void DoRefreshForce()
    {
        DropDestroyedPanels();
        foreach (UIPanel panel in new List<UIPanel>(activePanels))
        {
            panel.RefreshPanel();
        }
    }

    public UIPanel OpenPanel(string panelName)
    {
        UIPanel panel = GetChildPanel(panelName);
        if (panel != null)
        {
            panel.Display();
        }
        return panel;
    }

    public void OpenChildPanel(string panelName)
    {
        OpenPanel(panelName);
    }

    /// <summary>
    /// Finds a child panel by GameObject name, inactive ones included, without displaying it.
    /// </summary>
    public UIPanel GetChildPanel(string panelName)
    {
        foreach (UIPanel panel in GetPanels())
        {
            if (panel != null && panel.name == panelName)
            {
                return panel;
            }
        }
        // Panels added after the window was created are found too.
        CollectPanels();
        foreach (UIPanel panel in childPanels)
        {
            if (panel.name == panelName)
            {
                return panel;
            }
        }
        Debug.LogError(name + ": no child panel named " + panelName);
        return null;
    }

    public int GetActiveChildCount()
    {
        DropDestroyedPanels();
        return activePanels.Count;
    }

    /// <summary>
    /// The top shown child panel, or null when none is shown.
    /// </summary>
    public UIPanel PeekPanel()
    {
        DropDestroyedPanels();
        return activePanels.Count > 0 ? activePanels[activePanels.Count - 1] : null;
    }

    /// <summary>
    /// Displays another window on top; this one stays displayed underneath.
    /// </summary>
    public void StartUpWindow(string windowName)
    {
        HWindowBase window = HWindowManager.Instance.GetWindow(windowName);
        if (window != null)
        {
            window.Display();
        }
    }

    /// <summary>
    /// Called by UIPanel.Display: the panel becomes the top shown panel.
    /// </summary>
    internal void PushPanel(UIPanel panel)
    {
        activePanels.Remove(panel);
        activePanels.Add(panel);
    }

    internal void RemovePanel(UIPanel panel)
    {
        activePanels.Remove(panel);
    }

    private List<UIPanel> GetPanels()
    {
        if (childPanels.Count == 0)
        {
            CollectPanels();
        }
        return childPanels;
    }

    private void CollectPanels()
    {
        childPanels.Clear();
        childPanels.AddRange(GetComponentsInChildren<UIPanel>(true));
    }

    private void DropDestroyedPanels()
    {
        activePanels.RemoveAll(p => p == null);
    }
}
