using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer state read once a frame, before the other scripts (index 0 = left button or finger,
/// 1 = right button), plus the player's control settings that H_Core.Awake loads and H_Settings
/// saves. Down/Up hold for the frame of the press/release, Downed while held; Click is a short
/// press released where it started. Coordinates: coord and MMcoordRAW are fractions of the
/// screen (0..1), MMcoord the same from the screen centre (-0.5..0.5), delta the move since the
/// last frame; PlaneIntersect is where the pointer's ray from the current camera meets y = 0.
/// </summary>
public class H_input : MonoBehaviour
{
	public static bool Invert_X_axis, Invert_Y_axis, Invert_Zoom, Autoshoot, MouseMoveCam, MouseMoveCam_ON;
	public static bool ClickToSwimTarget, CameraFallow, TutorON, TouchControll;
	public static float Difficulty = 1f;
	public static int WaterQuality = 1;

	public static bool[] Down = new bool[2], Downed = new bool[2], Up = new bool[2], Click = new bool[2], Moving = new bool[2];
	public static Vector2[] coord = new Vector2[1], delta = new Vector2[1];
	public static Vector3[] PlaneIntersect = new Vector3[1];
	public static Vector2 MMcoord, MMcoordRAW;
	/// <summary>OnGui: the pointer is over the UI now; OverGui: the held press began over it.</summary>
	public static bool OnGui, OverGui;
	/// <summary>Set by a press that follows the previous one within 0.35 s; readers clear it.</summary>
	public static bool DoubleClick_catch;

	const float ClickTime = 0.35f, ClickMove = 0.02f;
	static float[] pressTime = new float[2];
	static Vector2[] pressAt = new Vector2[2];
	static float lastPress = -10f;

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		Vector3 mouse = Input.mousePosition;
		Vector2 raw = new Vector2(mouse.x / Screen.width, mouse.y / Screen.height);
		delta[0] = raw - MMcoordRAW;
		MMcoordRAW = raw;
		coord[0] = raw;
		MMcoord = new Vector2(raw.x - 0.5f, raw.y - 0.5f);
		OnGui = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();

		for (int i = 0; i < 2; i++)
		{
			Down[i] = Input.GetMouseButtonDown(i);
			Up[i] = Input.GetMouseButtonUp(i);
			Downed[i] = Input.GetMouseButton(i);
			if (Down[i])
			{
				pressTime[i] = now;
				pressAt[i] = raw;
				if (i == 0)
				{
					DoubleClick_catch = now - lastPress < ClickTime;
					lastPress = now;
					OverGui = OnGui;
				}
			}
			Moving[i] = Downed[i] && !Down[i] && (delta[0].x != 0f || delta[0].y != 0f);
			Click[i] = Up[i] && now - pressTime[i] < ClickTime && (raw - pressAt[i]).magnitude < ClickMove;
		}
		if (!Downed[0] && !Up[0]) OverGui = false;

		if (H_camera.CurCamera != null)
		{
			Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(mouse);
			float dist;
			if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out dist)) PlaneIntersect[0] = ray.GetPoint(dist);
		}
	}

	public static void Show_Cursor() { Cursor.visible = true; }

	public static void Hide_Cursor() { Cursor.visible = false; }
}
