/*
 * Gives a pirate figure idle motion by picking random target angles for its body (Case) and head
 * and easing the shown angles toward them each frame. Awake publishes the instance through the
 * static singletone. Start shows or hides one grandchild based on the game calendar and the
 * current town event.
 */
using System;
using UnityEngine;

public class PirateAnimation : MonoBehaviour
{
	private void Awake()
	{
		PirateAnimation.singletone = this;
	}

	private void Start()
	{
		bool flag = false;
		// The grandchild is shown only on four fixed day/month pairs or when the town event's
		// SaveIndex matches; otherwise it is hidden.
		int num = NewGlobalMap.Day.Get();
		int num2 = NewGlobalMap.Month.Get();
		if (num == 8 && num2 == 8)
		{
			flag = true;
		}
		if (num == 22 && num2 == 2)
		{
			flag = true;
		}
		if (num == 1 && num2 == 3)
		{
			flag = true;
		}
		if (num == 29 && num2 == 11)
		{
			flag = true;
		}
		if (Events.Town_Event != null && Events.Town_Event.SaveIndex == 2105)
		{
			flag = true;
		}
		base.transform.GetChild(0).GetChild(1).gameObject.SetActive(flag);
	}

	private void Update()
	{
		this.ChangerBehav += Time.deltaTime;
		// After each re-roll the timer restarts between 0 and 0.7, so the next re-roll comes 0.25
		// to 0.95 seconds later.
		if (this.ChangerBehav > 0.95f)
		{
			this.ChangerBehav = UnityEngine.Random.Range(0f, 0.7f);
			// Range(0, 100) < 17 matches 17 of 100 values, a 17 percent chance. Each angle is
			// re-rolled on its own and otherwise keeps its old target.
			if (UnityEngine.Random.Range(0, 100) < 17)
			{
				this.caseRotationZ = (float)UnityEngine.Random.Range(-9, 18);
			}
			if (UnityEngine.Random.Range(0, 100) < 10)
			{
				this.caseRotationX = (float)UnityEngine.Random.Range(-10, 4);
			}
			if (UnityEngine.Random.Range(0, 100) < 17)
			{
				this.caseRotationY = (float)UnityEngine.Random.Range(-4, 4);
			}
			if (UnityEngine.Random.Range(0, 100) < 10)
			{
				this.headRotationX = (float)UnityEngine.Random.Range(25, -19);
			}
			if (UnityEngine.Random.Range(0, 100) < 17)
			{
				this.headRotationY = (float)UnityEngine.Random.Range(-10, 10);
			}
			if (UnityEngine.Random.Range(0, 100) < 17)
			{
				this.headRotationZ = (float)UnityEngine.Random.Range(-50, 50);
			}
		}
		// The underscored fields hold the angles actually applied, moved toward their targets by
		// H_math.Flow with different settings for each axis; the head gets smaller settings than
		// the body.
		H_math.Flow(ref this._caseRotationZ, this.caseRotationZ, 8, 9);
		H_math.Flow(ref this._caseRotationX, this.caseRotationX, 9, 10);
		H_math.Flow(ref this._caseRotationY, this.caseRotationY, 9, 10);
		H_math.Flow(ref this._headRotationX, this.headRotationX, 5, 6);
		H_math.Flow(ref this._headRotationY, this.headRotationY, 5, 6);
		H_math.Flow(ref this._headRotationZ, this.headRotationZ, 4, 5);
		if (this.Case != null)
		{
			this.Case.localRotation = Quaternion.Euler(this._caseRotationX, this._caseRotationY, this._caseRotationZ);
		}
		if (this.Head != null)
		{
			this.Head.localRotation = Quaternion.Euler(this._headRotationX, this._headRotationY, this._headRotationZ);
		}
	}

	public static PirateAnimation singletone;

	public float caseRotationZ;

	public float caseRotationX;

	public float caseRotationY;

	public float headRotationX;

	public float headRotationY;

	public float headRotationZ;

	public float _caseRotationZ;

	public float _caseRotationX;

	public float _caseRotationY;

	public float _headRotationX;

	public float _headRotationY;

	public float _headRotationZ;

	private float ChangerBehav;

	public Transform Case;

	public Transform Head;
}
