using UnityEngine;

/// <summary>
/// Marks a localized text; only named as the element type of ChartManager.uITexts.
/// </summary>
public class UIText : MonoBehaviour
{
}
