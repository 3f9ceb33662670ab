using UnityEngine;

/// <summary>
/// Targeting zone on the water: a cone along the local forward axis (ship sides, towers) or a
/// circle (meteor, ice rain, monsters). Every frame it lists the ships inside in MyTargets and
/// their range thirds in MyTargZone (0 near, 1 mid, 2 far). With WithDamage it also hurts the
/// ships inside, from DmgStartAfterSec to DmgEndAfterSec after it is shown, every DmgFrecSec.
/// </summary>
public class Telegraph : MonoBehaviour
{
	public Ship[] MyTargets = new Ship[8];
	public int[] MyTargZone = new int[8];

	public bool Circle;
	public float Radius = 1f;
	public float Width = 29f;				// full arc of the cone, degrees

	public bool StartVisiblity;
	public bool WithDamage;
	public float DmgStartAfterSec, DmgEndAfterSec, DmgFrecSec = 1f;
	public bool DmgFromMe;
	public int DmgCase, DmgPars, DmgTeam;
	public H_Core.H_delegate DmgStartAditionalFunc;

	private bool visible;
	private float shownTime, nextDmg;
	private bool dmgStarted;
	private float[] targDst = new float[0];

	public bool GetVisiblity { get { return visible; } }

	void Awake()
	{
		visible = true;
		SetVisible(false);
	}

	void Start()
	{
		if (StartVisiblity) SetVisible(true);
	}

	public void SetParams_Circle(float radius)
	{
		Circle = true;
		Radius = radius;
	}

	public void SetParams_Cone(float range, float width)
	{
		Circle = false;
		Radius = range;
		Width = width;
	}

	public void SetParams_Line(float radius, float wideDeg)
	{
		SetParams_Cone(radius, wideDeg);
	}

	/// <summary>
	/// Shows or hides the marker; showing it from hidden restarts the damage clock.
	/// </summary>
	public void SetVisible(bool show)
	{
		if (show && !visible)
		{
			shownTime = 0f;
			dmgStarted = false;
		}
		visible = show;
		MeshRenderer mr = GetComponent<MeshRenderer>();
		if (mr != null) mr.enabled = show;
	}

	void Update()
	{
		FindTargets();
		if (!WithDamage || !visible) return;

		shownTime += Time.deltaTime;
		if (shownTime < DmgStartAfterSec) return;
		if (!dmgStarted)
		{
			dmgStarted = true;
			nextDmg = DmgStartAfterSec;
			if (DmgStartAditionalFunc != null) DmgStartAditionalFunc();
		}
		// Ticks land on the start time and then every DmgFrecSec until the end time.
		while (shownTime >= nextDmg && nextDmg <= DmgEndAfterSec)
		{
			for (int i = 0; i < MyTargets.Length; i++)
				if (MyTargets[i] != null && !MyTargets[i].DEFEATED)
					MyTargets[i].DamageShip(DmgCase, DmgPars, DmgTeam, 0, true, DmgFromMe);
			nextDmg += Mathf.Max(DmgFrecSec, 0.01f);
		}
		if (shownTime >= DmgEndAfterSec)
		{
			// A marker spawned already showing is a one-shot area; a kept one just hides.
			if (StartVisiblity) Destroy(gameObject);
			else SetVisible(false);
		}
	}

	/// <summary>
	/// Fills MyTargets with the active ships inside the zone, except the ship that owns this
	/// telegraph. Live ships hostile to the owner (FracIndex gap above 50) come first, each
	/// group nearest first.
	/// </summary>
	void FindTargets()
	{
		for (int i = 0; i < MyTargets.Length; i++) { MyTargets[i] = null; MyTargZone[i] = 0; }
		if (Radius <= 0f) return;
		if (targDst.Length != MyTargets.Length) targDst = new float[MyTargets.Length];

		Vector3 me = transform.position;
		Vector3 fwd = transform.rotation * Vector3.forward;
		fwd.y = 0f;
		Ship owner = null;
		foreach (GameObject go in Ship.ShipsArray)
		{
			if (go == null) continue;
			Ship s = go.GetComponent<Ship>();
			if (s != null && (s.Telegraph_LEFT == this || s.Telegraph_RIGHT == this)) owner = s;
		}

		int count = 0;
		foreach (GameObject go in Ship.ShipsArray)
		{
			if (go == null || !go.activeInHierarchy) continue;
			Ship s = go.GetComponent<Ship>();
			if (s == null || s == owner) continue;
			Vector3 d = go.transform.position - me;
			d.y = 0f;
			float dst = d.magnitude;
			if (dst > Radius) continue;
			if (!Circle && dst > 0.0001f && Vector3.Angle(fwd, d) > Width * 0.5f) continue;

			float key = dst;
			bool first = !s.DEFEATED && (owner == null || Mathf.Abs(s.FracIndex - owner.FracIndex) > 50);
			if (!first) key += Radius * 2f + 1f;
			// Insertion into the sorted, fixed-size list; the farthest drops off when full.
			int at = count;
			while (at > 0 && targDst[at - 1] > key) at--;
			if (at >= MyTargets.Length) continue;
			for (int j = Mathf.Min(count, MyTargets.Length - 1); j > at; j--)
			{
				MyTargets[j] = MyTargets[j - 1];
				MyTargZone[j] = MyTargZone[j - 1];
				targDst[j] = targDst[j - 1];
			}
			MyTargets[at] = s;
			MyTargZone[at] = Mathf.Min(2, (int)(dst / Radius * 3f));
			targDst[at] = key;
			if (count < MyTargets.Length) count++;
		}
	}
}
