using UnityEngine;

/// <summary>
/// Pages are the direct children; only the current page is active.
/// </summary>
public class UIViewPager : MonoBehaviour
{
    public void Move(int page)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == page);
        }
    }
}
