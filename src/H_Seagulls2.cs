/*
 * Gives the attached ParticleSystem the same circling steering as H_Seagulls, but with a smaller
 * cos-based z drift and each particle's sprite turned to follow its heading.
 */
using UnityEngine;

public class H_Seagulls2 : MonoBehaviour {
	ParticleSystem MyPFX;
	float[] Rot=new float[10];
	bool SetupadRotStart;
	// Use this for initialization
	void Start () {
		MyPFX = GetComponent< ParticleSystem >();
	}
	
	
	void Update () {
		
		ParticleSystem.Particle[] particles=new ParticleSystem.Particle[MyPFX.particleCount+1];
		int i=0;
		int nWildcardsAlive = MyPFX.GetParticles(particles);
		
		if (SetupadRotStart==false && nWildcardsAlive!=0){
			SetupadRotStart=true;
			for (;i<nWildcardsAlive;i++){
				if (i%3==0){
					Rot[i]=H_math.GetAngle2D(particles[i].position.x,particles[i].position.y,0,0)/H_math.PI*180-Random.Range(90f-10,90f+10);
				} else {
					Rot[i]=H_math.GetAngle2D(particles[i].position.x,particles[i].position.y,0,0)/H_math.PI*180+Random.Range(90f-10,90f+10);
				}
			}
		}
		
		// Indices divisible by 3 turn at -45 degrees per second, the rest at +45, each wrapped
		// back into 0..360; a full turn takes 8 seconds.
		for (;i<nWildcardsAlive;i++){
			if (i%3==0){
				Rot[i]-=45*Time.deltaTime;
				if (Rot[i]<0){
					Rot[i]+=360;
				}
			} else {
				Rot[i]+=45*Time.deltaTime;
				if (Rot[i]>360){
					Rot[i]-=360;
				}
			}
			particles[i].velocity=new Vector3(H_math.GRADsin(Rot[i])*0.3f,H_math.GRADcos(Rot[i])*0.3f,H_math.GRADcos(Rot[i])*0.07f);
			// Rotation -Rot-90 keeps the sprite aligned with the heading; for example Rot 90 gives
			// -180.
			particles[i].rotation=-Rot[i]-90;
		}
		
		MyPFX.SetParticles(particles, nWildcardsAlive);
		
	}

}
