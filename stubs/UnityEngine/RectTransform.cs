// Stand-in for the Unity engine (RectTransform): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		public Vector2 sizeDelta = new Vector2(100f, 100f);

		// The anchored position is the local position's x and y (no layout; sizes follow the current anchors, taken as equal).
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size);
		}
	}
}
