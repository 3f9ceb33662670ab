using UnityEngine;

/// <summary>
/// On every camera object. Exactly one camera is on at a time (CurCamera). An Orbit camera
/// circles its pivot: Pan_As_Align_To_Object plus Pan_align_offset when set, else the point
/// (PaningX, PaningY, PaningZ); Zoom is the distance, Rot_X the pitch and Rot_Z the heading in
/// degrees. A fixed camera stays where the scene put it and only turns toward
/// Rot_As_Fallow_object while Rot_As_Fallow_Active. Current values ease toward their _targ ones.
/// </summary>
public class H_camera : MonoBehaviour
{
	public static H_camera CurCamera;
	public static bool Stereo3D, Stereo3D_optimized, Stereo3D_splitVertical;
	public static float Stereo3D_eyeDst = 0.01f, Stereo3D_depth = 0.35f;
	static float shakeOnce, shakeRegular;

	public bool Orbit;
	public bool Rot_By_MouseMove, Rot_By_MouseMove_lock_cursor, Pan_By_LMB_or_Finger, Smooth_Camera_Paning;
	public bool Rot_As_Fallow_Active;
	public Transform Rot_As_Fallow_object, Pan_As_Align_To_Object;
	public Vector3 Pan_align_offset;
	public float PaningX, PaningY, PaningZ, PaningX_targ, PaningZ_targ;
	public float Zoom = 2.2f, Zoom_targ = 2.2f, Zoom_min = 0.5f, Zoom_max = 4f, Zoom_speed = 1f;
	public float Rot_X = 35f, Rot_Y, Rot_Z, Targ_Rot_X = 35f, Targ_Rot_Y, Targ_Rot_Z;
	public float Rot_Limit_X_direction = 35f, Rot_Limit_X_value = 50f;
	public float posOfsX, posOfsY, posOfsZ, TARGposOfsX, TARGposOfsY, TARGposOfsZ;
	public float randXkeep, randYkeep, randZkeep, XrotOfs, YrotOfs, ZrotOfs;
	public float ShakingAmplitude = 1f;
	public GameObject FirstEyeCamera, SecondEyeCamera;

	float wasRX, wasRY, wasRZ, wasTX, wasTY, wasTZ;
	float defZoomMin, defZoomMax, defZoomSpeed, defFov, defLimDir, defLimVal;
	Vector3 defAlignOffset;

	void Awake()
	{
		defZoomMin = Zoom_min; defZoomMax = Zoom_max; defZoomSpeed = Zoom_speed;
		defAlignOffset = Pan_align_offset; defLimDir = Rot_Limit_X_direction; defLimVal = Rot_Limit_X_value;
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			defFov = cam.fieldOfView;
			if (cam.enabled && CurCamera == null) CurCamera = this;
		}
	}

	/// <summary>Turns on the camera on the GameObject of that name and turns the current one off.</summary>
	public static void ChangeCamera(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) ChangeCamera(go.GetComponent<Camera>());
	}

	public static void ChangeCamera(Camera cam)
	{
		if (cam == null) return;
		H_camera next = cam.GetComponent<H_camera>();
		if (next == null) next = cam.gameObject.AddComponent<H_camera>();
		if (CurCamera != null && CurCamera != next) CurCamera.GetComponent<Camera>().enabled = false;
		cam.enabled = true;
		CurCamera = next;
		next.ResetStereo3D();
		// Events.SetWeather sets rain (child 0) and wind (child 1) on the current camera only when the roll changes.
		if (cam.transform.childCount != 0 && cam.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
		{
			cam.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = Events.RAIN;
			cam.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = Events.WIND;
		}
	}

	/// <summary>A single jolt, spent on the next frame.</summary>
	public static void ShakeOnce(float power) { shakeOnce += power; }

	/// <summary>A trembling that dies away over about a second; a stronger one replaces a weaker.</summary>
	public static void ShakeRegular(float power) { if (power > shakeRegular) shakeRegular = power; }

	/// <summary>Leaves the close (first-person, skill or boarding) view: the normal limits come back.</summary>
	public void Exit_firstPerson()
	{
		Auto_camera.FirstPerson = false;
		Zoom_min = defZoomMin; Zoom_max = defZoomMax; Zoom_speed = defZoomSpeed;
		Pan_align_offset = defAlignOffset; Rot_Limit_X_direction = defLimDir; Rot_Limit_X_value = defLimVal;
		if (GetComponent<Camera>() != null && defFov > 0f) GetComponent<Camera>().fieldOfView = defFov;
		if (T_Core.MyShip != null && T_Core.MyShip.CameraOffsetGO != null) Pan_As_Align_To_Object = T_Core.MyShip.CameraOffsetGO.transform;
		Zoom_targ = Mathf.Clamp(Zoom_targ, Zoom_min, Zoom_max);
	}

	/// <summary>Two eye cameras in stereo mode, this camera alone otherwise.</summary>
	public void ResetStereo3D()
	{
		bool stereo = Stereo3D && FirstEyeCamera != null && SecondEyeCamera != null;
		if (FirstEyeCamera != null) FirstEyeCamera.GetComponent<Camera>().enabled = stereo;
		if (SecondEyeCamera != null) SecondEyeCamera.GetComponent<Camera>().enabled = stereo;
		Set3Dsettings();
	}

	/// <summary>Eyes Stereo3D_eyeDst apart, turned in by Stereo3D_depth degrees.</summary>
	public void Set3Dsettings()
	{
		if (FirstEyeCamera == null || SecondEyeCamera == null) return;
		FirstEyeCamera.transform.localPosition = new Vector3(-Stereo3D_eyeDst * 0.5f, 0f, 0f);
		SecondEyeCamera.transform.localPosition = new Vector3(Stereo3D_eyeDst * 0.5f, 0f, 0f);
		FirstEyeCamera.transform.localRotation = Quaternion.Euler(0f, Stereo3D_depth, 0f);
		SecondEyeCamera.transform.localRotation = Quaternion.Euler(0f, -Stereo3D_depth, 0f);
	}

	void LateUpdate()
	{
		if (CurCamera != this) return;
		float dt = Time.deltaTime;

		// A value changed from outside this frame takes its target along, so it is not eased back.
		if (Targ_Rot_X == wasTX) Targ_Rot_X += Rot_X - wasRX;
		if (Targ_Rot_Y == wasTY) Targ_Rot_Y += Rot_Y - wasRY;
		if (Targ_Rot_Z == wasTZ) Targ_Rot_Z += Rot_Z - wasRZ;

		if (Rot_By_MouseMove && (H_input.MouseMoveCam_ON || H_input.Downed[0]) && !H_input.OnGui)
		{
			float sens = 90f + H_Settings.CamSens * 270f;
			Targ_Rot_Z += H_input.delta[0].x * sens * (H_input.Invert_X_axis ? -1f : 1f);
			Targ_Rot_X -= H_input.delta[0].y * sens * (H_input.Invert_Y_axis ? -1f : 1f);
		}
		if (!Smooth_Camera_Paning) { PaningX_targ = PaningX; PaningZ_targ = PaningZ; }
		if (Pan_By_LMB_or_Finger && H_input.Downed[0])
		{
			float s = Zoom * 2f, c = H_math.GRADcos(Rot_Z), n = H_math.GRADsin(Rot_Z);
			float dx = H_input.delta[0].x * s, dy = H_input.delta[0].y * s;
			PaningX_targ -= dx * c + dy * n;
			PaningZ_targ -= dy * c - dx * n;
		}
		if (Rot_Limit_X_value > 0f && Targ_Rot_X < 360f)
			Targ_Rot_X = Mathf.Clamp(Targ_Rot_X, Rot_Limit_X_direction - Rot_Limit_X_value, Rot_Limit_X_direction + Rot_Limit_X_value);
		Zoom_targ = Mathf.Clamp(Zoom_targ, Zoom_min, Zoom_max);

		float k = Mathf.Clamp01(dt * 8f);
		Rot_X += (Targ_Rot_X - Rot_X) * k;
		Rot_Y += (Targ_Rot_Y - Rot_Y) * k;
		Rot_Z += Mathf.DeltaAngle(Rot_Z, Targ_Rot_Z) * k;
		Zoom += (Zoom_targ - Zoom) * Mathf.Clamp01(dt * 4f * Zoom_speed);
		if (Smooth_Camera_Paning) { PaningX += (PaningX_targ - PaningX) * k; PaningZ += (PaningZ_targ - PaningZ) * k; }
		else { PaningX = PaningX_targ; PaningZ = PaningZ_targ; }
		posOfsX += (TARGposOfsX - posOfsX) * k;
		posOfsY += (TARGposOfsY - posOfsY) * k;
		posOfsZ += (TARGposOfsZ - posOfsZ) * k;

		float shake = (shakeOnce + shakeRegular) * ShakingAmplitude * 0.05f;
		shakeOnce = 0f;
		shakeRegular -= shakeRegular * Mathf.Clamp01(dt * 3f);
		if (shakeRegular < 0.05f) shakeRegular = 0f;
		randXkeep = Random.Range(-shake, shake);
		randYkeep = Random.Range(-shake, shake);
		randZkeep = Random.Range(-shake, shake) * 0.5f;

		Quaternion rot = Quaternion.Euler(Rot_X + XrotOfs + randXkeep, Rot_Z + YrotOfs + randYkeep, Rot_Y + ZrotOfs + randZkeep);
		if (Orbit)
		{
			Vector3 pivot = Pan_As_Align_To_Object != null ? Pan_As_Align_To_Object.position + Pan_align_offset : new Vector3(PaningX, PaningY, PaningZ);
			transform.position = pivot + rot * new Vector3(0f, 0f, -Zoom) + new Vector3(posOfsX, posOfsY, posOfsZ);
			transform.rotation = rot;
		}
		else if (Rot_As_Fallow_Active && Rot_As_Fallow_object != null)
		{
			transform.rotation = Quaternion.LookRotation(Rot_As_Fallow_object.position - transform.position);
		}
		wasRX = Rot_X; wasRY = Rot_Y; wasRZ = Rot_Z;
		wasTX = Targ_Rot_X; wasTY = Targ_Rot_Y; wasTZ = Targ_Rot_Z;
	}
}
