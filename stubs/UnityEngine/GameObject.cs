// Stand-in for the Unity engine (GameObject): not Unity itself, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds components in a list that starts with the object's Transform, registers each new
	/// object with Engine, and answers lookups by skipping destroyed components and walking
	/// Transform parent and child links.
	/// </summary>
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true, dying;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !dying && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy); }
		}
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) l.Add(t);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> l)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components) if (c is T t && !c.destroyed) l.Add(t);
			foreach (Transform ch in g.tr.children) Collect(ch.go, includeInactive, l);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		internal void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Engine.CallByName(mb, methodName, value);
		}

		// Active objects only, as Unity; a name with '/' is a path from a root ("a/b") or from the top ("/a/b").
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject g in Engine.Live())
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.tr;
				int i = path.Length - 1;
				while (i >= 0 && path[i] != "" && t != null && t.go.name == path[i]) { t = t.parentT; i--; }
				if (i < 0 || (i == 0 && path[0] == "" && t == null && name.Length > 1)) return g;
			}
			return null;
		}
		/// <summary>
		/// Any string is matched by plain equality here, so a tag that is not defined gives an
		/// empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.Live()) if (g.tagName == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}
