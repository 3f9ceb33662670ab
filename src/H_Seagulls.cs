/*
 * Steers the live particles of the attached ParticleSystem along circling paths. On the first
 * frame that has particles, each one gets a heading in Rot, in degrees. The heading comes from
 * H_math.GetAngle2D between its position and the origin, converted from radians, and offset by 80
 * to 100 degrees. On later frames every heading turns at 45 degrees per second and is written back
 * as the particle's velocity.
 */
using UnityEngine;

public class H_Seagulls : MonoBehaviour {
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
			
			// Every third particle (index 0, 3, 6...) gets the offset subtracted and later turns
			// the other way. Because i is not reset after this loop, the steering loop below does
			// not run on the setup frame.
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
			
			for (;i<nWildcardsAlive;i++){
				if (i%3==0){
					// At 45 degrees per second a full turn takes 8 seconds; the heading is kept
					// within 0..360.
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
				particles[i].velocity=new Vector3(H_math.GRADsin(Rot[i])*0.3f,H_math.GRADcos(Rot[i])*0.3f,H_math.GRADsin(Rot[i])*0.1f);
			}
			
			MyPFX.SetParticles(particles, nWildcardsAlive);

	}

}
