using UnityEngine;

/// <summary>
/// A sea mine riding the waves. The first live ship other than its layer (MyMine) to come
/// within reach sets it off: hull, sail and crew damage scaled by ItPower, and a blast. A mine
/// that is not Immortal sinks after LifeTime seconds.
/// </summary>
public class MineOnWaves : MonoBehaviour
{
	public GameObject MyMine;
	public bool Immortal = true;
	public float ItPower = 1f;

	private const float Reach = 0.35f, LifeTime = 60f;
	private const int DmgCase = 60, DmgPars = 20, DmgTeam = 30;
	private float age;

	void Update()
	{
		Vector3 pos = transform.position;
		if (SeaHeightGrid.singletone != null && SeaWaterAnim.singletone != null)
			pos.y = SeaHeightGrid.singletone.GetDepth_Point(pos.x, pos.z) - 0.01f;
		transform.position = pos;

		age += Time.deltaTime;
		if (!Immortal && age > LifeTime)
		{
			Destroy(gameObject);
			return;
		}

		foreach (GameObject go in Ship.ShipsArray)
		{
			if (go == null || go == MyMine || !go.activeInHierarchy) continue;
			Ship s = go.GetComponent<Ship>();
			if (s == null || s.DEFEATED) continue;
			Vector3 d = go.transform.position - pos;
			d.y = 0f;
			if (d.sqrMagnitude > Reach * Reach) continue;

			Ship layer = MyMine != null ? MyMine.GetComponent<Ship>() : null;
			s.DamageShip(Mathf.RoundToInt(DmgCase * ItPower), Mathf.RoundToInt(DmgPars * ItPower), Mathf.RoundToInt(DmgTeam * ItPower),
				0, true, layer != null && layer.is_Me);
			if (layer != null) s.lastHitedBy = layer;
			T_Core.MySelf.PutEpicBoom(pos);
			T_Core.MySelf.PutEpicWaterSplash(pos, 1f);
			Destroy(gameObject);
			return;
		}
	}
}
