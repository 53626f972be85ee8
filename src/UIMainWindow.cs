/*
 * Main menu window; enabling it runs only the base-class enable logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainWindow : HWindowBase
{
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
    }
}
