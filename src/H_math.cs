using UnityEngine;

/// <summary>
/// Angles, distances and easing shared by every script. Angles in radians unless the name says
/// GRAD (degrees). "_opt" distances skip the square root and return the squared distance.
/// </summary>
public static class H_math
{
	public const float PI = 3.14159274f;
	public const float PI05 = PI * 0.5f;
	public const float PI2 = PI * 2f;
	public static readonly Quaternion ZeroAngle = Quaternion.Euler(0f, 0f, 0f);

	public static float RADsin(float rad) { return Mathf.Sin(rad); }
	public static float RADcos(float rad) { return Mathf.Cos(rad); }
	public static float GRADsin(float deg) { return Mathf.Sin(deg * (PI / 180f)); }
	public static float GRADcos(float deg) { return Mathf.Cos(deg * (PI / 180f)); }

	/// <summary>
	/// Bearing of point 1 seen from point 2: (sin, cos) of the result points from (x2,y2) to
	/// (x1,y1), so subtracting it walks point 1 toward point 2.
	/// </summary>
	public static float GetAngle2D(float x1, float y1, float x2, float y2)
	{
		return Mathf.Atan2(x1 - x2, y1 - y2);
	}

	public static float FindDistance2D(Vector2 a, Vector2 b) { return Mathf.Sqrt(FindDistance2D_opt(a, b)); }
	public static float FindDistance3D(Vector3 a, Vector3 b) { return Mathf.Sqrt(FindDistance3D_opt(a, b)); }

	public static float FindDistance2D_opt(Vector2 a, Vector2 b)
	{
		float x = a.x - b.x, y = a.y - b.y;
		return x * x + y * y;
	}

	public static float FindDistance3D_opt(Vector3 a, Vector3 b)
	{
		float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z;
		return x * x + y * y + z * z;
	}

	/// <summary>Moves v toward target by speed per second and stops exactly on it.</summary>
	public static void Fade(ref float v, float target, float speed)
	{
		Step(ref v, target, speed * Time.deltaTime);
	}

	/// <summary>Fade on real frame time (H_Core.TF), so it keeps going while the game is paused.</summary>
	public static void FadeTF(ref float v, float target, float speed)
	{
		Step(ref v, target, speed * H_Core.TF);
	}

	static void Step(ref float v, float target, float step)
	{
		if (v < target) { v += step; if (v > target) v = target; }
		else if (v > target) { v -= step; if (v < target) v = target; }
	}

	/// <summary>One easing step per frame: v = (v*a + target) / b.</summary>
	public static void Flow(ref float v, float target, float a, float b)
	{
		v = (v * a + target) / b;
	}

	public static void Flow(ref Vector3 v, Vector3 target, float a, float b)
	{
		v = (v * a + target) / b;
	}

	/// <summary>Flow for angles in degrees, along the shorter way round.</summary>
	public static void AngularFlow_GRAD(ref float deg, float targetDeg, float a = 1f, float b = 2f)
	{
		Flow(ref deg, deg + Mathf.DeltaAngle(deg, targetDeg), a, b);
	}

	/// <summary>Signed shortest turn from cur to target, limited to ±maxStep (radians).</summary>
	public static float AngularInterpol_RAD_noTimeFactor(float cur, float target, float maxStep)
	{
		float d = Mathf.DeltaAngle(cur * (180f / PI), target * (180f / PI)) * (PI / 180f);
		return Mathf.Clamp(d, -maxStep, maxStep);
	}

	/// <summary>Turns the angle toward target by at most speed radians per second.</summary>
	public static void AngularInterpol_RAD(ref float angle, float target, float speed)
	{
		angle += AngularInterpol_RAD_noTimeFactor(angle, target, speed * Time.deltaTime);
	}

	public static bool In(int value, int[] list)
	{
		return System.Array.IndexOf(list, value) >= 0;
	}

	/// <summary>
	/// Screen position under the current camera, as fractions of the screen from its centre
	/// (-0.5..0.5), the same measure as H_input.MMcoord; z is the depth in front of the camera.
	/// </summary>
	public static Vector3 WorldToScreenPos(Vector3 world)
	{
		Vector3 p = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(world);
		return new Vector3(p.x / Screen.width - 0.5f, p.y / Screen.height - 0.5f, p.z);
	}
}
