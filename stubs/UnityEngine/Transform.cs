// Stand-in for the Unity engine (UnityEngine core): Transform hierarchy and RectTransform (every GameObject gets one).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Quat m_LocalRotation = Quat.identity;

        protected Transform() { }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent is not null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException here, whereas Unity throws
            // a UnityException with the same message.
            if (index < 0 || index >= m_Children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException(nameof(n));
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_Children) if (c.name == part) { next = c; break; }
                if (next is null) return null;
                cur = next;
            }
            return cur;
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t is not null; t = t.m_Parent) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is not null && p.m_Destroyed) p = null;
            if (ReferenceEquals(p, m_Parent)) return;
            if (p is not null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make a GameObject a child of itself or of one of its children: " + name);
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quat rot = worldRotation;
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;

            if (m_Parent is not null) m_Parent.m_Children.Remove(this); else Engine.RemoveRoot(go);
            m_Parent = p;
            if (p is not null) p.m_Children.Add(this); else Engine.AddRoot(go);

            if (worldPositionStays)
            {
                m_LocalRotation = p is null ? rot : p.worldRotation.Inverse() * rot;
                m_LocalScale = p is null ? scale : Vector3.SafeDivide(scale, p.lossyScale, m_LocalScale);
                position = pos;
            }
            if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent is not null)
            {
                var list = m_Parent.m_Children;
                list.Remove(this);
                list.Insert(Math.Clamp(index, 0, list.Count), this);
            }
            else
            {
                var list = Engine.s_Roots;
                if (!list.Remove(m_GameObject)) return;
                list.Insert(Math.Clamp(index, 0, list.Count), m_GameObject);
            }
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPointInternal(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPointInternal(value);
        }

        // Space.Self rotation, as Unity's Rotate(axis, angle).
        public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quat.AngleAxis(angle, axis);

        internal Quat worldRotation => m_Parent is null ? m_LocalRotation : m_Parent.worldRotation * m_LocalRotation;
        internal Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        internal Vector3 TransformPointInternal(Vector3 p) => position + worldRotation.Rotate(Vector3.Scale(lossyScale, p));
        internal Vector3 InverseTransformPointInternal(Vector3 w) =>
            Vector3.SafeDivide(worldRotation.Inverse().Rotate(w - position), lossyScale, Vector3.zero);

    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);

        RectTransform() { }

        // Anchors and pivot are centred in this stand-in, so anchoredPosition is localPosition's x and y.
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }

    // Rotation math for Transform (not public; Unity's Quaternion is not needed by the game).
    internal struct Quat
    {
        public double x, y, z, w;
        public Quat(double x, double y, double z, double w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quat identity => new Quat(0, 0, 0, 1);

        public static Quat operator *(Quat a, Quat b) => new Quat(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public Quat Inverse() => new Quat(-x, -y, -z, w);

        public static Quat AngleAxis(double degrees, Vector3 axis)
        {
            double len = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len < 1e-9) return identity;
            double half = degrees * Math.PI / 360.0, s = Math.Sin(half) / len;
            return new Quat(axis.x * s, axis.y * s, axis.z * s, Math.Cos(half));
        }

        public Vector3 Rotate(Vector3 v)
        {
            var r = this * new Quat(v.x, v.y, v.z, 0) * Inverse();
            return new Vector3((float)r.x, (float)r.y, (float)r.z);
        }
    }
}
