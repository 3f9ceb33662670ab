using UnityEngine;

/// <summary>
/// Added to a loaded fort location. Once a second off the map it checks whether the player's
/// ship is within the fort's reach: coming in marks a fort battle with the fort's faction
/// (Events.InFortBatllt, InTownFortFraction); leaving ends it and brings back the sea music.
/// </summary>
public class FortDetector : MonoBehaviour
{
	public float timer;
	public int Fraction;

	private const float ReachSqr = 180f;	// squared, as the towers' show range
	private bool near;

	void FixedUpdate()
	{
		if (NewGlobalMap.MapShowed || T_Core.MyShip == null) return;
		timer += Time.fixedDeltaTime;
		if (timer <= 1f) return;
		timer = 0f;

		Vector3 d = T_Core.MyShip.transform.position - transform.position;
		d.y = 0f;
		bool nowNear = d.sqrMagnitude < ReachSqr;
		if (nowNear == near) return;
		near = nowNear;
		if (near)
		{
			Events.InFortBatllt = true;
			Events.InTownFortFraction = Fraction;
		}
		else
		{
			Events.InFortBatllt = false;
			AccumDmgRefresh.Play_Discover_Music();
		}
	}

	void OnDestroy()
	{
		if (near) Events.InFortBatllt = false;
	}
}
