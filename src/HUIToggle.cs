using UnityEngine.UI;

/// <summary>
/// Toggle used by the settings panel (isOn and onValueChanged are Toggle's own).
/// </summary>
public class HUIToggle : Toggle
{
}
