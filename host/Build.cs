// Helpers for building scenes in code as the scene files would hold them: objects, inspector values, blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Build
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			g.transform.parent = parent;
		}
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localScale = Vector3.one;
		return g;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>
	/// Sets a field as the inspector does, private ones included; lists and arrays take an IEnumerable.
	/// </summary>
	public static T Set<T>(T target, string field, object value) where T : class
	{
		FieldInfo f = Field(target.GetType(), field);
		if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + field);
		f.SetValue(target, Convert(value, f.FieldType));
		return target;
	}

	public static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		return null;
	}

	static object Convert(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value)) return value;
		if (value is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)value).GetComponent(type);
		if (value is Component && type == typeof(GameObject)) return ((Component)value).gameObject;
		if (value is IEnumerable && !(value is string))
		{
			Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			foreach (object o in (IEnumerable)value) list.Add(Convert(o, element));
			if (!type.IsArray) return list;
			Array array = Array.CreateInstance(element, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
		return System.Convert.ChangeType(value, type);
	}

	/// <summary>
	/// Blank placeholders, made generically, for the references of every component under the root that
	/// the builder left empty: a GameObject, Transform, engine or plug-in component gets a child object
	/// named after the field; a field of the game's own type points at the one object of that type in
	/// the scene, or (with makeGameParts) gets a child of its own. Prefab references are left to the
	/// builder; arrays, lists and serializable objects are never null, as Unity's serializer has them.
	/// </summary>
	public static void Fill(GameObject root, bool makeGameParts = true)
	{
		Fill(root, makeGameParts ? 0 : 3);
	}

	static void Fill(GameObject root, int depth)
	{
		foreach (Component c in root.GetComponentsInChildren<Component>(true).ToList())
		{
			for (Type t = c.GetType(); t != null && t.Assembly == typeof(UIManager).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
				{
					object current = f.GetValue(c);
					if (!Serialized(f) || (current is UnityEngine.Object ? (UnityEngine.Object)current != null : current != null)) continue;
					object value = typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) ? Placeholder(c, f, depth) : Empty(f.FieldType);
					if (value != null) f.SetValue(c, value);
				}
			}
		}
	}

	/// <summary>
	/// Unity's serializer never leaves an array, list or serializable object null in a scene.
	/// </summary>
	static object Empty(Type type)
	{
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && type != typeof(string)) return Activator.CreateInstance(type);
		return null;
	}

	static bool Serialized(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
	}

	static UnityEngine.Object Placeholder(Component owner, FieldInfo f, int depth)
	{
		Type type = f.FieldType;
		string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
		if (type == typeof(GameObject)) return Obj(name, owner.transform);
		if (type == typeof(Transform)) return Obj(name, owner.transform).transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Camera) || f.Name.ToLower().Contains("prefab")) return null;
		if (type.Assembly == typeof(UIManager).Assembly)
		{
			UnityEngine.Object[] found = Live().Where(type.IsInstanceOfType).ToArray();
			if (found.Length == 1) return found[0];
			if (depth > 2) return null;
			Component made = Obj(name, owner.transform).AddComponent(type);
			Fill(made.gameObject, depth + 1);
			return made;
		}
		return Obj(name, owner.transform).AddComponent(type);
	}

	static IEnumerable<Component> Live()
	{
		return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Component>(true));
	}
}
