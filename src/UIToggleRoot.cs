using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Radio group over the Toggles below this object (hierarchy order, inactive ones included).
/// Selecting one, in code or by the user turning it on, turns the others off and reports the index.
/// </summary>
public class UIToggleRoot : MonoBehaviour
{
    private List<Toggle> toggles;
    private Action<int> onToggleSelect;

    public void SetToggleSelect(Action<int> onSelect)
    {
        onToggleSelect = onSelect;
        GetToggles();
    }

    /// <summary>
    /// Sets toggle index on and the others off without notifying their listeners, then always
    /// invokes the selection callback with index.
    /// </summary>
    public void SelectToggle(int index)
    {
        List<Toggle> list = GetToggles();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetIsOnWithoutNotify(i == index);
        }
        if (onToggleSelect != null)
        {
            onToggleSelect(index);
        }
    }

    private List<Toggle> GetToggles()
    {
        if (toggles == null)
        {
            toggles = new List<Toggle>(GetComponentsInChildren<Toggle>(true));
            for (int i = 0; i < toggles.Count; i++)
            {
                int index = i;
                toggles[i].onValueChanged.AddListener(delegate (bool on)
                {
                    if (on)
                    {
                        SelectToggle(index);
                    }
                });
            }
        }
        return toggles;
    }
}
