/*
 * Runs repeated sea-monster attacks while the global map is hidden. Update works out from the
 * player's position how many attacks are armed (AttackCount) and counts down the shared static
 * timer. When it runs out, Update picks a ship and calls PutCollosus, which shows a telegraph at
 * that spot; the same spot is sent through H_Network. After the telegraph has shown for 3 s the
 * monster appears. Its swing angle Rot then drives the mouth animation, particle bursts, the
 * damage moment and the final reset, which uses up one of AttackCount.
 */
using UnityEngine;

public class ColossusAttack : MonoBehaviour {
	public AudioClip LeviAttack;	//sound


	public Transform MyCollosus;
	public Telegraph MyTelegraph;
	private float TelegraphShowingBefore;
	
	public Camera[] MyCinematic;

	private float Rot = 68f;
	public float 	Collosus_Seconds_min,
					Collosus_Seconds_max;

	public Transform[] Mouth;
	public float Opening1, Opening2;

	private bool AttackMe;

	public static float collosus_attack_timer;
	public static int AttackCount = 0;

	void Awake ()
	{
		MyCollosus.gameObject.SetActive(false);

		H_Network.SynchromizeIT_collosus = this;

		collosus_attack_timer = Random.Range(Collosus_Seconds_min,Collosus_Seconds_max);
	}

	public void PutCollosus (Vector3 coord)						//also enforces Telegraph-startup!
	{
		// Won't start while the monster is already out or the win-result panel is showing; instead
		// it delays the next try by a new random time plus 10 s.
		if(MyCollosus.gameObject.activeSelf == false && M_Event_ResultWin.singletone.MySelf.activeSelf == false) {
			this.transform.position = coord;
			MyTelegraph.SetVisible(true);
			TelegraphShowingBefore = 0f;
		} else {
			collosus_attack_timer = Random.Range(Collosus_Seconds_min,Collosus_Seconds_max) + 10f;
		}
	}

	void Update ()
	{
		//disable on global map
		if (NewGlobalMap.MapShowed == false) {

			// Beyond |z| 381 or |x| 760, two attacks are armed unless a micro event is running. On
			// map 2 the line x = 870 arms them on the lower side and clears them beyond it.
			if (Mathf.Abs (T_Core.MyShip.transform.position.z) > 381f || Mathf.Abs (T_Core.MyShip.transform.position.x) > 760f) {				//MAP-WISE.
				if (MicroEvent.ANY_MICRO_EVENT == false)
					AttackCount = 2;
				else
				if (NewGlobalMap.CurrentMapNumber == 2) {
					if (T_Core.MyShip.transform.position.x < 870f)			//River - Champions
						AttackCount = 2;
				}

				if (NewGlobalMap.CurrentMapNumber == 2) {
					if (T_Core.MyShip.transform.position.x > 870f)
						AttackCount = 0;
				}
			} else if(MicroEvent.ANY_MICRO_EVENT)
				AttackCount = 0;

			if (AttackCount > 0) {
				if (Events.RAIN == false) {
					Events.RAIN = true;
					H_camera.CurCamera.transform.GetChild (0).GetComponent<ParticleSystem> ().enableEmission = true;
					Events.TargetSkyBox = Random.Range (0, 4);
				}
 
				collosus_attack_timer -= Time.deltaTime;
				if (collosus_attack_timer < 0f && MyTelegraph.GetVisiblity == false && MyCollosus.gameObject.activeSelf == false) {
					// A null, tower or defeated pick spawns nothing. The timer stays below zero,
					// so another ship is tried next frame.
					int random_kraken = Random.Range (0, Ship.ShipsArray.Length);
					if (Ship.ShipsArray[random_kraken] != null)
					if(Ship.ShipsArray[random_kraken].GetComponent<Ship>().IsTower == false && Ship.ShipsArray[random_kraken].GetComponent<Ship>().DEFEATED == false) {
						AttackMe = Ship.ShipsArray[random_kraken].GetComponent<Ship>().is_Me;
						// Aims at the ship's water-level position, plus up to ±0.9 of jitter, plus
						// four times its velocity. A ship at (10,0,5) moving at (1,0,0) is
						// targeted near (14,0,5).
						Vector3 new_coord = new Vector3 (Ship.ShipsArray [random_kraken].transform.position.x, 0f, Ship.ShipsArray [random_kraken].transform.position.z) + new Vector3 (Random.Range (-0.9f, 0.9f), 0f, Random.Range (-0.9f, 0.9f)) + Ship.ShipsArray [random_kraken].GetComponent<Rigidbody> ().velocity * 4f;


						PutCollosus (new_coord);
						H_Network.CallCollosus (new_coord, AttackCount); }
				}
			}

			if (MyTelegraph.GetVisiblity == true && MyCollosus.gameObject.activeSelf == false) {			//LISTEN ALL
				
				TelegraphShowingBefore += Time.deltaTime;
				
				H_camera.ShakeRegular (5f);
				
				// After 3 s of telegraph the monster appears with its mouths open at 380. It faces
				// the camera's direction turned by 90° plus a random ±45°.
				if (TelegraphShowingBefore > 3f) {																//But who will be causer HAZ CONTROL! AND START IT!
					TelegraphShowingBefore = 0f;
					MyCollosus.gameObject.SetActive (true);

					H_Sound_Music.PlayClipAt(LeviAttack, this.transform.position, 0.85f, 3f, 20f);
					
					Opening1 = 380f;
					Opening2 = 380f;
					this.transform.rotation = Quaternion.Euler (0f, Random.Range (-45, 45) + 90 + H_math.GetAngle2D (this.transform.position.x, this.transform.position.z, H_camera.CurCamera.transform.position.x, H_camera.CurCamera.transform.position.z) / H_math.PI * 180f, 0f);
					Rot = 68f;
					
					if (AttackMe && Auto_camera.Rakurs == false && Random.Range (0, 100) < NewControlling.CinematicPercent) {
						Auto_camera.SetRakurs (MyCinematic [Random.Range (0, MyCinematic.Length)], 3.2f, null);
					}
				}
			}

			if (MyCollosus.gameObject.activeSelf) {
			
				// Even-indexed mouth parts follow Opening1 and odd ones Opening2; both ease toward
				// 332 at different rates.
				for (int io = 0; io < Mouth.Length; io++) {
					Vector3 vt = Mouth[io].localRotation.eulerAngles;
					if (io % 2 == 0)
						vt.y = Opening1;
					else
						vt.y = Opening2;
					
					Mouth[io].localRotation = Quaternion.Euler(vt);
				}

				H_math.Fade (ref Opening1, 332f, 19f);
				H_math.Fade (ref Opening2, 332f, 25f);

				
				MyCollosus.localRotation = Quaternion.Euler (0f, 0f, Rot);		//SMASH SHEEP!
				// Rot falls by 32° per second from 68, so reaching −125 takes about 6 s; each
				// effect below fires inside a 10° window of that sweep.
				Rot -= 32f * Time.deltaTime;
				H_camera.ShakeRegular (8f);
				
				if (Rot < 40f && Rot > 30f) if (this.transform.GetChild(6).GetComponent<ParticleSystem> ().isPlaying == false) this.transform.GetChild(6).GetComponent<ParticleSystem> ().Play ();
				if (Rot < 47f && Rot > 37f) if (this.transform.GetChild(7).GetComponent<ParticleSystem> ().isPlaying == false) this.transform.GetChild(7).GetComponent<ParticleSystem> ().Play ();
				
				if (Rot < -13f && Rot > -23f) {
					// Damage is dealt when child 3's particles start, and the isPlaying check
					// stops it from repeating while they play.
					if (this.transform.GetChild(3).GetComponent<ParticleSystem> ().isPlaying == false) {
						this.transform.GetChild(3).GetComponent<ParticleSystem> ().Play ();
						//PLAFDC DAMAGE IF ON TELEGRAPH
						for (int i = 0; i < MyTelegraph.MyTargets.Length; i++) {
							if (MyTelegraph.MyTargets [i] != null) {
								// The player takes heavier damage than other ships, triggers
								// Fractions.ChangeFrac2Player, and has a 75% chance to gain one
								// LeviatansClaw with a notification.
								if (MyTelegraph.MyTargets [i].is_Me) {
									MyTelegraph.MyTargets [i].DamageShip (325, 150, 125, 0, true, false);
									Fractions.ChangeFrac2Player(2,5);

									if (Random.Range(0,100)<75){ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.LeviatansClaw._SysIndex,1,0,false,false);
										H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.LeviatansClaw), 5f, false, "+1 ",false,false,true);
									}

								} else
									MyTelegraph.MyTargets [i].DamageShip (175, 100, 75, 0, true, false);

								// Keeps the torque at least 0.9 in size: 0.4 becomes 0.9, and −0.2
								// or 0 becomes −0.9.
								float rotter = Random.Range (-1.3f, 1.3f);	
								if (rotter > 0 && rotter < 0.9f)
									rotter = 0.9f;
								if (rotter <= 0 && rotter > -0.9f)
									rotter = -0.9f;
								if (MyTelegraph.MyTargets [i].GetComponent<Rigidbody> () != null) {
									// An impulse of unit size pushes the ship away from the
									// telegraph centre.
									MyTelegraph.MyTargets [i].GetComponent<Rigidbody> ().AddForce ((MyTelegraph.MyTargets [i].transform.position - this.MyTelegraph.transform.position).normalized, ForceMode.Impulse);
									MyTelegraph.MyTargets [i].GetComponent<Rigidbody> ().AddTorque (new Vector3 (0f, rotter, 0f), ForceMode.VelocityChange);
								}
								
								T_Core.MySelf.PutCollision ((MyTelegraph.MyTargets [i].transform.position + MyTelegraph.transform.position) * 0.5f + new Vector3 (0f, 0.1f, 0f));
							
							}
						}
						
					}
				}
				if (Rot < -34f && Rot > -44f)
				if (this.transform.GetChild(4).GetComponent<ParticleSystem> ().isPlaying == false)
					this.transform.GetChild(4).GetComponent<ParticleSystem> ().Play ();

				if (Rot < -64f && Rot > -74f) {
					if (this.transform.GetChild(5).GetComponent<ParticleSystem> ().isPlaying == false) {
						this.transform.GetChild(5).GetComponent<ParticleSystem> ().Play ();
						MyTelegraph.SetVisible (false);
					}
				}
				// Ends the attack: hides everything, sets a new timer and uses up one of
				// AttackCount.
				if (Rot < -125f) {
					MyTelegraph.SetVisible (false);
					Rot = 68f;
					MyCollosus.gameObject.SetActive (false);
					collosus_attack_timer = Random.Range (Collosus_Seconds_min, Collosus_Seconds_max);
					AttackCount--;
				} 

			} 

		}else{
			// Opening the global map cancels any attack in progress and clears the count.
			if (AttackCount != 0) {
				MyTelegraph.SetVisible (false);
				Rot = 68f;
				MyCollosus.gameObject.SetActive (false);
				AttackCount = 0;
			}
		}
	}
}
