/*
 * Makes a pirate on a ship fidget. At random intervals it picks new target angles for the body
 * (Case) and head, and every frame it eases the applied angles toward them. The result is written
 * to Case and Head where each one is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PirateOnShip : MonoBehaviour
{
	private void Update()
	{
		this.ChangerBehav += Time.deltaTime;
		if (this.ChangerBehav > 0.95f)
		{
			// The timer restarts between 0 and 0.7, so the next re-roll follows 0.25 to 0.95
			// seconds later.
			this.ChangerBehav = UnityEngine.Random.Range(0f, 0.7f);
			if (UnityEngine.Random.Range(0, 100) < 17)
			{
				// The int overload of Random.Range excludes its maximum, so body roll targets run
				// from -9 to 17 degrees.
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
		// Only the underscored fields reach the transforms, so setting a target field makes the
		// pose ease toward it rather than snap.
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
