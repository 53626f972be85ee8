// Stand-in for the DOTween plug-in (DG.Tweening): DOScale tweens advanced once per frame by the stand-in player loop, OnComplete once at the end; DOKill drops a target's tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback m_OnComplete;
        internal abstract Transform Target { get; }
        internal abstract bool Advance(float deltaTime); // false once finished or dropped
    }

    public abstract class Tweener : Tween { }

    internal sealed class ScaleTweener : Tweener
    {
        readonly Transform m_Target;
        readonly Vector3 m_End;
        readonly float m_Duration;
        Vector3 m_Start;
        float m_Elapsed;
        bool m_Begun;

        internal ScaleTweener(Transform target, Vector3 end, float duration)
        {
            m_Target = target;
            m_End = end;
            m_Duration = duration;
        }

        internal override Transform Target => m_Target;

        // Linear from the scale at the first update (as DOTween takes its start value) to the end value.
        internal override bool Advance(float deltaTime)
        {
            if (m_Target == null) return false; // target destroyed: the tween is dropped
            if (!m_Begun) { m_Begun = true; m_Start = m_Target.localScale; }
            m_Elapsed += deltaTime;
            float t = m_Duration <= 0 ? 1f : Math.Min(1f, m_Elapsed / m_Duration);
            m_Target.localScale = Vector3.LerpUnclamped(m_Start, m_End, t);
            if (t < 1f) return true;
            try { m_OnComplete?.Invoke(); }
            catch (Exception e) { Engine.Report(e); }
            return false;
        }
    }

    internal static class TweenEngine
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        internal static T Add<T>(T tween) where T : Tween { s_Tweens.Add(tween); return tween; }
        internal static void Advance(float deltaTime)
        {
            foreach (var t in s_Tweens.ToArray())
                if (s_Tweens.Contains(t) && !t.Advance(deltaTime)) s_Tweens.Remove(t);
        }
        internal static int Kill(Transform target) => s_Tweens.RemoveAll(t => t.Target == target);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            TweenEngine.Add(new ScaleTweener(target, new Vector3(endValue, endValue, endValue), duration));

        // Killed tweens stop where they are, without OnComplete.
        public static int DOKill(this Component target) => TweenEngine.Kill(target.transform);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }
}
