/*
 * Holds the scene's effect, sound and ship prefabs and exposes them through a static MySelf
 * instance set in Awake. Update counts down shared static cooldowns (alarm bell, collision, crew
 * scream) and advances a looping phase that writes seven clamped swing angles into
 * PFX_Officers.angle. Two spawn overloads instantiate hull prefabs from Pref_Ranks and set each up
 * either as the player's ship, stored in static MyShip, or as another ship with its own telegraphs
 * and staggered reload timers. HEAL_SHIP repairs MyShip, the Put methods spawn effects with
 * positional sound and camera shake, and ParseFraction maps faction names to numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class T_Core: MonoBehaviour
{

	public Material MapSmall0, MapSmall1, MapSmall2;
	
	public AudioClip[] BoardingShoot;
	public AudioClip BoardingFightBG;
	public AudioClip[] BoardingHit;
	public AudioClip[] BoardingSword;
	
	public GameObject HPDamage;
	/// <summary>
	/// Static handle to the live instance, assigned in Awake; both spawn overloads fall back to
	/// GetComponent if it is still null.
	/// </summary>
	public static T_Core MySelf;
	
	/// <summary>
	/// The player's ship, assigned only when a spawn overload runs with isMy true; HEAL_SHIP
	/// dereferences it, so the player's ship must be spawned before healing.
	/// </summary>
	public static Ship MyShip;
	/// <summary>
	/// Set by both spawn overloads to the ship just created, whether it belongs to the player or
	/// not.
	/// </summary>
	public static Ship LastSpounedShip;
	

	
	public GameObject ChangeOrEquip_BTN_remote;
	public GameObject Buy_BTN_remote;
	public GameObject Buy_SELL_remote;
	public GameObject Buy_BTN_prem_remote;

	
	public AudioClip AlarmBell;
	/// <summary>
	/// Seconds left on the alarm bell cooldown; Update counts it down while positive, and nothing
	/// in this class raises it.
	/// </summary>
	public static float AlarmBellT;
	/// <summary>
	/// Cooldown shared by every collision call; PutCollision sets it to 3 seconds and Update drains
	/// it.
	/// </summary>
	static float OneColisSound;
	
	public GameObject _Telegraph;

	public GameObject Marker;
	float Rotor1;

	/// <summary>
	/// Scratch buffer for the seven unrounded swing values computed each frame.
	/// </summary>
	float[] angleF = new float[7];

	public AudioClip[] Hit;

	public GameObject[] AllSnarTypeList;
	
	void Awake()
	{MySelf = this;}
	
	void Update()
	{	if (AlarmBellT>0)AlarmBellT-=Time.deltaTime;
		if (OneColisSound>0)OneColisSound-=Time.deltaTime;
		if (TeamTimer>0)TeamTimer-=Time.deltaTime;
		
		
		// The phase grows by elapsed seconds and wraps by subtracting H_math.PI2 once it passes
		// that value.
		Rotor1 += Time.deltaTime;
		if (Rotor1>H_math.PI2) Rotor1-=H_math.PI2;
		for (int i=0; i<7; i++)
		{
		// Each of the seven entries is offset by i*35 before H_math.RADcos and scaled by 15, so
		// the entries swing out of step.
		angleF[i] = H_math.RADcos(Rotor1 + i*35)*15;

		// Rounded, then clamped to a window six wide shifted by i%5: i=6 gives i%5=1 and a range
		// of -2 to 4, while i=0 and i=5 both get -3 to 3.
		PFX_Officers.angle[i] = Mathf.Clamp(Mathf.RoundToInt(angleF[i]), -3 + i%5, 3 + i%5);
		}

		}


	/// <summary>
	/// Cooldown for crew screams; PutTeamScreem adds 5 seconds per scream and Update drains it.
	/// </summary>
	static float TeamTimer;

	public Transform LootTable;
	
	public GameObject SinkinPFX_prefab;
	public GameObject EpicBoomPFX_prefab;
	public GameObject MiddleBoomPFX_prefab;
	public GameObject SmallBoomPFX_prefab;
	public GameObject CollidePFX_prefab;
	public GameObject EpicWaterSplash;
	public AudioClip WaterSplashSound;
	public GameObject SinkinFast;
	public AudioClip SinkinSound;

    public GameObject FastRepair_Pref;
	public GameObject FastRELOADER_Pref;
	public GameObject Octopus;
	public GameObject Meteor;
	public GameObject Flash;
	public GameObject IceRain;

	public AudioClip[] FlashSnd;
	
	
	public AudioClip[] Shooting;
	public AudioClip[] CustomShooting;
	public AudioClip[] DeployingSails;
	public AudioClip[] BigExplose;
	public AudioClip[] TeamScreem;
	public AudioClip[] HitShip;
	public AudioClip[] WaterSplashes;
	public AudioClip magicShieldFX;
	
	public GameObject HitFX_Shield;
	
	public AudioClip[] MiddleExplose;
	public AudioClip[] SmallHit;
	
	public AudioClip treashuresound;
	public AudioClip FlameThrower;
	public AudioClip Healer;
	
	public GameObject DelayAttak;
	
	public GameObject CatchCanonball;
	public GameObject SmallWaterSplash;
	
	public GameObject MinePrefab;
	
	public static int LAST_VALUE = 222;
	
	
	
	/// <summary>
	/// Spawns a pickup of type TowarIndex holding counts items. A negative type always uses
	/// Pref_PickUp[0]; any other type gets element 1 or 2 at random, and because
	/// Random.Range(0,100) returns 0 to 99, element 1 is chosen for 51 to 99, 49 times in 100.
	/// </summary>
	public  void Put_PickUp(Vector3 where, int TowarIndex, int counts, bool InPrevCoordInvisible = false, Transform ItParent = null)
	{
		// An invisible pickup reuses the position of the previous call instead of where; a visible
		// one records its position for such a later call.
		if (InPrevCoordInvisible)
		{where = LastPickUpCrd;}
		else
		{LastPickUpCrd = where;}

		GameObject clone;

		if (TowarIndex<0)
		{clone = Instantiate(Pref_PickUp[0], where, H_math.ZeroAngle) as GameObject;}
		else if (UnityEngine.Random.Range(0,100)>50)
		{clone = Instantiate(Pref_PickUp[1], where, H_math.ZeroAngle) as GameObject;}
		else
		{clone = Instantiate(Pref_PickUp[2], where, H_math.ZeroAngle) as GameObject;}

		if (ItParent!=null) clone.transform.parent = ItParent;


		clone.GetComponent<PickUp>().Type = TowarIndex;
		clone.GetComponent<PickUp>().Count = counts;

		if (InPrevCoordInvisible)
		{
			// The hidden pickup keeps only its root: the renderer is switched off and its first
			// three children are removed. Destroy is deferred to the end of the frame, so the
			// child indices do not shift between these calls.
			clone.GetComponent<Renderer>().enabled = false;
			Destroy(clone.transform.GetChild(0).gameObject);
			Destroy(clone.transform.GetChild(1).gameObject);
			Destroy(clone.transform.GetChild(2).gameObject);
		}


		// When the static LocaLoad flag is set, children 1 and 2 are removed from every pickup,
		// visible or not.
		if (LocaLoad)
		{
			Destroy(clone.transform.GetChild(1).gameObject);
			Destroy(clone.transform.GetChild(2).gameObject);
		}
	}

	/// <summary>
	/// Restores the player's ship when NewControlling.EnemyInAGR is null, when the ship is
	/// defeated, or when anywayDO forces it. Hull and sails are first raised to a 20% floor, then
	/// get one repair step if still below 50% plus 10% per RepairLim level; crew is filled to its
	/// maximum.
	/// </summary>
	public static void HEAL_SHIP(bool anywayDO = false)
	{
		if(NewControlling.EnemyInAGR == null || MyShip.DEFEATED || anywayDO)
		{

			MyShip.DEFEATED = false;

			MyShip.sinkin = 0;

			int parus = MyShip.Max_HP_parus.Get();
			int _case = MyShip.Max_HP_case.Get();


			// Example: max hull 1000 and current 100 lifts it to 200; with RepairLim 0 the limit
			// is 500, so 200 then gains ConfigPanel.__RepairCase plus three times RepairVal in a
			// single step that is not capped at the limit.
			if (MyShip.case_HP.Get() < _case*0.2f)
			{MyShip.case_HP.Set(Mathf.RoundToInt(_case*0.2f));}

			if (MyShip.parus_HP.Get() < parus*0.2f)
			{MyShip.parus_HP.Set(Mathf.RoundToInt(parus*0.2f));}

			if (MyShip.case_HP.Get() < _case*(0.5f + 0.1f*Skills.RepairLim.Get()))
			{MyShip.case_HP+=ConfigPanel.__RepairCase + Skills.RepairVal.Get()*3;}


			if (MyShip.parus_HP.Get() < parus*(0.5f + 0.1f*Skills.RepairLim.Get()))
			{MyShip.parus_HP+=ConfigPanel.__RepairPars + Skills.RepairVal.Get()*3;}
			
			MyShip.team_HP.Set(MyShip.Max_HP_team.Get());

			// Debuffs are recomputed from the healed values: the reload penalty below half hull,
			// the slowdown below 60% sails, the freeze below 15% sails.
			MyShip.debuf_C_reload = MyShip.case_HP.Get()<_case*0.5f;
			MyShip.debuf_P_slow = MyShip.parus_HP.Get()<parus*0.6f;
			MyShip.debuf_P_freez = MyShip.parus_HP.Get()<parus*0.15f;

			// Boarding areas are switched off only when the sails end at or above 15% of their
			// maximum.
			if (!MyShip.debuf_P_freez)
			{
				MyShip.BoardingArea1.SetActive(false);
				MyShip.BoardingArea2.SetActive(false);
			}

			MyShip.RefreshShipDamageView();
		}
	}
	
	public GameObject Octopus_InCage;
	public GameObject Meteor_InCage;
	public GameObject IceRain_InCage;


	/// <summary>
	/// Spawns a ship from a ShipParams config at (SpounX, 0, SpounY) facing Angle. The surrender
	/// fraction is random in 0 to 0.4, zero for flag 1 or quests, and 0.7 to 0.9 for flag 4; here
	/// it is scaled by the config's base hull and crew maxima, so 0.3 with base hull 500 gives a
	/// hull surrender value of 150.
	/// </summary>
	public void InitShipAsPlayer(ShipParams Config, int _UniqueID, int Flag, float SpounX, float SpounY, float Angle, bool isMy, bool isAI, float TargetSpped, bool isqwest, bool isQwestChangeTeam, Loot Loot_Index = null)
	{
		if(MySelf == null)MySelf = gameObject.GetComponent<T_Core>();
	
		float MAx_surrentur_value = UnityEngine.Random.Range(0,0.4f);
		if (Flag == 1 || isqwest)MAx_surrentur_value = 0;
		else if (Flag == 4)MAx_surrentur_value = UnityEngine.Random.Range(0.7f,0.9f);
	
		// Config.CaseIndex selects the hull prefab and must be a valid index into Pref_Ranks.
		GameObject clone = Instantiate(Pref_Ranks[Config.CaseIndex], new Vector3(SpounX, 0, SpounY), Quaternion.Euler(0, Angle, 0)) as GameObject;
		
		Ship C = clone.GetComponent<Ship>();
		C.ParamsLink = Config;

		// Non-player ships get fixed negative x offsets on nine bounce entries, so bounce must
		// hold at least nine elements.
		if (!isMy)
		{
			C.bounce[0].x = -0.1f;
			C.bounce[1].x = -0.05f;
			C.bounce[2].x = -0.15f;

			C.bounce[3].x = -0.1f;
			C.bounce[4].x = -0.1f;
			C.bounce[5].x = -0.1f;
			C.bounce[6].x = -0.1f;
			C.bounce[7].x = -0.1f;
			C.bounce[8].x = -0.1f;
		}
	
		// Quest ships that change team get 100 added to their flag before it is applied below.
		if (isqwest && isQwestChangeTeam)Flag+=100;
		C.IsQwest = isqwest;

		LastSpounedShip = C;
		
		C.UniqueID = _UniqueID;

		
		if (isMy)
		{
			C.MyShootPoints.gameObject.SetActive(true);
			C.MyShootTargets.gameObject.SetActive(true);
			C.ArtefactPlacingGO.gameObject.SetActive(true);
		}
		else
		{
			// Telegraphs already on the prefab are destroyed at once and replaced with fresh,
			// unparented instances of _Telegraph.
			if (C.Telegraph_LEFT != null)
			{
				DestroyImmediate(C.Telegraph_LEFT.gameObject);
				DestroyImmediate(C.Telegraph_RIGHT.gameObject);
			}

			GameObject TeleLef = Instantiate(_Telegraph);
			C.Telegraph_LEFT = TeleLef.GetComponent<Telegraph>();
			
			GameObject TeleRig = Instantiate(_Telegraph);
			C.Telegraph_RIGHT = TeleRig.GetComponent<Telegraph>();
		}
		
		
		C.is_Me = isMy;
		C.is_AI = isAI;
		C.AI_surrender_value = Config.Base_MaxHP_Case*MAx_surrentur_value;
		C.AI_surrender_value_team = Config.Base_MaxHP_Team*MAx_surrentur_value;


		if (!isMy)
		{
			C.SetHerb(Config.Herb);
			
			// Each side's auto reload starts at its own random value from 1 to 15, so spawned
			// ships begin with staggered timers.
			C.AUTO_reload_left = UnityEngine.Random.Range(1f, 15f);
			C.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
		}
		
		C.SyncTime = 0;
		C.DEFEATED = false;

		// Previous and current target position and rotation all start at the spawn pose, so the
		// two start out equal.
		C.PrevMustBeHere = C.MustBeHere = new Vector3(SpounX, 0, SpounY);
		C.PrevMustBeRotation = C.MustBeRotation = Angle;
		
		C.SetCaseColor(Config.CaseColor);
		
		if (Loot_Index == null)
		{C.LootLink = Config.ShipLoot;}
		else
		{C.LootLink = Loot_Index;}
		
		
		C.UniqueID = _UniqueID;
		
		
		// The same flag value is applied once with false and once with true as the second
		// argument.
		C.SetFlag(Flag,false);
		C.SetFlag(Flag,true);
		
		
		C.Ship_CurrentSpeed = C.Ship_TargetSpeed = TargetSpped;
		if (isMy)
		{
			MyShip = C;

			// The player's ship starts with maxima of 10 and current values of 10000 whose key
			// strings include the hull index; ConfigPanel.CalculateShipParametrs(true) is called
			// only after MyShip points to this ship.
			C.Max_HP_case = new int_z(10);
			C.Max_HP_parus = new int_z(10);
			C.Max_HP_team = new int_z(10);
			C.case_HP = new int_z(10000, "phpc"+Config.CaseIndex);
			C.parus_HP = new int_z(10000, "phpp"+Config.CaseIndex);
			C.team_HP = new int_z(10000, "phpt"+Config.CaseIndex);

			ConfigPanel.CalculateShipParametrs(true);
		}
		else
		{
			// Other ships take their decor, maxima and full current health straight from the
			// config.
			C.SetDecor_Nose(Config.dcr_nose);
			C.SetDecor_Bort(Config.dcr_bort);
			C.SetDecor_Aura(Config.dcr_aura);
			C.SetDecor_Water(Config.dcr_watr);
			C.SetDecor_Patch(Config.dcr_ptch);
			

			C.Max_HP_case = new int_z(Config.Base_MaxHP_Case);
			C.Max_HP_parus = new int_z(Config.Base_MaxHP_Paru);
			C.Max_HP_team = new int_z(Config.Base_MaxHP_Team);

			C.case_HP = new int_z(Config.Base_MaxHP_Case);
			C.parus_HP = new int_z(Config.Base_MaxHP_Paru);
			C.team_HP = new int_z(Config.Base_MaxHP_Team);
		}


		
		
	}
	
	
	
	
	/// <summary>
	/// Spawns a ship from a hull view index with no ShipParams argument: ParamsLink is taken from
	/// the first child of ShipListLoader.SingletoneEnemy whose ID is "SYS_network". The defaults
	/// spawn the player's ship at zero speed.
	/// </summary>
	public void InitShipAsPlayer(int CaseView, int _UniqueID, int Flag, int Frac, float SpounX, float SpounY, float Angle, bool isMy = true, bool isAI = false,  float TargetSpped = 0f, bool isqwest = false, Loot Loot_Index = null)
	{
		float MAx_surrentur_value = UnityEngine.Random.Range(0,0.4f);
		if (Flag == 1 || isqwest)MAx_surrentur_value = 0;
		else if (Flag == 4)MAx_surrentur_value = UnityEngine.Random.Range(0.7f,0.9f);

		
		if(MySelf == null)MySelf = gameObject.GetComponent<T_Core>();
		
		GameObject clone = Instantiate(Pref_Ranks[CaseView], new Vector3(SpounX, 0, SpounY), Quaternion.Euler(0, Angle, 0)) as GameObject;
		
		Ship C = clone.GetComponent<Ship>();
		
		C.IsQwest = isqwest;


		LastSpounedShip = C;
		
		if (!isMy)
		{
			C.bounce[0].x = -0.1f;
			C.bounce[1].x = -0.05f;
			C.bounce[2].x = -0.15f;

			C.bounce[3].x = -0.1f;
			C.bounce[4].x = -0.1f;
			C.bounce[5].x = -0.1f;
			C.bounce[6].x = -0.1f;
			C.bounce[7].x = -0.1f;
			C.bounce[8].x = -0.1f;
		}
		
		for (int i=0; i<ShipListLoader.SingletoneEnemy.transform.childCount; i++)
		{
			if (ShipListLoader.SingletoneEnemy.transform.GetChild(i).GetComponent<ShipParams>().ID == "SYS_network")
			{
				C.ParamsLink = ShipListLoader.SingletoneEnemy.transform.GetChild(i).GetComponent<ShipParams>();
				break;
			}
		}
		
		
		C.UniqueID = _UniqueID;

		
		if (isMy)
		{
			C.MyShootPoints.gameObject.SetActive(true);
			C.MyShootTargets.gameObject.SetActive(true);
			C.ArtefactPlacingGO.gameObject.SetActive(true);
		}
		else
		{
			if (C.Telegraph_LEFT != null)
			{
				DestroyImmediate(C.Telegraph_LEFT.gameObject);
				DestroyImmediate(C.Telegraph_RIGHT.gameObject);
			}

			GameObject TeleLef = Instantiate(_Telegraph);
			C.Telegraph_LEFT = TeleLef.GetComponent<Telegraph>();
			
			GameObject TeleRig = Instantiate(_Telegraph);
			C.Telegraph_RIGHT = TeleRig.GetComponent<Telegraph>();
		}
		
		
		C.is_Me = isMy;
		C.is_AI = isAI;
		// Unlike the config overload, the surrender fraction is stored unscaled and halved for
		// crew, so 0.3 gives 0.3 and 0.15.
		C.AI_surrender_value = MAx_surrentur_value;
		C.AI_surrender_value_team = MAx_surrentur_value * 0.5f;


		if (!isMy)
		{
			C.SetHerb(0);
			C.AUTO_reload_left = UnityEngine.Random.Range(1f, 15f);
			C.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
		}
		
		C.SyncTime = 0;
		C.DEFEATED = false;

		C.PrevMustBeHere = C.MustBeHere = new Vector3(SpounX, 0, SpounY);
		C.PrevMustBeRotation = C.MustBeRotation = Angle;
		

			
		
		// Hull colour is fixed at 2 here, and non-player ships get herb 0.
		C.SetCaseColor(2);
		
		if (Loot_Index == null)
		{C.LootLink = C.ParamsLink.ShipLoot;}
		else
		{C.LootLink = Loot_Index;}
		
		
		// Flag is applied with false and Frac with true, whereas the config overload uses Flag for
		// both.
		C.SetFlag(Flag,false);
		C.SetFlag(Frac,true);
		
		
		C.Ship_CurrentSpeed = C.Ship_TargetSpeed = TargetSpped;
		
		if (isMy)
		{
			MyShip = C;
			
			Debug.Log("MyShipSetup");
			
			C.Max_HP_case = new int_z(10);
			C.Max_HP_parus = new int_z(10);
			C.Max_HP_team = new int_z(10);
			
			C.case_HP = new int_z(10000, "phpc"+CaseView);
			C.parus_HP = new int_z(10000, "phpp"+CaseView);
			C.team_HP = new int_z(10000, "phpt"+CaseView);
			
			ConfigPanel.CalculateShipParametrs(true);
		}
		else
		{
			// Other ships get 100 for every maximum and current value.
			C.Max_HP_case = new int_z(100);
			C.Max_HP_parus = new int_z(100);
			C.Max_HP_team = new int_z(100);

			C.case_HP = new int_z(100);
			C.parus_HP = new int_z(100);
			C.team_HP = new int_z(100);
		}
		
	}
	
	
	/// <summary>
	/// Places a mine at y=-0.01 with its owner and power, then two small splashes jittered within
	/// 0.05 of it, with sound only on the first.
	/// </summary>
	public void PutMine(Vector3 whereSplash, GameObject owner, float power)
	{
		whereSplash.y = -0.01f;
		GameObject Mine = Instantiate(MinePrefab, whereSplash, H_math.ZeroAngle) as GameObject;
		Mine.GetComponent<MineOnWaves>().MyMine = owner;
		Mine.GetComponent<MineOnWaves>().Immortal = false;
		Mine.GetComponent<MineOnWaves>().ItPower = power;
		PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), true);
		PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), false);
	}

	public void PutSmallWaterSplash(Vector3 whereSplash, bool WithSound)
	{
		whereSplash.y = -0.01f;
		Instantiate(SmallWaterSplash, whereSplash, H_math.ZeroAngle);

		// Integer Random.Range(0,2) excludes 2, so only clips 0 and 1 are ever used.
		if (WithSound)
		H_Sound_Music.PlayClipAt(WaterSplashes[UnityEngine.Random.Range(0,2)], whereSplash, 1, 1.2f, 11);
	}

	public void PutFlash(Vector3 whereFlash)
	{
		H_Sound_Music.PlayClipAt(FlashSnd[UnityEngine.Random.Range(0,2)], whereFlash, 1.2f, 2, 20);

		Instantiate(Flash, whereFlash, Quaternion.Euler(-90, 0, 0));

		WeatherController.FlashLight(0.5f, 1);
	}

	public void PutSinkin(Vector3 whereSinkin)
	{
		H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2, 12);

		// Vector3 is a value type, so the sound has already been placed at the caller's height
		// before the effect is lifted to y=0.03.
		whereSinkin.y = 0.03f;
		Instantiate(SinkinPFX_prefab, whereSinkin, H_math.ZeroAngle);
	}

	public void PutSinkinFast(Vector3 whereSinkin)
	{
		H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2, 10);

		whereSinkin.y = 0.03f;
		Instantiate(SinkinFast, whereSinkin, H_math.ZeroAngle);

	}
	
	public void PutEpicWaterSplash(Vector3 Where, float volume = 1.2f)
	{
		H_Sound_Music.PlayClipAt(WaterSplashSound, Where, volume, 1.2f, 14);

		// The height is forced to 0.048 only for the effect; the sound already used the caller's
		// position.
		Where.y = 0.048f;
		Instantiate(EpicWaterSplash, Where, H_math.ZeroAngle);
		
		H_camera.ShakeRegular(12);
		
	}
	
	public void PutEpicBoom(Vector3 whereBoom)
	{
		H_Sound_Music.PlayClipAt(BigExplose[UnityEngine.Random.Range(0,2)], whereBoom, 1, 1, 12);
		
		Instantiate(EpicBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
		
		H_camera.ShakeRegular(12);
		
	}
	
	public void PutTeamScreem(Vector3 whereTeam)
	{
	
		// At most one scream per window: a call while TeamTimer is positive is dropped; otherwise
		// 5 seconds are added to what remains, so -0.02 becomes 4.98, and one of the first five
		// clips plays.
		if (TeamTimer <=0)
		{
			TeamTimer+= 5;
			H_Sound_Music.PlayClipAt(TeamScreem[UnityEngine.Random.Range(0,5)], whereTeam, 1, 1, 12);
		}
	}
	
	public void PutCatchCanonball(Vector3 whereit)
	{
		Instantiate(CatchCanonball, whereit, H_math.ZeroAngle);
	}
	
	public void PutShieldHit(Vector3 whereit)
	{
		H_Sound_Music.PlayClipAt(magicShieldFX, whereit, UnityEngine.Random.Range(0.8f, 1), 2, 12);
	}
	
	/// <summary>
	/// Plays at the world origin, not at any given position.
	/// </summary>
	public void GetTreashure()
	{
		H_Sound_Music.PlayClipAt(treashuresound, Vector3.zero, 1, 3, 10);
	}
	
	public void PutMiddleBoom(Vector3 whereBoom)
	{
		Instantiate(MiddleBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
		
		H_Sound_Music.PlayClipAt(MiddleExplose[UnityEngine.Random.Range(0,2)], whereBoom, 1, 1.2f, 12);
		
		// Middle explosions shake once with 4 and regularly with 10, while small hits use only a
		// regular shake of 3.
		H_camera.ShakeOnce(4);
		H_camera.ShakeRegular(10);
		
	}
	
	public void PutSmallHit(Vector3 whereBoom)
	{
		Instantiate(SmallBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
		
		H_Sound_Music.PlayClipAt(SmallHit[UnityEngine.Random.Range(0,2)], whereBoom, 0.9f, 1.2f, 10);

		
		H_camera.ShakeRegular(3);
		
	}
	
	public void PutCollision(Vector3 whereColide)
	{
		// While the 3-second cooldown runs, collisions spawn neither an effect nor a sound.
		if (OneColisSound<=0)
		{
			OneColisSound = 3;
			Instantiate(CollidePFX_prefab, whereColide, H_math.ZeroAngle);
		
			H_Sound_Music.PlayClipAt(HitShip[UnityEngine.Random.Range(0,1)], whereColide, 1, 0.7f, 2);
		}
	}
	
	public void PutFlamethrower(Vector3 whereit)
	{
		H_Sound_Music.PlayClipAt(FlameThrower, whereit, 1, 2, 12);
	}
	
	public Material[] Ship_Cases_Mtrl;
	
	/// <summary>
	/// Hull prefabs indexed by Config.CaseIndex or CaseView in the spawn methods.
	/// </summary>
	public GameObject[] Pref_Ranks;
	public Sprite[] ShipIcons;
	public int[] ShipDescribeLoc;
	
	public GameObject[] Pref_Towers;

	public GameObject[] Pref_Artefacts;


	/// <summary>
	/// Pickup prefabs: element 0 for negative types, and 1 or 2 at random for others; Put_PickUp
	/// expects at least three children on each.
	/// </summary>
	public GameObject[] Pref_PickUp;
	
	
	
	/// <summary>
	/// Position of the last visible pickup, reused by invisible ones; it starts as the zero vector.
	/// </summary>
	private Vector3 LastPickUpCrd;
	
	
	/// <summary>
	/// Static switch that makes Put_PickUp strip children 1 and 2.
	/// </summary>
	public static bool LocaLoad;
	
	/// <summary>
	/// Maps a fixed set of faction name strings to 0 to 8 and "USA" to 23, using exact,
	/// case-sensitive comparison; any other spelling, and null, returns -1.
	/// </summary>
	public static int ParseFraction(string fractionName)
	{
		if(fractionName=="Пираты"){
			return 0;
		}
		
		if(fractionName=="Вернувшиеся"){
			return 1;
		}
		if(fractionName=="Искатели"){
			return 2;
		}
		if(fractionName=="Черное_пламя"){
			return 3;
		}
		if(fractionName=="Торговцы"){
			return 4;
		}
		if(fractionName=="Королевство"){
			return 5;
		}
		if(fractionName=="Доминион"){
			return 6;
		}
		if(fractionName=="Орден"){
			return 7;	
		}
		if(fractionName=="Протекторат"){
			return 8;
		}
		if(fractionName=="USA"){
			return 23;
		}
		return -1;
	}
	

		
}
