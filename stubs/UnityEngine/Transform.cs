// Stand-in for Unity's Transform: hierarchy, local/world position and scale; rotation is stored but treated as identity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;
        [NonSerialized] Transform m_parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        /// <summary>
        /// Returns and sets the local rotation, ignoring parents, whereas Unity's rotation is the
        /// world rotation.
        /// </summary>
        public Quaternion rotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
            set => m_localPosition = m_parent == null ? value : Divide(value - m_parent.position, m_parent.lossyScale);
        }
        /// <summary>
        /// Fixed world axes here whatever the rotation; Unity turns them by the transform's
        /// rotation.
        /// </summary>
        public Vector3 right => Vector3.right;
        public Vector3 up => Vector3.up;
        public Vector3 forward => Vector3.forward;

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Transform parent
        {
            get => m_parent;
            set
            {
                if (value == m_parent) return;
                for (var p = value; p != null; p = p.m_parent) if (p == this) { Debug.LogError("Can't parent a transform to itself or its child"); return; }
                Vector3 wp = position, ws = lossyScale;
                SetParentRaw(value);
                position = wp;
                m_localScale = value == null ? ws : Divide(ws, value.lossyScale);
                Engine.Refresh(gameObject);
            }
        }
        internal void SetParentRaw(Transform p)
        {
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
        }

        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
