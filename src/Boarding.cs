/*
 * Runs a boarding fight between this ship and the ship in MyShip.UnderAbordage. The parallel crew
 * arrays are split in half: slot i is a crewman standing on this ship, and slot i+HalfCrew is the
 * boarder who fights him. BeginBattle fills the lower half. FlyHere, called on the other ship's
 * Boarding, lands boarders in the upper half. FixedUpdate runs AI choices and resolves each paired
 * sword fight. On the player's ship, Update and FixedUpdate also handle the camera, clicks, the
 * victory check and LoseOrWin, which clears the link on both ships.
 */
using UnityEngine;

public class Boarding : MonoBehaviour
{


	/// <summary>
	/// _Crew and _CrewAsCrew are indexed alike, and both must have an even length for the halves to
	/// pair up.
	/// </summary>
	public GameObject[] _Crew;
	float TimerSound=0;
public Transform CameraCentrate;
	public Crew[] _CrewAsCrew;
	public int HalfCrew=0;
	public Ship MyShip;
	/// <summary>
	/// Boarders this side may still send. BeginBattle sets it, and the AI branch of FixedUpdate
	/// spends it one at a time.
	/// </summary>
	public int_z CanFlyTeamPart;
	/// <summary>
	/// Countdown in seconds to the next AI decision, reset to a random 0.3–0.7 s.
	/// </summary>
	public float AbAI;

	/// <summary>
	/// Shows the crew idling on deck outside a fight. The boarder half is hidden, and only the
	/// first Team_Abordage-count slots of the lower half are shown, with Crew disabled so they do
	/// not act.
	/// </summary>
	public void SetupIdleTeam()
	{
		HalfCrew = _Crew.Length/2; 
		for (int z=HalfCrew;z<_Crew.Length;z++)
		{
			_Crew[z].SetActive(false);
		}
		int CNTALL = Team_managment_new.cnt_summ;
		int Cnt = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
		for (int i=0; i<_Crew.Length; i++)
		{
			
			if (i<HalfCrew)
			{
				_CrewAsCrew[i].Miss[0].playOnAwake = false;
				_CrewAsCrew[i].Miss[1].playOnAwake = false;
				_CrewAsCrew[i].Miss[2].playOnAwake = false;

				_Crew[i].SetActive( (i<Cnt) );
				_CrewAsCrew[i].Rope.SetActive(false);
				_CrewAsCrew[i].HP_bar.transform.parent.gameObject.SetActive(false);
				_CrewAsCrew[i].enabled = false;

				_CrewAsCrew[i].Men.Play("Crew_idle");
				// A random start time, speed and heading keep the idle crewmen out of step with
				// each other.
				_CrewAsCrew[i].Men["Crew_idle"].time = Random.Range(0,_CrewAsCrew[i].Men["Crew_idle"].length);
				_CrewAsCrew[i].Men["Crew_idle"].speed = Random.Range(0.8f,1.1f);
				_CrewAsCrew[i].Men["Crew_idle"].wrapMode = WrapMode.PingPong;

				_CrewAsCrew[i].Men.transform.parent.localRotation = Quaternion.Euler(0,Random.Range(0,360),0);
			}
		}
	}

	/// <summary>
	/// Sets up this side's lower half for a fight: boarders hidden, splash emission off, active
	/// count chosen, ally flag set, hit points assigned and the aiming animation started.
	/// </summary>
	public void BeginBattle(bool isme)
	{
		HalfCrew = _Crew.Length/2; 
		for (int z=HalfCrew;z<_Crew.Length;z++)
		{
			_Crew[z].SetActive(false);
		}

		int CNTALL = Team_managment_new.cnt_summ;
		// Counts of crewmen owned at each of the five ranks; on the player's ship they are
		// assigned to slots in rank order.
		int Crew1rank = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex,0);
		int Crew2rank = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex,0);
		int Crew3rank = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex,0);
		int Crew4rank = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex,0);
		int Crew5rank = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex,0);

		int Cnt = 0;
		for (int cp=0;cp<MyShip.WaterSplashBlock.transform.childCount;cp++)
		{
			MyShip.WaterSplashBlock.transform.GetChild(cp).GetComponent<ParticleSystem>().enableEmission=false;
		}

		if (MyShip.is_Me)
			Cnt = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

		if (MyShip.is_AI)
		{
			// AI example with HalfCrew 8 and CaseIndex 4: Random.Range(-2,4) yields -2..3, so Cnt
			// is 5..10, which is then clamped to 5..8. The lower clamp of 2 applies first, and
			// HalfCrew still wins if it is smaller.
			Cnt = HalfCrew-1+Random.Range(-MyShip.ParamsLink.CaseIndex/2,4); if (Cnt<=2) Cnt=2;
			if (Cnt>=HalfCrew) Cnt = HalfCrew;
		}
		// A ship that is neither the player nor AI fills its whole half and gets 1+CaseIndex/2
		// boarders to send.
		if (!MyShip.is_Me && !MyShip.is_AI)
		{
			Cnt = HalfCrew;
			CanFlyTeamPart = new int_z(1+MyShip.ParamsLink.CaseIndex/2);
		}

		int AllAlays = 0;
		for (int i=0; i<_Crew.Length; i++)
		{
			// On the player's ship the lower half is friendly. On any other ship the upper half is
			// friendly, since those are boarders from the player.
			_CrewAsCrew[i].Allay = ((i<HalfCrew && MyShip.is_Me) || (i>=HalfCrew && !MyShip.is_Me));
			_CrewAsCrew[i].SetColorAllay();
			_CrewAsCrew[i].SwordFight = false;
		}
		for (int i=0; i<HalfCrew; i++)
		{
			_CrewAsCrew[i].Rope.SetActive(false);

			_Crew[i].SetActive( (i<Cnt) );
			_CrewAsCrew[i].enabled = true;
			// The base of 4..6 applies to AI and to player crewmen beyond the total rank count;
			// those crewmen also keep a null TovLink.
			int drop = Random.Range(4,4+3);
			Tovar AddDisc = null;
			// Player ranks A1..A5 give 3..7 in slot order. For example, with 2 A1 and 3 A2, slots
			// 0–1 get 3 and slots 2–4 get 4.
			if (MyShip.is_Me)
			{
			if (i<Crew1rank) 
			 {drop = 3;AddDisc = TowarListLoad.TEAM_rank_A1;}
			else if (i<Crew1rank+Crew2rank) 
			 {drop = 4;AddDisc = TowarListLoad.TEAM_rank_A2;}
			else if (i<Crew1rank+Crew2rank+Crew3rank) 
			 {drop = 5;AddDisc = TowarListLoad.TEAM_rank_A3;}
			else if (i<Crew1rank+Crew2rank+Crew3rank+Crew4rank) 
			 {drop = 6;AddDisc = TowarListLoad.TEAM_rank_A4;}
			else if (i<Crew1rank+Crew2rank+Crew3rank+Crew4rank+Crew5rank) 
			 {drop = 7;AddDisc = TowarListLoad.TEAM_rank_A5;}
			}
			int TeamHP = MyShip.team_HP.Get();
			int MaxTeamHP = MyShip.Max_HP_team.Get();
			
			// One point is lost for each threshold the team health is below. At 45% of max it is
			// below 0.8, 0.75 and 0.5, so it loses 3, and an A3 crewman's 5 drops to 2. A value of
			// 1 or less becomes Random.Range(1,2), which is always 1.
			if (TeamHP<MaxTeamHP*0.8f) drop-=1;
			if (TeamHP<MaxTeamHP*0.75f) drop-=1;
			if (TeamHP<MaxTeamHP*0.5f) drop-=1;
			if (TeamHP<MaxTeamHP*0.4f) drop-=1;
			if (TeamHP<MaxTeamHP*0.25f) drop-=1;
			if (drop<=1) drop = Random.Range(1,1+1);
			
			if (MyShip.is_Me) _CrewAsCrew[i].TovLink = AddDisc;
			// This runs after the health penalty, so remote players' crewmen always get 7, that is
			// 140 HPmul20.
			if (!MyShip.is_Me && !MyShip.is_AI) drop=7;

			_CrewAsCrew[i].HPmul20 = drop*20;
			
			_CrewAsCrew[i].PrecisTime = Random.Range(0f,1.5f);

			if (MyShip.is_Me)
			{
				// Setting this to the threshold makes the next Update exceed it and start the
				// battle music at once.
				FightSoundLooper = 15.4f;
			}
			
			AllAlays+= drop*20;
			
			_CrewAsCrew[i].SetColorAllay();
			_CrewAsCrew[i].HP_bar.transform.parent.gameObject.SetActive(true);
			_CrewAsCrew[i].Shield.gameObject.SetActive(false);
			_CrewAsCrew[i].Reload.gameObject.SetActive(false);
			_CrewAsCrew[i].Priored.gameObject.SetActive(false);

			_CrewAsCrew[i].HP_bar.SetActive(true);
			_CrewAsCrew[i].Men.Play("Crew_AimPist");
			_CrewAsCrew[i].Men["Crew_AimPist"].speed = Random.Range(0.8f,1.1f);
			
			_CrewAsCrew[i].RefreshHP();
		}
		



		if (MyShip.is_Me)
		{
			// Crewmen left over after filling the deck may be sent across. For example, 12 owned
			// with HalfCrew 8 gives 4. The value is capped by the opponent's full crew array
			// length, and the fly button shows only when it is above zero.
			int CntCe = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage,0); 
			CntCe-=HalfCrew;
			if (CntCe<=0) CntCe=0;
			if (CntCe>MyShip.UnderAbordage.BoardingMAIN._Crew.Length) CntCe = MyShip.UnderAbordage.BoardingMAIN._Crew.Length;
			CanFlyTeamPart = new int_z(CntCe);

			NewControlling.singletone.Abordage_FlyBtn.SetActive(CanFlyTeamPart.Get()>0);
			NewControlling.singletone.Abordage_FlyCnt.text = CanFlyTeamPart.Get().ToString();


			NewControlling.singletone.Abordage_Hint.SetActive(true);
			NewControlling.singletone.Abordage_Hint.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = H_Localization.GetTextLang("HintBoarding").Replace("##","\n");
		}
		else if (MyShip.is_AI)
		{
			// AI gets CaseIndex plus -1..1 boarders, but never fewer than 2.
			CanFlyTeamPart = new int_z(Random.Range(-1,2)+MyShip.ParamsLink.CaseIndex);
			if (CanFlyTeamPart.Get()<2) CanFlyTeamPart.SetNoSave(2);
		}
	}
	

	/// <summary>
	/// Called on the boarded ship's Boarding. It finds the first defender slot that is active,
	/// alive and has no boarder yet, then activates that boarder and returns true. It returns false
	/// when no slot qualifies. Allay comes from the caller.
	/// </summary>
	public bool FlyHere (bool Allay)
	{
		for (int mo=0;mo<HalfCrew;mo++)
		{
			if (!_Crew[mo+HalfCrew].activeSelf) if (_Crew[mo].activeSelf) if (_CrewAsCrew[mo].HPmul20>0)
			{
				_Crew[mo+HalfCrew].SetActive(true);
				_CrewAsCrew[mo+HalfCrew].enabled = true;
				_CrewAsCrew[mo+HalfCrew].Men.gameObject.SetActive(true);

				// 57.29578 is 180/π, so the angle toward the sending ship is turned into degrees,
				// then offset by the hull rotation and a near-180 random turn.
				float fl = H_math.GetAngle2D(transform.position.x,transform.position.z,MyShip.UnderAbordage.BoardingMAIN.transform.position
				                         .x,MyShip.UnderAbordage.BoardingMAIN.transform.position.z);
				fl*=(57.29578f);
				fl+=90f-MyShip.Ship_RotationCurr360+Random.Range(170f,190f);

				_CrewAsCrew[mo+HalfCrew].Men.transform.parent.localRotation = Quaternion.Euler(0,fl,0);
				int TeamHP = MyShip.UnderAbordage.team_HP.Get();
				int MaxTeamHP = MyShip.UnderAbordage.Max_HP_team.Get();
				// The boarder's strength comes from the sending ship's team health. It starts at 7
				// and uses the same thresholds as BeginBattle.
				int drop = 7;
				if (TeamHP<MaxTeamHP*0.8f) drop-=1;
				if (TeamHP<MaxTeamHP*0.75f) drop-=1;
				if (TeamHP<MaxTeamHP*0.5f) drop-=1;
				if (TeamHP<MaxTeamHP*0.4f) drop-=1;
				if (TeamHP<MaxTeamHP*0.25f) drop-=1;
				if (drop<=1) drop = Random.Range(1,1+1);

				_CrewAsCrew[mo+HalfCrew].HPmul20 = drop*20;
				_CrewAsCrew[mo+HalfCrew].RefreshHP();

				_CrewAsCrew[mo+HalfCrew].Allay = Allay;
				_CrewAsCrew[mo+HalfCrew].SetColorAllay();
				// FixedUpdate only turns this boarder toward his opponent once FlyTimer equals 0.
				_CrewAsCrew[mo+HalfCrew].FlyTimer = 1.4f;
				_CrewAsCrew[mo+HalfCrew].HP_bar.transform.parent.gameObject.SetActive(false);
				_CrewAsCrew[mo+HalfCrew].Rope.SetActive(true);

				_CrewAsCrew[mo+HalfCrew].Rope.GetComponent<Animation>().Play("RopeNew");
				_CrewAsCrew[mo+HalfCrew].Men.Play("Crew_Fly");

				_CrewAsCrew[mo].SwitchSword(true);
				// FixedUpdate deals a 6-point hit whenever this value is below zero during a sword
				// fight. The boarder starts at 2.5 against the defender's 5.
				_CrewAsCrew[mo].SwordWithDamage = 5f;
				_CrewAsCrew[mo+HalfCrew].SwordWithDamage = 2.5f;

				return true;
			}
		}
		return false;
	}

	void Start()
	{

	}

	/// <summary>
	/// Time since the battle music last started; above 15.4 s it is played again.
	/// </summary>
	public float FightSoundLooper = 15.4f;

	void Update()
	{
		if (MyShip.is_Me)
			if (MyShip.UnderAbordage!=null)
		{
			FightSoundLooper+=Time.deltaTime;
			if (FightSoundLooper>15.4f)
			{
				H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingFightBG,transform.position,0.88f , 5f,15f);
				FightSoundLooper=0;
			}

			Vector3 vectr = CameraCentrate.position;
			// The camera centre eases toward a point weighted 9:1 toward this ship over the
			// opponent's Boarding.
			Vector3 vectrNew = (transform.position*9 + MyShip.UnderAbordage.BoardingMAIN.transform.position)*0.1f;
			H_math.Flow(ref vectr,vectrNew,19,20);
			CameraCentrate.position = vectr;
		}

		// On a click outside the GUI, this finds the living active crewman nearest the cursor in
		// screen space, on either Boarding, and calls ACT_ANY(false) on him. With finddist
		// starting at 10000, only crewmen within 100 screen units can be picked.
		if (MyShip.is_Me)
		if (H_input.Click[0]) if (!H_input.OnGui)
		if (T_Core.MyShip.UnderAbordage!=null)
		{
			float finddist=10000f;
			GameObject Near = null;
			for (int i=0; i<_CrewAsCrew.Length; i++)
			{
				if (_Crew[i].activeSelf && _CrewAsCrew[i].HPmul20>0)
				{
					Vector3 f = new Vector3(H_math.WorldToScreenPos(_Crew[i].transform.position).x- H_input.MMcoord.x     ,
					                        H_math.WorldToScreenPos(_Crew[i].transform.position).y- H_input.MMcoord.y    ,0f);
					f = new Vector3(f.x,f.y,0f);
					if (f.sqrMagnitude<finddist)
					{
						finddist = f.sqrMagnitude;
						Near = _Crew[i];
					}
				}
			}

			for (int i=0; i<MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew.Length; i++)
			{
				if (MyShip.UnderAbordage.BoardingMAIN._Crew[i].activeSelf && MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].HPmul20>0)
				{
					Vector3 f = new Vector3(H_math.WorldToScreenPos(MyShip.UnderAbordage.BoardingMAIN._Crew[i].transform.position).x- H_input.MMcoord.x     ,
					                        H_math.WorldToScreenPos(MyShip.UnderAbordage.BoardingMAIN._Crew[i].transform.position).y- H_input.MMcoord.y    ,0f);
					f = new Vector3(f.x,f.y,0f);
					if (f.sqrMagnitude<finddist)
					{
						finddist = f.sqrMagnitude;
						Near = MyShip.UnderAbordage.BoardingMAIN._Crew[i];
					}
				}
			}
			if (Near!=null)
				Near.GetComponent<Crew>().ACT_ANY(false);
		}


		if (MyShip.is_Me)
		{


			if (MyShip.DEFEATED || MyShip.UnderAbordage.DEFEATED) LoseOrWin();
		}

	}

	/// <summary>
	/// Ends the boarding on both ships and restores normal camera, splash, and view state. The
	/// opponent's UnderAbordage is cleared before this ship's own, because after that the opponent
	/// is no longer reachable.
	/// </summary>
	public void LoseOrWin()
	{
		NewControlling.singletone.Abordage_FlyBtn.SetActive(false);
		NewControlling.singletone.Abordage_Hint.SetActive(false);

		Auto_camera.singletone.enabled = true;
		for (int cp=0;cp<MyShip.WaterSplashBlock.transform.childCount;cp++)
		{
			MyShip.WaterSplashBlock.transform.GetChild(cp).GetComponent<ParticleSystem>().enableEmission=true;
		}
		MyShip.BoardingArea1.SetActive(false);
		MyShip.BoardingArea2.SetActive(false);
		MyShip.UnderAbordage.BoardingArea1.SetActive(false);
		MyShip.UnderAbordage.BoardingArea2.SetActive(false);
		
		H_camera.CurCamera.Exit_firstPerson();
		MyShip.UnderAbordage.BoardingMAIN.enabled = false;
		MyShip.UnderAbordage.UnderAbordage = null;
		MyShip.UnderAbordage.SetShipView(0);
		MyShip.UnderAbordage = null;
		MyShip.SetShipView(0);
		this.enabled = false;
	}
	void FixedUpdate()
	{
		// AI decisions run for AI ships, and for non-player ships whose MultiplayerName has fewer
		// than 2 characters.
		if (MyShip.is_AI || (!MyShip.is_Me && !MyShip.is_AI && MyShip.MultiplayerName.Length<2) )
		if (MyShip.UnderAbordage!=null)
		{ 
			AbAI-=Time.fixedDeltaTime;
			if (AbAI<0)
			{
				AbAI = Random.Range(0.3f,0.7f);
				// Random.Range(0,100) yields 0..99, so >95 gives a 4% chance per decision to send
				// a boarder. Likewise, >75 gives 24% for prioritised crewmen and >92 gives 8% for
				// the rest.
				if (Random.Range(0,100)>95) if (CanFlyTeamPart.Get()>0)
				{
					CanFlyTeamPart-=1;
					MyShip.UnderAbordage.BoardingMAIN.FlyHere(false);
				}

				for (int z=0;z<HalfCrew;z++) if (_CrewAsCrew[z].ImPriored) if (Random.Range(0,100)>75) _CrewAsCrew[z].ACT_ANY(true);

				for (int z=0;z<HalfCrew;z++) if (!_CrewAsCrew[z].ImPriored) if (Random.Range(0,100)>92) _CrewAsCrew[z].ACT_ANY(true);
				
				bool LeafPeapleExist = false;
				for (int z=HalfCrew;z<_Crew.Length;z++) if (_Crew[z].activeSelf && _CrewAsCrew[z].HPmul20>0)
				{LeafPeapleExist = true; break;}

				for (int z=0;z<MyShip.UnderAbordage.BoardingMAIN.HalfCrew;z++) if (MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].ImPriored) MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].ACT_ANY(true);

				// With no living boarders here, it twice picks the opponent's active,
				// non-prioritised defender with the lowest positive HPmul20. Because the test is
				// <=, ties go to the later slot. Otherwise, each non-prioritised boarder acts with
				// a 49% chance.
				if (!LeafPeapleExist)
				{
					for (int kr=0;kr<2;kr++)
					{
					int MinHP = 500;
					Crew ZelCrew = null;
					for (int z=0;z<MyShip.UnderAbordage.BoardingMAIN.HalfCrew;z++) if (MyShip.UnderAbordage.BoardingMAIN._Crew[z].activeSelf && !MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].ImPriored)
					if (MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].HPmul20>0 && MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].HPmul20<=MinHP)
						{ZelCrew = MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z];MinHP = MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[z].HPmul20;}
					if (ZelCrew!=null) ZelCrew.ACT_ANY(true);
					}
				}
				else
				for (int z=HalfCrew;z<_Crew.Length;z++) if (Random.Range(0,100)>50 && !_CrewAsCrew[z].ImPriored) 
					_CrewAsCrew[z].ACT_ANY(true);
			}
		}

		// Runs on every ship. Each defender i fights boarder i+HalfCrew: whoever is swinging with
		// a timer below zero deals 6 damage to the other and resets the timer to 5.
		for (int i=0;i<HalfCrew;i++)
		{
		 if (_CrewAsCrew[i].HPmul20>0 && _CrewAsCrew[i+HalfCrew].HPmul20>0) if (_CrewAsCrew[i].SwordFight) if (_CrewAsCrew[i].SwordWithDamage<0)     {  _CrewAsCrew[i+HalfCrew].GetDamage(6); _CrewAsCrew[i].SwordWithDamage = 5f;   }
		 if (_CrewAsCrew[i].HPmul20>0 && _CrewAsCrew[i+HalfCrew].HPmul20>0) if (_CrewAsCrew[i+HalfCrew].SwordFight) if (_CrewAsCrew[i+HalfCrew].SwordWithDamage<0) { _CrewAsCrew[i].GetDamage(6);  _CrewAsCrew[i+HalfCrew].SwordWithDamage = 5f;   }
		 if (_CrewAsCrew[i].SwordFight)
		 if (_CrewAsCrew[i].HPmul20>0)
		 {
			// The defender turns gradually toward his boarder, using the same degree conversion as
			// FlyHere.
			float angl = H_math.GetAngle2D(_Crew[i].transform.localPosition.x,_Crew[i].transform.localPosition.y,_Crew[i+HalfCrew].transform.localPosition.x,_Crew[i+HalfCrew].transform.localPosition.y);
			angl*=(57.29578f);
			angl+=90f;
			float curang = _CrewAsCrew[i].Men.transform.parent.localRotation.eulerAngles.y;
			H_math.AngularFlow_GRAD(ref curang,angl,1,2);
			_CrewAsCrew[i].Men.transform.parent.localRotation = Quaternion.Euler(0,curang,0);
		 }

		 if (_CrewAsCrew[i+HalfCrew].SwordFight) if (_CrewAsCrew[i+HalfCrew].FlyTimer==0) if (_CrewAsCrew[i+HalfCrew].HPmul20>0) if (_CrewAsCrew[i].HPmul20>0)
		 {
		  if (TimerSound>0)	TimerSound-=Time.deltaTime;

			// The boarder turns to the defender's heading plus 180, so the two face each other.
			float angp = _CrewAsCrew[i].Men.transform.parent.localRotation.eulerAngles.y+180;
			float curang = _CrewAsCrew[i+HalfCrew].Men.transform.parent.localRotation.eulerAngles.y;
			H_math.AngularFlow_GRAD(ref curang,angp,1,2);
			_CrewAsCrew[i+HalfCrew].Men.transform.parent.localRotation = Quaternion.Euler(0,curang,0);
			if (_CrewAsCrew[i+HalfCrew].SwordHit<=0)
			{
				_CrewAsCrew[i+HalfCrew].SwordHit=Random.Range(0.4f,0.7f);
				// 0..59 is split into six equal bands of 10. Even bands have the boarder attack
				// and the defender block, odd bands the reverse, with variants 1–3. Sword sounds
				// are limited by TimerSound to one per 0.05–0.3 s.
				int attacktype = Random.Range(0,6*10);

				if (TimerSound<=0)
				{
					H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingSword[Random.Range(0,T_Core.MySelf.BoardingSword.Length)],transform.position,0.25f,2f,5f);
					TimerSound =Random.Range(0.05f,0.3f);
				}

				if (attacktype<1*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_A1");
				 _CrewAsCrew[i].Men.Play("Crew_D1");
				}
				else if (attacktype<2*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_D1");
				 _CrewAsCrew[i].Men.Play("Crew_A1");
				}
				else if (attacktype<3*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_A2");
				 _CrewAsCrew[i].Men.Play("Crew_D2");
				}
				else if (attacktype<4*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_D2");
				 _CrewAsCrew[i].Men.Play("Crew_A2");
				}
				else if (attacktype<5*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_A3");
				 _CrewAsCrew[i].Men.Play("Crew_D3");
				}
				else if (attacktype<6*10) 
				{
				 _CrewAsCrew[i+HalfCrew].Men.Play("Crew_D3");
				 _CrewAsCrew[i].Men.Play("Crew_A3");
				}
				
			}
		 }
		}


		if (MyShip.is_Me)
		if (MyShip.UnderAbordage!=null)
		{
			// OtherLeaft is set while any player-side crewman is active and alive: this ship's
			// lower half or the boarders on the opponent's ship. MeLeaft is set for the opponent's
			// side: boarders here or the opponent's lower half.
			bool OtherLeaft = false;
			bool MeLeaft = false;
			for (int i=0;i<HalfCrew;i++) if (_Crew[i].activeSelf && _CrewAsCrew[i].HPmul20>0) {OtherLeaft = true; break;}
			for (int i=MyShip.UnderAbordage.BoardingMAIN.HalfCrew;i<MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew.Length;i++) if (MyShip.UnderAbordage.BoardingMAIN._Crew[i].activeSelf && MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].HPmul20>0) {OtherLeaft = true;break;}

			for (int i=HalfCrew;i<_Crew.Length;i++) if (_Crew[i].activeSelf && _CrewAsCrew[i].HPmul20>0) {MeLeaft = true; break;}
			for (int i=0;i<MyShip.UnderAbordage.BoardingMAIN.HalfCrew;i++) if (MyShip.UnderAbordage.BoardingMAIN._Crew[i].activeSelf && MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].HPmul20>0) {MeLeaft = true;break;}
			
			if (MeLeaft && !OtherLeaft)
			{
				MyShip.team_HP.Set(0);
				if (MyShip.is_Me) Journal.Stat_Abordaged_fail+=1;
			}
			else
			{
			   // If both sides are empty at once, this victory branch runs, because MeLeaft is
			   // false.
			   if (!MeLeaft)
			   {if (MyShip.is_Me)
			    {
					NewControlling.singletone.WasUnderBoarding = MyShip.UnderAbordage;

				    // Each BRcannot marker shows that option is unavailable: repair when sails and
				    // hull are full, crew refill when crew across four slot types reaches
				    // __TeamMAX, and trophy when that ship type is already owned.
				    NewControlling.singletone.BRcannotRepair.SetActive(T_Core.MyShip.parus_HP.Get()==T_Core.MyShip.Max_HP_parus.Get() && T_Core.MyShip.case_HP.Get()==T_Core.MyShip.Max_HP_case.Get());
					int CEL = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage,0);
					CEL += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon,0);
					CEL += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus,0);
					CEL += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded,0);
				    NewControlling.singletone.BRcannotDobor.SetActive(CEL>=ConfigPanel.__TeamMAX);

					int GoodCnt = 0;int BestIndex = -1;
					// BestIndex is the matching SHIP entry's index plus 1, or -1 if none matches.
					// For example, CaseIndex 3 gives BestIndex 4 and Needst = round(4*1.3+2) = 7.
					// With no match, round(0.7) = 1.
					for (int z=0; z<ConfigPanel.Singleton.TowarsList.childCount; z++)
					{
					 Tovar ToT = ConfigPanel.Singleton.TowarsList.GetChild(z).GetComponent<Tovar>();
					 if (ToT._Type == AWE_global.SlotType.SHIP) if (ToT._UnvrsalSysIndex == MyShip.UnderAbordage.ParamsLink.CaseIndex)
					 {
					  BestIndex = ToT._UnvrsalSysIndex + 1;
					  GoodCnt = ConfigPanel.GetTowarCountUNIVERSAL(ToT._SysIndex,0);
					  	NewControlling.singletone.TrophyShipIcon.sprite = ConfigPanel.GetIconTovar(ToT);
					  break;
					 }
					}
	  				NewControlling.singletone.BRcannotTrophy.SetActive(GoodCnt>0);
					
					int Needst = Mathf.RoundToInt(BestIndex*1.3f+2);
					NewControlling.singletone.TrophyShipTextCount.text = H_Localization.GetTextLang("TrophyShip_desc").Replace("777",Needst.ToString()).Replace("##","\n");
					
					if (GoodCnt>0)
					{
						NewControlling.singletone.TrophyShipProgress.fillAmount = 0;
						NewControlling.singletone.CountToTrophy.text = string.Empty;
					}
					else
					{
					int RecordCnt = 0; 
					// Progress toward the trophy comes from the saved counter keyed by "recTroph"
					// plus BestIndex.
					H_Core.LOAD_Zerg_int("recTroph"+BestIndex.ToString(),ref RecordCnt,0,0);
					NewControlling.singletone.TrophyShipProgress.fillAmount = (float)RecordCnt/(float)Needst;
					NewControlling.singletone.CountToTrophy.text = RecordCnt.ToString()+"/"+Needst.ToString();
					}
					
					// The result panel opens if at least one option is available. When all three
					// are blocked, AditionalRevard is called instead.
					if (!NewControlling.singletone.BRcannotRepair.activeSelf || !NewControlling.singletone.BRcannotDobor.activeSelf || !NewControlling.singletone.BRcannotTrophy.activeSelf)
					NewControlling.singletone.BoardingResult.SetActive(true); else NewControlling.singletone.AditionalRevard();

					Journal.Stat_Abordaged +=1;

					// If the defeated ship came from an enabled event whose next script step has
					// cmd 14, that step's counter goes up by one.
					if (MyShip.UnderAbordage.InitedFromHere!=null) if (MyShip.UnderAbordage.InitedFromHere.ENABLE.Get()==1)
					{
					 int LocEx = MyShip.UnderAbordage.InitedFromHere.EXE.Get();
					 if (LocEx+1<MyShip.UnderAbordage.InitedFromHere.SCR.Length) if (MyShip.UnderAbordage.InitedFromHere.SCR[LocEx+1].cmd ==14) 
							MyShip.UnderAbordage.InitedFromHere.SCR[LocEx+1].param_int_save+=1;
					}

					// Subtracting 100 up to three times folds 101 and 201 onto 1. For example, 205
					// becomes 105, then 5.
					int MyFr = MyShip.UnderAbordage.FracIndex; if (MyFr>100) MyFr-=100; if (MyFr>100) MyFr-=100; if (MyFr>100) MyFr-=100;
					foreach (NewEvent ZepEv in Events.Singletone.NewEventsList) if (ZepEv.ENABLE.Get()==1)
					{
						int Local_Ex = ZepEv.EXE.Get();
						// Scans each enabled event from its current step. A current step marked
						// WAIT is skipped, and the scan stops at the next DO or WAIT step. The
						// first cmd 27 step for this faction, or for -1 meaning any, is counted
						// once.
						for (int t=Local_Ex;t<ZepEv.SCR.Length;t++)
						{ 
						if ((t==Local_Ex && !ZepEv.SCR[t].WAIT) || t!=Local_Ex) { 	if (ZepEv.SCR[t].DO || ZepEv.SCR[t].WAIT ) break;
							
							if (ZepEv.SCR[t].cmd == 27)
							{
							 if (ZepEv.SCR[t].param_int[0]==-1 || MyFr==ZepEv.SCR[t].param_int[0])
							 {ZepEv.SCR[t].param_int_save+=1;break;}
							}
						}
						}
					}
				    }
					if (!MyShip.UnderAbordage.is_AI)
					if (!MyShip.UnderAbordage.is_Me)
					{
						H_Network.singletone.AbordLoser(MyShip.UnderAbordage.UniqueID);
					}
					// The opponent's team health is zeroed, and ShpFrmClnt is sent with its id and
					// current hull health.
					MyShip.UnderAbordage.team_HP.Set(0);
					H_Network.singletone.ShpFrmClnt(MyShip.UnderAbordage.UniqueID,MyShip.UnderAbordage.case_HP.Get(),0,false);
			   }
			}
			// Both victory and defeat end the boarding through LoseOrWin.
			if (!OtherLeaft || !MeLeaft) LoseOrWin();
		}

	}


}
