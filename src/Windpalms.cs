/*
 * Sways an object around its starting rotation by adding cos(phase) × mul degrees to all three
 * Euler angles. The phase starts at a random value and advances 2 radians per second.
 */
using UnityEngine;

public class WindPalms : MonoBehaviour
{
	private float windProc;
 	private float MyRotX,MyRotY,MyRotZ;
    public float mul=1.5f;
	
	void Start(){
		windProc=Random.Range(0f,H_math.PI2);
		MyRotX=transform.rotation.eulerAngles.x;
		MyRotY=transform.rotation.eulerAngles.y;
		MyRotZ=transform.rotation.eulerAngles.z;
	}
	void Update(){
		
		windProc+=2f*Time.deltaTime;
		if(windProc>H_math.PI2) windProc-=H_math.PI2;
		float windPos = H_math.RADcos(windProc)*mul;
		
		transform.rotation= Quaternion.Euler(MyRotX+windPos,MyRotY+windPos,MyRotZ+windPos);
	}
}
