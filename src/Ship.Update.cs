/*
 * Advances every ship's per-frame state from Unity's Update: day-night lights and sail wind,
 * artefact effect timers, the fire, poison and blindness tick, AI steering and artefact use, tower
 * aiming, broadside aiming, salvos and network position smoothing. Two clocks are shared across
 * the frame. Artef_01_period returns to exactly zero about every 0.1 seconds, and FireFreq does
 * the same for the fire tick. Code later in the frame tests those zeros, so the order of the steps
 * matters. is_Me marks the player's own ship and is_AI the computer-driven ones; the remaining
 * ships follow SyncTime interpolation toward MustBeHere and MustBeRotation. Reload counters,
 * precision timers and telegraph cone visibility are written by several branches, and a later
 * branch can overwrite what an earlier one set.
 */
using UnityEngine;
using UnityEngine.UI;

// В этом классе записываются кораблики, как NPC, так и реальные игроки

public partial class Ship : MonoBehaviour
{

	/// <summary>
	/// Unity calls this once per frame on every enabled Ship. The order is: shared artefact timers,
	/// then the AI branch, then fire and boarding pull. Broadside reload, salvos and movement
	/// follow for non-tower ships outside the global map; the tower salvo runs otherwise. Marker
	/// sliders and network interpolation come last.
	/// </summary>
	void Update ()
	{
		// мигание ночными огнями
		if(!NewGlobalMap.MapShowed)
		{
			// WindFreq runs down in frame time and is rearmed to 3 once it goes below zero, so
			// wind and night lights are refreshed roughly every three seconds, and only while the
			// global map is hidden.
			WindFreq-= Time.deltaTime; // Время частоты
			if(WindFreq < 0f)
			{
			   WindFreq = 3f;
			   if(ParusesModelCloth != null)
			   {
				   // реализация ветра
				   float cx = transform.position.x+transform.position.z;
				   // The wind direction depends on the ship's x plus z, so ships at different
				   // places get different directions; the horizontal components are scaled by 10
				   // and the vertical one is 0.
				   ParusesModelCloth.GetComponent<Cloth>().externalAcceleration = new Vector3(H_math.GRADsin(cx-15f) * 10f,0f,H_math.GRADcos(cx-15f) * 10f);
			   }
			   
			   // ночной мигающий огонь
			   if(MyNightLightsPFX!=null)MyNightLightsPFX.enableEmission = (NewGlobalMap.DayProc > 20f || NewGlobalMap.DayProc < 8f);
			   // DayProc above 20 or below 8 counts as night here; the night particles follow it
			   // on every ship, while the light component is switched only on the player's ship.
			   if(is_Me && MyNightLight!=null)MyNightLight.enabled = (NewGlobalMap.DayProc > 20f || NewGlobalMap.DayProc < 8f);
			} // end time
        } // Конец проверки что карта загружена
		
		if(is_Me)
		{
			// Стадии восстановления артефактов
			for(int i=0;i<ArtefactsLimit;i++)
			{
				// ConfigPanel.ArtefactACTIVATION holds the player's remaining cooldown per slot;
				// only slots with time left are drained and labelled. Above one second the label
				// has no decimals, below it has one: 3.4 shows "3", 0.64 shows "0.6".
				if(ConfigPanel.ArtefactACTIVATION[i]>0f)
				{
					ConfigPanel.ArtefactACTIVATION[i]-= Time.deltaTime;
					if(ConfigPanel.ArtefactACTIVATION[i]>1f)
					{
						NewControlling.singletone.Artefact_reload_culldown[i].text = ConfigPanel.ArtefactACTIVATION[i].ToString("0");
					} else NewControlling.singletone.Artefact_reload_culldown[i].text = ConfigPanel.ArtefactACTIVATION[i].ToString("0.0");
					
					// The label is hidden and CheckArtefactEnabing is called on the single frame
					// the timer crosses zero, because later frames fail the greater-than-zero test
					// above.
					if(ConfigPanel.ArtefactACTIVATION[i]<=0f)
					{
						NewControlling.singletone.Artefact_reload_culldown[i].enabled = false;
						NewControlling.singletone.CheckArtefactEnabing();
					}
				}
			}
			
		} // end is me  /////////
		/////////////////////////
		/////////////////////////////
		//
		// Artefact_01
		//
		Artef_01_period+= Time.deltaTime;
		// Artef_01_period is set back to exactly 0 once it passes 0.1 seconds; the heal and
		// flamethrower effects below act only on frames where it equals 0. That gives a tick of
		// about ten per second at normal frame rates and at most one per frame.
		if(Artef_01_period>0.1f)
		{
			Artef_01_period = 0f;
		} // end artef_01
		
		//
		// Artefact_Shld
		//
		if(Artef_Shld > 0f)
		{
			// Each artefact effect timer here follows the same pattern: drain by frame time while
			// positive, then call SetArtefactPFX_OFF with that effect's number on the frame it
			// reaches zero or below.
			Artef_Shld-= Time.deltaTime;
			if(Artef_Shld <=0f)
			{
				SetArtefactPFX_OFF(1);
			}
		} // end artef_Shld
		
		//
		// Artefact_Heal
		//
		if(Artef_Heal > 0f)
		{
			Artef_Heal-= Time.deltaTime;
			
			// Healing needs the 0.1-second tick, a ship that is not defeated, and case_HP not
			// below zero. At ten ticks a second this adds roughly 70 case, 50 sail and 20 crew
			// points per second before clamping.
			if(case_HP.Get()>=0 && Artef_01_period == 0f && !DEFEATED) // Защита от роутов (лечение каждую секунду на долю) Только если живы
			{
				case_HP+= 7;
				parus_HP+= 5;
				team_HP+= 2;
				// Each pool is clamped to its own maximum after the additions, so a ship already
				// at full stays at full.
				if(case_HP.Get()>Max_HP_case.Get()) case_HP.Set(Max_HP_case.Get());
				if(parus_HP.Get()>Max_HP_parus.Get()) parus_HP.Set(Max_HP_parus.Get());
				if(team_HP.Get()>Max_HP_team.Get()) team_HP.Set(Max_HP_team.Get());
				// The debuff flags are recomputed from the healed values. Below 50% case,
				// debuf_C_reload later makes reloads restart at −5 instead of 0. Sails below 60%
				// set the slow flag and below 15% the freeze flag. With Max_HP_parus 200, sails at
				// 25 stay frozen (25 < 30) and sails at 31 clear it.
				debuf_C_reload = (case_HP.Get() < (Max_HP_case.Get() * 0.5f));
				debuf_P_slow = (parus_HP.Get() < (Max_HP_parus.Get() * 0.6f));
				debuf_P_freez = (parus_HP.Get() < (Max_HP_parus.Get() * 0.15f));
				// если корабль перестал быть неподвижным, то отключить Зоны вторжения экипажа
				if(!debuf_P_freez && !IsTower)
				{
					// Once the freeze is gone, both boarding areas are switched off; towers keep
					// theirs.
					BoardingArea1.SetActive(false);
					BoardingArea2.SetActive(false);
				}
				// The damage view is refreshed on each heal tick, after the clamps and flags are
				// settled.
				RefreshShipDamageView();
				
			}
			
			// графическое представление
			H_math.Fade(ref MyHealer.GBcolors, 1f, 0.7f);
			// The healer's colour and alpha are animated every frame while the effect lasts, not
			// only on ticks.
			H_math.Flow(ref MyHealer.Alpha, 0.8f, 2, 3);
			
			if(Artef_Heal <= 0f)
			{
				SetArtefactPFX_OFF(2);
			}
		} // end artef_Heal
		
		// Определить где ближайший корабль игрока и поставить Зоны вторжиния экипажа так, чтобы они были ближе
		// только если корабль может двигаться (чтобы по 20 раз это не считать)
		
		bool LowParus_isMe = false;
		// Ships that are neither the player's nor AI also get boarding areas placed when their
		// sails fall below 15% of maximum, the same threshold as debuf_P_freez.
		if(!is_Me && !is_AI) LowParus_isMe = parus_HP.Get() < (Max_HP_parus.Get() * 0.15f); // Получаем низкую прочность парусов
		
		if(debuf_P_freez || LowParus_isMe)
		{
			// Areas are only repositioned for a non-tower ship that is not already boarding, while
			// neither it nor the player's ship is defeated.
			if(!IsTower && UnderAbordage == null && !DEFEATED && !T_Core.MyShip.DEFEATED)
			{
				// distance
				float BA1 = 1000f;
				// 1000 marks that no distance was measured; it stays when the player's ship has no
				// NearestEnemyShip.
				float BA2 = 1000f;
				if(!is_Me)
				{
					// Squared distances are used because only which area is nearer matters; for
					// any ship but the player's, the measure is to the player's ship.
					BA1 = (BoardingArea1.transform.position-T_Core.MyShip.transform.position).sqrMagnitude;
					BA2 = (BoardingArea2.transform.position-T_Core.MyShip.transform.position).sqrMagnitude;
				}
				 else
				 {
					// мой корабль проверяет расстояние от игрока до врага
					 if(NearestEnemyShip!=null)
					{
						BA1 = (BoardingArea1.transform.position-NearestEnemyShip.transform.position).sqrMagnitude;
						BA2 = (BoardingArea2.transform.position-NearestEnemyShip.transform.position).sqrMagnitude;
					}
				 }
				
				// With a measured distance, the area nearer the other ship is enabled and the
				// farther one disabled; on a tie BoardingArea1 wins. If BA1 is still 1000 neither
				// area is touched.
				if(BA1!=1000f)
				 if(BA1 > BA2)
				 {
					// BA2 slescted
					BoardingArea1.SetActive(false);
					BoardingArea2.SetActive(true);
				 } else
				 {
					// BA1 slescted  
					BoardingArea1.SetActive(true);
					BoardingArea2.SetActive(false);
				 }
			} // end check for BoardingArea1 2
		} // end if freez
		
		//
		// Artefact_Flamethrow
		//
		if(Artef_Flamethrow > 0f)
		{
			Artef_Flamethrow-= Time.deltaTime;
			
			 if(FlameThisShip!=null)
			 {
				// The angle is treated as radians and converted to degrees by dividing by
				// H_math.PI and multiplying by 180, so the flame emitter turns each frame to face
				// the burning ship.
				float Alpha = (H_math.GetAngle2D(FlameCache.transform.position.x,FlameCache.transform.position.z, 
				                                 FlameThisShip.transform.position.x, FlameThisShip.transform.position.z)/H_math.PI) * 180f;
				FlameCache.rotation = Quaternion.Euler(0f, Alpha, 0f);
				
				if(is_Me)H_camera.ShakeRegular(4f);
			 }
			
			// Damage lands only on the 0.1-second tick. Each tick also resets the target's
			// UnfireAuto to 7.7 and records this ship in lastHitedBy, so the fire that starts when
			// the effect ends has about 7.7 seconds left.
			if(Artef_01_period == 0f && FlameThisShip!=null)
			{
				FlameThisShip.DamageShip(4, 10, 10, 0, true ,is_Me);
				FlameThisShip.UnfireAuto = 7.7f;
				FlameThisShip.lastHitedBy = this;
			}
			
			if(Artef_Flamethrow <= 0f)
			{
				// On the frame the effect ends the target gets FireOnShip, and its fire logic then
				// runs out the remaining UnfireAuto; every child particle system of FlameCache
				// stops emitting.
				if(FlameThisShip!=null) FlameThisShip.FireOnShip = true;
				for(int i=0;i<FlameCache.childCount;i++)
				{
					FlameCache.GetChild(i).GetComponent<ParticleSystem>().emissionRate = 0f;
				}
			}
		} // end artef_Flamethrow
		
		//
		// Artefact_Reload
		//
		if(Artef_Reload > 0f)
		{
			// The Reload artefact drains 1.2 times faster than real time, while both broadside
			// counters gain two extra seconds per second. With the normal one per second added
			// later during gameplay, reload runs at three times speed.
			Artef_Reload-= (Time.deltaTime * 1.2f);
			
			AUTO_reload_left+= (Time.deltaTime * 2f);
			AUTO_reload_right+= (Time.deltaTime * 2f);
			// графическое представление
			H_math.Fade(ref MyReload.GBcolors, 0f, 0.7f);
			H_math.Flow(ref MyReload.Alpha, 0.8f, 2, 3);
			
			if(Artef_Reload <= 0)
			{
				SetArtefactPFX_OFF(3);
			}
		} // end artef_Reload
		
		//
		// Artefact_Octopus
		//
		if(Artef_Octo > 0f)
		{
			Artef_Octo-= Time.deltaTime;
			if(Artef_Octo <= 0f)
			{
				SetArtefactPFX_OFF(4);
			}
		} // end artef_Octopus
		// Artefact_Octopus_Kraken
		if(Artef_OctoKraken > 0f)
		{
			Artef_OctoKraken-= Time.deltaTime;
			if(Artef_OctoKraken <= 0f)
			{
				SetArtefactPFX_OFF(16);
			}
		} // end artef_Octopus
		
		//
		// Artefact_Meteor
		//
		if(Artef_Meteor > 0f)
		{
			Artef_Meteor-= Time.deltaTime;
			if(Artef_Meteor <= 0f)
			{
				SetArtefactPFX_OFF(5);
			}
		} // end artef_Meteor
		
		//
		// Artefact_Flash
		//
		if(Artef_Flash > 0f)
		{
			Artef_Flash-= Time.deltaTime;
			if(Artef_Flash <= 0f)
			{
				SetArtefactPFX_OFF(6);
			}
		} // end artef_Flash
		
		//
		// Artefact_Turbo
		//
		if(Artef_speedUP > 0f)
		{
			Artef_speedUP-= Time.deltaTime;
			
			if(Artef_speedUP <= 0f)
			{
				SetArtefactPFX_OFF(7);
			}
		} // end artef_Turbo
		
		//
		// Artefact_Magnetto
		//
		if(Artef_magnetto > 0f)
		{
			Artef_magnetto-= Time.deltaTime;
			
			float myPosx = MyTransform.position.x;
			float myPosz = MyTransform.position.z;
			// All objects tagged cball are gathered every frame while the effect lasts. A ball is
			// caught when its x and z both lie within 1.1 of this ship, a square box with height
			// ignored.
			GameObject[] FlyedBalls = GameObject.FindGameObjectsWithTag("cball"); // все ядра
			// перебираем ядра ждем пока совпадут координаты
			foreach(GameObject GO in FlyedBalls)
			{
				if(GO.transform.position.x > (myPosx-1.1f))
				 if(GO.transform.position.x < (myPosx+1.1f))
				  if(GO.transform.position.z > (myPosz-1.1f))
				   if(GO.transform.position.z < (myPosz+1.1f))
				{
					CanonBall GoB = GO.GetComponent<CanonBall>();
					// Balls fired by this ship are never caught.
					if(GoB.Owner != this)
					{
						if(is_Me)
						{
							// For the player, one unit of the caught ball's ammunition item, found
							// by CanonTovar._SysIndex, is added to the inventory.
							ConfigPanel.AddTovarUNIVERSAL(GoB.CanonTovar._SysIndex, 1, 0, false, true);
							H_camera.ShakeRegular(3f);
						}
						H_light.PutLight(MagnCache.position, 0.35f, Random.Range(8,12), new Color(0.3f,0.5f,0.8f,1f));
						MagnCache.GetChild(1).GetComponent<ParticleSystem>().Emit(5);
						T_Core.MySelf.PutCatchCanonball(GO.transform.position);
						// DestroyImmediate removes the ball inside this loop, so the same ball
						// cannot be caught twice.
						DestroyImmediate(GO);
					}
				}
			} // перебор ядер end
			
			if(Artef_magnetto <= 0)
			{
				SetArtefactPFX_OFF(11);
			}
		} // end artef_Magnetto
		
		//
		// Artefact_Propeller_Rotor (несущий винт)
		//
		if(Artef_Rotor > 0f)
		{
			Artef_Rotor-= Time.deltaTime;
			
			// The rotor speed rises by 600 per frame, not per second, and is capped at 1000; from
			// zero it reaches the cap on the second frame.
			PropellerCache.SpeedZ+= 600f;
			if(PropellerCache.SpeedZ > 1000f) PropellerCache.SpeedZ = 1000f;
			
			if(Artef_Rotor <= 0f)
			{
				SetArtefactPFX_OFF(13);
			}
		} // end artef_Propeller_Rotor
		
		//
		// Artefact_14_freeze_bullets
		//
		if(Artef_Freez > 0f)
		{
			Artef_Freez-= Time.deltaTime;
			if(Artef_Freez <= 0f)
			{
				SetArtefactPFX_OFF(14);
			}
		}
		
		//
		// Artefact_15_POISON_BULLETS
		//
		if(Artef_Poison > 0f)
		{
			Artef_Poison-= Time.deltaTime;
			if(Artef_Poison <= 0f)
			{
				SetArtefactPFX_OFF(15);
			}
		}
		

		//
		// FIRE AND POISON SMOKE PARTICLES (This block marked as Frequency)
		//
		FireFreq+= Time.deltaTime;
		// FireFreq is the second clock: it is reset to exactly 0 after passing 0.1 seconds, and
		// the fire-damage check further down tests FireFreq == 0f to act on that same frame.
		if(FireFreq > 0.1f)
		{
			// FracIndex 3 with artefact 6 in both first slots sets Events.RAIN on every tick. For
			// an AI it also takes 0.37 off ArtefUseTimer per tick, about 3.7 extra seconds per
			// second on top of the normal drain.
			if(FracIndex == 3 && ArtefactOnBoard[0] == 6 && ArtefactOnBoard[1] == 6) // Indian strategic cannons(CWC)
			{
				if(is_AI) ArtefUseTimer-=	0.37f; // If native is player, then use his own logic (slider with artefact preparing)
				Events.RAIN = true;
			} // End indians canons ability (cwc)
			
			
			FireFreq = 0f;
			// Отрисовка иконки для скрытия (иконка вообще не будет рисоваться, если нет команды на корабле)
			if(Officers1 != null && AllowOffixerSprite)
			{
				// deistance of officers_sprite
				float DsT = H_math.FindDistance3D_opt(MyTransform.position, H_camera.CurCamera.transform.position);
				
				// The crew icon shows only within 50 units of the active camera, and on the
				// player's ship only when the crew maximum is not zero. The distance is measured
				// once per 0.1-second tick.
				if(is_Me) 
				{
					// Active only if player have crew
					Officers1.gameObject.SetActive((DsT < 50f) && Max_HP_team.Get()!=0);
				}
				 else 
				 {Officers1.gameObject.SetActive((DsT < 50f));}
			}
			
			// Blindness
			if(BlindTimer > 0f)
			{
				// Blindness and poison drop by a fixed 0.1 per tick rather than by frame time, so
				// they count down in roughly real seconds; the notification shows the rounded
				// seconds left.
				BlindTimer-= 0.1f;
				
				if(is_Me)H_Notify.AddNotify(H_Notify.singletone.Blinded, BlindTimer, true,
				                            Mathf.RoundToInt(BlindTimer).ToString() + H_Localization.GetTextLang("sec", string.Empty), false, true, false);
			}
			
			// Poison
			if(PoisonTimer > 0f)
			{
				PoisonTimer-= 0.1f;
				if(is_Me)H_Notify.AddNotify(H_Notify.singletone.Poisoned, PoisonTimer, true, 
				                            Mathf.RoundToInt(PoisonTimer).ToString() + H_Localization.GetTextLang("sec", string.Empty), false, true, false);
				
				// Poison removes one crew point per tick but never leaves crew below 15% of its
				// maximum, rounded: with Max_HP_team 120 crew stops at 18, and a ship already
				// below that is raised to 18.
				team_HP-= 1; // Extinct team
				if(team_HP.Get() < (Max_HP_team.Get() * 0.15f)) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));
			}

			
			// Blindness situation (particles)
			if(MyBlindness != null) 
			{
				// Without the blindness particle object the timer is zeroed each tick, so
				// blindness, and its 3% hit chance in salvos, cannot last on that ship.
				MyBlindness.enableEmission = (BlindTimer > 0f);
			} else BlindTimer = 0f; // Because, if not found the particle for fire (bug), disable fire with this code
			
			// Poison situation (particles)
			if(MyPoison != null) 
			{
				MyPoison.enableEmission = (PoisonTimer > 0f);
			} else PoisonTimer = 0f; // Because, if not found the particle for fire (bug), disable fire with this code
				
		} // end time for Fire and Poison
		
		
			//
			// AI BLOCK
			//
			if(is_AI)
			{
				////////// AI artefacts
				
				if(ArtefactsLimit > 0 && SyncTime < 0f  && UnderAbordage == null)
				{
					// Timer to use firstly
					ArtefUseTimer-= Time.deltaTime;
					
					// Second condition
					if(ArtefUseTimer < 0f)
					{
						// Check for (empty or fire or not)
						if(ArtefactOnBoard[ArtefUse] == 0)	// (empty)
						{
							// An AI tries its artefact slots in turn whenever ArtefUseTimer runs
							// out. It needs slots, no sync in progress (SyncTime below zero) and
							// no boarding. An empty slot (value 0) only moves on, wrapping to slot
							// 0, after a wait of 2 to 4 seconds.
							ArtefUse++; // next artefact
							if(ArtefUse>=ArtefactsLimit) ArtefUse = 0;
							ArtefUseTimer+= Random.Range(2,5); // next (fast) empty slot reload
						}  else if (!DEFEATED)
						{
							// Additernal checks
							
							// For ALL
							FindNearesShip(false, 210f, true, true);
							// FindNearesShip writes its result into NearestEnemyShip, so each
							// search is copied into a local right after the call. The three
							// searches use ranges 210, 210 and 2.7, and the field is left holding
							// the 2.7 result.
							Ship EnemyNear = NearestEnemyShip;
							
							// For Friendly AI
							FindNearesShip(true, 210f, false, true);
							Ship FriendNear = NearestEnemyShip;
							
							// Friendly AI
							FindNearesShip(true, 2.7f, false, true);
							Ship UnderAnchor = NearestEnemyShip;
							
							// Use artefact
							// For two state detect
							if((ArtefactOnBoard[ArtefUse] == 12 && !debuf_P_freez) || (ArtefactOnBoard[ArtefUse] != 12))
							{
								// Artefact 12 is used only while the ship is not frozen. In a
								// Photon room only the master client runs AI artefacts, with the
								// last RunArtefact flag true; offline the same call runs with it
								// false.
								if(PhotonNetwork.inRoom)
								{ 
									// PHOTON
									if(PhotonNetwork.isMasterClient)
									{
										// COOP First state
										RunArtefact(ArtefUse, 100f, EnemyNear, FriendNear, UnderAnchor, false, true);
									} // end ismaster client
								} else 
								{
									//  OFFLINE
									RunArtefact(ArtefUse, 100f, EnemyNear, FriendNear, UnderAnchor, false, false);
								} // end is not online
							} // Artefact 12 run off check
							
							
							// Second state reload waiting
							ArtefUseTimer = ArtefactTovar[ArtefUse]._ArtefCulldown * 0.2f;
							
							// After a use, the next try waits a fifth of _ArtefCulldown, and
							// Artef_Wait counts uses of the current slot.
							Artef_Wait ++; // More use, more reload
							// Cooldowns of 30 or less go through six uses per slot. They add 7 to
							// 16 seconds at the third use and 3 to 9 at the sixth, then move to
							// the next slot. Longer cooldowns add 2 to 4 seconds after each of two
							// uses, then move on. With _ArtefCulldown 20 each wait is 4, and the
							// third becomes 11 to 20.
							if(((float)ArtefactTovar[ArtefUse]._ArtefCulldown * 0.1f) <= 3f)
							{
								// fast reload for smal cd artefacts
								if(Artef_Wait == 3)	ArtefUseTimer+= Random.Range(7,17);
								if(Artef_Wait == 6)	{Artef_Wait = 0; ArtefUseTimer+= Random.Range(3,10);ArtefUse++; if(ArtefUse>=ArtefactsLimit) ArtefUse = 0;}
							} else
							{
								// quickly reload
								if(Artef_Wait == 1)	ArtefUseTimer+= Random.Range(2,5);      // first step
								if(Artef_Wait == 2)	{Artef_Wait = 0; ArtefUseTimer+= Random.Range(2,5);ArtefUse++; if(ArtefUse>=ArtefactsLimit) ArtefUse = 0;} // second step
							}
							
						} // end not empty artefact (on this bot)
					} // end wait to next use
				} // end Artefacts use
				
				
				///////
				if(!DEFEATED)
					if(T_Core.MyShip!=null)
					{
						// Steering runs only while the player's ship exists and this AI is not
						// defeated; towers take the aiming branch instead.
						if(!IsTower) // is not a tower
				        {
						// PozRot is the radius of the offset used for approach points: 3.4 when
						// FracIndex is below 100, otherwise 1.4.
						float PozRot = 1.4f; 
						if(FracIndex<100) PozRot = 3.4f;
						
						
						// The default heading aims at a point PozRot away from the player's ship
						// in the direction mypositionAround.
						float DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                  T_Core.MyShip.transform.position.x + H_math.RADsin(mypositionAround)* PozRot,
						                                  T_Core.MyShip.transform.position.z + H_math.RADcos(mypositionAround)* PozRot);
						
						// HpFactor scales every target speed below by sail health, from 0.2 at no
						// sails to 1 at full: sails 50 of 100 give 0.5 × 0.8 + 0.2 = 0.6.
						float HpFactor = ((float)parus_HP.Get()/(float)Max_HP_parus.Get()) * 0.8f + 0.2f;
						if(HpFactor > 1f) HpFactor = 1f;
						
						float ProximityToEnemy = 0f;
					  
					    // AI escape part, if can, or no targets
					    if(NearestEnemyShip!=null)
						 if(NearestEnemyShip.DEFEATED)
							NearestEnemyShip = null;
						
						// With no living target, the nearest ship is searched over an effectively
						// unlimited range; a kept target's distance is measured anew.
						if(NearestEnemyShip == null)
						 { FindNearesShip(true, 1111111f, false, false); }
						else NearestEnemyShip_dst = H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z));
							// A defeated target is dropped first. Without a target a new search
							// runs; with one, NearestEnemyShip_dst is recomputed from x and z.
							// ProximityToEnemy then takes whatever NearestEnemyShip_dst holds.
							ProximityToEnemy = NearestEnemyShip_dst;
						
						bool AIescape = false;
						// AI_surrender_value of zero or less disables surrender; otherwise the
						// ship wants to escape once case_HP falls below it or crew falls below
						// AI_surrender_value_team.
						if(!ESC_SURREND)
						{
							if(AI_surrender_value>0f)
							 if(((case_HP.Get()  < AI_surrender_value) || 
							     (team_HP.Get()  < AI_surrender_value_team)))
							{
								AIescape = true;
							}
							
							// Escape if is useless to stay
							if((AIescape && NearestEnemyShip_dst > 150f) ||
							   (AIescape && NewControlling.EnemyInAGR == null))
							{	
								// Escape is committed only when the enemy is more than 150 away or
								// NewControlling.EnemyInAGR is empty; while ESC_SURREND stays set
								// this check is skipped. The marker's three bar colours become (c
								// + gray × 2) × 0.25, so white turns into (0.5, 0.5, 0.5, 0.75).
								ESC_SURREND = true;
								
								//darken marker
								if(MyMarker!=null)
								{
								((MyMarker.transform.GetChild(1).GetChild(0).GetChild(0)).GetComponent<Image>()).color = 
									(((MyMarker.transform.GetChild(1).GetChild(0).GetChild(0)).GetComponent<Image>()).color + Color.gray * 2f) * 0.25f;
								((MyMarker.transform.GetChild(2).GetChild(0).GetChild(0)).GetComponent<Image>()).color = 
									(((MyMarker.transform.GetChild(2).GetChild(0).GetChild(0)).GetComponent<Image>()).color + Color.gray * 2f) * 0.25f;
								((MyMarker.transform.GetChild(3).GetChild(0).GetChild(0)).GetComponent<Image>()).color = 
									(((MyMarker.transform.GetChild(3).GetChild(0).GetChild(0)).GetComponent<Image>()).color + Color.gray * 2f) * 0.25f;
								}
									// notify
								if(FracIndex>=100)H_Notify.AddNotify(H_Notify.singletone.Escape, 5f, true, "notf_escape", false, false, false);
							} // surrender check
						} // if no ESC_SURREND
							// end AI escape part
							
						// Check for surrendered (AIescape - self, ESC_SURREND - remote)
						if(ESC_SURREND) AIescape = true;
						
						// If (Low HP) and (There are no Enemies) and (Despawned) run
						if(AIescape || NearestEnemyShip == null)
						{
							// A fleeing ship, or one with no target, sails at HpFactor speed on
							// the angle from it to the player's ship plus H_math.PI, directly away
							// from the player.
							Ship_TargetSpeed = 1f * HpFactor;
							DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                     T_Core.MyShip.transform.position.x,
						                                     T_Core.MyShip.transform.position.z)  + H_math.PI;
						} // End escape AI (this section)
						 else if(NearestEnemyShip!=null)
						 {
							 // These rules will work only if there are any enemies nearby
							 /// FOR UNIQUE ID
							 int UniqueType = UniqueID % 3;
							 
							 // Help player if he in debuffed
							 if(T_Core.MyShip.NearestEnemyShip == this && T_Core.MyShip.debuf_P_freez && 
							    (team_HP.Get() > Max_HP_team.Get()*0.8f) && T_Core.MyShip.UnderAbordage == null)
							 {
								 // This applies when the player's nearest enemy is this ship, the
								 // player is frozen and not boarding, and this ship has more than
								 // 80% crew. It then heads for the player. Within 20 it drops to
								 // half of HpFactor and restarts its obstacle scan timer; farther
								 // off it goes at full HpFactor.
								 if(T_Core.MyShip.NearestEnemyShip_dst < 20f)
								 {
									 AutoScanTimer = 0f; // Stop scanner
									// OLD RANGE - CALM DOWN
									 Ship_TargetSpeed = (3f/6f) * HpFactor;;
								 } else Ship_TargetSpeed = 1f * HpFactor;
								
								 DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
								          T_Core.MyShip.transform.position.x,
								          T_Core.MyShip.transform.position.z);	
								
							 } else if(ProximityToEnemy < Events.EnemyAgressiveArea_SQR)
								 {
								 // Attack  
								if(UniqueType == 0)
								{
									// Crossing left way
								 	if(ProximityToEnemy < (35f))
							  		{
								  		// Flee, if too close
								  		Ship_TargetSpeed = (3f/4f) * HpFactor;
								  		// Inside Events.EnemyAgressiveArea_SQR each ship follows
								  		// one of three patterns chosen by UniqueID % 3. Pattern 0
								  		// veers off at 3/4 speed under 35, on the enemy angle
								  		// minus 1.2 × H_math.PI05. Otherwise it closes at full
								  		// speed on a point PozRot + 0.3 from the enemy.
								  		DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
								         NearestEnemyShip.transform.position.x,
								         NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2f;
							  		} else
							  		{
								  		// Left way
								  		Ship_TargetSpeed = 1f * HpFactor;
								
										// The approach point is offset against RadialTarget;
										// pattern 2 offsets along it, so the two come in from
										// opposite sides.
										DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                  NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * (PozRot + 0.3f),
						                                  NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * (PozRot + 0.3f));
							  		} // end way cross (right)
								} // end first
								
								if(UniqueType == 1)
								{
									// Close inside in centre
								 	if(ProximityToEnemy < 40f)
							  		{
								  		// Flee, if too close
								  		Ship_TargetSpeed = 0.42f * HpFactor;
								  		// Pattern 1 veers the other way, plus 1.2 × H_math.PI05,
								  		// at 0.42 speed under 40, and otherwise approaches a point
								  		// exactly PozRot from the enemy.
								  		DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
								         NearestEnemyShip.transform.position.x,
								         NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
							  		} else
							  		{
								  		// Left way
								  		Ship_TargetSpeed = 1f * HpFactor;
								
										DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                  NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * (PozRot),
						                                  NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * (PozRot));
							  		} // end way centre (left)
								} // end second
									
								if(UniqueType == 2)
								{
									// Left perimeter 2
								 	if(ProximityToEnemy < 36f)
							  		{
								  		// Flee, if too close
								  		Ship_TargetSpeed = 0.52f * HpFactor;
								  		// Pattern 2 veers like pattern 0 at 0.52 speed under 36,
								  		// and otherwise approaches a point PozRot − 0.2 on the
								  		// positive RadialTarget side.
								  		DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
								         NearestEnemyShip.transform.position.x,
								         NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2f;
							  		} else
							  		{
								  		// Left way
								  		Ship_TargetSpeed = 1f * HpFactor;
								
										DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                  NearestEnemyShip.transform.position.x + H_math.RADsin(RadialTarget) * (PozRot - 0.2f),
						                                  NearestEnemyShip.transform.position.z + H_math.RADcos(RadialTarget) * (PozRot - 0.2f));
							  		} // end way perimeter 2 (left)
								} // third
								
								if(UniqueType == 3)
								{
									// Left perimeter, close
								 	if(ProximityToEnemy < 40f)
							  		{
								  		// Flee, if too close
								  		Ship_TargetSpeed = 0.42f * HpFactor;
								  		DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
								         NearestEnemyShip.transform.position.x,
								         NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
							  		} else
							  		{
								  		// Left way
								  		Ship_TargetSpeed = 1f * HpFactor;
								
										DirAngle = H_math.GetAngle2D(MyTransform.position.x,MyTransform.position.z,
						                                  NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * (PozRot + 0.3f),
						                                  NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * (PozRot + 0.3f));
							  		} // end way perimeter, close (left)
								} // fourth
								
							 } // end nearestship != null
						
						
						 } // Endif enemy close
						
						
						// Get angle
						
						float SRA = Ship_RotationCurr;
						// When no branch above chose a heading, for an enemy outside the
						// aggressive area, DirAngle keeps the ring point around the player and
						// Ship_TargetSpeed keeps its previous value. AngleSpeed is only compared
						// with ±0.2 below.
						float AngleSpeed = H_math.AngularInterpol_RAD_noTimeFactor(SRA, 
				                                      DirAngle,  
			                                           0.7f);
						
						///////////////
						/// SCANNERS
						AutoScanTimer+= Time.deltaTime;
						if(AutoScanTimer>1.5f)
						{
							// Scans run every 1.5 seconds; subtracting 1.5 rather than zeroing
							// keeps the leftover time.
							AutoScanTimer-= 1.5f;
							int Hits0rght = 0;
							int Hits0left = 0;
							// cast rays
							Vector3 RayOrigin = this.transform.position;
							// Eight rays are cast in pairs at ±0.07, ±0.27, ±0.7 and ±1.3 radians
							// from Ship_RotationCurr. Pairs nearer the heading reach farther: 7.4,
							// 6, 4.5 and 2.3. The + rays count toward Hits0rght and the − rays
							// toward Hits0left.
							Vector3 RayDirec1 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.07f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.07f));
							Vector3 RayDirec2 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.07f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.07f));
							
							Vector3 RayDirec3 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.27f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.27f));
							Vector3 RayDirec4 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.27f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.27f));
							
							Vector3 RayDirec5 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.7f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.7f));
							Vector3 RayDirec6 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.7f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.7f));
							
							Vector3 RayDirec7 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 1.3f), 0f, -H_math.RADcos(Ship_RotationCurr + 1.3f));
							Vector3 RayDirec8 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 1.3f), 0f, -H_math.RADcos(Ship_RotationCurr - 1.3f));
							
							// With H_Core.DEV_MODE the rays are drawn as debug lines, red for the
							// + side and green for the − side.
							if(H_Core.DEV_MODE)
							{
							// DEV WORKER
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec1 * 7.4f,Color.red);  // первые два луча как "глаза"
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec2 * 7.4f,Color.green);
							
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec3 * 6f,Color.red);
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec4 * 6f,Color.green);
							
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec5 * 4.5f,Color.red);
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec6 * 4.5f,Color.green);
							
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec7 * 2.3f,Color.red);
							Debug.DrawLine(RayOrigin, RayOrigin + RayDirec8 * 2.3f,Color.green);
							}
							// No layer mask is passed, so any collider on Unity's default raycast
							// layers counts as a hit.
							if(Physics.Raycast(RayOrigin, RayDirec1, 7.4f)) Hits0rght++;
							if(Physics.Raycast(RayOrigin, RayDirec3, 6f)) Hits0rght++;
							if(Physics.Raycast(RayOrigin, RayDirec5, 4.5f)) Hits0rght++;
							if(Physics.Raycast(RayOrigin, RayDirec7, 2.3f)) Hits0rght++;
							
							if(Physics.Raycast(RayOrigin, RayDirec2, 7.4f)) Hits0left++;
							if(Physics.Raycast(RayOrigin, RayDirec4, 6f)) Hits0left++;
							if(Physics.Raycast(RayOrigin, RayDirec6, 4.5f)) Hits0left++;
							if(Physics.Raycast(RayOrigin, RayDirec8, 2.3f)) Hits0left++;
							
							// The side with more hits arms its two-second alarm and clears the
							// other. A tie with any hits keeps the left alarm only if it is
							// currently higher, else the right. No hits leaves both alarms running
							// down.
							if(Hits0rght > Hits0left)
							{
								// glance right
								AlarmSygnal_R_2sec = 2f;
								AlarmSygnal_L_2sec = 0f;
							} else if(Hits0rght < Hits0left)
							{
								// glance left
								AlarmSygnal_L_2sec = 2f;
								AlarmSygnal_R_2sec = 0f;
							} else if(Hits0rght+Hits0left>0)
							{
								// tomething on both sides
								if(AlarmSygnal_L_2sec > AlarmSygnal_R_2sec)
								{ AlarmSygnal_L_2sec = 2f; AlarmSygnal_R_2sec = 0f;} else
								{ AlarmSygnal_L_2sec = 0f; AlarmSygnal_R_2sec = 2f;}
								
							}
						}
						///////////////
						
						
						// scan obstacles
						/// LEFT OBSTACLE AVOID 2sec
						if(AlarmSygnal_L_2sec > 0f)
						{
							// An active left alarm pushes Ship_RotationChange toward +1 and a
							// right alarm toward −1, overriding the heading. Only without alarms
							// does AngleSpeed steer, with a dead zone of ±0.2 in which rotation
							// eases back to 0.
							AlarmSygnal_L_2sec-= Time.deltaTime;
							
								// повернуть направо
							  H_math.Fade(ref Ship_RotationChange, 1f, 0.7f);

						} // / RIGHT OBSTACLE AVOID  2sec
						 else if(AlarmSygnal_R_2sec>0f)
						{
							// Dont touch
							AlarmSygnal_R_2sec-= Time.deltaTime;
							
								// повернуть налево
							  H_math.Fade(ref Ship_RotationChange, -1f, 0.7f);
							
						} else
						// Otherwise, ordinary rotate
						if(AngleSpeed < -0.2f)
						{
								// повернуть налево
							  H_math.Fade(ref Ship_RotationChange, -1f, 0.7f);
							
						} else if(AngleSpeed > 0.2f)
						{
								// повернуть направо
							  H_math.Fade(ref Ship_RotationChange, 1f, 0.7f);
						} else
						{
								// ровно
							  H_math.Fade(ref Ship_RotationChange, 0f, 2f);
						} // эндиф угл.рот
						
					} // endif !tower
					else
					{
						// перезарядка башни
						AUTO_reload_left+= Time.deltaTime;
						// A tower AI reloads its left counter at real time and aims only the left
						// telegraph. Range is (ammo distance + Base_Range) ×
						// AdvCnfg.DistanceEtalon, or Base_Range alone without case ammo, squared
						// before the search. Distance 5, base 10 and etalon 2 give 30, searched as
						// 900.
						float RANGE_TOWER = 0f;
						if(ParamsLink.Amunition_case!=null)
						{
							 RANGE_TOWER = ParamsLink.Amunition_case._distance + ParamsLink.Base_Range;
							 RANGE_TOWER = (RANGE_TOWER ) * AdvCnfg.DistanceEtalon;
						} else
						{
							 RANGE_TOWER = ParamsLink.Base_Range;
							 RANGE_TOWER = (RANGE_TOWER) * AdvCnfg.DistanceEtalon;
						}
						
						RANGE_TOWER = RANGE_TOWER * RANGE_TOWER;
						
						// проверить ближний враг
						FindNearesShip(false, RANGE_TOWER,false, false);
						
						if(NearestEnemyShip!=null)
						{
							// The telegraph's yaw is read in degrees, turned into radians and
							// blended toward the tower-to-enemy angle plus H_math.PI with
							// AngularInterpol_RAD at 0.4. It is then written back in degrees.
							float AngleDirecte = Telegraph_LEFT.transform.rotation.eulerAngles.y /180f * H_math.PI;

							float DirAngle2b = H_math.GetAngle2D(transform.position.x,transform.position.z,
							NearestEnemyShip.transform.position.x,NearestEnemyShip.transform.position.z)  + H_math.PI;
							
							H_math.AngularInterpol_RAD(ref AngleDirecte, DirAngle2b, 0.4f);
							
							Telegraph_LEFT.transform.rotation = Quaternion.Euler(0f,AngleDirecte/H_math.PI * 180f,0f);
						}  else
						{
							// Reset tracking
							H_math.Fade(ref PrecissionTime_LEFT, 0f, 0.7f);
						}
						
						
						// A tower fires only after Base_Reload and only when MyShootPoints has
						// more than one child.
						if(((AUTO_reload_left > ParamsLink.Base_Reload) && MyShootPoints.childCount>1))
						{
							
							
								// The cone shows while this tower is the player's nearest enemy
								// within 180, and is hidden once it is not.
								if(!Telegraph_LEFT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip
								    && (T_Core.MyShip.NearestEnemyShip_dst < 180f) )
							{
								
								Telegraph_LEFT.SetVisible(true);
								Telegraph_LEFT.SetParams_Cone(((ParamsLink.Amunition_case != null ? ParamsLink.Amunition_case._distance : 0) + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
								
							} else if(Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
							{
								
								Telegraph_LEFT.SetVisible(false);
								
							}
							
							
							if(NearestEnemyShip!=null)
							{
								// With a target, precision builds to a cap of 2 seconds and the
								// cone narrows from Base_Width to 20% of it: width 10 becomes 10 −
								// 2 × 10 × 0.4 = 2 at full aim. Circle telegraphs keep their
								// shape.
								PrecissionTime_LEFT+= Time.deltaTime;
								
								if(PrecissionTime_LEFT > 2f) PrecissionTime_LEFT = 2f;
								
								if(Telegraph_LEFT!=null) 
								if(!Telegraph_LEFT.Circle) Telegraph_LEFT.SetParams_Cone(((ParamsLink.Amunition_case != null ? ParamsLink.Amunition_case._distance : 0) + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width - PrecissionTime_LEFT * ParamsLink.Base_Width* 0.4f);
								
								
								
								if(PrecissionTime_LEFT >= 2f)
								{
									
									int Res = CTRL_Shoot(ParamsLink.Amunition_case, true, false,1f, false);
									
									// A nonzero CTRL_Shoot result counts as a shot. It hides the
									// cone, clears precision and restarts reload at 0, or at −5
									// under the hull debuff, which adds five seconds.
									if(Res!=0)
									{
										// fire artow
										Telegraph_LEFT.SetVisible(false);
										

										// перезарядщик с эффектом башни
										if(debuf_C_reload)
										{
											// снизить качество стрельбы со стороны ядра из-за пробоины в корпусе 
											// штраф на 5 сек	
											AUTO_reload_left = -5f;							
										} else AUTO_reload_left = 0f;
										
										// сброс точности
										PrecissionTime_LEFT = 0f;
									} // end if shooted

								}
							} else
							{
								// flow to default precission
								H_math.Fade(ref PrecissionTime_LEFT, 0.25f, 0.7f);
							}
						} // check for delay end
						
					} // endif tower
				} // end DEFEATED !!!!
				/////
			} // end AI BLOCK
			
			
			//
			// FIRE ON SHIP
			//
			if(UnfireAuto > 0f)
			{
				// UnfireAuto is the fire's remaining time; for the player a notification is
				// reissued only when the rounded seconds change, as from 5 to 4, not every frame.
				UnfireAuto-= Time.deltaTime;
				if(is_Me && Mathf.RoundToInt(UnfireAuto) != UnfireInt)
				{
					UnfireInt = Mathf.RoundToInt(UnfireAuto);
					H_Notify.AddNotify(H_Notify.singletone.Fire, UnfireAuto, true,
					                   UnfireInt.ToString() + H_Localization.GetTextLang("sec", string.Empty), false, true, false);
				}
				// пожар потушен
				if(UnfireAuto <= 0f) FireOnShip = false;
			}
			
			if(FireOnShip && MyFirePFX != null)
			{
				if(!IsFireOnShip)
				{
					// начало пожара
					IsFireOnShip = true;
					MyFirePFX.enableEmission = true;
					MyFireSound.Play();
					MyFireSound.volume = 0.97f;
					// The first frame of a fire with a particle object starts emission and sound;
					// a fire begun with no time left gets WeatherController.WEA_FireTime.
					if(UnfireAuto <= 0f) UnfireAuto = WeatherController.WEA_FireTime;
				}
				
				// урон от огня с частотой блока Frequency
				if(FireFreq == 0f)
				{
					// Fire damage lands only on frames where FireFreq was just reset to 0, about
					// ten per second. On the global map no damage is dealt and UnfireAuto is set
					// to 0.01, so the countdown puts the fire out on the next frame at normal
					// frame rates.
					if(!NewGlobalMap.MapShowed)
					{
						DamageShip(2, 2, 2, 0, true, false);
					} else UnfireAuto = 0.01f; // на карте пожар гаснет
				}
			} else if(IsFireOnShip)
			{
				// When the fire stops only emission is turned off here; the sound fades on later
				// frames.
				IsFireOnShip = false;
				if(MyFirePFX != null) MyFirePFX.enableEmission = false;
			} else if(MyFireSound != null && MyFireSound.isPlaying)
			{
				// затухание звука пожара
				float FireVolume = MyFireSound.volume;
				// The fire sound is eased toward 0 and paused once it reaches exactly 0; the next
				// fire sets volume back to 0.97 before playing.
				H_math.Fade(ref FireVolume, 0f, 0.15f);
				MyFireSound.volume = FireVolume;
				if(FireVolume == 0f) MyFireSound.Pause();
			}
			
			// Sail HP is floored at 0 here, before the marker sliders read it at the end of the
			// frame.
			if(parus_HP.Get() < 0) parus_HP.Set(0);
			
			// притягивание при абордаже
			if(UnderAbordage != null && !H_Core.Pause)
			{
				// While boarding, the ship is pushed toward its partner with 0.3 times the offset,
				// stronger the farther apart they are, and target speed is held at 0. This is
				// skipped under H_Core.Pause.
				Vector3 ToAbordage = UnderAbordage.transform.position - transform.position;
				Rigidbody AbordageBody = gameObject.GetComponent<Rigidbody>();
				if(AbordageBody != null) AbordageBody.AddForce(ToAbordage * 0.3f, ForceMode.Force);
				Ship_TargetSpeed = 0f;
			}
			
			
			if(!IsTower && !NewGlobalMap.MapShowed)
			{
				if(H_Core.Main_Gameplay)
				{
					// Non-tower ships outside the map reload both sides at real time, but only
					// while H_Core.Main_Gameplay holds.
					AUTO_reload_left+= Time.deltaTime;
					AUTO_reload_right+= Time.deltaTime;
				}
				
				// Broadside aiming runs only for a ship that is neither defeated nor boarding;
				// otherwise both cones are hidden further down.
				if(!DEFEATED && UnderAbordage == null)
				{
					if(is_Me)
					{
						//
						// PLAYER LEFT BOARD
						//
						if(AUTO_reload_left > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
						{
							// The player's left side is ready after __ReloadSpeed ÷ (0.1 + 0.9 ×
							// Efective_Case). With __ReloadSpeed 6 that is 6 seconds at full,
							// about 10.9 at 0.5 and 60 at 0. The cone shows only with ammo
							// selected and EnemyInAGR set.
							Telegraph_LEFT.SetVisible(NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null);
							
							// Aiming pauses while SyncTime is zero or above.
							if(SyncTime < 0f)
							{
								if(Telegraph_LEFT.MyTargets[0] != null)
								{
									// скорость прицеливания зависит от зоны цели
									if(Telegraph_LEFT.MyTargZone[0] == 0) PrecissionTime_LEFT+= Time.deltaTime * 2f;
									else if(Telegraph_LEFT.MyTargZone[0] == 2) PrecissionTime_LEFT+= Time.deltaTime * 0.7f;
									else PrecissionTime_LEFT+= Time.deltaTime;
									
									// Precision grows at double speed on target zone 0, 0.7 speed
									// on zone 2 and normal speed otherwise, and is capped at
									// NewControlling.PrecissionShootTime.
									if(PrecissionTime_LEFT > NewControlling.PrecissionShootTime) PrecissionTime_LEFT = NewControlling.PrecissionShootTime;
									
									// For the player's ship !is_Me is false, so firing needs
									// H_input.Autoshoot.
									if(PrecissionTime_LEFT >= NewControlling.PrecissionShootTime && (!is_Me || H_input.Autoshoot))
									{
										int Res = 0;
										// A shot is tried only with a selected ammo index whose
										// inventory count is above zero; a nonzero CTRL_Shoot
										// result means a broadside went off.
										if(NewControlling.SelectedAmunition_index >= 0 && ConfigPanel.Unvrs_item_Count[NewControlling.SelectedAmunition_index].Get() > 0)
										{
											Res = CTRL_Shoot(NewControlling.SelectedAmunition, true, false, 1f, true);
											if(TargetLeft != null) NewControlling.ShootedEnemy = TargetLeft.transform;
										}
										
										if(Res != 0)
										{
											// кинематографичный ракурс
											if(Random.Range(0, 100) < NewControlling.CinematicPercent && NewControlling.cinematic_culldown <= 0f
											   && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
											{
												// The cinematic view needs a CinematicPercent
												// chance, an expired cooldown and the listed inputs
												// not held. Left shots pick camera 0 to 3 and right
												// shots 4 to 7.
												Transform CamOffset = null;
												if(Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null) CamOffset = Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform;
												Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(0, 4)], 3f, CamOffset);
												NewControlling.cinematic_culldown = 0f;
											}
											
											// After a shot precision and reload restart, reload at
											// −5 under the hull debuff so it takes five extra
											// seconds.
											PrecissionTime_LEFT = 0f;
											if(debuf_C_reload) AUTO_reload_left = -5f; else AUTO_reload_left = 0f;
											Telegraph_LEFT.SetVisible(false);
										} // end if shooted
									}
								} else PrecissionTime_LEFT = 0f;
							}
						} // end left reload
						
						//
						// PLAYER RIGHT BOARD
						//
						if(AUTO_reload_right > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
						{
							// The right side mirrors the left with its own precision, reload,
							// telegraph and target.
							Telegraph_RIGHT.SetVisible(NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null);
							
							if(SyncTime < 0f)
							{
								if(Telegraph_RIGHT.MyTargets[0] != null)
								{
									// скорость прицеливания зависит от зоны цели
									if(Telegraph_RIGHT.MyTargZone[0] == 0) PrecissionTime_RIGHT+= Time.deltaTime * 2f;
									else if(Telegraph_RIGHT.MyTargZone[0] == 2) PrecissionTime_RIGHT+= Time.deltaTime * 0.7f;
									else PrecissionTime_RIGHT+= Time.deltaTime;
									
									if(PrecissionTime_RIGHT > NewControlling.PrecissionShootTime) PrecissionTime_RIGHT = NewControlling.PrecissionShootTime;
									
									if(PrecissionTime_RIGHT >= NewControlling.PrecissionShootTime && (!is_Me || H_input.Autoshoot))
									{
										int Res = 0;
										if(NewControlling.SelectedAmunition_index >= 0 && ConfigPanel.Unvrs_item_Count[NewControlling.SelectedAmunition_index].Get() > 0)
										{
											Res = CTRL_Shoot(NewControlling.SelectedAmunition, false, true, 1f, true);
											if(TargetRight != null) NewControlling.ShootedEnemy = TargetRight.transform;
										}
										
										if(Res != 0)
										{
											// кинематографичный ракурс
											if(Random.Range(0, 100) < NewControlling.CinematicPercent && NewControlling.cinematic_culldown <= 0f
											   && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
											{
												Transform CamOffset = null;
												if(Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null) CamOffset = Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform;
												Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(4, 8)], 3f, CamOffset);
												NewControlling.cinematic_culldown = 0f;
											}
											
											PrecissionTime_RIGHT = 0f;
											if(debuf_C_reload) AUTO_reload_right = -5f; else AUTO_reload_right = 0f;
											Telegraph_RIGHT.SetVisible(false);
										} // end if shooted
									}
								} else PrecissionTime_RIGHT = 0f;
							}
						} // end right reload
					} else
					{
						//
						// AI / REMOTE SHIPS AMMO
						//
						if(AI_Amunition == -1)
						{
							// выбор боеприпаса: 40% корпус, 40% паруса, 20% команда
							int AmmoRoll = Random.Range(0, 100);
							// AI_Amunition −1 means no ammo chosen yet; a roll of 57 is not under
							// 40 but is under 80, so it gives 1.
							AI_Amunition = 2;
							if(AmmoRoll < 80) AI_Amunition = 1;
							if(AmmoRoll < 40) AI_Amunition = 0;
							AI_AmunitionDst = 0;
							AI_AmunitionDmg = null;
							
							// If ParamsLink lacks the rolled ammo, AI_AmunitionDmg stays null with
							// distance 0, and that null is what CTRL_Shoot receives. Both cones
							// are sized from the chosen ammo's range.
							if(ParamsLink != null)
							{
								if(AI_Amunition == 0 && ParamsLink.Amunition_case != null)
								{
									AI_AmunitionDmg = ParamsLink.Amunition_case;
									AI_AmunitionDst = ParamsLink.Amunition_case._distance;
								} else if(AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
								{
									AI_AmunitionDmg = ParamsLink.Amunition_paru;
									AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
								} else if(AI_Amunition == 2 && ParamsLink.Amunition_team != null)
								{
									AI_AmunitionDmg = ParamsLink.Amunition_team;
									AI_AmunitionDst = ParamsLink.Amunition_team._distance;
								}
								
								Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
								Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
							}
						} // end first ammo select
						
						// LEFT BOARD
						if(ParamsLink != null && AUTO_reload_left > ParamsLink.Base_Reload)
						{
							// Remote and AI ships fire at Base_Reload, showing the cone only while
							// they are the player's nearest enemy within 180.
							if(!Telegraph_LEFT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip
							    && T_Core.MyShip.NearestEnemyShip_dst < 180f)
							{
								Telegraph_LEFT.SetVisible(true);
							} else if(Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
							{
								Telegraph_LEFT.SetVisible(false);
							}
							
							if(Telegraph_LEFT.MyTargets[0] != null)
							{
								PrecissionTime_LEFT+= Time.deltaTime;
								// A target must stay in the cone for more than 1.5 seconds of aim;
								// losing it resets aim to 0.
								if(PrecissionTime_LEFT > 1.5f)
								{
									int Res = CTRL_Shoot(AI_AmunitionDmg, true, false, 1f, true);
									if(Res != 0)
									{
										Telegraph_LEFT.SetVisible(false);
										
										// выбор следующего боеприпаса
										int AmmoRoll = Random.Range(0, 100);
										// After every shot a fresh ammo type is rolled the same
										// way and both cones are resized to its range.
										AI_Amunition = 2;
										if(AmmoRoll < 80) AI_Amunition = 1;
										if(AmmoRoll < 40) AI_Amunition = 0;
										AI_AmunitionDst = 0;
										AI_AmunitionDmg = null;
										
										if(AI_Amunition == 0 && ParamsLink.Amunition_case != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_case;
											AI_AmunitionDst = ParamsLink.Amunition_case._distance;
										} else if(AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_paru;
											AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
										} else if(AI_Amunition == 2 && ParamsLink.Amunition_team != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_team;
											AI_AmunitionDst = ParamsLink.Amunition_team._distance;
										}
										
										PrecissionTime_LEFT = 0f;
										AUTO_reload_left = 0f;
										Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
										Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
									} // end if shooted
								}
							} else PrecissionTime_LEFT = 0f;
						} // end left
						
						// RIGHT BOARD
						if(ParamsLink != null && AUTO_reload_right > ParamsLink.Base_Reload)
						{
							if(!Telegraph_RIGHT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip
							    && T_Core.MyShip.NearestEnemyShip_dst < 180f)
							{
								Telegraph_RIGHT.SetVisible(true);
							} else if(Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
							{
								Telegraph_RIGHT.SetVisible(false);
							}
							
							if(Telegraph_RIGHT.MyTargets[0] != null)
							{
								PrecissionTime_RIGHT+= Time.deltaTime;
								if(PrecissionTime_RIGHT > 1.5f)
								{
									int Res = CTRL_Shoot(AI_AmunitionDmg, false, true, 1f, true);
									if(Res != 0)
									{
										Telegraph_RIGHT.SetVisible(false);
										
										// выбор следующего боеприпаса
										int AmmoRoll = Random.Range(0, 100);
										AI_Amunition = 2;
										if(AmmoRoll < 80) AI_Amunition = 1;
										if(AmmoRoll < 40) AI_Amunition = 0;
										AI_AmunitionDst = 0;
										AI_AmunitionDmg = null;
										
										if(AI_Amunition == 0 && ParamsLink.Amunition_case != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_case;
											AI_AmunitionDst = ParamsLink.Amunition_case._distance;
										} else if(AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_paru;
											AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
										} else if(AI_Amunition == 2 && ParamsLink.Amunition_team != null)
										{
											AI_AmunitionDmg = ParamsLink.Amunition_team;
											AI_AmunitionDst = ParamsLink.Amunition_team._distance;
										}
										
										PrecissionTime_RIGHT = 0f;
										// The right side restarts reload at −5 under
										// debuf_C_reload, otherwise at 0.
										if(debuf_C_reload) AUTO_reload_right = -5f; else AUTO_reload_right = 0f;
										Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
										Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
									} // end if shooted
								}
							} else PrecissionTime_RIGHT = 0f;
						} // end right
					} // end AI ammo
					
					// индикатор прицеливания на маркере цели
					if(is_Me && NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null)
					{
						// The aim ring's fill is precision divided by PrecissionShootTime: 0.75 of
						// 1.5 gives 0.5. It uses child 4 of the target's marker. Child 0 marks
						// zone 0; child 1 marks zone 2 only while Journal.hawk is below 100.
						float AimFill = 1f / NewControlling.PrecissionShootTime * PrecissionTime_LEFT;
						if(Telegraph_LEFT.MyTargets[0] != null && Telegraph_LEFT.MyTargets[0].MyMarker != null)
						{
							Transform AimMark = Telegraph_LEFT.MyTargets[0].MyMarker.transform.GetChild(4);
							AimMark.gameObject.SetActive(true);
							AimMark.GetComponent<Image>().fillAmount = AimFill;
							if(Telegraph_LEFT.MyTargZone[0] == 0)
							{
								AimMark.GetChild(0).gameObject.SetActive(true);
								AimMark.GetChild(1).gameObject.SetActive(false);
							} else if(Telegraph_LEFT.MyTargZone[0] == 2)
							{
								AimMark.GetChild(0).gameObject.SetActive(false);
								AimMark.GetChild(1).gameObject.SetActive(Journal.hawk < 100);
							} else
							{
								AimMark.GetChild(0).gameObject.SetActive(false);
								AimMark.GetChild(1).gameObject.SetActive(false);
							}
						}
						
						// When both sides hold the same target, the right fill is written last and
						// is what the marker shows.
						AimFill = 1f / NewControlling.PrecissionShootTime * PrecissionTime_RIGHT;
						if(Telegraph_RIGHT.MyTargets[0] != null && Telegraph_RIGHT.MyTargets[0].MyMarker != null)
						{
							Transform AimMark = Telegraph_RIGHT.MyTargets[0].MyMarker.transform.GetChild(4);
							AimMark.gameObject.SetActive(true);
							AimMark.GetComponent<Image>().fillAmount = AimFill;
							if(Telegraph_RIGHT.MyTargZone[0] == 0)
							{
								AimMark.GetChild(0).gameObject.SetActive(true);
								AimMark.GetChild(1).gameObject.SetActive(false);
							} else if(Telegraph_RIGHT.MyTargZone[0] == 2)
							{
								AimMark.GetChild(0).gameObject.SetActive(false);
								AimMark.GetChild(1).gameObject.SetActive(Journal.hawk < 100);
							} else
							{
								AimMark.GetChild(0).gameObject.SetActive(false);
								AimMark.GetChild(1).gameObject.SetActive(false);
							}
						}
					} // end aim markers
				} else
				{
					// Defeated or boarding ships hide both cones every frame.
					Telegraph_LEFT.SetVisible(false);
					Telegraph_RIGHT.SetVisible(false);
				}
				
				
				// наклон корабля
				H_math.Fade(ref RotationAngular, (Ship_RotationChange) * 4.9f * Ship_CurrentSpeed, 1.5f); 
				
				
				//
				Waves+= (WavesSpeedIndivid  * Time.deltaTime);
				// Waves is a phase advancing at WavesSpeedIndivid per second and kept below
				// H_math.PI2 by wrapping; it feeds the sine jitter in the speed easing below.
				if(Waves>H_math.PI2)
				{
					Waves-= H_math.PI2;
				}
				
				
				// avoid collide
				CheckForDestroing_And_SWIM();
				
				if(is_Me)
				{
					// The player's speed eases toward the target at (0.02 × sin(4.5 × Waves) +
					// 0.006 × __ParusOpening + 0.01) × (0.05 + 0.95 × Efective_Parus). With
					// __ParusOpening 5, sine 0 and full effectiveness that is 0.04; at zero
					// effectiveness a twentieth of it.
					if(Ship_CurrentSpeed != Ship_TargetSpeed)
					H_math.Fade(ref Ship_CurrentSpeed, 
					            Ship_TargetSpeed, 
					           ((H_math.RADsin(Waves*4.5f) * 0.02f) + (ConfigPanel.__ParusOpening * 0.006f) + 0.01f) 
						               * (0.05f + ConfigPanel.Efective_Parus * 0.95f));
				} else
				{
					
					// Other ships use Base_Parus_Open in the same formula without the
					// effectiveness factor; a value of 0 falls back to a fixed 0.042, equal to
					// Base_Parus_Open 7.
					if(ParamsLink.Base_Parus_Open != 0)
					{
						if(Ship_CurrentSpeed != Ship_TargetSpeed)
						H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 
					           ((H_math.RADsin(Waves*4.5f) * 0.02f) + (ParamsLink.Base_Parus_Open * 0.006f) + 0.01f));
					} else
					{
						if(Ship_CurrentSpeed != Ship_TargetSpeed)
						H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 
					           ((H_math.RADsin(Waves*4.5f) * 0.02f) + 0.042f + 0.01f)); // default value for parus
					}
					
				}
					
				// правка парусов по размеру корабля
				float Mdl_XXX_ = 0.85f*Ship_CurrentSpeed;
				if(is_Me)
				{
					Mdl_XXX_ = 0.85f*Ship_CurrentSpeed;
				}
				
				
				// ADV CAMERA VIEW
				if(is_Me && Auto_camera.FirstPerson)
				{
					if(ParusesModelCloth!=null)
					{
					// Sail textures scroll with speed. The offset is −0.85 + 0.85 × speed: 0 at
					// speed 1 and −0.85 at rest. In first person the speed part is scaled by 0.6,
					// giving −0.34 at speed 1. Cloth sails take precedence over the plain model.
					ParusesModelCloth.material.SetTextureOffset ("_MainTex", new Vector2(0,-0.85f + Mdl_XXX_* 0.6f));
					ParusesModelCloth.material.SetTextureOffset ("_DetailAlbedoMap", new Vector2(0,-0.85f + Mdl_XXX_* 0.6f));
					} else
					if(ParusesModel!=null)
					{
						ParusesModel.material.SetTextureOffset ("_MainTex", new Vector2(0,-0.85f + Mdl_XXX_ * 0.6f));
						ParusesModel.material.SetTextureOffset ("_DetailAlbedoMap", new Vector2(0,-0.85f + Mdl_XXX_ * 0.6f));
					}
				} else
				{
					if(ParusesModelCloth!=null)
					{
					ParusesModelCloth.material.SetTextureOffset ("_MainTex", new Vector2(0,-0.85f + Mdl_XXX_));
					ParusesModelCloth.material.SetTextureOffset ("_DetailAlbedoMap", new Vector2(0,-0.85f + Mdl_XXX_));
					} else
					if(ParusesModel!=null)
					{
						ParusesModel.material.SetTextureOffset ("_MainTex", new Vector2(0,-0.85f + Mdl_XXX_));
						ParusesModel.material.SetTextureOffset ("_DetailAlbedoMap", new Vector2(0,-0.85f + Mdl_XXX_));
					}
				}
				
				
				//
				//		ZALP OBSTRELS
				//
				
				// concrete ship options
				if(ZalpLeft > 0 && TargetLeft!=null)
				{
					// A salvo fires ZalpLeft balls one at a time while the left target exists,
					// waiting a fresh random 0.04 to 0.16 seconds after each ball.
					ReloadBetweenSame_Left-= Time.deltaTime;
					if(ReloadBetweenSame_Left < 0f)
					{
						ZalpLeft--;
						
						if(is_Me)
						{
							// get ammo count
							int ItmIndx = ConfigPanel.Unvrs_item_Towar[NewControlling.SelectedAmunition_indexDEC].Get();
							Tovar CurItem = null;
							if(ItmIndx>=0) CurItem = ConfigPanel.Singleton.TowarsList.GetChild(ItmIndx).GetComponent<Tovar>();
							if(CurItem!=null && ConfigPanel.DecTowarUNIVERSAL(ItmIndx, 1, 0))
							{
								if(ConfigPanel.Unvrs_item_Count[NewControlling.SelectedAmunition_indexDEC].Get() <= 0)
								{
									ZalpLeft = 0;
									Sprite XG = ConfigPanel.GetIconTovar(CurItem);
									H_Notify.AddNotify(XG, 7f, true, "notf_empty", false, true, false);
									NewControlling.SelectedAmunition = null; NewControlling.SelectedAmunition_index = -1;
									Telegraph_RIGHT.SetVisible(false);
									Telegraph_LEFT.SetVisible(false);
								}
								
								NewControlling.singletone.UpdatemainPanel();
							} // if have ammo
						} // endif is me
						
						// next reload speed
						ReloadBetweenSame_Left = Random.Range(0.04f, 0.16f);
						
						// Left balls leave from one of the first MyShootPointCount children of
						// MyShootPoints; right balls use the next MyShootPointCount.
						Vector3 ZalpPosition = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount)).transform.position; // pos for cannons sound
						bool CineEdit = false;
						
						// In first person the first two balls of a salvo leave from ShootPoint 2
						// and 3, or 0 and 1 on the right. They set that point's Otbros recoil to
						// −0.54 and always get sound and smoke.
						if(is_Me && Auto_camera.FirstPerson)
						{
							if(ZalpLeftMAX-1 ==  ZalpLeft)
							{ZalpPosition = ShootPoint[2].transform.position; Otbros[2] = -0.54f; CineEdit = true;} else
							if(ZalpLeftMAX-2 == ZalpLeft) {ZalpPosition = ShootPoint[3].transform.position; Otbros[3] = -0.54f; CineEdit = true;}
						}
						
						// VOLUME SHOT
						if((is_Me && (ZalpLeft % 2 == 1 || CineEdit)) || (!is_Me && ZalpLeft % 3 == 1))
						H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0,4)],
						ZalpPosition, 1f, 1.5f,15f);
						// SHOOT Particles
						if((is_Me && (ZalpLeft % 3 != 1 || CineEdit)) || (!is_Me && ZalpLeft % 2 == 1))
						Instantiate (Shoot, ZalpPosition, Quaternion.Euler (0f, Ship_RotationCurr360+90f, 0f));
						// Only some balls get sound and smoke. For the player, sound goes with odd
						// counts and smoke with counts whose mod 3 is not 1. For other ships,
						// sound needs mod 3 equal to 1 and smoke needs odd counts.
						H_light.PutLight(ZalpPosition, 0.5f,Random.Range(9,14), new Color(0.3686f,0.5098f,0.7450f,1f));
						
						// put canonball
						GameObject Cannonball_go = (Instantiate(CanonBall_pref, ZalpPosition, H_math.ZeroAngle)) as GameObject;
						// Each ball is a new CanonBall owned by this ship and carrying
						// ZalpLeft_CANON_TOVAR, which the Magnetto catch later reads back through
						// CanonTovar.
						CanonBall cBall_script = Cannonball_go.GetComponent<CanonBall>();
						cBall_script.Owner   = this;
						cBall_script.CanonTovar = ZalpLeft_CANON_TOVAR;
						
						// Hit chance is a percentage: ZalpLeft_Precission, plus 15 for the player
						// against a target with Spoted_weak_areas, replaced by 3 while this ship
						// is blinded. At 60, any roll above 60 misses.
						float ZL_precis = ZalpLeft_Precission;
						if(is_Me && TargetLeft.GetComponent<Ship>().Spoted_weak_areas)
						{
							ZL_precis+= 15f;
						}
						
						// bonus shoots on targets if debuf on shooter
						if(BlindTimer > 0f)
						{
							ZL_precis = 3f;
						}
						
						
						if(Random.Range(0f, 100f) > ZL_precis)
						{
							// shot to water
							Vector3 ToWaterPlaceRND = TargetLeft.transform.position; // BANG!
							// A miss lands three quarters of the way from the firing point to the
							// target, jittered by up to 0.7 in x and z, at height −0.07. A shooter
							// at x 0 and target at x 8 give about 6.
							ToWaterPlaceRND = (ToWaterPlaceRND * 3f + ZalpPosition)/4f;
							ToWaterPlaceRND.x+= Random.Range(-0.7f,0.7f);
							ToWaterPlaceRND.y = -0.07f;
							ToWaterPlaceRND.z+= Random.Range(-0.7f,0.7f);

							cBall_script.FlyTo = ToWaterPlaceRND;
							cBall_script.ToWater = true;
						} else
						{
							// shooted to target
							Transform ShipToS = TargetLeft.GetComponent<Ship>().MyShootTargets;
							// A hit flies to a random child of the target's MyShootTargets and
							// records the target both as Transform and as Ship.
							cBall_script.FlyTo = ShipToS.GetChild(Random.Range(0, ShipToS.childCount)).transform.position;
							cBall_script.target = TargetLeft;
							cBall_script.targetAsShip = TargetLeft.GetComponent<Ship>();
							cBall_script.ToWater = false;
						} // end precission
						
						
						if(is_Me)H_camera.ShakeRegular(3f);
					} // end delay next shoot
				} // turn LEFT end
				
				// concrete ship options
				if(ZalpRight > 0 && TargetRight!=null)
				{
					// The right salvo repeats the left with TargetRight, the ZalpRight counters
					// and smoke turned −90 instead of +90 degrees.
					ReloadBetweenSame_Right-= Time.deltaTime;
					if(ReloadBetweenSame_Right < 0f)
					{
						ZalpRight--;
						
						if(is_Me)
						{
							// get ammo count
							int ItmIndx = ConfigPanel.Unvrs_item_Towar[NewControlling.SelectedAmunition_indexDEC].Get();
							Tovar CurItem = null;
							if(ItmIndx>=0) CurItem = ConfigPanel.Singleton.TowarsList.GetChild(ItmIndx).GetComponent<Tovar>();
							if(CurItem!=null && ConfigPanel.DecTowarUNIVERSAL(ItmIndx, 1, 0))
							{
								if(ConfigPanel.Unvrs_item_Count[NewControlling.SelectedAmunition_indexDEC].Get() <= 0)
								{
									ZalpRight = 0;
									Sprite XG = ConfigPanel.GetIconTovar(CurItem);
									H_Notify.AddNotify(XG, 7f, true, "notf_empty", false, true, false);
									NewControlling.SelectedAmunition = null; NewControlling.SelectedAmunition_index = -1;
									Telegraph_RIGHT.SetVisible(false);
									Telegraph_LEFT.SetVisible(false);
								}
								
								NewControlling.singletone.UpdatemainPanel();
							} // if have ammo
						} // endif is me
						
						// next reload speed
						ReloadBetweenSame_Right = Random.Range(0.04f, 0.16f);
						
						Vector3 ZalpPosition = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount) + MyShootPointCount).transform.position; // pos for cannons sound
						bool CineEdit = false;
						
						if(is_Me && Auto_camera.FirstPerson)
						{
							if(ZalpRightMAX-1 == ZalpRight)
							{ZalpPosition = ShootPoint[0].transform.position; Otbros[0] = -0.54f; CineEdit = true;} else
							if(ZalpRightMAX-2 == ZalpRight) {ZalpPosition = ShootPoint[1].transform.position; Otbros[1] = -0.54f; CineEdit = true;}
						} 
						
						// VOLUME SHOT
						if((is_Me && (ZalpRight % 2 == 1 || CineEdit)) || (!is_Me && ZalpRight % 3 == 1))
						H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0,4)],
						ZalpPosition, 1f, 1.5f,15f);
						
						// SHOOT Particles
						if((is_Me && (ZalpRight % 3 != 1 || CineEdit)) || (!is_Me && ZalpRight % 2 == 1))
						Instantiate (Shoot, ZalpPosition, Quaternion.Euler (0f, Ship_RotationCurr360-90f, 0f));
						H_light.PutLight(ZalpPosition, 0.5f,Random.Range(9,14), new Color(0.3686f,0.5098f,0.7450f,1f));
						
						// put canonball
						GameObject Cannonball_go = (Instantiate(CanonBall_pref, ZalpPosition, H_math.ZeroAngle)) as GameObject; 
						CanonBall cBall_script = Cannonball_go.GetComponent<CanonBall>();
						cBall_script.Owner   = this;
						cBall_script.CanonTovar = ZalpRight_CANON_TOVAR;
						
						float ZL_precis = ZalpRight_Precission;
						if(is_Me && TargetRight.GetComponent<Ship>().Spoted_weak_areas)
						{
							ZL_precis+= 15f;
						}
						
						// bonus shoots on targets if debuf on shooter
						if(BlindTimer > 0f)
						{
							ZL_precis = 3f;
						}
						
						
						if(Random.Range(0, 100) > ZL_precis)
						{
							// shot to water
							Vector3 ToWaterPlaceRND = TargetRight.transform.position; // BANG!
							ToWaterPlaceRND = (ToWaterPlaceRND * 3f + ZalpPosition)/4f;
							ToWaterPlaceRND.x+= Random.Range(-0.7f,0.7f);
							ToWaterPlaceRND.y = -0.07f;
							ToWaterPlaceRND.z+= Random.Range(-0.7f,0.7f);

							cBall_script.FlyTo = ToWaterPlaceRND;
							cBall_script.ToWater = true;
						} else
						{
							// shooted to target
							Transform ShipToS = TargetRight.GetComponent<Ship>().MyShootTargets;
							cBall_script.FlyTo = ShipToS.GetChild(Random.Range(0, ShipToS.childCount)).transform.position;
							cBall_script.target = TargetRight; 
							cBall_script.targetAsShip = TargetRight.GetComponent<Ship>();
							cBall_script.ToWater = false;
						} // end precission
						
						if(is_Me)H_camera.ShakeRegular(3f);
					} // end delay next shoot
				} // turn RIGHT end
				
				
				
				
				
				
			} else
			{
				//
				// TOWERS
				//
				
				// ПРОВЕРКА НА СМЕРТЬ И СМЕНУ МОДЕЛИ
				CheckForDestroing_TOWER();
				
				// concrete ship options
				if(ZalpLeft > 0 && TargetLeft!=null)
				{
					// This branch serves towers, and also ordinary ships while the global map is
					// open. It fires only the left salvo, with 0.04 to 0.12 seconds between balls.
					ReloadBetweenSame_Left-= Time.deltaTime;
					if(ReloadBetweenSame_Left < 0f)
					{
						ZalpLeft--;

						
						// next reload speed
						ReloadBetweenSame_Left = Random.Range(0.04f, 0.12f);
						
						// Any of the 2 × MyShootPointCount firing points may be picked.
						Vector3 ZalpPosition = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount+MyShootPointCount)).transform.position; // pos for cannons sound
						
						// A ball fires only if its point is nearer the target than the centre's
						// distance plus 0.6 for towers, or minus 0.6 otherwise. With the centre 20
						// away, a tower point at 20.3 fires and one at 21 is skipped. ZalpLeft
						// still counts down for a skipped ball.
						float ABSdist = H_math.FindDistance3D(ZalpPosition, TargetLeft.transform.position);
						float WPdist = H_math.FindDistance3D(MyTransform.position, TargetLeft.transform.position);
						
						// Angle_TgClck is the angle from the target to this ship, in degrees, used
						// to turn the smoke.
						float Angle_TgClck = H_math.GetAngle2D(TargetLeft.transform.position.x, TargetLeft.transform.position.z,
						                                       MyTransform.position.x, MyTransform.position.z)/H_math.PI * 180f;
						
						if(IsTower)
						{
							WPdist+= 0.6f;
						} else
						{
							WPdist-= 0.6f; 
						}
						
						if(WPdist > ABSdist)
						{						
						// VOLUME SHOT
						if(ZalpLeft % 2 == 1)
						H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0,4)],
						                         ZalpPosition, 1f, 1.5f,14f);
						
						Instantiate (Shoot, ZalpPosition, Quaternion.Euler (0f, Angle_TgClck, 0f));
						
						H_light.PutLight(ZalpPosition, 1.5f, Random.Range(12, 25), new Color(0.3686f,0.5098f,0.7450f,1f));
						
						// put canonball
						GameObject Cannonball_go = (Instantiate(CanonBall_pref, ZalpPosition, H_math.ZeroAngle)) as GameObject; 
						CanonBall cBall_script = Cannonball_go.GetComponent<CanonBall>();
						cBall_script.Owner   = this;
						cBall_script.CanonTovar = ZalpLeft_CANON_TOVAR;
						
						// bonus shoots on targets if debuf on shooter
						if(BlindTimer > 0f)
						{
							ZalpLeft_Precission = 3f;
						}
						
						// The same percentage roll decides hits; here blindness writes 3 into
						// ZalpLeft_Precission itself.
						if(Random.Range(0, 100) > ZalpLeft_Precission)
						{
							// shot to water
							Vector3 ToWaterPlaceRND = TargetLeft.transform.position; // BANG!
							ToWaterPlaceRND = (ToWaterPlaceRND * 3f + ZalpPosition)/4f;
							
							ToWaterPlaceRND.x+= Random.Range(-0.7f,0.7f);
							ToWaterPlaceRND.y = -0.07f;
							ToWaterPlaceRND.z+= Random.Range(-0.7f,0.7f);

							cBall_script.FlyTo = ToWaterPlaceRND;
							
							cBall_script.ToWater = true;
						} else
						{
							// shooted to target
							Transform ShipToS = TargetLeft.GetComponent<Ship>().MyShootTargets;
							cBall_script.FlyTo = ShipToS.GetChild(Random.Range(0, ShipToS.childCount)).transform.position;
							cBall_script.target = TargetLeft;
							cBall_script.targetAsShip = TargetLeft.GetComponent<Ship>();
							cBall_script.ToWater = false;
						} // end precission
						} // end distance check
					} // end delay next shoot
				} // turn LEFT end
				
			} // END TOWERS
			
			
		///////////////////////////////////////////////////////
		///////////////// ALL. OWNERSHIP
		
		if(!is_Me && MyMarker!=null)
		{
			// Update for ALL
			if(IsTower)
			{
				(MyMarker.transform.GetChild(1)).GetComponent<Slider>().value = 0f;
				(MyMarker.transform.GetChild(2)).GetComponent<Slider>().value = ((float)case_HP.Get()/(float)Max_HP_case.Get());
				(MyMarker.transform.GetChild(3)).GetComponent<Slider>().value = 0f;
			} else
			{
				(MyMarker.transform.GetChild(1)).GetComponent<Slider>().value = ((float)parus_HP.Get()/(float)Max_HP_parus.Get());
				(MyMarker.transform.GetChild(2)).GetComponent<Slider>().value = ((float)team_HP.Get()/(float)Max_HP_team.Get());
				(MyMarker.transform.GetChild(3)).GetComponent<Slider>().value = ((float)case_HP.Get()/(float)Max_HP_case.Get());
			}
		} // END UPDATE
		
		////////////////////////////////////////////
		if(SyncTime == 0.5f  && !NewGlobalMap.MapShowed)
		{
			// Получить данные, когда SyncTime Равен 0.5
			PrevMustBeHere = transform.position;
			// When SyncTime is exactly 0.5 outside the map, the current position and yaw are
			// stored as the start of a new interpolation.
			PrevMustBeRotation = transform.rotation.eulerAngles.y;
		} // Everyone
		
		// SyncTime is then eased toward −10 at rate 0.5. While it is 0 or more the ship is
		// interpolated; values at or below −9.9 are used at the end to turn silent ships into AI.
		H_math.Fade(ref SyncTime, -10f, 0.5f);
		
		////////////////// Интерполяция сигналов Только если карта НЕ включена
		/////////
		if(SyncTime >= 0f  && !NewGlobalMap.MapShowed)
		{
			// Telegraph cooldowns tick down during interpolation, and the cone for the player's
			// nearest enemy within 180 returns once its cooldown is over.
			telegrCulldownL-= Time.deltaTime;
			telegrCulldownR-= Time.deltaTime;
			
			if(!DEFEATED && telegrCulldownL <= 0f)
			{
				if(!Telegraph_LEFT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip
				    && T_Core.MyShip.NearestEnemyShip_dst < 180f)
				{
					Telegraph_LEFT.SetVisible(true);
					
				} else if(Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
				{
					
					Telegraph_LEFT.SetVisible(false);
				}
			} else if(Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
			{
				
				Telegraph_LEFT.SetVisible(false);
			} /// END ALL LEFT
			
			if(!IsTower) // is not tower
			{
			// сброс времени прецизионных выстрелов
			PrecissionTime_LEFT = -1f;
			// Non-tower ships being interpolated keep precision at −1 and both reloads at 0, so
			// they cannot aim or fire locally until SyncTime goes negative.
			PrecissionTime_RIGHT = -1f;
			
			// сброс перезарядки корабля
			AUTO_reload_left = 0f;
			AUTO_reload_right = 0f;
			
			// Поворот
			if(PrevMustBeRotation!=MustBeRotation)
			{
				// The blend factor is 1 − 2 × SyncTime: 0 at 0.5, 0.5 at 0.25 and 1 at 0. Yaw
				// moves from PrevMustBeRotation to MustBeRotation over that span, and LerpAngle
				// takes the shorter way around.
				float AGL_RT = Mathf.LerpAngle(PrevMustBeRotation, MustBeRotation, 1f - (SyncTime*2f));
				transform.rotation = Quaternion.Euler(0f, 
			              AGL_RT, 0f);
			}
			
			if(!DEFEATED && telegrCulldownR <= 0f)
			{
				if(!Telegraph_RIGHT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip
				    && T_Core.MyShip.NearestEnemyShip_dst < 180f)
				{
				
					Telegraph_RIGHT.SetVisible(true);
					
				} else if(Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
				{
					
					Telegraph_RIGHT.SetVisible(false);
				}
			} else if(Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
			{
				
				Telegraph_RIGHT.SetVisible(false);
			} /// END ALL RIGHT
				
				
			// Позиция
			if(MustBeHere != PrevMustBeHere)
			{
				// Position uses the same factor through Rigidbody.MovePosition and keeps the
				// body's own height; a ship without a Rigidbody is not moved.
				Rigidbody _Rigidbody = gameObject.GetComponent<Rigidbody>();
				
				if(_Rigidbody!=null)
				{
					// Interpolation

					Vector3 Applyy = _Rigidbody.position;
					
					// коррекция больших объемов лага при переходе
					if((PrevMustBeHere - MustBeHere).magnitude > 4f)
					{
						// If start and target are more than 4 apart the start jumps to the target,
						// so large gaps snap instead of sliding.
						PrevMustBeHere = MustBeHere;
					}
					
					Vector3 ApplyRigidBodyPos = (PrevMustBeHere + (MustBeHere - PrevMustBeHere)*(1f-SyncTime*2f));
					ApplyRigidBodyPos.y = Applyy.y;
					_Rigidbody.MovePosition(ApplyRigidBodyPos);
				}
			} // Конец установки позиции
			} // END НЕ ТАТЬЯ ЭТО ДЕЛАТЬ БАШНЕ!!!!!
		}
		
		// Info about AI
		if(SyncTime <= -9.9f && !is_AI && !is_Me  && !NewGlobalMap.MapShowed)
		{
			// A ship that is neither the player's nor AI is switched to AI once SyncTime reaches
			// −9.9 outside the map; from then on the AI branch drives it.
			is_AI = true;
		}
		
	} // end update
} // end class
