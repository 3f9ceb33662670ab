using UnityEngine;

/// <summary>
/// A clickable marker on the map: a click (H_input.Click) whose point on the map plane falls
/// within Radius of the marker runs DelegateAction.
/// </summary>
public class H_UI_button : MonoBehaviour
{
	public H_Core.H_delegate DelegateAction;
	public float Radius = 0.05f;

	void Update()
	{
		if (DelegateAction == null || !H_input.Click[0] || H_input.OnGui) return;
		Vector3 p = H_input.PlaneIntersect[0];
		if (H_math.FindDistance2D_opt(new Vector2(p.x, p.z), new Vector2(transform.position.x, transform.position.z)) < Radius * Radius)
			DelegateAction();
	}
}
