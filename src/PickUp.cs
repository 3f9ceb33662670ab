/*
 * Floats a pickup on the sea. Update samples the water height at four points around the pickup and
 * lets each point bounce toward it with damping. It then sets the object's height and tilt from
 * those four points, plus a slow sway and spin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PickUp : MonoBehaviour
{
	private void Awake()
	{
		// The int overload of Random.Range excludes its maximum, so the sway starts at phase 0, 1
		// or 2 and the spin at 0 to 359 degrees.
		this.Waves = (float)UnityEngine.Random.Range(0, 3);
		this.Rotation = (float)UnityEngine.Random.Range(0, 360);
	}

	private void Update()
	{
		Vector3 position = base.transform.position;
		Vector3 b = position - base.transform.forward * 0.15f;
		Vector3 a = position + base.transform.forward * 0.15f;
		Vector3 b2 = position - base.transform.right * 0.15f;
		Vector3 a2 = position + base.transform.right * 0.15f;
		this.height[0] = SeaHeightGrid.singletone.GetDepth_Point(b.x, b.z) + 0.01f;
		this.height[1] = SeaHeightGrid.singletone.GetDepth_Point(a.x, a.z) + 0.01f;
		this.height[2] = SeaHeightGrid.singletone.GetDepth_Point(b2.x, b2.z) + 0.01f;
		this.height[3] = SeaHeightGrid.singletone.GetDepth_Point(a2.x, a2.z) + 0.01f;
		for (int i = 0; i < 4; i++)
		{
			// Each bounce entry holds height in x and vertical speed in y. Below the water it
			// speeds up by 0.25 per second, above it falls by 0.31, and crossing the surface cuts
			// speed to 60 or 50 percent.
			if (this.bounce[i].x < this.height[i])
			{
				this.bounce[i].y += Time.deltaTime * 0.25f;
				this.bounce[i].x += this.bounce[i].y * Time.deltaTime;
				if (this.bounce[i].x >= this.height[i])
				{
					this.bounce[i].y *= 0.6f;
				}
			}
			else
			{
				this.bounce[i].y -= Time.deltaTime * 0.31f;
				this.bounce[i].x += this.bounce[i].y * Time.deltaTime;
				if (this.bounce[i].x < this.height[i])
				{
					this.bounce[i].y *= 0.5f;
				}
			}
		}
		position.y = (this.bounce[0].x + this.bounce[1].x + this.bounce[2].x + this.bounce[3].x) * 0.25f;
		base.transform.position = position;
		// Pitch comes from the front and back heights and roll from the right and left ones;
		// 57.29578 converts radians to degrees.
		float num = H_math.GetAngle2D(0.3f, this.bounce[1].x * 0.6f, 0f, this.bounce[0].x * 0.6f) * 57.29578f;
		float num2 = H_math.GetAngle2D(this.bounce[3].x * 0.6f, 0.3f, this.bounce[2].x * 0.6f, 0f) * 57.29578f;
		this.Waves += Time.deltaTime * 2.5f;
		// Wrapping by whole turns keeps the sway continuous while keeping Waves bounded.
		if (this.Waves > H_math.PI2 * 200f)
		{
			this.Waves -= H_math.PI2 * 200f;
		}
		float num3 = H_math.RADsin(this.Waves * 0.3f);
		base.transform.rotation = Quaternion.Euler(180f + num + num3 * 4f, this.Rotation + this.Waves * 3f, num2 + num3 * 5f);
	}

	private float Waves;

	private float Rotation;

	public int Type = -1;

	public int Count = 20;

	private Vector2[] bounce = new Vector2[4];

	private float[] height = new float[4];
}
