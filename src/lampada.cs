/*
 * Sways the transform on two angle counters through H_math.GRADcos and flickers the light toward
 * random brightness targets.
 */
using UnityEngine;

public class lampada : MonoBehaviour {

	private float rot1;
	private float rot2;
		
	public Light Lamp;
	public Color BaseColor;
	public float TargLight;
	public float CurrLight;
	public float LightChangeSpeed;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// rot1 advances 300 degrees per second and rot2 210, so the two sway axes drift out of
		// step.
		rot1 += 300f * Time.deltaTime;
		if (rot1 > 360f) {
			rot1-=360f;		
		}
		rot2 += 300f * Time.deltaTime * 0.7f;
		if (rot2 > 360f) {
			rot2-=360f;		
		}
		transform.localRotation = Quaternion.Euler (H_math.GRADcos (rot1) * 4, H_math.GRADcos (rot2) * 5, 17f);
		
		LightChangeSpeed += Time.deltaTime;
		// LightChangeSpeed acts as a timer: past 0.3 it picks a brightness from 0.4 to 1 and
		// restarts between -0.1 and 0.1, giving 0.2 to 0.4 s between targets.
		if (LightChangeSpeed > 0.3f) {
			TargLight = Random.Range (0.4f, 1f);
			LightChangeSpeed = Random.Range (-0.1f, 0.1f);
		}		
		H_math.Flow (ref CurrLight, TargLight, 1, 2);
		Lamp.color = BaseColor * CurrLight;

	
			
	}
}
