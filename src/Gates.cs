using UnityEngine;

/// <summary>
/// A gate in a location. It opens when the player's ship comes within OpenDistance (and tells
/// the room, whose copies find it by its rounded x/z), or when a peer's OpenDoor sets Opened.
/// Once open it sinks by OpenDepth and stops blocking.
/// </summary>
public class Gates : MonoBehaviour
{
	public bool Opened;
	public float OpenDistance = 2f;
	public float OpenDepth = 1f;

	private float sunk;

	void Update()
	{
		if (!Opened)
		{
			if (T_Core.MyShip == null || NewGlobalMap.MapShowed) return;
			Vector3 d = T_Core.MyShip.transform.position - transform.position;
			d.y = 0f;
			if (d.sqrMagnitude > OpenDistance * OpenDistance) return;
			Opened = true;
			if (PhotonNetwork.inRoom)
				H_Network.SetOpenDoor(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z));
		}
		if (sunk >= OpenDepth) return;
		float step = Mathf.Min(OpenDepth - sunk, OpenDepth * 0.5f * Time.deltaTime);
		sunk += step;
		transform.position -= new Vector3(0f, step, 0f);
		if (sunk >= OpenDepth)
			foreach (Collider c in GetComponentsInChildren<Collider>()) c.enabled = false;
	}
}
