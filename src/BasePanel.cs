using UnityEngine;

/// <summary>
/// Base of the tweened popups (SelectModePanel, UnlockTitlePanel), which animate themselves.
/// </summary>
public class BasePanel : MonoBehaviour
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }
}
