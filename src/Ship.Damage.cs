/*
 * Applies incoming hull, sail and crew damage to a ship and keeps its visuals in step with its
 * health. DamageShip subtracts defence from each damage value and lowers the three HP pools. When
 * is_Me is set, it also adds the damage to static ConfigPanel accumulators, which persist between
 * calls, and trades them for ranked hull and sail items, with a random chance of adding a wound
 * item. It then recomputes debuff flags, applies status effects chosen by _type, and by default
 * calls RefreshShipDamageView. That method maps HP ratios to damage models, the officer sprite,
 * the sail material and smoke. The two static methods rebuild the tagged ship arrays.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour {

	/// <summary>
	/// Nothing at all happens when is_Me and Events.InTown are both true. HP loss, debuffs and the
	/// _type 1–3 effects run only when SyncTime is negative or the ship is a tower. The _type 4/5
	/// bonuses, lastHitedBy and the view refresh run regardless of SyncTime.
	/// </summary>
	public void DamageShip(int _case, int _parus, int _team, int _type = 0, bool RefreshView = true, bool FromUs = false)
    {
        // This is equivalent to !(is_Me && Events.InTown): other ships are always processed, and
        // this ship is processed only outside town.
        if (!is_Me || (is_Me && !Events.InTown))
        {
            if (SyncTime < 0f || IsTower)
            {
                // The raw _case is tested, not the value after defence, so a hit fully absorbed by
                // armour can still start a fire. Random.Range(0, 100) on ints yields 0..99, so "<
                // 20" passes for 20 of 100 values.
                if (_case > 0 && case_HP.Get() < Max_HP_case.Get() * 0.35f && UnityEngine.Random.Range(0, 100) < 20) //35% HP и шанс 20%
                {

                    FireOnShip = true; 
                
                }

                // These use the ship's own defence fields. When is_Me is set they are overwritten
                // below from ConfigPanel, so they only matter in the else branch. Example: _case
                // 30, DefenceCase 12 gives 18.
                int ModAfk   = _case - DefenceCase;
				int ModPars  = _parus - DefenceParus;
				int ModTeam  = _team - DefenceTeam; 


                if (is_Me)
                {

                    ModAfk = _case - ConfigPanel.__Def_case;
                    ModPars = _parus - ConfigPanel.__Def_pars;
                    ModTeam = _team - ConfigPanel.__Def_team;

                    // Clamping stops armour that exceeds the damage from turning the subtraction
                    // into healing.
                    if (ModAfk < 0) ModAfk = 0;
                    if (ModPars < 0) ModPars = 0;
                    if (ModTeam < 0) ModTeam = 0;

                    //-----------------------------------------------------------------
                    case_HP  -= ModAfk;
                    parus_HP -= ModPars;
                    // Crew floor example: Max_HP_team 40 gives a floor of RoundToInt(6.0) = 6, so
                    // a crew pushed down to 3 is set back to 6. The floor only applies when
                    // ModTeam is non-zero.
                    team_HP  -= ModTeam;

                    //если положат комманду - минимум 15% оставлять
                    if(ModTeam != 0 && team_HP.Get() < Max_HP_team.Get() * 0.15f) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));
                    //-----------------------------------------------------------------



                    //расходник урон для перевооружения. сохраняется. обнуляется при вооружении
                    ConfigPanel.DamageAccumP += ModPars;
                    // The accumulators are static and are not reset here. Damage keeps adding up
                    // across hits until the item checks below subtract from them.
                    ConfigPanel.DamageAccumC += ModAfk;


                    // An item is used up once accumulated damage exceeds NN times its HP value.
                    // Example: _CaseHP 10 gives a threshold of 80; an accumulator of 95 consumes
                    // one item and leaves 15.
                    int NN = 8;

                    // A wound is added when the 0..99 roll is greater than PercentKill minus this
                    // value. Example: PercentKill 70 and HealChnc 2 give 10, so rolls 61..99 pass,
                    // 39 out of 100.
                    int DecrChanceWund = Skills.HealChnc.Get() * 5;

                    //--------------------------------------------КОРПУС.
                    if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C1._CaseHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0) >= 1) //Корпус 1
                    {
                        // Each rank consumes at most one item per call, and only if at least one
                        // is held. Without the item the accumulator is left untouched for that
                        // rank.
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 1); //-1 корпус 1
                        ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C1._CaseHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C1), 3f, false, "-1 ");

                        //Рана корпус 1
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund)
                            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0);
                    }

                    // The ranks are checked in order from 1 to 5 against the accumulator already
                    // reduced by earlier ranks. One large hit can therefore consume items from
                    // several ranks, while a rank whose threshold is no longer exceeded is
                    // skipped.
                    if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C2._CaseHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0) >= 1) //Корпус 2
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 1); //-1 корпус 2
                        ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C2._CaseHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C2), 3f, false, "-1 ");

                        //Рана корпус 2
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 1);
                    }

                    if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C3._CaseHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0) >= 1) //Корпус 3
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 1); //-1 корпус 3
                        ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C3._CaseHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C3), 3f, false, "-1 ");

                        //Рана корпус 3
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C4._CaseHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0) >= 1) //Корпус 4
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 1); //-1 корпус 4
                        ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C4._CaseHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C4), 3f, false, "-1 ");

                        //Рана корпус 4
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C5._CaseHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0) >= 1) //Корпус 5
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 1); //-1 корпус 5
						ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C5._CaseHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C5), 3f, false, "-1 ");

                        //Рана корпус 5
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1);
                    }
                    //--------------------------------------------КОРПУС.

                    //--------------------------------------------ПАРУС.
                    if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P1._ParuHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0) >= 1) //Парус 1
                    {
                        // The sail checks mirror the hull checks, but use DamageAccumP and each
                        // rank's _ParuHP. They feed the same five wound items.
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 1); //-1 парус 1
                        ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P1._ParuHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P1), 3f, false, "-1 ");

                        //Рана 1
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P2._ParuHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0) >= 1) //Парус 2
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 1); //-1 парус 2
                        ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P2._ParuHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P2), 3f, false, "-1 ");

                        //Рана 2
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P3._ParuHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0) >= 1) //Парус 3
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 1); //-1 парус 3
                        ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P3._ParuHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P3), 3f, false, "-1 ");

                        //Рана 3
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P4._ParuHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0) >= 1) //Парус 4
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 1); //-1 парус 4
                        ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P4._ParuHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P4), 3f, false, "-1 ");

                        //Рана 4
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1);
                    }

                    if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P5._ParuHP * NN && ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0) >= 1) //Парус 5
                    {
                        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 1); //-1 парус 5
                        ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P5._ParuHP * NN;

                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P5), 3f, false, "-1 ");

                        //Рана 5
                        if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - DecrChanceWund) ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1);
                    } 
                    //--------------------------------------------ПАРУС.
                }
                else //ничего не делать, просто отнимать ХП
                {
                    // For ships without is_Me, only HP is reduced, with the same clamping and 15%
                    // crew floor. No item or accumulator bookkeeping happens.
                    if (ModAfk < 0) ModAfk = 0;
                    if (ModPars < 0) ModPars = 0;
                    if (ModTeam < 0) ModTeam = 0;

                    //-----------------------------------------------------------------
                    case_HP  -= ModAfk;
                    parus_HP -= ModPars;
                    team_HP  -= ModTeam;

                    //если положат комманду - минимум 15% оставлять
                    if(ModTeam != 0 && team_HP.Get() < Max_HP_team.Get() * 0.15f) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));

                    //-----------------------------------------------------------------
                }


                // The flags are recomputed from current HP on every processed hit, so they can
                // also clear. Example: Max_HP_parus 200 and parus_HP 25 make 25 < 30 and 25 < 120,
                // so freeze and slow are both true.
                debuf_C_reload = case_HP.Get() < Max_HP_case.Get() * 0.5f;
				debuf_P_slow   = parus_HP.Get() < Max_HP_parus.Get() * 0.6f;
				debuf_P_freez  = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;

                if (is_Me)
                {
                    // Both sail flags can be set at once, but the else-if shows only the freeze
                    // notification in that case.
                    if (debuf_C_reload) H_Notify.AddNotify(H_Notify.singletone.Debuf_reload, 7f, true, "notf_reload");
                    if (debuf_P_freez)  H_Notify.AddNotify(H_Notify.singletone.Freez,        7f, true, "notf_freez");
                    else if (debuf_P_slow) H_Notify.AddNotify(H_Notify.singletone.Slower,        7f, true, "notf_slow");
                }


                // _type 1–3 are handled only inside the SyncTime/tower gate. Values 4 and 5 are
                // handled after the gate.
                if (_type != 0)
                {
                    if (_type == 1) //--------------------------------------------------------------------EXP
                    {
                        // Poison time accumulates per hit. Hits marked FromUs add 1 instead of 0.5
                        // when Journal.snake exceeds 100.
                        if(FromUs){
                            if(Journal.snake > 100)
                                PoisonTimer += 1f;
                            else
						        PoisonTimer += 0.5f;
                        }
                        else{
                            PoisonTimer += 0.5f;
                        }
                    }

					// Each type 2 hit extends BlindTimer by 0.7 rather than resetting it.
					if (_type == 2) //--------------------------------------------------------------------DIMIROVAN
					{
						BlindTimer += 0.7f;
                        
					}
					
					if (_type == 3) //--------------------------------------------------------------------Burning
					{
						FireOnShip = true;
					}


				}
			}
			//--------------------------------------------------------------------------------------MINA
			if (_type != 0)
            {
				// This runs even when the damage gate above was skipped. The magic counter rises
				// by 2 and is capped at __ArtefMagicMax; artefact availability is then rechecked.
				if (_type == 4 && FromUs) //--------------------------------------------------------------------BIOFLEM
                {
                    ConfigPanel.__ArtefMagicCUR += 2;

                    if (ConfigPanel.__ArtefMagicCUR > ConfigPanel.__ArtefMagicMax) ConfigPanel.__ArtefMagicCUR = ConfigPanel.__ArtefMagicMax;

                    NewControlling.singletone.CheckArtefactEnabing();
				}
				
				// This heals T_Core.MyShip, not the ship being hit. Hull (+8) and crew (+2) rise
				// only when above zero, while sail always gets +3. Each pool is then capped at its
				// maximum, e.g. hull 95 of 100 becomes 103 and is set to 100.
				if (_type == 5 && FromUs) //--------------------------------------------------------------------BESMERTIE
				{
                    

					if(T_Core.MyShip.case_HP.Get() > 0)
						T_Core.MyShip.case_HP += 8;
					if(T_Core.MyShip.team_HP.Get() > 0)
                        T_Core.MyShip.team_HP += 2;

                    T_Core.MyShip.parus_HP += 3;

                    if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get()) T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get()); 
                    if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get()) T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
                    if (T_Core.MyShip.team_HP.Get() > T_Core.MyShip.Max_HP_team.Get()) T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());


                    // These use the same thresholds as the damage path, so healing can clear
                    // debuffs. No notifications are shown from here.
                    T_Core.MyShip.debuf_C_reload = T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get()* 0.5f;
                    T_Core.MyShip.debuf_P_slow = T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.6f;
                    T_Core.MyShip.debuf_P_freez = T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.15f;

                   
                    // Once MyShip's sail is no longer below the freeze threshold, both boarding
                    // areas are hidden.
                    if (!T_Core.MyShip.debuf_P_freez)
                    {
                        //скрыть способность для выхода на шлюпку
                       T_Core.MyShip.BoardingArea1.SetActive(false); 
                       T_Core.MyShip.BoardingArea2.SetActive(false); 
                    
                    }


				}
			} //_type
            //-----------------------------------------------------
            if((!is_Me) && FromUs)
                lastHitedBy = T_Core.MyShip;
            //-----------------------------------------------------

            if(RefreshView)
                RefreshShipDamageView();
		}

	}
	
	/// <summary>
	/// Towers skip all model, sprite and sail updates. Only the smoke check at the end applies to
	/// them.
	/// </summary>
	public void RefreshShipDamageView()
    {
        if (!IsTower)
        {
            float pp1; //парус
            // Maps the hull ratio to stage 0..6. Example: 55 of 100 gives 3.3, which rounds to 3,
            // so only Damages[0..2] end up active. At full HP no damage model is shown, and at 0
            // all six are. Damages needs six entries.
            NewTexCase = Mathf.Clamp(Mathf.RoundToInt(((float)case_HP.Get() / (float)Max_HP_case.Get()) * 6f),0,6); //приводим здоровье к параметру текстур текущего корпуса
			// CurTexCase caches the stage, so the models are toggled only when the rounded stage
			// changes.
			if (CurTexCase != NewTexCase)
            { 

                CurTexCase = NewTexCase;

				//Выключем модели худших состояний и если они не нужны, включим текущую
				Damages[0].SetActive(NewTexCase < 6);
				Damages[1].SetActive(NewTexCase < 5);
				Damages[2].SetActive(NewTexCase < 4);
				Damages[3].SetActive(NewTexCase < 3);
				Damages[4].SetActive(NewTexCase < 2);
				Damages[5].SetActive(NewTexCase < 1);

			}

            // The crew ratio is clamped to 0..3 before rounding. The sprite only updates when that
            // stage changes and AllowOffixerSprite is set.
            NewTexTeam = Mathf.RoundToInt(Mathf.Clamp((((float)team_HP.Get() / (float)Max_HP_team.Get() * 3f)), 0f, 3f)); //приводим здоровье команды к параметру текстур текущего состояния команды
			if(CurTexTeam != NewTexTeam && AllowOffixerSprite)
            {

                // Enable/Disable the officer sprite
                if (Max_HP_team.Get() == 0)
                {
                    // With a zero maximum, CurTexTeam is not updated, so this branch repeats on
                    // every later call.
                    Officers1.gameObject.SetActive(false);
                }
                else
                {
                    if(!Officers1.gameObject.activeSelf)
                        Officers1.gameObject.SetActive(true);
                    // Maps crew health 0..1 to 0.1..1.0, e.g. half crew gives 0.55.
                    Officers1.PercentHP = Mathf.Clamp01((float)team_HP.Get() / (float)Max_HP_team.Get()) * 0.9f + 0.1f;

                    CurTexTeam = NewTexTeam;
                }
            }

            // The sail ratio times 2 is rounded and clamped to 0..2. Example: 70% gives 1.4, which
            // becomes 1. ParusesDamage is indexed by 2 minus the stage, so full sails use element
            // 0 and destroyed sails use element 2. The cloth renderer is preferred over
            // ParusesModel.
            pp1 = ((float)parus_HP.Get() / (float)Max_HP_parus.Get()) * 2f; //% здоровья паруса как раз даёт значение 1 / 2 (текстура целостности меняется от 2 к 1 , а дальше капец				
			NewTexPrs1 = Mathf.RoundToInt( pp1 ); //округляем дробное значение внешних текстур паруса		
			NewTexPrs1 = Mathf.Clamp(NewTexPrs1, 0, 2);
			if(CurTexPrs1 != NewTexPrs1) //если у них разное значение
			{
                CurTexPrs1 = NewTexPrs1;

                if (ParusesModelCloth != null)
                    ParusesModelCloth.material = ParusesDamage[2 - NewTexPrs1]; //ставим к парусу нужную текстуру
                else if (ParusesModel != null)
                    ParusesModel.material = ParusesDamage[2 - NewTexPrs1]; //ставим к парусу нужную текстуру

                // Fix for the sails detail texture won't show up on the ship
                // Need to set the "_DetailAlbedoMap" of the ship sail last
                if (ParusesModelCloth != null)
                    ParusesModelCloth.material.SetTexture("_DetailAlbedoMap", ConfigPanel.Singleton.HerbListIconsAsTextures[HerbIndex]);
                else if (ParusesModel != null)
                    ParusesModel.material.SetTexture("_DetailAlbedoMap", ConfigPanel.Singleton.HerbListIconsAsTextures[HerbIndex]);

                // Everything in this block, including the scrolling offsets, runs only when the
                // sail stage changes. The offsets are therefore fixed at the speed of that moment.
                // Example: Ship_CurrentSpeed 1 gives 0.85, for an offset of about -0.45 in first
                // person and 0 otherwise.
                float koefSpeedTex = 0.85f * Ship_CurrentSpeed; //будем двигать текстуру паруса

                if(is_Me)
                    koefSpeedTex = 0.85f * Ship_CurrentSpeed;

                // First person scales the speed term by 0.47, so the texture shifts less than in
                // the third-person branch.
                if (is_Me && Auto_camera.FirstPerson)
                {
                    if (ParusesModelCloth != null) //Для ткани от первого лица
                    {
                        ParusesModelCloth.material.SetTextureOffset("_MainTex", new Vector2(0f, -0.85f + (koefSpeedTex * 0.47f)));   //анимация тканб (Cloth)
                        ParusesModelCloth.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0f, -0.85f + (koefSpeedTex * 0.47f))); //анимация травы (Grass)
                    }
                    else if (ParusesModel != null)
                    {
                        ParusesModel.material.SetTextureOffset("_MainTex", new Vector2(0f, -0.85f + (koefSpeedTex * 0.47f)));   //анимация тканб (Cloth)
                        ParusesModel.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0f, -0.85f + (koefSpeedTex * 0.47f))); //анимация травы (Grass)
                    }
                        
                }
				else
                {
                    if (ParusesModelCloth != null) //Для ткани от третьего лица
                    {
                        ParusesModelCloth.material.SetTextureOffset("_MainTex", new Vector2(0f, -0.85f + (1f * koefSpeedTex)));   //анимация тканб (Cloth)
                        ParusesModelCloth.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0f, -0.85f + (1f * koefSpeedTex))); //анимация травы (Grass)
                    }
                    else if (ParusesModel != null)
                    {
                        ParusesModel.material.SetTextureOffset("_MainTex", new Vector2(0f, -0.85f + (1f * koefSpeedTex)));   //анимация тканб (Cloth)
                        ParusesModel.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0f, -0.85f + (1f * koefSpeedTex))); //анимация травы (Grass)
                    }

                }

			}
            //Проверяем и применяем другие состояния травы (herbIndex)
            SetHerb(HerbIndex);

		}

        // Runs for towers too. Emission is on while hull is below 60% of maximum and is switched
        // off again once it rises above.
        if (MySmokePFX != null)
            MySmokePFX.enableEmission = ((float)case_HP.Get() < Max_HP_case.Get() * 0.6f);

	}
	
	
	



    public static void RecalcShipList()
    {
        // FindGameObjectsWithTag returns only active objects and replaces the whole static array.
        // Ships spawned, destroyed or deactivated afterwards are not reflected until this is
        // called again.
        ShipsArray = GameObject.FindGameObjectsWithTag("Ship");
    }
    public static void RecalcMapShipList()
    {
        // Works the same way for objects tagged MapShip, kept in a separate array.
        MapShipsArray = GameObject.FindGameObjectsWithTag("MapShip");
    }

    
}
