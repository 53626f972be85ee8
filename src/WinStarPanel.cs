using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One star of the level result: hidden (scale zero) until its delay has passed, then it grows in.
/// </summary>
public class WinStarPanel : MonoBehaviour
{
    public float enterTime = 0.3f;

    public void DelayEnter(float delay)
    {
        transform.localScale = Vector3.zero;
        StartCoroutine(Enter(delay));
    }

    private IEnumerator Enter(float delay)
    {
        yield return new WaitForSeconds(delay);
        transform.DOScale(1f, enterTime);
    }
}
