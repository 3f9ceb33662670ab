/*
 * Starts broadside salvos, tears a ship down, and sets a ship up when it spawns. CTRL_Shoot checks
 * the first target of each side's Telegraph and fills that side's salvo fields: shot count,
 * ammunition Tovar, precision and target GameObject. It can also send a network RPC, and it
 * returns which side fired. Start branches on is_Me, IsTower and is_AI to set the ship's ID,
 * faction, defences, HP, marker, artefacts and loot rolls. It also sets ShootPrecission_z, the
 * base accuracy that CTRL_Shoot reads later. OnDestroy removes the telegraphs and marker and
 * refreshes the ship list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class Ship : MonoBehaviour {

	/// <summary>
	/// Handles the left side first, then the right, each with the same steps. A side fires only if
	/// its flag is set and its first target is alive and has a FracIndex more than 50 away from
	/// this ship's. ShootCount and MultiplayerPrecission override the computed values when they are
	/// not at their defaults.
	/// </summary>
	public int CTRL_Shoot(Tovar CanonTovar, bool LeftBort = true, bool RightBort = true, float Prec_mul = 1f, bool SendMultiplayer = true, float MultiplayerPrecission = -1, int ShootCount = -1) {

		// Picks the cannonball prefab by the ammunition's universal index. An index past the end
		// of AllSnarTypeList aborts the whole call before either side is touched.
		if (CanonTovar._UnvrsalSysIndex < T_Core.MySelf.AllSnarTypeList.Length) CanonBall_pref = T_Core.MySelf.AllSnarTypeList[CanonTovar._UnvrsalSysIndex]; // pref //
		else {
			return 0;
		}
		
		// Holds the return value: 0 if no side fired, 1 if the left fired, -1 if the right fired.
		int Bort = 0;
	
		// Unlike the right-side test, this one does not null-check Telegraph_LEFT itself. The
		// FracIndex gap of more than 50 separates sides that Start shifts by 100 or 200.
		if (LeftBort &&
            Telegraph_LEFT.MyTargets[0] != null &&
            !Telegraph_LEFT.MyTargets[0].DEFEATED &&
            Mathf.Abs(Telegraph_LEFT.MyTargets[0].FracIndex - this.FracIndex) > 50)
        {

			// Set as soon as a valid left target exists, even if the boarding check below then
			// returns.
			telegrCulldownL = 7f;
			
			// ЗДЕСЬ НЕЛЬЗЯ СТРЕЛЯТЬ ТАК КАК СТОИМ УПОРОМ //
			if (UnderAbordage != null) {
				// Scans every telegraph target, not only the first. Returning 0 here leaves the
				// right side unevaluated as well.
				for (int i = 0; i < Telegraph_LEFT.MyTargets.Length; i++) {
					if (Telegraph_LEFT.MyTargets[i] == UnderAbordage) return 0;
				}
			}
			
			if (is_Me) {
				NewControlling.NoShootsYet = false;
				T_Core.MySelf.PutTeamScreem(this.transform.position);
				NewControlling.SelectedAmunition_indexDEC = NewControlling.SelectedAmunition_index;
			}
			
			// Salvo size comes from the first source that applies: an explicit ShootCount, the
			// player's configured count, the template's base count, or the number of shoot points.
			if (ShootCount != -1) {
				ZalpLeftMAX = ZalpLeft = ShootCount;
			}
			else
			if (is_Me) {
				ZalpLeftMAX = ZalpLeft = (ConfigPanel.__CanonsShootCount);
			}
			else
			if (ParamsLink != null) {
				// Only ZalpLeft is set on this path, so ZalpLeftMAX keeps whatever value it
				// already had.
				ZalpLeft = ParamsLink.Base_Shoot_count;
			}
			else {
				ZalpLeftMAX = ZalpLeft = (MyShootPointCount);
			} 
			
			ZalpLeft_CANON_TOVAR = CanonTovar;
			
			float precisionDebuff = 0f;
			// Towers as targets skip the heading penalty, so precisionDebuff stays 0.
			if (!Telegraph_LEFT.MyTargets[0].IsTower) {
			
				float Target_Left = Telegraph_LEFT.MyTargets[0].Ship_RotationCurr;
                float MyTrueShipRotation_Left = this.Ship_RotationCurr;

                // The second heading is this ship's rotation turned half a turn. The checks below
                // therefore compare both the ship's heading and its reverse against the target's
                // heading.
                float MyTrueShipRotation2_Left = Ship_RotationCurr - H_math.PI;

                int bcLeftDebuff = 0;
                int bcRightDebuff = 0;
		       float debuffLeft;
		             // Each call with a larger threshold adds to the penalty when the helper
		             // returns non-zero. The four thresholds add 5, 5, 5 and 15, so each sum
		             // ranges from 0 to 30.
		             debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Left, Target_Left, 0.2617994f);
				if (debuffLeft != 0){bcLeftDebuff = bcLeftDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Left, Target_Left, 0.61086524f);
				if (debuffLeft != 0){bcLeftDebuff = bcLeftDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Left, Target_Left, 0.87266463f);
				if (debuffLeft != 0){bcLeftDebuff = bcLeftDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Left, Target_Left, 1.9198622f);
				if (debuffLeft != 0){bcLeftDebuff = bcLeftDebuff+15;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Left, Target_Left, 0.2617994f);
				if (debuffLeft != 0){bcRightDebuff = bcRightDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Left, Target_Left, 0.61086524f);
				if (debuffLeft != 0){bcRightDebuff = bcRightDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Left, Target_Left, 0.87266463f);
				if (debuffLeft != 0){bcRightDebuff = bcRightDebuff+5;}

				debuffLeft = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Left, Target_Left, 1.9198622f);
				if (debuffLeft != 0){bcRightDebuff = bcRightDebuff+15;}

                // The sums are divided with integer division: a sum of 5 gives 1. The right sum is
                // compared with the already divided left value. For example, a left sum of 30
                // gives 10, and a right sum of 15 exceeds 10, so the result becomes 5.
                precisionDebuff = 0f;
                if (bcLeftDebuff > precisionDebuff) {
                    precisionDebuff = bcLeftDebuff/3;
                }
                if (bcRightDebuff > precisionDebuff) {
                    precisionDebuff = bcRightDebuff/3;
                }
			}
            ///////////
			if (is_Me) {
				Journal.Stat_Canonballs += ZalpLeft;
				if (CanonTovar._damage_TYPE == 1) Journal.SNAKE_pois_canonb += ZalpLeft;
				if (CanonTovar._damage_parus > CanonTovar._damage_case && CanonTovar._damage_parus > CanonTovar._damage_team) Journal.SPIDER_knipp_canonb += ZalpLeft;

				// Target zone 0 adds 20, zone 1 is neutral and zone 2 subtracts 20. For example, a
				// base of 50, a debuff of 10 and zone 0 give 60.
				if (Telegraph_LEFT.MyTargZone[0] == 0) {
					ZalpLeft_Precission = ShootPrecission_z - precisionDebuff + 20;
				}
				else
				if (Telegraph_LEFT.MyTargZone[0] == 1) {
					ZalpLeft_Precission = ShootPrecission_z - precisionDebuff;
				}
				else {
					if (Telegraph_LEFT.MyTargZone[0] == 2) {
						ZalpLeft_Precission = ShootPrecission_z - precisionDebuff - 20;
					}
					
					// For the player, any zone other than 0 or 1 counts as a far shot. With a hawk
					// score of at least 100, that shot also gets 20 back.
					Journal.HAWK_far_shoot += ZalpLeft;
					
					if (Journal.hawk >= 100) {
						ZalpLeft_Precission += 20;
					}
				}
			}
			else
			{
				if (Telegraph_LEFT.MyTargZone[0] == 0) {
					ZalpLeft_Precission = ShootPrecission_z - precisionDebuff + 20;
				}
				else
				if (Telegraph_LEFT.MyTargZone[0] == 1) {
					ZalpLeft_Precission = ShootPrecission_z - precisionDebuff;
				}
				else
				if (Telegraph_LEFT.MyTargZone[0] == 2) {
					ZalpLeft_Precission = ShootPrecission_z - precisionDebuff - 20;
				}
			}

			// The target's own modifier is a percentage. With 60 against the player and
			// __PrecissionOnUs of 80, the result is 60 * 0.01 * 80 = 48.
			if (Telegraph_LEFT.MyTargets[0].is_Me) {
				ZalpLeft_Precission = ZalpLeft_Precission*0.01f*ConfigPanel.__PrecissionOnUs;
			}
			else if (Telegraph_LEFT.MyTargets[0].ParamsLink != null) {
				ZalpLeft_Precission = ZalpLeft_Precission*0.01f*Telegraph_LEFT.MyTargets[0].ParamsLink._PrecissionOnUs;
			}

			ZalpLeft_Precission *= Prec_mul;
			ZalpLeft_Precission *= WeatherController.WEA_PrecissinOffset;

			// A positive value replaces everything computed above. The default of -1 keeps the
			// local result.
			if (MultiplayerPrecission > 0) {
				ZalpLeft_Precission = MultiplayerPrecission;
			}

			if (is_Me) {
				// Adds shots times precision percent, rounded: 10 shots at 48 add 5.
				Journal.Stat_CanonballsMiss += Mathf.RoundToInt(ZalpLeft * 0.01f * ZalpLeft_Precission);
			}
			
			TargetLeft = Telegraph_LEFT.MyTargets[0].gameObject;

			if (Telegraph_LEFT.MyTargets[0].is_Me) {
				// Rings only when the shared timer has run down to zero or below, then restarts it
				// at 7, so repeated salvos at the player do not stack the sound.
				if (T_Core.AlarmBellT <= 0f) {
					T_Core.AlarmBellT = 7f;
					H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_LEFT.MyTargets[0].transform.position, UnityEngine.Random.Range(0.18f, 0.23f), 3, 25);
				}
			}
			
			// A right-side salvo later in this call overwrites this value with -1.
			Bort = 1;

			// Sends the shooter and target IDs, the ammunition system index, the zone, the final
			// precision and the shot count. The receiver can pass the precision back in as
			// MultiplayerPrecission.
			if (SendMultiplayer && Telegraph_LEFT != null) {
				H_Network.ShootRPC_call_Left(UniqueID, Telegraph_LEFT.MyTargets[0].UniqueID, CanonTovar._SysIndex, Telegraph_LEFT.MyTargZone[0], ZalpLeft_Precission, ZalpLeft);
			}
		}

		// The right side repeats the left-side logic using its own Telegraph, Zalp fields and
		// cooldown.
		if (	RightBort && Telegraph_RIGHT != null &&
                Telegraph_RIGHT.MyTargets[0] != null &&
                !Telegraph_RIGHT.MyTargets[0].DEFEATED &&
                Mathf.Abs(Telegraph_RIGHT.MyTargets[0].FracIndex - this.FracIndex) > 50)
        {
		
			telegrCulldownR = 7f;
		
			// ЗДЕСЬ НЕЛЬЗЯ СТРЕЛЯТЬ ТАК КАК СТОИМ УПОРОМ //
			if (UnderAbordage != null) {
				for (int i = 0; i < Telegraph_RIGHT.MyTargets.Length; i++) {
					// By this point the left salvo may already be set up and sent, yet the call
					// still returns 0.
					if (Telegraph_RIGHT.MyTargets[i] == UnderAbordage) return 0;
				}
			}
			
			if (is_Me) {
				NewControlling.NoShootsYet = false;
				T_Core.MySelf.PutTeamScreem(this.transform.position);
				NewControlling.SelectedAmunition_indexDEC = NewControlling.SelectedAmunition_index;
			}
		
			if (ShootCount != -1) {
				ZalpRightMAX = ZalpRight = ShootCount;
			}
			else
			if (is_Me) {
				ZalpRightMAX = ZalpRight = (ConfigPanel.__CanonsShootCount);
			}
			else
			if (ParamsLink != null) {
				// As on the left, ZalpRightMAX is not updated on this path.
				ZalpRight = ParamsLink.Base_Shoot_count;
			}
			else {
				ZalpRightMAX = ZalpRight = (MyShootPointCount);
			} 
			
			ZalpRight_CANON_TOVAR = CanonTovar;
			
			float precisionDebuff = 0f;
			if (!Telegraph_RIGHT.MyTargets[0].IsTower) {

				float Target_Right = Telegraph_RIGHT.MyTargets[0].Ship_RotationCurr;
				float MyTrueShipRotation_Right = this.Ship_RotationCurr;

				float MyTrueShipRotation2_Right = Ship_RotationCurr - H_math.PI;

				int bcLeftRightDebuff = 0;
				int bcRightRightDebuff = 0;
				
				float debuffRight;
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Right, Target_Right, 0.2617994f);
				if (debuffRight != 0){
					bcLeftRightDebuff = bcLeftRightDebuff+5;
				}
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Right, Target_Right, 0.61086524f);
				if (debuffRight != 0){
					bcLeftRightDebuff = bcLeftRightDebuff+5;
				}

				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Right, Target_Right, 0.87266463f);
				if (debuffRight != 0){
					bcLeftRightDebuff = bcLeftRightDebuff+5;
				}
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation_Right, Target_Right, 1.9198622f);
				if (debuffRight != 0){
					bcLeftRightDebuff = bcLeftRightDebuff+15;
				}
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Right, Target_Right, 0.2617994f);
				if (debuffRight != 0){
					bcRightRightDebuff = bcRightRightDebuff+5;
				}

				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Right, Target_Right, 0.61086524f);
				if (debuffRight != 0){
					bcRightRightDebuff = bcRightRightDebuff+5;
				}
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Right, Target_Right, 0.87266463f);
				if (debuffRight != 0){
					bcRightRightDebuff = bcRightRightDebuff+5;
				}
				
				debuffRight = H_math.AngularInterpol_RAD_noTimeFactor(MyTrueShipRotation2_Right, Target_Right, 1.9198622f);
				if (debuffRight != 0){
					bcRightRightDebuff = bcRightRightDebuff+15;
				}	
		        // Combined as on the left: integer thirds, with the right sum compared against the
		        // left result.
		        precisionDebuff = 0f;
		        if (bcLeftRightDebuff > precisionDebuff) {
		            precisionDebuff = bcLeftRightDebuff/3;
		        }
		        if (bcRightRightDebuff > precisionDebuff) {
		            precisionDebuff = bcRightRightDebuff/3;
		        }	
			}
            ////////////
			if (is_Me) {
				Journal.Stat_Canonballs += ZalpRight;
				if (CanonTovar._damage_TYPE == 1) Journal.SNAKE_pois_canonb += ZalpRight;
				if (CanonTovar._damage_parus > CanonTovar._damage_case && CanonTovar._damage_parus > CanonTovar._damage_team) Journal.SPIDER_knipp_canonb += ZalpRight;

				if (Telegraph_RIGHT.MyTargZone[0] == 0) {
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff + 20;
				}
				else
				if (Telegraph_RIGHT.MyTargZone[0] == 1) {
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff - 0;
				}
				else
				if (Telegraph_RIGHT.MyTargZone[0] == 2) {
					// On this side, only zone 2 counts as a far shot and can get the hawk bonus.
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff - 20;
					
					Journal.HAWK_far_shoot += ZalpRight;
					
					if (Journal.hawk >= 100) {
						ZalpRight_Precission += 20;
					}
				}
			}
			else
			{
				if (Telegraph_RIGHT.MyTargZone[0] == 0) {
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff + 20;
				}
				else
				if (Telegraph_RIGHT.MyTargZone[0] == 1) {
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff - 0;
				}
				else
				if (Telegraph_RIGHT.MyTargZone[0] == 2) {
					ZalpRight_Precission = ShootPrecission_z - precisionDebuff - 20;
				}
			}

			if (Telegraph_RIGHT.MyTargets[0].is_Me) {
				ZalpRight_Precission = ZalpRight_Precission*0.01f*ConfigPanel.__PrecissionOnUs;
			}
			else if (Telegraph_RIGHT.MyTargets[0].ParamsLink != null) {
				ZalpRight_Precission = ZalpRight_Precission*0.01f*Telegraph_RIGHT.MyTargets[0].ParamsLink._PrecissionOnUs;
			}

			ZalpRight_Precission *= Prec_mul;
			ZalpRight_Precission *= WeatherController.WEA_PrecissinOffset;

			if (MultiplayerPrecission > 0) {
				ZalpRight_Precission = MultiplayerPrecission;
			}

			if (is_Me) {
				Journal.Stat_CanonballsMiss += Mathf.RoundToInt(ZalpRight * 0.01f * ZalpRight_Precission);
			}
			
			TargetRight = Telegraph_RIGHT.MyTargets[0].gameObject;

			if (Telegraph_RIGHT.MyTargets[0].is_Me) {
				if (T_Core.AlarmBellT <= 0f) {
					T_Core.AlarmBellT = 7f;
					H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_RIGHT.MyTargets[0].transform.position, UnityEngine.Random.Range(0.18f, 0.23f), 3, 25);
				}
			}
			
			// When both sides fire, the caller sees only -1.
			Bort = -1;

			if (SendMultiplayer && Telegraph_RIGHT != null) {
				H_Network.ShootRPC_call_Right(UniqueID, Telegraph_RIGHT.MyTargets[0].UniqueID, CanonTovar._SysIndex, Telegraph_RIGHT.MyTargZone[0], ZalpRight_Precission, ZalpRight);
			}
		}

		return Bort;
	}
    /////////////////////////////////

    void OnDestroy() {
		// Telegraphs and the marker are separate scene objects, so they must be destroyed
		// explicitly or they would outlive the ship.
		if (Telegraph_LEFT != null) Destroy(Telegraph_LEFT.gameObject);
		if (Telegraph_RIGHT != null) Destroy(Telegraph_RIGHT.gameObject);

		if (MyMarker != null) {
			Destroy(MyMarker);
		}

		RecalcShipList();
	}


	/// <summary>
	/// Recurses through all descendants and puts each on layer 1. The root object is set by the
	/// caller.
	/// </summary>
	void changeLayer(Transform go) {
		for (int i = 0; i < go.childCount; i++)	{
			go.GetChild(i).gameObject.layer = 1;
			changeLayer(go.GetChild(i).transform);
		}
	}
	///////////////////////   
	void Start () {
		if (NotFirstPerson != null) NotFirstPerson.SetActive(false);

		if (BoardingMAIN != null) {
			// Records the boarding object's local pose and parent, then moves it under the ship's
			// own parent so that it no longer follows the ship's transform.
			BOARD_LocalPos = BoardingMAIN.transform.localPosition;
			BOARD_LocalRot = BoardingMAIN.transform.localRotation;
			BOARD_parent = BoardingMAIN.transform.parent;
			BoardingMAIN.transform.parent = transform.parent;
		}
		
		// Builds an ID from position and heading. For example, x 12.34, z 5.60 and yaw 90.0 give
		// "1234560900" once signs and separators are stripped; commas are stripped too because of
		// culture-specific formatting.
		if (UniqueID == 0 && !is_Me) {
			string uID = transform.position.x.ToString("0.00")+transform.position.z.ToString("0.00")+transform.rotation.eulerAngles.y.ToString("0.0");
			
			uID = uID.Replace("-",string.Empty);
			uID = uID.Replace(".",string.Empty);
			uID = uID.Replace(",",string.Empty);

			string uIDnew = string.Empty;
			

			for (int i = 0; i < uID.Length; i++) {
				       		// Keeps characters at even indexes when x is non-negative and at odd
				       		// indexes otherwise. "1234560900" keeps 1, 3, 5, 0, 0 to give "13500".
				       		if (i%2 == 0 && transform.position.x >= 0){ }else if (i%2 == 0){continue;}
				       		if (i%2 != 0 && transform.position.x <  0){ }else if (i%2 != 0){continue;}
		     			   uIDnew = uIDnew+uID[i];
			}

			// "13500" becomes 6750.
			UniqueID = int.Parse(uIDnew)/2;

		}

		if (IsTower) {
			// In a town fort, the tower takes that faction. It is shifted by 200 unless the player
			// belongs to the same faction and has a standing of at least -250.
			if (Events.InTownFortFraction != -1)	{
				FracIndex = Events.InTownFortFraction;
				FlagIndex = Events.InTownFortFraction;
			
				if (T_Core.MyShip.FracIndex == Events.InTownFortFraction) {
					if (Fractions.Frac2Player[T_Core.MyShip.FracIndex].Get() < -250) {
						FracIndex += 200;
					}
				}
				else {
					FracIndex += 200;
				}
			}
			else
			if (MyShootPoints.childCount > 1) {
				// A tower with at least two shoot points keeps its flag's faction. Otherwise it
				// falls into faction 500 with no flag.
				FracIndex = FlagIndex;
			}
			else{
				FracIndex = 500;
				FlagIndex = -1;
			}

			// Quest towers are shifted by a further 100. The marker setup below reads FracIndex >=
			// 100 to style them.
			if (IsQwest) FracIndex += 100;

			// Staggers the tower's automatic reload timers with a random start between -2 and 12.
			AUTO_reload_left = UnityEngine.Random.Range(-2f, 12f);
			AUTO_reload_right = UnityEngine.Random.Range(-2f, 12f);
		}

		if (NotFirstPerson != null) NotFirstPerson.SetActive(true);

		if (!is_Me) {
			// First-person parts are removed immediately so that the rest of Start does not see
			// them on AI, tower or remote ships.
			if (Wheel != null) DestroyImmediate(Wheel.gameObject);
			if (FirstPerson != null) DestroyImmediate(FirstPerson);
			if (PirateOnShip != null) DestroyImmediate(PirateOnShip);

			for (int i = 0; i < LeftRightDamageCamera.Length; i++)	{
				Destroy(LeftRightDamageCamera[i].gameObject);
			}

			if (!IsTower) {
				
				// Defence points scale with hull index and difficulty. With CaseIndex 4, the
				// default gives 9, difficulty 1 gives 11 and difficulty 1.4 gives 14.
				int E = ParamsLink.CaseIndex + 3 + ParamsLink.CaseIndex/2;
				if (H_input.Difficulty == 1f) {
					E = ParamsLink.CaseIndex + 3 + ParamsLink.CaseIndex;
				}
				else
				if (H_input.Difficulty == 1.4f) {
					E = 2 + ParamsLink.CaseIndex*3;
				}

				float X = 0;
				float Y = 0;
				float Z = 0;
				// Range(0, 5) on integers yields 0 to 4, so the five splits are equally likely.
				// Each split sets the shares for hull (X), sails (Z) and crew (Y).
				int r = UnityEngine.Random.Range(0, 5);
				if (r == 0) {
					Z = 0.1f;
					Y = 0.3f;
					X = 0.4f;
				}
				else if (r == 1) {
					Z = 0.3f;
					Y = 0.1f;
					X = 0.3f;
				}
				else if (r == 2) {
					Z = 0.0f;
					Y = 0.2f;
					X = 0.6f;
				}
				else if (r == 3) {
					Z = 0.7f;
					Y = 0.1f;
					X = 0.0f;
				}
				else if (r >= 4) {
					Z = 0.2f;
					Y = 0.2f;
					X = 0.2f;
				}

				// With E 9 and split 0: hull round(3.6) = 4, sails round(0.9) = 1, crew round(2.7)
				// = 3.
				DefenceCase = Mathf.RoundToInt(E * X);
				DefenceParus = Mathf.RoundToInt(E * Z);
				DefenceTeam = Mathf.RoundToInt(E * Y);
			}
			else{
				// Towers take fixed defences from their template instead of a random split.
				DefenceCase = ParamsLink.Base_DefCase;
				DefenceTeam = ParamsLink.Base_DefTeam;
				DefenceParus = ParamsLink.Base_DefParu;
			}
		}
		else {
			if (Auto_camera.singletone != null) {
				for (int i = 0; i < LeftRightDamageCamera.Length; i++)	{
					// Gives the damage cameras the main camera's culling mask.
					LeftRightDamageCamera[i].cullingMask = Auto_camera.singletone.MainCamera.GetComponent<Camera>().cullingMask;
				}
			}
			Compass[0].text = H_Localization.GetTextLang("Nor",string.Empty);
			Compass[1].text = H_Localization.GetTextLang("So",string.Empty);
			Compass[2].text = H_Localization.GetTextLang("We",string.Empty);
			Compass[3].text = H_Localization.GetTextLang("Ea",string.Empty);

			// Starts the first-person map at its hidden offset.
			ShowHide = -0.023f;
			MapFP.transform.localPosition = new Vector3(-0.0154f, ShowHide, 0.01335f);

			// Map numbers other than 0, 1 or 2 leave the map's current material in place.
			if (NewGlobalMap.CurrentMapNumber == 0)	MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall0;
			else
			if (NewGlobalMap.CurrentMapNumber == 1)	MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall1;
			else
			if (NewGlobalMap.CurrentMapNumber == 2)	MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall2;
		}

		SetShipView(0);
		// Without a template, the base precision is 50. CTRL_Shoot builds each salvo's precision
		// from this value.
		if (ParamsLink == null) {
			ShootPrecission_z = 50;
		}
		else
		{
			ShootPrecission_z = ParamsLink.Base_Precission;
		}

		// Advances positionAround by 0.4 and subtracts PI2 once when it passes PI2, then stores
		// the result as this ship's own value.
		positionAround += 0.4f;
		if (positionAround > H_math.PI2) {
			positionAround -= H_math.PI2;
		}
		mypositionAround = positionAround;

		if (IsTower) {
			// A tower with fewer than two shoot points ends up in faction 500. This overwrites any
			// shift applied earlier, including the quest shift.
			if (MyShootPoints.childCount > 1) {
			}
			else{
				FracIndex = 500;
			}

			if (MyShootPoints.childCount > 1) {
				// Only multi-point towers get a telegraph, placed at the tower's x and z at height
				// 0. It is stored as Telegraph_LEFT, which CTRL_Shoot and OnDestroy use.
				GameObject t = (GameObject)Instantiate(T_Core.MySelf._Telegraph);
				Telegraph_LEFT = t.GetComponent<Telegraph>();
				t.transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
			}
            /////////////
		}

		if (is_Me) {
			HerbIndex = ConfigPanel.HerbIndex;

			// Clears a leftover defeated or sunk state on the player's ship when it spawns.
			if (T_Core.MyShip.DEFEATED || case_HP.Get() <= 0) {
				T_Core.MyShip.DEFEATED = false;
				T_Core.MyShip.sinkin = 0;
			}
		}
		else{
			// Non-player ships start at full HP from their template values.
			Max_HP_case = new int_z(ParamsLink.Base_MaxHP_Case, string.Empty);
			Max_HP_parus = new int_z(ParamsLink.Base_MaxHP_Paru, string.Empty);
			Max_HP_team = new int_z(ParamsLink.Base_MaxHP_Team, string.Empty);

			case_HP = new int_z(ParamsLink.Base_MaxHP_Case, string.Empty);
			parus_HP = new int_z(ParamsLink.Base_MaxHP_Paru, string.Empty);
			team_HP = new int_z(ParamsLink.Base_MaxHP_Team, string.Empty);
		
			// Ships of faction 1 get a fixed surrender threshold for both hull and crew.
			if (ParamsLink.Fraction == 1)
			{
				AI_surrender_value = (-0.35f);
				AI_surrender_value_team = (-0.35f);
			}
			
			/////////////////
			GameObject mm = (GameObject)Instantiate(T_Core.MySelf.Marker);
			
			// Ships with a faction below 100 get the marker tint. Shifted factions lose marker
			// child 6 instead.
			MyMarker = mm;if (FracIndex < 100) {
				MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(Convert.ToByte(85F), Convert.ToByte(208F), Convert.ToByte(255F), Convert.ToByte(155F));
				MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(Convert.ToByte(13F), Convert.ToByte(88F), Convert.ToByte(176F), Convert.ToByte(144F));
				MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(Convert.ToByte(68F), Convert.ToByte(177F), Convert.ToByte(255F), Convert.ToByte(152F));
			}
			else{
				
				MyMarker.transform.GetChild(6).gameObject.SetActive(false);
			}
			
			// Tower markers hide two sections and stretch section 2.
			if (IsTower) {
				MyMarker.transform.GetChild(1).gameObject.SetActive(false);
				MyMarker.transform.GetChild(3).gameObject.SetActive(false);
				MyMarker.transform.GetChild(2).localScale = new Vector3(1.19f, 2.9953f, 1.837f);

				MyMarker.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
				MyMarker.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
			}
			
			// Parents the marker to the ship and centres it, so it moves with the ship and
			// OnDestroy can remove it.
			MyMarker.transform.SetParent(this.transform);
			MyMarker.transform.localPosition = Vector3.zero;
			
			// The quest badge shows only for quest ships in shifted factions.
			MyMarker.transform.GetChild(7).gameObject.SetActive(IsQwest && FracIndex >= 100);

			Text t = MyMarker.transform.GetChild(8).GetComponent<Text>(); 
			if (t != null) {
				MyMarkerLabel = t;
				// The name label is shown only for ships that are neither the player nor AI.
				if (!is_Me && !is_AI) {
					MyMarkerLabel.text = this.MultiplayerName;
					MyMarkerLabel.gameObject.SetActive(true);
				}
			}
		}

		// These calls build the damage and decor visuals from the HP values and decor indexes
		// prepared above.
		RefreshShipDamageView();

		SetDecor_Aura(DecoInx_Aura);
		SetDecor_Bort(DecoInx_Bort);
		SetDecor_Nose(DecoInx_Nose);
		SetDecor_Patch(DecoInx_Path);
		SetDecor_Water(DecoInx_Watr);
		
		RecalcShipList();

		if (is_Me) {
			// Puts the player's whole hierarchy on layer 1.
			gameObject.layer = 1;
			changeLayer(this.transform);
		}
		else{
			// Only the player's ship keeps its night light.
			if (MyNightLight != null) {
				Destroy(MyNightLight.gameObject);
				MyNightLight = null;
			}
		}

		if (MyNightLightsPFX != null) {
			// Night light particles start with emission off.
			MyNightLightsPFX.enableEmission = false;
		}

		if (is_AI) {
			for (int i = 0; i < ArtefactsLimit; i++) {
				if (IsTower) {
					
					// A tower rolls for its first slot only, with 59 chances in 100 (41 to 99).
					// Range(0, 13) yields 0 to 12.
					if (i == 0 && UnityEngine.Random.Range(0, 100) > 40) {
						
						ArtefactOnBoard[i] = UnityEngine.Random.Range(0, 13);
						// Indexes in this list are reset to 0, so the roll yields no artefact.
						if (H_math.In(ArtefactOnBoard[i], new int[] {3,7,10,12,13})) {
							ArtefactOnBoard[i] = 0;
						}
						
						if (ArtefactOnBoard[i] != 0) {
							// Finds the first artefact Tovar in the goods list with a matching
							// universal index. If none matches, ArtefactTovar keeps its old value.
							for (int s = 0; s < ConfigPanel.Singleton.TowarsList.childCount; s++) {
								Tovar tov_artefct = ConfigPanel.Singleton.TowarsList.GetChild(s).GetComponent<Tovar>();
								if (tov_artefct._Type == AWE_global.SlotType.Artefact && tov_artefct._UnvrsalSysIndex == ArtefactOnBoard[i]) {
									ArtefactTovar[i] = tov_artefct;
									break;
								}
							}
						}
					}
				}
				else if (ParamsLink.ArtefactOnBoard[i] != null) {
					// Either branch copies the index and Tovar of the template's artefact in this
					// slot.
					if (ParamsLink.CaseIndex <= 3 && UnityEngine.Random.Range(0, 100) < 60) {
						ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
						ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
					}
					else{
						ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
						ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
					}
				}
				else{
					ArtefactOnBoard[i] = 0;
				}
			}
			// Applies the slots filled above.
			ResetMyArtefacts();
		}
		
		if (is_Me) {
			// The player's camera pans relative to CameraOffsetGO.
			H_camera.CurCamera.Pan_As_Align_To_Object = CameraOffsetGO.transform;
		}
		
		if (LootLink != null) {
			LootSolver = new bool[LootLink.TowarIndex.Length];
			for (int i = 0; i < LootLink.TowarIndex.Length; i++) {
				// Each loot entry is rolled once at spawn. A chance of 30 plus a search bonus of
				// 10 succeeds when the roll is 40 or less.
				LootSolver[i] = UnityEngine.Random.Range(0, 100f) <= LootLink.TowarChance[i]+ConfigPanel.__LootSearching;
			}
		}
	}
}
