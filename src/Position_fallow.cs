/*
 * Moves this object onto align_to's world position every frame, after Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Position_fallow : MonoBehaviour
{
	private void Start()
	{
	}

	private void LateUpdate()
	{
		base.transform.position = this.align_to.position;
	}

	public Transform align_to;
}
