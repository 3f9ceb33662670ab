// The typed commands that stand in for the player's keyboard, mouse and the UI's buttons (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
	public const float Frame = 1f / 60f;

	// What else the scene's button runs beside the method (its other onClick listeners), by "Class.Method".
	public static readonly Dictionary<string, Action> Wiring = new Dictionary<string, Action>();

	// Runs one command line; false on `quit`.
	public static bool Run(string line, TextWriter output)
	{
		string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return true;
		switch (p[0])
		{
			case "quit":
				return false;
			case "frames":
				Engine.Frames(int.Parse(p[1], CultureInfo.InvariantCulture), Frame);
				break;
			case "wait":
				Engine.Frames(Math.Max(1, (int)Math.Round(float.Parse(p[1], CultureInfo.InvariantCulture) / Frame)), Frame);
				break;
			case "key":
				// `key F Alpha1`: the keys held together for one frame.
				KeyCode[] keys = p.Skip(1).Select(x => (KeyCode)Enum.Parse(typeof(KeyCode), x, true)).ToArray();
				foreach (KeyCode k in keys) Input.SetKey(k, true);
				Engine.Step(Frame);
				foreach (KeyCode k in keys) Input.SetKey(k, false);
				Engine.Step(Frame);
				break;
			case "mouse":
				Input.SetMousePosition(new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), 0f));
				if (p.Length > 3) Input.SetMouseButton(0, p[3] == "down");
				Engine.Step(Frame);
				break;
			case "call":
				Call(p[1], p.Skip(2).ToArray(), output);
				Engine.Step(Frame);
				break;
			case "screen":
				Screen(output);
				break;
			case "drag":
				Drag(p[1], p[2], p.Length > 3 ? int.Parse(p[3], CultureInfo.InvariantCulture) : 1, output);
				break;
			default:
				output.WriteLine("unknown command: " + p[0]);
				break;
		}
		return !Engine.Quit;
	}

	// What a UI button wired in the scene does: calls that public method on the scene's instance (or the static one).
	public static void Call(string target, string[] args, TextWriter output)
	{
		int dot = target.LastIndexOf('.');
		// `Class[i].Method` picks the i-th instance in scene order (one of several slots or rows).
		string cls = target.Substring(0, dot);
		Type type = TypeOf(cls);
		string name = target.Substring(dot + 1);
		MethodInfo[] named = type?.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
			.Where(x => x.Name == name && x.GetParameters().Count(q => !q.IsOptional) <= args.Length).ToArray();
		MethodInfo m = named?.FirstOrDefault(x => x.GetParameters().Length >= args.Length) ?? named?.FirstOrDefault(x => Rest(x.GetParameters()));
		if (m == null && type?.GetField(name)?.GetValue(Engine.FindAny(type)) is Selectable widget)
		{
			// A toggle or slider of the scene's panel: a click flips the toggle (or sets the value given), a drag sets the
			// slider; its onValueChanged runs the handler the scene wired to it. An input field gets the words typed.
			if (widget is Toggle t) t.isOn = args.Length > 0 ? bool.Parse(args[0]) : !t.isOn;
			if (widget is Slider s) s.value = float.Parse(args[0], CultureInfo.InvariantCulture);
			if (widget is InputField f) f.text = string.Join(" ", args);
			return;
		}
		if (m == null) { output.WriteLine("no such method: " + target); return; }
		ParameterInfo[] ps = m.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length ? Parse(i == ps.Length - 1 && Rest(ps) ? string.Join(" ", args.Skip(i)) : args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		object self = null;
		if (!m.IsStatic)
		{
			self = Instance(cls);
			if (self == null) { output.WriteLine("no instance of " + type.Name); return; }
		}
		try { m.Invoke(self, values); }
		catch (TargetInvocationException ex) { Engine.LogException(ex.InnerException); }
		if (Wiring.TryGetValue(target, out Action also)) also();
	}

	// A last string argument takes the rest of the line (a name with spaces).
	static bool Rest(ParameterInfo[] ps) { return ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(string); }

	// The i-th instance in scene order under the roots that hold an active one (hidden slots count, prefabs don't).
	static Component Nth(Type type, int i)
	{
		return Object.FindObjectsOfType(type).Cast<Component>().Select(c => c.transform.root).Distinct()
			.SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(type.IsInstanceOfType).ElementAtOrDefault(i);
	}

	static object Parse(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	// What a player would see: the texts shown on screen, by object path.
	public static void Screen(TextWriter output)
	{
		foreach (Text t in Object.FindObjectsOfType(typeof(Text)))
		{
			if (!t.enabled || string.IsNullOrEmpty(t.text)) continue;
			output.WriteLine(Path(t.transform) + ": " + t.text.Replace("\n", " | "));
		}
		// A location's gate, raised or sunk open.
		foreach (Gates g in Object.FindObjectsOfType(typeof(Gates)))
			output.WriteLine("gate " + Mathf.RoundToInt(g.transform.position.x) + " " + Mathf.RoundToInt(g.transform.position.z) + ": " + (g.Opened ? "open" : "closed"));
		// The host draws nothing: what the sky shows, from the camera's rain and wind (children 0, 1), the fog and the light.
		Transform cam = H_camera.CurCamera.transform;
		Func<int, string> on = i => cam.childCount > i && cam.GetChild(i).GetComponent<ParticleSystem>()?.enableEmission == true ? "on" : "off";
		Color c = WeatherController.dirmain.color;
		Events e = Events.Singletone;
		output.WriteLine(string.Format(CultureInfo.InvariantCulture, "weather: rain {0}, wind {1}, fog {2:0.000}, light {3:0.00} {4:0.00} {5:0.00}, {6}", on(0), on(1),
			RenderSettings.fogDensity, c.r, c.g, c.b, e.Sun.gameObject.activeSelf ? "sun" : e.Moon.gameObject.activeSelf ? "moon" : "half moon"));
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	// The pointer dragging one object onto another: pressed on the first, moved right Dragable.ManDistance pixels `steps`
	// times, let go over the second; the first's drag handlers run, a frame after each. The texts that come up or change
	// on screen at each move are printed.
	static void Drag(string from, string onto, int steps, TextWriter output)
	{
		Component a = Instance(from), b = Instance(onto);
		if (a == null || b == null) { output.WriteLine("no instance of " + (a == null ? from : onto)); return; }
		var e = new PointerEventData(EventSystem.current);
		foreach (IBeginDragHandler h in a.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
		Engine.Step(Frame);
		string[] seen = Texts();
		for (int i = 1; i <= steps; i++)
		{
			e.position = new Vector2(i * Dragable.ManDistance, 0f);
			foreach (IDragHandler h in a.GetComponents<IDragHandler>()) h.OnDrag(e);
			Engine.Step(Frame);
			string[] now = Texts();
			foreach (string l in now.Except(seen)) output.WriteLine(l);
			seen = now;
		}
		e.pointerCurrentRaycast = new RaycastResult { gameObject = b.gameObject };
		foreach (IEndDragHandler h in a.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
		Engine.Step(Frame);
	}

	// `Class` or `Class[i]`: the scene's instance, or the i-th in scene order.
	static Component Instance(string name)
	{
		int at = name.IndexOf('[');
		Type type = TypeOf(name);
		if (type == null) return null;
		return at < 0 ? Engine.FindAny(type) : Nth(type, int.Parse(name.Substring(at + 1).TrimEnd(']'), CultureInfo.InvariantCulture));
	}

	static Type TypeOf(string name) { return typeof(ConfigPanel).Assembly.GetType(name.Split('[')[0]); }

	static string[] Texts()
	{
		var w = new StringWriter();
		Screen(w);
		return w.ToString().Split('\n').Where(l => !l.StartsWith("weather:")).ToArray();
	}
}
