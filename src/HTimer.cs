using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Timers as coroutines: each method returns an IEnumerator to pass to StartCoroutine, and stops
/// with the coroutine (StopCoroutine, or the object being deactivated).
/// </summary>
public static class HTimer
{
    /// <summary>
    /// Waits seconds, then calls onDone once.
    /// </summary>
    public static IEnumerator Timing(float seconds, Action onDone)
    {
        yield return new WaitForSeconds(seconds);
        onDone();
    }

    /// <summary>
    /// Calls onTick every interval seconds until the coroutine is stopped.
    /// </summary>
    public static IEnumerator IntervalTiming(float interval, Action onTick)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            onTick();
        }
    }

    /// <summary>
    /// Calls onTick every interval seconds for as long as condition() holds after a tick; the first
    /// tick always happens.
    /// </summary>
    public static IEnumerator IntervalTiming(float interval, Action onTick, Func<bool> condition)
    {
        do
        {
            yield return new WaitForSeconds(interval);
            onTick();
        }
        while (condition());
    }

    /// <summary>
    /// Countdown: every interval seconds the remaining time drops by interval and is passed to
    /// onTick; when it reaches 0, onDone runs. E.g. (3, 1) ticks 2, 1, 0, then done.
    /// </summary>
    public static IEnumerator IntervalTiming(float total, float interval, Action<float> onTick, Action onDone)
    {
        float remaining = total;
        while (remaining > 0)
        {
            yield return new WaitForSeconds(interval);
            remaining -= interval;
            onTick(remaining);
        }
        onDone();
    }

    /// <summary>
    /// Runs action on the next frame.
    /// </summary>
    public static IEnumerator FrameNext(Action action)
    {
        yield return null;
        action();
    }
}
