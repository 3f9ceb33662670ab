/*
 * Makes eight tentacle children rise around an attached ship, stay there while GoAway counts down,
 * then sink and destroy the whole object. Awake records each child's resting height in upLimit and
 * starts the child 0.62 below it. Update keeps the group on AttachTo's position, eases children up
 * toward upLimit, and once GoAway goes negative detaches from the ship and lowers them again.
 * AttachTo must be assigned before Start reads its position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Octopus : MonoBehaviour
{
	private void Awake()
	{
		this.GoAway = 2f;
		this.FirstFrameGoAway = true;
		// The child count must not exceed eight, the length of upDownSpeed and upLimit, and Update
		// reads children 0 to 7.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			this.upDownSpeed[i] = UnityEngine.Random.Range(0.08f, 0.31f);
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			// The int overload of Random.Range excludes its maximum, so children on the positive
			// local x side get yaw 80 to 279 and the others -100 to 99.
			if (gameObject.transform.localPosition.x > 0f)
			{
				gameObject.transform.rotation = Quaternion.Euler(0f, (float)UnityEngine.Random.Range(80, 280), 0f);
			}
			else
			{
				gameObject.transform.rotation = Quaternion.Euler(0f, (float)UnityEngine.Random.Range(-100, 100), 0f);
			}
			Vector3 position = gameObject.transform.position;
			this.upLimit[i] = position.y;
			position.y -= 0.62f;
			gameObject.transform.position = position;
			gameObject.GetComponent<Animation>().Play();
			gameObject.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.11f, 0.18f);
			// A random start time and speed keep the tentacle animations out of step with each
			// other.
			gameObject.GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, gameObject.GetComponent<Animation>()["Take 001"].length);
			gameObject.GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Loop;
		}
	}

	private void Start()
	{
		T_Core.MySelf.PutEpicWaterSplash(this.AttachTo.transform.position, 1.2f);
	}

	private void Update()
	{
		// The sinking effect fires first after 3 seconds and then every 6 seconds.
		this.SinkinFX -= Time.deltaTime;
		if (this.SinkinFX < 0f)
		{
			T_Core.MySelf.PutSinkinFast(base.gameObject.transform.position);
			this.SinkinFX = 6f;
		}
		if (this.AttachTo != null)
		{
			base.transform.position = this.AttachTo.transform.position;
		}
		if (this.GoAway < 0f)
		{
			// This runs once per sink phase: it clears the ship's OctoOnMe so the ship no longer
			// refers to this object.
			if (this.FirstFrameGoAway)
			{
				if (this.AttachTo != null)
				{
					this.AttachTo.GetComponent<Ship>().OctoOnMe = null;
					this.AttachTo = null;
				}
				this.FirstFrameGoAway = false;
				for (int i = 0; i < 8; i++)
				{
					this.upDownSpeed[i] = UnityEngine.Random.Range(0.07f, 0.25f);
					GameObject gameObject = base.transform.GetChild(i).gameObject;
					gameObject.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.17f, 0.25f);
				}
			}
			bool flag = true;
			for (int j = 0; j < 8; j++)
			{
				GameObject gameObject2 = base.transform.GetChild(j).gameObject;
				gameObject2.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.2f, 0.25f);
				Vector3 position = gameObject2.transform.position;
				H_math.Fade(ref position.y, this.upLimit[j] - 0.62f, this.upDownSpeed[j] * 1.25f);
				gameObject2.transform.position = position;
				// The target is upLimit-0.62 but the test uses 0.61, so a child counts as down
				// once it is within 0.01 of the bottom; the object is destroyed only when all
				// eight are down.
				if (this.upLimit[j] - 0.61f < position.y)
				{
					flag = false;
				}
			}
			if (flag)
			{
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
		}
		else
		{
			// Re-arming the flag here means that raising GoAway again repeats the detach step when
			// it next runs out.
			this.FirstFrameGoAway = true;
			this.GoAway -= Time.deltaTime;
			for (int k = 0; k < 8; k++)
			{
				GameObject gameObject3 = base.transform.GetChild(k).gameObject;
				Vector3 position2 = gameObject3.transform.position;
				H_math.Fade(ref position2.y, this.upLimit[k], this.upDownSpeed[k]);
				gameObject3.transform.position = position2;
			}
		}
	}

	public GameObject AttachTo;

	public float GoAway;

	private float[] upDownSpeed = new float[8];

	private float[] upLimit = new float[8];

	private float SinkinFX = 3f;

	private bool FirstFrameGoAway = true;
}
