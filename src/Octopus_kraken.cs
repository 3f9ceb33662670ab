/*
 * Drives a creature with twelve looping tentacles and a head that surface while FindNearesShip
 * reports an enemy ship. Awake stores each tentacle's starting local position as its on-water spot
 * and sinks it to y -1.9. Update eases every tentacle toward its target, and every 3 seconds it
 * raises the next tentacle in turn; odd tentacles strike at a telegraphed point ahead of the
 * enemy. With no enemy, or once Me is defeated, head and tentacles sink, and the death sound plays
 * once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Octopus_kraken : MonoBehaviour
{
	private void Awake()
	{
		for (int i = 0; i < this.Laps.Length; i++)
		{
			this.Laps[i].GetComponent<Animation>().Play();
			this.Laps[i].GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.11f, 0.18f);
			this.Laps[i].GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, this.Laps[i].GetComponent<Animation>()["Take 001"].length);
			this.Laps[i].GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Loop;
			this.LapsCurr[i] = (this.LapsTarg[i] = (this.LapsOnWater[i] = this.Laps[i].transform.localPosition));
			this.LapsCurr[i].y = (this.LapsTarg[i].y = -1.9f);
			this.Laps[i].transform.localPosition = this.LapsCurr[i];
			this.LapsSped[i] = 0f;
		}
		this.Head.localPosition = new Vector3(0f, -0.8f, 0f);
		this.TargetY = -0.8f;
	}

	private void Start()
	{
		Vector3 position = base.transform.position;
		position.y = 0f;
		base.transform.position = position;
		this.Me.FracIndex = 500;
		// The telegraph's damage callback throws a splash at its own position, sized randomly from
		// 0.2 to 0.7.
		this.Attack.DmgStartAditionalFunc = delegate()
		{
			T_Core.MySelf.PutEpicWaterSplash(this.Attack.transform.position, UnityEngine.Random.Range(0.2f, 0.7f));
		};
	}

	private void Update()
	{
		bool died = this.DIED;
		if (this.Me.DEFEATED)
		{
			this.DIED = true;
		}
		// DIED latches true, so the sounds change only on the frame Me first reports defeat.
		if (this.DIED != died && this.DIED)
		{
			this.DeathSound.Play();
			this.CrabSound.Stop();
		}
		for (int i = 0; i < 12; i++)
		{
			H_math.Fade(ref this.LapsCurr[i].x, this.LapsTarg[i].x, this.LapsSped[i]);
			H_math.Fade(ref this.LapsCurr[i].y, this.LapsTarg[i].y, this.LapsSped[i]);
			// A tentacle that reaches its target height turns back: its target drops to -1.9 and
			// it sinks slowly (even, 0.02) or fast (odd, 0.18); z below already uses the new speed
			// in the same frame.
			if (this.LapsCurr[i].y == this.LapsTarg[i].y)
			{
				this.LapsTarg[i].y = -1.9f;
				if (i % 2 == 0)
				{
					this.LapsSped[i] = 0.02f;
				}
				else
				{
					this.LapsSped[i] = 0.18f;
				}
			}
			H_math.Fade(ref this.LapsCurr[i].z, this.LapsTarg[i].z, this.LapsSped[i]);
			this.Laps[i].transform.localPosition = this.LapsCurr[i];
		}
		this.Me.FindNearesShip(false, 40f, false, false);
		if (this.Me.NearestEnemyShip == null || this.Me.DEFEATED)
		{
			H_math.Fade(ref this.TargetY, -0.8f, 0.35f);
			for (int j = 0; j < 12; j++)
			{
				this.LapsSped[j] = 0.16f;
				this.LapsTarg[j].y = -1.9f;
			}
		}
		else
		{
			H_math.Fade(ref this.TargetY, 0f, 0.3f);
			this.TimeToHit -= Time.deltaTime;
			if (this.TimeToHit < 0f)
			{
				// The int overload of Random.Range excludes its maximum, so this is always 3
				// seconds.
				this.TimeToHit = (float)UnityEngine.Random.Range(3, 4);
				this.LapsTarg[this.AttackWithLap] = this.LapsOnWater[this.AttackWithLap];
				if (this.AttackWithLap % 2 == 0)
				{
					this.LapsSped[this.AttackWithLap] = 0.25f;
				}
				else
				{
					this.LapsSped[this.AttackWithLap] = 0.5f;
					// Aims at the ship's position jittered by up to 0.35 on x and z, plus 3.2
					// times its velocity; a ship moving at (1, 0, 0.5) shifts the point by (3.2,
					// 0, 1.6).
					this.Attack.transform.position = new Vector3(this.Me.NearestEnemyShip.transform.position.x + UnityEngine.Random.Range(-0.35f, 0.35f), 0f, this.Me.NearestEnemyShip.transform.position.z + UnityEngine.Random.Range(-0.35f, 0.35f)) + this.Me.NearestEnemyShip.GetComponent<Rigidbody>().velocity * 3.2f;
					this.Attack.SetVisible(true);
					// The striking tentacle jumps straight to the telegraph's local x and z, so
					// only its height animates.
					this.LapsCurr[this.AttackWithLap].x = (this.LapsTarg[this.AttackWithLap].x = this.Attack.transform.localPosition.x);
					this.LapsCurr[this.AttackWithLap].z = (this.LapsTarg[this.AttackWithLap].z = this.Attack.transform.localPosition.z);
				}
				Vector3 position = this.Attack.transform.position;
				position.y = 0f;
				this.Attack.transform.position = position;
				// Cycles 0 to 11, so each tentacle acts once every twelve strikes, which is 36
				// seconds.
				this.AttackWithLap++;
				if (this.AttackWithLap == 12)
				{
					this.AttackWithLap = 0;
				}
			}
		}
		Vector3 localPosition = this.Head.localPosition;
		H_math.Flow(ref localPosition.y, this.TargetY, 9, 10);
		this.Head.localPosition = localPosition;
	}

	public AudioSource DeathSound;

	public AudioSource CrabSound;

	private bool DIED;

	public Telegraph Attack;

	public Transform Head;

	private float TargetY;

	public Ship Me;

	public GameObject[] Laps;

	private Vector3[] LapsOnWater = new Vector3[12];

	private Vector3[] LapsTarg = new Vector3[12];

	private float[] LapsSped = new float[12];

	private Vector3[] LapsCurr = new Vector3[12];

	public float TimeToHit = 1f;

	private int AttackWithLap;
}
