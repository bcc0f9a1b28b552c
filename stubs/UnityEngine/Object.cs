// Stand-in for Unity's Object: names, ids, fake null, Destroy, FindObjectOfType and Instantiate (a serializer-like clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string v) => m_name = v;
        internal virtual Object CloneObject() => (Object)MemberwiseClone();
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => id;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroys.Add((obj, Time.time + t)); }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static Object FindObjectOfType(Type type)
        {
            foreach (var g in Engine.scene.ToArray())
            {
                if (!Engine.Live(g)) continue;
                if (type.IsInstanceOfType(g)) return g;
                foreach (var c in g.components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object Instantiate(Object original) => Clone(original, null, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? pos, Quaternion rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A shallow memberwise copy here, so reference fields stay shared with the
                // original; Unity instead copies the object's serialized data into the new
                // instance.
                var copy = original.CloneObject();
                copy.id = ++nextId; copy.m_name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.deferred++;
            try
            {
                root = CloneTree(src, map);
                foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
                    if (kv.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, kv.Value, map, 0);
            }
            finally { Engine.deferred--; }
            root.name = src.name + "(Clone)";
            var t = root.transform;
            t.localPosition = pos ?? src.transform.localPosition;
            t.localRotation = pos.HasValue ? rot : src.transform.localRotation;
            if (Engine.deferred == 0) Engine.Refresh(root);
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { activeFlag = g.activeFlag, tag = g.tag, layer = g.layer };
            map[g] = c; map[g.transform] = c.transform;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            c.transform.localScale = g.transform.localScale;
            foreach (var comp in g.components)
            {
                if (comp is Transform) continue;
                var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.Attach(nc); map[comp] = nc;
            }
            foreach (var child in g.transform.children) CloneTree(child.gameObject, map).transform.SetParentRaw(c.transform);
            return c;
        }
    }

    static class Serializer
    {
        static readonly Dictionary<Type, (FieldInfo f, bool deep)[]> cache = new Dictionary<Type, (FieldInfo, bool)[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        static (FieldInfo, bool)[] Fields(Type t)
        {
            if (cache.TryGetValue(t, out var r)) return r;
            var list = new List<(FieldInfo, bool)>();
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool ok = Serializable(f.FieldType);
                    if (k.Assembly == engine) list.Add((f, ok));
                    else if (ok && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add((f, true));
                }
            return cache[t] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Element(Type e) => !e.IsArray && !IsList(e) && Serializable(e);
        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            if (t.Assembly == engine && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsPointer
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var (f, deep) in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                f.SetValue(dst, deep ? Copy(v, map, depth) : v);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.Assembly == engine && t.IsValueType)) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            object c = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
