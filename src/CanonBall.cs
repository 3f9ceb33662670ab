/*
 * Moves a cannonball from its spawn position to FlyTo along an arc at a fixed speed, then settles
 * what it hit. The spawner sets FlyTo, ToWater, target, targetAsShip, CanonTovar, Owner and the
 * effect prefabs before Start runs, and Start records the launch point and the path length. Each
 * Update adds to the distance travelled. In flight it tests for a shield hit on the target; on
 * arrival it splashes, hits the shield or damages the ship, then destroys itself.
 */
using UnityEngine;

public class CanonBall : MonoBehaviour {
	public Tovar CanonTovar;
	//data, to be set on creation:
	public Vector3 FlyFrom, FlyTo;
	public bool ToWater;
	public GameObject target;
	public Ship targetAsShip;
	public GameObject HitFX_layer1, HitFX_layer2, HitFX_layer3;

	/// <summary>
	/// dst is the straight-line length of the path and FlyProc is the distance covered so far; the
	/// flight ends once FlyProc reaches dst.
	/// </summary>
	private float dst, FlyProc;

	public Ship Owner;

	// Use this for initialization
	void Start () {
		FlyFrom = this.transform.position;
		FlyProc = 0;
		dst = H_math.FindDistance3D (FlyFrom, FlyTo);
	}
	
	// Update is called once per frame
	void Update () {
		if (FlyProc < dst) {				//just flying
			// At 9.5 units per second, a 10-unit shot lands after about 1.05 s.
			FlyProc += 9.5f*Time.deltaTime;		//fixed speed

			if (FlyProc >= dst) {									//HIT!
				// A shot flagged for water, or one now below height zero, only splashes; the
				// second argument is true on rolls 7, 8 or 9 (30%).
				if (ToWater || this.transform.position.y < 0) {					//no hit (target .null)
					T_Core.MySelf.PutSmallWaterSplash (FlyTo + new Vector3(0f,0.05f,0f), Random.Range (0, 10) > 6);
				} else {															//HIT (Ship, target yest't .null)
					if (target != null) {										//HIT (Ship,target)

						Vector3 current_coord = FlyFrom + (FlyTo - FlyFrom) / dst * FlyProc;
						Vector3 target_coord = target.transform.position;
						// Shield test: a cheap 0.8 box check on x and z first, then a 3D distance
						// under 0.7.
						if (targetAsShip.Artef_Shld > 0 && Mathf.Abs(target_coord.x-current_coord.x) < 0.8f && Mathf.Abs(target_coord.z-current_coord.z) < 0.8f) {
							if (H_math.FindDistance3D_opt(target_coord,current_coord) < 0.7f) {        //HIT ON SHIELD!
								// The hit point lies 0.77 from the target's centre on the ball's
								// side, with its x offset scaled by 0.7. The effect is turned by
								// the angle between that point and the centre, converted from
								// radians to degrees.
								Vector3 shiehit_coord = (target_coord - current_coord);
								shiehit_coord = 0.77f * shiehit_coord.normalized;
								shiehit_coord.x *= 0.7f;			//DIRTY HACK! or not hack?
								shiehit_coord = target.transform.position - shiehit_coord;

								Instantiate (T_Core.MySelf.HitFX_Shield, shiehit_coord, Quaternion.Euler(0f,H_math.GetAngle2D(shiehit_coord.x,shiehit_coord.z,target_coord.x,target_coord.z) / H_math.PI * 180f,0f));

								T_Core.MySelf.PutShieldHit(shiehit_coord);

								Destroy(gameObject);
							}
						} else {
							H_light.PutLight(FlyTo, 0.5f,Random.Range(9,12), new Color(0.9f, 0.4f, 0f, 1f));

							//explode layers and case

							int case_hp_old = targetAsShip.case_HP.Get();

							if (CanonTovar != null) {

								if (Owner.is_Me) {
									if (targetAsShip.IsTower) {
										int big_one_case = CanonTovar._damage_case;
										// Against a tower the player's shot uses only the largest
										// of the three values as hull damage: case 20, sail 35 and
										// crew 10 give 35.
										if (CanonTovar._damage_parus > big_one_case) big_one_case = CanonTovar._damage_parus;
										if (CanonTovar._damage_team > big_one_case) big_one_case = CanonTovar._damage_team;
										targetAsShip.DamageShip(big_one_case, 0, 0, CanonTovar._damage_TYPE, true, true);
									} else {
										// When Journal.spider exceeds 100, sail damage is doubled.
										if(Journal.spider > 100) {
											targetAsShip.DamageShip((CanonTovar._damage_case),CanonTovar._damage_parus * 2, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, true);
										} else {
											targetAsShip.DamageShip((CanonTovar._damage_case),CanonTovar._damage_parus, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, true);
										}
									}
								} else if(!targetAsShip.IsTower || (targetAsShip.IsTower && Owner.is_AI))
									targetAsShip.DamageShip (CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, false);
							}


							// Counts down only when this hit took case_HP from zero or more to
							// below zero, using the value read before the damage.
							if(AWE_Achieves.SimpleCanonBalls > 0) if(case_hp_old >= 0 && targetAsShip.case_HP.Get() < 0) AWE_Achieves.SimpleCanonBalls--;

							if (HitFX_layer1 != null)
								Instantiate (HitFX_layer1, FlyTo, H_math.ZeroAngle);

							// Integer Random.Range excludes its maximum, so layer 2 spawns on 18
							// or 19 (10%) and layer 3 on rolls 6 to 9 (40%).
							if (HitFX_layer2 != null && Random.Range (0, 20) > 17)
								Instantiate (HitFX_layer2, FlyTo, H_math.ZeroAngle);

							if (HitFX_layer3 != null && Random.Range (0, 10) > 5)
								Instantiate (HitFX_layer3, FlyTo, H_math.ZeroAngle);

							targetAsShip.lastHitedBy = Owner;

							if(targetAsShip.is_Me)
								H_camera.ShakeOnce(2f);
							

							// 40% of hits play a sound; because the clip index runs 0 to 4, Hit
							// needs at least five entries.
							if(Random.Range(0,10) > 5)
								H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(0,5)], FlyTo, 1f, 2.2f, 15f);
						} // no shield -> boom !
					}
				}

				if(gameObject != null) 
					DestroyImmediate(gameObject);
			} else {												//GOING TO TARGETS, FLYING
				Vector3 myCoord = FlyFrom + (FlyTo - FlyFrom) / dst * FlyProc;
				// The arc offset is sin(π·FlyProc/dst)·dst·0.02, which is zero at both ends. For
				// dst 10 at the midpoint it lifts y by 0.2 and moves z back by 0.2.
				myCoord.z -= H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f; //on parabola
				myCoord.y += H_math.RADsin(H_math.PI / dst * FlyProc) * dst * 0.02f; //on parabola
				this.transform.position = myCoord;

				if(target != null && ToWater == false) {
					Vector3 target_coord = target.transform.position;				//On shield? kill it, else pass by...
					// The same shield test runs every flight frame, so a shielded ship stops the
					// ball before it reaches FlyTo.
					if (targetAsShip.Artef_Shld > 0 && Mathf.Abs(target_coord.x-myCoord.x) < 0.8f && Mathf.Abs(target_coord.z-myCoord.z) < 0.8f) {
						if(H_math.FindDistance3D_opt(target_coord,myCoord) < 0.7f) {        //HIT ON SHIELD!
							
							Vector3 shiehit_coord = (target_coord - myCoord);
							shiehit_coord = 0.77f * shiehit_coord.normalized;
							shiehit_coord.x *= 0.7f;			//DIRTY HACK! or not hack?
							shiehit_coord = target.transform.position - shiehit_coord;
							
							Instantiate (T_Core.MySelf.HitFX_Shield, shiehit_coord, Quaternion.Euler(0f,H_math.GetAngle2D(shiehit_coord.x,shiehit_coord.z,target_coord.x,target_coord.z) / H_math.PI * 180f,0f));
							
							T_Core.MySelf.PutShieldHit(shiehit_coord);
							
							DestroyImmediate(gameObject);
						}
					}
				}

			}
		}



	}
}
