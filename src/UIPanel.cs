using UnityEngine;

/// <summary>
/// A child panel of a window. DefaultDisplay panels are shown whenever their window is displayed.
/// A panel that is merely active is created (Start) but is not a shown panel of its window.
/// </summary>
public class UIPanel : MonoBehaviour
{
    public PanelDisplayType displayType = PanelDisplayType.DefaultShut;

    private bool isCreate;
    private bool isShow;
    private IUIPanelListener panelListener;

    /// <summary>
    /// The nearest window up the parent chain (found while inactive too).
    /// </summary>
    public HWindowBase windowParent
    {
        get
        {
            Transform t = transform.parent;
            while (t != null)
            {
                HWindowBase window = t.GetComponent<HWindowBase>();
                if (window != null)
                {
                    return window;
                }
                t = t.parent;
            }
            return null;
        }
    }

    public virtual void Start()
    {
        if (!isCreate)
        {
            OnCreate();
        }
    }

    /// <summary>
    /// Runs once, before the first OnDisplay.
    /// </summary>
    protected virtual void OnCreate()
    {
        isCreate = true;
    }

    protected virtual void OnDisplay()
    {
    }

    public virtual void OnShut()
    {
    }

    public virtual void OnRefersh()
    {
    }

    /// <summary>
    /// Back key while this is the top panel of the top window.
    /// </summary>
    public virtual void Escape()
    {
        Shut();
    }

    public void SetPanelListener(IUIPanelListener listener)
    {
        panelListener = listener;
    }

    /// <summary>
    /// Shows the panel as the top panel of its window. A panel that is already shown is shut first,
    /// so every OnDisplay follows an OnShut and a panel rebuilt in OnDisplay starts empty.
    /// </summary>
    public void Display()
    {
        if (isShow)
        {
            Shut();
        }
        if (!isCreate)
        {
            OnCreate();
        }
        gameObject.SetActive(true);
        HWindowBase window = windowParent;
        if (window != null)
        {
            window.PushPanel(this);
        }
        isShow = true;
        OnDisplay();
        if (panelListener != null)
        {
            panelListener.OnPanelDisplay();
        }
    }

    public void Shut()
    {
        if (!isShow)
        {
            gameObject.SetActive(false);
            return;
        }
        isShow = false;
        HWindowBase window = windowParent;
        if (window != null)
        {
            window.RemovePanel(this);
        }
        gameObject.SetActive(false);
        OnShut();
        if (panelListener != null)
        {
            panelListener.OnPanelShut();
        }
    }

    /// <summary>
    /// Called by the window's DoRefresh/DoRefreshForce.
    /// </summary>
    internal void RefreshPanel()
    {
        OnRefersh();
        if (panelListener != null)
        {
            panelListener.OnPanelRefersh();
        }
    }
}
