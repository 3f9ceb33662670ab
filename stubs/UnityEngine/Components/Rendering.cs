// Stand-in for the Unity engine (Camera, Light, RenderSettings, QualitySettings, renderers, Material, Mesh, textures, Sprite, TextMesh, Canvas, CanvasGroup, ReflectionProbe): not Unity itself, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A pinhole camera looking along its transform's forward, over Screen.width x Screen.height scaled by rect.
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }

		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float fixedAspect = -1f;

		// The first enabled camera on an active object tagged "MainCamera", else the first enabled one.
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				Camera first = null;
				foreach (Camera c in all)
				{
					if (!c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				// With no enabled camera tagged MainCamera, Unity returns null, while this stub
				// falls back to the first enabled camera.
				return first;
			}
		}

		float PixW { get { return Screen.width * rect.width; } }
		float PixH { get { return Screen.height * rect.height; } }
		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (PixH > 0f ? PixW / PixH : 1f); }
			set { fixedAspect = value; }
		}
		public void ResetAspect() { fixedAspect = -1f; }

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float u = (p.x - rect.x * Screen.width) / PixW * 2f - 1f, v = (p.y - rect.y * Screen.height) / PixH * 2f - 1f;
			Quaternion q = transform.rotation;
			Vector3 d = q * new Vector3(u * TanHalf * aspect, v * TanHalf, 1f);
			return new Ray(transform.position + d * nearClipPlane, d.normalized);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Quaternion q = transform.rotation;
			Vector3 l = new Quaternion(-q.x, -q.y, -q.z, q.w) * (w - transform.position);
			float z = l.z != 0f ? l.z : 1e-6f, u = l.x / (z * TanHalf * aspect), v = l.y / (z * TanHalf);
			return new Vector3(rect.x * Screen.width + (u + 1f) * 0.5f * PixW, rect.y * Screen.height + (v + 1f) * 0.5f * PixH, l.z);
		}
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public LightShadows shadows;
		public float intensity = 1f, range = 10f;
	}

	public static class RenderSettings
	{
		public static float fogDensity;
		public static Color fogColor, ambientLight;
	}

	public static class QualitySettings
	{
		public static int antiAliasing, vSyncCount;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public int width, height;
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	// Keeps the values set on it by property name (or id).
	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
		}
		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		/// <summary>
		/// An id is stored under its own key, apart from the property's name. So unlike Unity, a
		/// texture set by id and one set by the matching name are two separate entries.
		/// </summary>
		public void SetTexture(int nameID, Texture value) { textures["#" + nameID] = value; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		// As in Unity, reading .material gives this renderer its own copy of a shared material.
		public Material material
		{
			get
			{
				if (mat != null && mat.owner != this) { mat = new Material(mat); mat.owner = this; }
				return mat;
			}
			set { mat = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class ReflectionProbe : Behaviour
	{
	}
}
