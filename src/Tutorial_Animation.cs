/*
 * Slides this object along local X with H_math.Flow, toward +54.85 for 2.5 seconds, then toward
 * -54.85, repeating every 5 seconds.
 */
using UnityEngine;

public class Tutorial_Animation : MonoBehaviour {
	float Position;
	float Timer;

	void Start () {
	
	}

	void Update () {
		this.Timer+=Time.deltaTime;
		if (this.Timer>5f) {this.Timer=0;}
		if (this.Timer<2.5f) {
		H_math.Flow (ref this.Position, 54.85f, 3, 4);
		} else {
		H_math.Flow (ref this.Position, -54.85f, 3, 4);
		}
		this.transform.localPosition=new Vector3(this.Position,0,0);
	}
}
