using UnityEngine;

/// <summary>
/// Camera director of the open world. While enabled it keeps MidPointSmooth (and its own
/// position) easing toward the middle between the player's ship and the enemy in range, and
/// tracks the main camera's heading in CurRot/TargRot. SetRakurs cuts to a cinematic camera for
/// some seconds, optionally turning it toward a ship; OffRakurs (NewControlling, when the time
/// is up) cuts back to MainCamera.
/// </summary>
public class Auto_camera : MonoBehaviour
{
	public static Auto_camera singletone;
	public static bool FirstPerson, Rakurs;
	public static float TargRot, CurRot;
	public static Vector3 MidPointSmooth;

	public Camera MainCamera;
	public float Rot_wasZ;

	void Awake()
	{
		singletone = this;
	}

	void Update()
	{
		if (T_Core.MyShip == null || NewGlobalMap.MapShowed) return;
		Vector3 mid = T_Core.MyShip.transform.position;
		if (NewControlling.EnemyInAGR != null) mid = (mid + NewControlling.EnemyInAGR.transform.position) * 0.5f;
		H_math.Flow(ref MidPointSmooth, mid, 19, 20);
		transform.position = MidPointSmooth;

		H_camera main = MainCamera != null ? MainCamera.GetComponent<H_camera>() : null;
		if (main != null)
		{
			TargRot += main.Rot_Z - Rot_wasZ;
			Rot_wasZ = main.Rot_Z;
		}
		H_math.AngularFlow_GRAD(ref CurRot, TargRot, 4, 5);
	}

	public static void SetRakurs(Camera cam, float seconds, Transform lookAt)
	{
		if (cam == null) return;
		Rakurs = true;
		NewControlling.cinematic = seconds;
		H_camera.ChangeCamera(cam);
		H_camera.CurCamera.Rot_As_Fallow_object = lookAt;
		H_camera.CurCamera.Rot_As_Fallow_Active = false;
	}

	public static void OffRakurs()
	{
		Rakurs = false;
		NewControlling.cinematic = 0f;
		if (H_camera.CurCamera != null) H_camera.CurCamera.Rot_As_Fallow_Active = false;
		if (singletone != null) H_camera.ChangeCamera(singletone.MainCamera);
	}
}
