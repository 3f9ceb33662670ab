/*
 * Pulses a blue highlight on this Image while aligntdTo is active. Alpha is (cos(timer) − 0.5)·2,
 * clamped at 0, so the highlight shows only while cos is above 0.5 and peaks at 1 once every 2π
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class CategoryHlight : MonoBehaviour {

	public GameObject aligntdTo;

	private Image myself;

	private float timer;

	// Use this for initialization
	void Start () {
		myself = this.GetComponent<Image>();
	}
	
	void OnEnable ()
	{
		timer = Random.Range(2f,3.3f);
	}
	// Update is called once per frame
	void Update () {


		if(aligntdTo.activeSelf) {
			timer += Time.deltaTime;
			if(timer > H_math.PI2) timer -= H_math.PI2;
			float alpha = (H_math.RADcos(timer) - 0.5f) * 2f;
			if(alpha < 0f) alpha = 0f;
			myself.color = new Color(0f,0.27f,1.1f,alpha);
		} else {
			myself.color = Color.white*0f;
		}
	}
}
