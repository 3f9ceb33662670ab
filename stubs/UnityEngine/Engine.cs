// Stand-in for the Unity engine's player loop (not a Unity API): the frame loop, object registry, lifecycle messages,
// coroutines, invokes, deferred destruction and Instantiate's deep clone. Not Unity itself, written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Set by Application.Quit(); the host's loop ends on it.
		public static bool Quit;
		// Raised once per fixed step, right after the FixedUpdate calls.
		public static event Action<float> PhysicsStep;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static double fixedAccum;
		static bool purge;

		class InvokeEntry { public MonoBehaviour mb; public string name; public double at; }

		// ---- frame loop ----
		public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n && !Quit; i++) Step(dt); }

		public static void Step(float seconds)
		{
			Time.BeginFrame(seconds);
			Input.NextFrame();
			float dt = Time.deltaTime;
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runnable(mb)) EnsureStarted(mb);
			fixedAccum += dt;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-7 && Time.fixedDeltaTime > 0f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Dispatch("FixedUpdate");
				PhysicsStep?.Invoke(Time.fixedDeltaTime);
				RunCoroutines(1);
			}
			Time.deltaTime = dt;
			Dispatch("Update");
			RunInvokes();
			RunCoroutines(0);
			Dispatch("LateUpdate");
			RunCoroutines(2);
			ProcessDestroys();
		}

		// Destroys every object and clears the engine's static state, for a fresh scene.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.parentT == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			fixedAccum = 0; purge = false; Quit = false;
			Time.Reset(); Input.Reset(); Screen.Reset(); Cursor.Reset(); PlayerPrefs.Reset();
		}

		static bool Runnable(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

		// As in Unity, a behaviour that becomes active during a pass (a panel opened by another's Update) is first called in the next one.
		static void Dispatch(string message)
		{
			foreach (MonoBehaviour mb in behaviours.FindAll(Runnable))
			{
				if (!Runnable(mb)) continue;
				EnsureStarted(mb);
				if (Runnable(mb)) Call(mb, message);
			}
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
		}

		// ---- messages ----
		static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static object Invoke(MethodInfo m, MonoBehaviour mb, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
			catch (ArgumentException ex) { LogException(ex); }
			return null;
		}

		public static void LogException(Exception ex)
		{
			Console.Out.WriteLine(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
		}

		internal static object Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = Find(mb.GetType(), message, 0);
			return m == null ? null : Invoke(m, mb, null);
		}

		// SendMessage / Invoke / StartCoroutine(string): a method with the argument, or one without.
		internal static object CallByName(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m1 = Find(mb.GetType(), name, 1), m0 = Find(mb.GetType(), name, 0);
			if (m1 != null && (arg != null || m0 == null)) return Invoke(m1, mb, new object[] { arg });
			return m0 == null ? null : Invoke(m0, mb, null);
		}

		// ---- objects and lifecycle ----
		internal static void Register(GameObject g) { objects.Add(g); }
		internal static List<GameObject> Live() { return objects; }
		// The first live component of a type, an active one first: the scene instance a UI button is wired to.
		public static Component FindAny(Type type)
		{
			foreach (Object o in FindAll(type)) return (Component)o;
			foreach (GameObject g in objects)
				if (!g.destroyed) foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static Component AddComponent(GameObject g, Type type, bool lifecycle)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(g.tr)) return g.tr;
				return SwapTransform(g, (Transform)Activator.CreateInstance(type, true));
			}
			if (lifecycle)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (t != null && g.GetComponent(t) == null) AddComponent(g, t, true);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (lifecycle && g.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		// A GameObject swaps its Transform for a RectTransform (UI objects), keeping place, values and children.
		static Transform SwapTransform(GameObject g, Transform nt)
		{
			Transform old = g.tr;
			nt.go = g;
			nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
			nt.parentT = old.parentT;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = nt;
			foreach (Transform c in old.children) { c.parentT = nt; nt.children.Add(c); }
			old.children.Clear();
			g.components[0] = nt;
			g.tr = nt;
			old.destroyed = true;
			return nt;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.onEnableDone && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnableDone = true; Call(mb, "OnEnable"); }
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableDone) return;
			mb.onEnableDone = false;
			Call(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.destroyed || mb.go == null || !mb.go.activeInHierarchy) return;
			if (mb.enabled) Wake(mb); else Disable(mb);
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.active == value || g.destroyed) return;
			bool was = g.activeInHierarchy;
			g.active = value;
			HierarchyChanged(g, was);
		}

		internal static void HierarchyChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now) return;
			if (now) Activate(g); else Deactivate(g);
		}

		static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			foreach (Transform ch in g.tr.children.ToArray()) if (ch.go.activeInHierarchy) Activate(ch.go);
		}

		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) { StopCoroutines(mb); Disable(mb); }
			foreach (Transform ch in g.tr.children.ToArray()) if (ch.go.active) Deactivate(ch.go);
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o, float t) { pendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.timeD + t)); }

		static void ProcessDestroys()
		{
			List<Object> due = new List<Object>();
			pendingDestroy.RemoveAll(p => { if (p.Value <= Time.timeD) { due.Add(p.Key); return true; } return false; });
			foreach (Object o in due) if (!o.destroyed) DestroyNow(o);
			if (purge)
			{
				purge = false;
				objects.RemoveAll(g => g.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
				invokes.RemoveAll(e => e.mb.destroyed);
			}
		}

		internal static void DestroyNow(Object o)
		{
			purge = true;
			if (o is GameObject g)
			{
				if (g.dying) return;
				List<GameObject> all = new List<GameObject>();
				Collect(g, all);
				bool wasActive = g.activeInHierarchy;
				foreach (GameObject x in all) x.dying = true;
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb) { StopCoroutines(mb); if (wasActive) Disable(mb); }
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				foreach (GameObject x in all)
				{
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
				}
				if (g.tr.parentT != null) { g.tr.parentT.children.Remove(g.tr); g.tr.parentT = null; }
			}
			else if (o is Component c)
			{
				if (c.go.dying) return;
				// Destroying a Transform here destroys its whole GameObject; Unity refuses with an
				// error and leaves the object in place.
				if (c is Transform) { DestroyNow(c.go); return; }
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					Disable(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Collect(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (Transform ch in g.tr.children) Collect(ch.go, all);
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = mb };
			// Unity logs an error when a coroutine is started on an inactive object; here a
			// finished Coroutine is returned without a message.
			if (routine == null || mb.destroyed || !mb.go.activeInHierarchy) { c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.frame = Time.frameCount;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { LogException(ex); c.done = true; break; }
				if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
				break;
			}
		}

		static bool Ready(Coroutine c, int phase)
		{
			if (c.wait is WaitForFixedUpdate) return phase == 1;
			if (c.wait is WaitForEndOfFrame) return phase == 2;
			if (phase != 0 || Time.frameCount <= c.frame) return false;
			if (c.wait is WaitForSeconds) return Time.timeD >= c.until;
			if (c.wait is Coroutine other) return other.done;
			return true;
		}

		static void RunCoroutines(int phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, phase)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true; }

		internal static void AddInvoke(MonoBehaviour mb, string name, float time)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.timeD + time });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.mb.destroyed) { invokes.Remove(e); continue; }
				if (Time.timeD < e.at || !invokes.Contains(e)) continue;
				invokes.Remove(e);
				CallByName(e.mb, e.name, null);
			}
		}

		internal static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, message);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null) return original.ShallowClone();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component sc && !(sc is Transform)) CopyFields(sc, p.Value, map, 0);
			root.name = src.name + "(Clone)";
			root.tr.position = hasPose ? position : src.tr.position;
			root.tr.rotation = hasPose ? rotation : src.tr.rotation;
			SetActive(root, src.active);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.active = false;
			if (src.tr.GetType() != typeof(Transform)) SwapTransform(g, (Transform)Activator.CreateInstance(src.tr.GetType(), true));
			if (parent != null) { g.tr.parentT = parent.tr; parent.tr.children.Add(g.tr); g.active = src.active; }
			map[src] = g; map[src.tr] = g.tr;
			g.tag = src.tag; g.layer = src.layer;
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			if (src.tr is RectTransform srt) ((RectTransform)g.tr).sizeDelta = srt.sizeDelta;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = AddComponent(g, c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				map[c] = n;
			}
			foreach (Transform ch in src.tr.children) CloneTree(ch.go, g, map);
			return g;
		}

		// Unity's serialized fields: public fields of script types, every field of the engine's own components;
		// never static or [NonSerialized]. Values of unserialized types are left as the clone's initialisers made them.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			List<FieldInfo> l = new List<FieldInfo>();
			Assembly engine = typeof(Object).Assembly;
			// Private fields marked SerializeField, which Unity copies, are not copied here; in
			// the clone they keep their initial values.
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || t.Assembly == engine) && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serialized(f.FieldType)) l.Add(f);
			return fieldCache[type] = l.ToArray();
		}

		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			// Any struct counts here, while Unity serializes a custom struct only when it is
			// marked Serializable.
			if (t.IsValueType) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType());
			// A list of lists passes this check and is copied, though Unity does not serialize
			// nested lists.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null reference to a custom class stays null in the clone. Unity's serializer has
			// no null for custom classes, so there such a field gets a new default instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (v is IList list)
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) nl.Add(CopyValue(e, map, depth));
				return nl;
			}
			if (depth > 7) return null;
			object n;
			try { n = Activator.CreateInstance(v.GetType(), true); }
			catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType()); }
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
