using UnityEngine;

/// <summary>
/// A delayed artefact hit (mortar, multi-barrel): counts Timer down, then deals its damage to
/// TargetShip on behalf of OwnerShip, with a middle blast (MiddleHit) or a small hit, and is gone.
/// </summary>
public class DelayDamageProc : MonoBehaviour
{
	public Ship TargetShip, OwnerShip;
	public bool MiddleHit;
	public int DAMAGE_case, DAMAGE_parus, DAMAGE_team;
	public float Timer;

	void Update()
	{
		Timer -= Time.deltaTime;
		if (Timer > 0f) return;

		if (TargetShip != null && !TargetShip.DEFEATED)
		{
			bool fromMe = OwnerShip != null && OwnerShip.is_Me;
			TargetShip.DamageShip(DAMAGE_case, DAMAGE_parus, DAMAGE_team, 0, true, fromMe);
			if (OwnerShip != null) TargetShip.lastHitedBy = OwnerShip;
			Vector3 at = TargetShip.transform.position + new Vector3(0f, 0.1f, 0f);
			if (MiddleHit) T_Core.MySelf.PutMiddleBoom(at);
			else T_Core.MySelf.PutSmallHit(at + new Vector3(Random.Range(-0.15f, 0.15f), 0f, Random.Range(-0.15f, 0.15f)));
			if (TargetShip.is_Me) H_camera.ShakeOnce(2f);
		}
		Destroy(gameObject);
	}
}
