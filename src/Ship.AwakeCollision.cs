/*
 * Sets up a ship or tower when it wakes, turns hard collisions into hull damage, and keeps aiming
 * indicators and cannons lined up after movement each frame. Awake clears debuff and fire state,
 * finds the visual transforms and, for towers, looks up stats and loot by ID among the enemy
 * list's children. It then hides helper markers and randomizes sinking tilt and wave phase.
 * OnCollisionEnter caps the impact speed and damages this ship and, when the player rams another
 * ship, that ship too. LateUpdate places the telegraphs and cannon recoil.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour {
	private void Awake() {
		if (NotFirstPerson!=null) NotFirstPerson.SetActive(true);
		debuf_C_reload=false;
		debuf_P_slow=false;
		debuf_P_freez=false;
		ArtefUseTimer=Random.Range(5f,22f);
		AutoScanTimer=Random.Range(0f,3f);
		ESC_SURREND=false;
			RadialTarget=Random.Range(0f, H_math.PI2);
			MyTransform=transform;
		// The pending creature ID is taken once and cleared, so the next ship to wake does not
		// reuse it.
		if (Location_Load.ReconfigCreatures.Length>1){
			Sys_config=Location_Load.ReconfigCreatures;
			Location_Load.ReconfigCreatures=string.Empty;
		}
		
			  if(!IsTower)	{
				  // The visual is the first child's first child when that child has children,
				  // otherwise the first child itself.
				  if (MyTransform.GetChild(0)!=null && MyTransform.GetChild(0).childCount>0 ) { 
					  MyVisualTransform=MyTransform.GetChild(0).GetChild(0);
				  } else {  
					  MyVisualTransform=MyTransform.GetChild(0);
				  }
				  MyNewVisualTransform=MyTransform.GetChild(0);
			  } else { // если это башня
				  MyVisualTransform=MyTransform.GetChild(0);
				  if (Sys_config.Length>1) {
					  // The loop does not stop at a match, so the last child with the matching ID
					  // wins.
					  for (int i=0;i<ShipListLoader.SingletoneEnemy.transform.childCount;i++){
						  if (ShipListLoader.SingletoneEnemy.transform.GetChild(i).GetComponent<ShipParams>().ID==Sys_config){
							  ParamsLink=(ShipListLoader.SingletoneEnemy.transform.GetChild(i)).GetComponent<ShipParams>();
							  LootLink=ParamsLink.ShipLoot;
						  }
					  }
				  } else {
					  for (int i=0;i<ShipListLoader.SingletoneEnemy.transform.childCount;i++){
						  if (ShipListLoader.SingletoneEnemy.transform.GetChild(i).GetComponent<ShipParams>().ID=="SYS_fort_tow"){
							  ParamsLink=(ShipListLoader.SingletoneEnemy.transform.GetChild(i)).GetComponent<ShipParams>();
							  LootLink=ParamsLink.ShipLoot;
						  }
					  }
				  }
			  }
			  if (MyFirePFX!=null) {
				  MyFirePFX.enableEmission=false;
				  MySmokePFX.enableEmission=false;
				  MyFireSound=gameObject.GetComponent<AudioSource>();
			  }else {
				  MyFirePFX=null; MySmokePFX=null;
			  }
			  // Shoot points are counted in pairs, so 8 children give 4.
			  MyShootPointCount=MyShootPoints.childCount/2;
			  if(MyPoison!=null) MyPoison.enableEmission=false;
			  if(MyBlindness!=null) MyBlindness.enableEmission=false;


			Ship_CurrentSpeed=0f; sinkin=0;
			FireOnShip=false; IsFireOnShip=false; UnfireAuto=0f; UnfireInt=0;
			MyShootTargets.gameObject.SetActive(true);
			MyShootPoints.gameObject.SetActive(true);
		if(ArtefactPlacingGO!=null) { ArtefactPlacingGO.gameObject.SetActive (true); for (int i1=0;i1<ArtefactPlacingGO.childCount ;i1++){ ArtefactPlacingGO.GetChild(i1).GetComponent<Renderer>().enabled=false; } }
			for (int i1=0;i1<MyShootTargets.childCount ;i1++){ MyShootTargets.GetChild(i1).GetComponent<Renderer>().enabled=false; }
			for (int i1=0;i1<MyShootPoints.childCount ;i1++){ MyShootPoints.GetChild(i1).GetComponent<Renderer>().enabled=false; }
		// Random.Range with ints returns 0 to 9, so values above 5 give a 40% chance.
		if(Random.Range(0,10)>5) SinkinLeft=-1.5f;
		if(Random.Range(0,10)>5) SinkinFront=-1f;
		SinkinRotation=Random.Range(-0.5f,0.5f);
		WavesSpeedIndivid = 0.65f+(Num)*0.15f;
		Waves=Num;
		// Num wraps from 4 back to 1, so wave speed cycles through 0.8, 0.95 and 1.1 as ships
		// wake.
		Num++;
		if (Num>3)Num-=3;
	}
	void OnCollisionEnter(Collision collision){
		float Fpower=collision.relativeVelocity.magnitude;
		// Capping the speed at 0.25 limits the camera shake to 27.5.
		if(Fpower>0.25f) Fpower=0.25f;

		if(Fpower>0.18f) {
			T_Core.MySelf.PutCollision(collision.contacts[0].point);

			bool ImEnemyTarget=false;
			// ImEnemyTarget records a non-player ship that is still alive before the hit, so a
			// death caused by this hit can be credited.
			if(is_Me)AWE_Achieves.TaranMe=1.2f;
			else {if(case_HP.Get()>=0)ImEnemyTarget=true;};

			if(is_Me && collision.collider.GetComponent<Ship>()!=null && UnderAbordage==null ){
				Journal.RAM_hits++;
				// The rammed ship loses 14% of its max hull, capped at 140: a max of 800 gives
				// 112, and 1200 gives 140.
				if(Journal.ram>100){
					Ship oppA=collision.collider.GetComponent<Ship>();// все что со скриптом - всегда целевые обьекты (корабли собственно)
					int damCASE=Mathf.RoundToInt(oppA.Max_HP_case.Get()*0.14f);
					if(damCASE>140)damCASE=140;
					oppA.DamageShip(damCASE,0,0,0,true);
				}
			}
			if(ParamsLink.CaseIndex==8 ){
				DamageShip(Mathf.RoundToInt(Max_HP_case.Get()*0.14f),0,0,0,true);
			 } else { 
				// Hull damage from the hit is 7% of max hull, capped at 70 (a max of 500 gives
				// 35). Case 8 takes 14% with no cap.
				int damCASE=Mathf.RoundToInt(Max_HP_case.Get()*0.07f);
				if(damCASE>70)damCASE=70;
				DamageShip(damCASE,0,0,0,true);
			 }
			if(ImEnemyTarget && case_HP.Get()<=0) AWE_Achieves.TaranDieSomebody=1.2f;
		};
		if(Fpower > 0.08f && is_Me)H_camera.ShakeRegular(Fpower*110);
	}
	void LateUpdate(){
		if(!IsTower) {
			if (is_Me){
				Telegraph_LEFT.transform.localRotation=Quaternion.Euler(0f,90f+NewControlling.ShootRotationL,0f);
				Telegraph_RIGHT.transform.localRotation=Quaternion.Euler(0f,-90f+NewControlling.ShootRotationR,0f);
				Vector3 RotUpper=new Vector3((0.088f),0f,0f);
				if (Auto_camera.FirstPerson) {
					RotUpper.z=FirstPerson.transform.localPosition.y*0.4f;
				}
				Telegraph_LEFT.transform.localPosition=RotUpper;
				// The x offset is mirrored, putting the left telegraph at +0.088 and the right one
				// at -0.088.
				RotUpper.x=-RotUpper.x;
				Telegraph_RIGHT.transform.localPosition=RotUpper;
				for (int g=0; g<4; g++){
					// A nonzero recoil offset pushes the cannon along x and is faded toward zero
					// each frame.
					if (Otbros[g]!=0f){
						Canons[g].transform.localPosition=new Vector3(Otbros[g],0f,0f);
						H_math.Fade( ref Otbros[g],0f,0.2f);
					} 
					if (Auto_camera.FirstPerson) {
						if (g<2)Canons[g].transform.localRotation=Quaternion.Euler(0f,0f,NewControlling.ShootRotationR);
						else Canons[g].transform.localRotation=Quaternion.Euler(0f,0f,NewControlling.ShootRotationL);
					}
				}
			} else {
				// Other ships place their telegraphs in world space, turned 90 degrees either side
				// of their current heading.
				Telegraph_LEFT.transform.position=transform.position+Vector3.up*0.05f;
				Telegraph_LEFT.transform.rotation=Quaternion.Euler(0f,Ship_RotationCurr360+90f,0f);
				Telegraph_RIGHT.transform.position=transform.position+Vector3.up*0.05f;
				Telegraph_RIGHT.transform.rotation=Quaternion.Euler(0f,Ship_RotationCurr360-90f,0f);
			}
		}
	}
	
}
