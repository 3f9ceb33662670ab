using UnityEngine;

/// <summary>
/// Spins its object around the local Z axis at SpeedZ degrees a second. A speed pushed above
/// the one set in the scene (a rotor spun up by an artefact) winds back down to it.
/// </summary>
public class H_AnimRotation : MonoBehaviour
{
	public float SpeedZ;
	float restSpeed;

	void Awake()
	{
		restSpeed = SpeedZ;
	}

	void Update()
	{
		transform.localRotation = transform.localRotation * Quaternion.Euler(0f, 0f, SpeedZ * Time.deltaTime);
		H_math.Fade(ref SpeedZ, restSpeed, 400f);
	}
}
