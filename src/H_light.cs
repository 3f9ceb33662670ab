using UnityEngine;

/// <summary>
/// A short flash of light (shots, blasts): PutLight makes a point light that dims to nothing
/// over its time and then removes itself.
/// </summary>
public class H_light : MonoBehaviour
{
	Light lamp;
	float time, left, power;

	public static void PutLight(Vector3 position, float time, float range, Color color)
	{
		GameObject go = new GameObject("H_light");
		go.transform.position = position;
		H_light flash = go.AddComponent<H_light>();
		flash.lamp = go.AddComponent<Light>();
		flash.lamp.color = color;
		flash.lamp.range = range;
		flash.power = flash.lamp.intensity;
		flash.time = flash.left = time;
	}

	void Update()
	{
		left -= Time.deltaTime;
		if (left <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		lamp.intensity = power * left / time;
	}
}
