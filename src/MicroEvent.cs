using UnityEngine;

/// <summary>
/// Added to a quest location that an event's step (cmd 78) placed on the world. Its quest ships
/// (IsQwest, set by Location_Load) are ReqToKill. While that step is the event's current one and
/// any of them still fights, ANY_MICRO_EVENT holds (no other events fire, the sea monster keeps
/// away). When all are sunk, or at once on reaching a location without any, the step is answered
/// forward and the event runs on.
/// </summary>
public class MicroEvent : MonoBehaviour
{
	public NewEvent MyEvent;
	public int MyCMDindex;
	public Ship[] ReqToKill = new Ship[0];

	public static bool ANY_MICRO_EVENT { get { return liveCount > 0; } }

	private static int liveCount;
	private bool live, done;
	private bool[] killed = new bool[0];

	void Start()
	{
		System.Collections.Generic.List<Ship> req = new System.Collections.Generic.List<Ship>();
		foreach (Ship s in GetComponentsInChildren<Ship>(true))
			if (s.IsQwest) req.Add(s);
		ReqToKill = req.ToArray();
		killed = new bool[ReqToKill.Length];
	}

	void Update()
	{
		bool current = !done && MyEvent != null && MyEvent.ENABLE.Get() == 1 && MyEvent.EXE.Get() == MyCMDindex;
		bool anyAlive = false, allKilled = true;
		for (int i = 0; i < ReqToKill.Length; i++)
		{
			// A sunk ship may be removed later; it stays counted once seen defeated.
			if (ReqToKill[i] != null && ReqToKill[i].DEFEATED) killed[i] = true;
			if (!killed[i]) allKilled = false;
			if (ReqToKill[i] != null && !killed[i]) anyAlive = true;
		}
		SetLive(current && anyAlive);

		if (!current || NewGlobalMap.MapShowed || T_Core.MyShip == null) return;
		if (ReqToKill.Length == 0 && (T_Core.MyShip.transform.position - transform.position).sqrMagnitude >= 35f) return;
		if (!allKilled) return;

		done = true;
		SetLive(false);
		MyEvent.Answer_FORVARD = true;
		Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true, false);
	}

	void SetLive(bool value)
	{
		if (value == live) return;
		live = value;
		liveCount += value ? 1 : -1;
	}

	void OnDestroy()
	{
		SetLive(false);
	}
}
