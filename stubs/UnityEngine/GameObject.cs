// Stand-in for Unity's GameObject: component list, active flags, tag, layer, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true, asset, dying;
        [NonSerialized] readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            Attach(m_transform);
            Engine.scene.Add(this);
        }
        internal void Attach(Component c) { c.m_gameObject = this; components.Add(c); }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Takes any int, while Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get; set; }
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();

        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) { if (activeFlag == value) return; activeFlag = value; Engine.Refresh(this); }
        public void SetActiveRecursively(bool state) { foreach (var g in Subtree()) g.activeFlag = state; Engine.Refresh(this); }

        internal List<GameObject> Subtree(List<GameObject> into = null, bool onlyActive = false)
        {
            into = into ?? new List<GameObject>();
            if (onlyActive && !activeFlag) return into;
            into.Add(this);
            foreach (var c in m_transform.children.ToArray()) c.gameObject.Subtree(into, onlyActive);
            return into;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Sync(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }
        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            foreach (var g in Subtree(null, true)) { var c = g.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            if (!includeInactive && !activeInHierarchy) return r.ToArray();
            foreach (var g in Subtree(null, !includeInactive)) r.AddRange(g.GetComponents<T>());
            return r.ToArray();
        }

        public void SendMessage(string methodName) => Engine.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, object value) => Engine.Message(this, methodName, value, true, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Message(this, methodName, null, false, options, false);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Message(this, methodName, value, true, options, false);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => Engine.Message(this, methodName, null, false, options, true);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Message(this, methodName, value, value != null, options, true);

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var g in Engine.scene.ToArray())
            {
                if (g.name != parts[0] || !Engine.Live(g)) continue;
                if (name.StartsWith("/") && g.transform.parent != null) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.FindChild(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && Engine.Live(t.gameObject)) return t.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in Engine.scene) if (g.tag == tag && Engine.Live(g)) r.Add(g);
            return r.ToArray();
        }
    }
}
