// The host's part of what the Unity editor keeps in a scene: every inspector reference that a scene would fill
// and the host does not set by hand gets a blank placeholder named after its field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Autofill
{
	// Array sizes the scripts index ("Class.field"); any other array of references gets DefaultArray entries.
	public static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();
	public const int DefaultArray = 8;
	// Scene objects by type, for references to the game's own components.
	public static readonly Dictionary<Type, Component> Scene = new Dictionary<Type, Component>();
	// Game components that a placeholder may carry (parts of one object, not scene singletons).
	public static readonly HashSet<Type> Parts = new HashSet<Type>();

	static readonly Assembly engine = typeof(GameObject).Assembly;

	public static void Fill(Component c)
	{
		Type type = c.GetType();
		for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsLiteral) continue;
				object v = f.GetValue(c);
				Type ft = f.FieldType;
				if (ft == typeof(string)) { if (v == null) f.SetValue(c, ""); continue; }
				if (ft.IsArray)
				{
					Type et = ft.GetElementType();
					Array a = v as Array;
					if (a == null)
					{
						int n;
						if (!Sizes.TryGetValue(type.Name + "." + f.Name, out n) && !Sizes.TryGetValue(t.Name + "." + f.Name, out n))
							n = Fillable(et) || et.IsValueType || et == typeof(string) ? DefaultArray : 0;
						a = Array.CreateInstance(et, n);
						f.SetValue(c, a);
					}
					for (int i = 0; i < a.Length; i++)
					{
						if (et == typeof(string)) { if (a.GetValue(i) == null) a.SetValue("", i); }
						else if (Fillable(et) && IsNull(a.GetValue(i))) a.SetValue(Make(et, f.Name + i, c.transform), i);
					}
					continue;
				}
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (v == null) f.SetValue(c, Activator.CreateInstance(ft));
					continue;
				}
				if (Fillable(ft) && IsNull(v)) f.SetValue(c, Make(ft, f.Name, c.transform));
			}
		}
	}

	static bool IsNull(object v) { return v == null || (v is Object o && o == null); }

	static bool Fillable(Type t)
	{
		if (!typeof(Object).IsAssignableFrom(t)) return false;
		if (typeof(Component).IsAssignableFrom(t) && t.Assembly != engine) return Scene.ContainsKey(t) || Parts.Contains(t);
		return t.GetConstructor(Type.EmptyTypes) != null || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	// A placeholder: a child object named after the field, or a blank asset.
	public static Object Make(Type t, string name, Transform parent)
	{
		if (typeof(Component).IsAssignableFrom(t) && t.Assembly != engine && Scene.TryGetValue(t, out Component found)) return found;
		if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
		{
			GameObject g = new GameObject(name);
			g.transform.SetParent(parent, false);
			if (t == typeof(GameObject)) return g;
			if (t == typeof(Transform)) return g.transform;
			Component c = g.GetComponent(t) ?? g.AddComponent(t);
			if (c is Button) Child<Text>(g, "Text");
			if (c is Toggle) { Child<Image>(g, "Background"); Child<Text>(g, "Label"); }
			if (Parts.Contains(t)) Fill(c);
			return c;
		}
		Object o = (Object)Activator.CreateInstance(t);
		o.name = name;
		return o;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return typeof(T) == typeof(Transform) ? (T)(Component)g.transform : g.AddComponent<T>();
	}
}
