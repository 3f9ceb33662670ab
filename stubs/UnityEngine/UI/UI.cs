// Stand-in for the Unity engine (UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Toggle, Slider, InputField): not Unity itself, written from what src/ calls. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		// Nothing reads the selection.
		public void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		// Setting a new value raises onValueChanged.
		public bool isOn
		{
			get { return on; }
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public Direction direction;
		public bool wholeNumbers;
		float min, max = 1f, val;

		public float minValue { get { return min; } set { min = value; Set(val); } }
		public float maxValue { get { return max; } set { max = value; Set(val); } }
		// Clamped to minValue..maxValue (rounded when wholeNumbers); a change raises onValueChanged.
		public float value { get { return val; } set { Set(value); } }

		void Set(float v)
		{
			v = Math.Clamp(v, min, Math.Max(min, max));
			if (wholeNumbers) v = MathF.Round(v);
			if (v == val) return;
			val = v;
			onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
		public void ActivateInputField() { }
	}
}

namespace UnityEngine.EventSystems
{
	// Nothing points at the UI unless the stand-in's driver says so.
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public EventSystem() { if (current == null) current = this; }
		public bool pointerOverGameObject;
		public bool IsPointerOverGameObject() { return pointerOverGameObject; }
	}

	// A drag as the event system hands it to a component: where it was pressed, where the pointer is, what it is over.
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
	}
}
