/*
 * Places this object at the camera's position mirrored through the plane y = 0.
 */
using UnityEngine;

public class Sea_reflector : MonoBehaviour
{
	public ReflectionProbe me;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		Vector3 position = H_camera.CurCamera.transform.position;
		position.y = 0f - position.y;
		base.transform.position = position;
	}
}
