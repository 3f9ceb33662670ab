/*
 * Handles two ship actions: firing an artefact from an equipment slot, and settling the
 * destruction of a tower-type ship. RunArtefact turns the slot's item into an effect number and,
 * for the local ship, checks its energy. It applies one effect through a switch, then may forward
 * the activation over the network and, for the local ship, spends energy and starts the slot's
 * cooldown. The local flag CostEnough links these stages: a missing target or too little energy
 * clears it, and that cancels both the network call and the charge. CheckForDestroing_TOWER runs
 * its body once, when hull HP reaches zero. It updates event-script kill counters, hands out loot,
 * faction points and XP if the local ship landed the last hit, and switches the tower to its
 * wrecked look.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour
{
	/// <summary>  во всех случаях
	/// int SlotActivation, float power, Ship OctoTrg, Ship MeteorFlashMortarMnogostwTrg = icefire
	/// Ship FlameThrowTrg, bool AnyEnemyFar, bool SendNetwork
	/// </summary>
	public void RunArtefact(int SlotActivation, float power, Ship OctoTrg,
	                        Ship MeteorFlashMortarMnogostwTrg, Ship FlameThrowTrg, bool AnyEnemyFar, bool SendNetwork) // net
	{
		// Artef stays 0 for a negative slot or an empty slot, and the effect switch below only
		// runs for values of 1 and up.
		int Artef = 0;
		if (SlotActivation >= 0 && ArtefactTovar[SlotActivation] != null)
			Artef = ArtefactTovar[SlotActivation]._UnvrsalSysIndex;
		
		bool CostEnough = true;
		// For the local ship, cost and power come from the slot's item plus the perk bonuses in
		// ConfigPanel, and this replaces the power argument. Other ships keep the power they were
		// called with, so a relayed activation arrives with the sender's final power.
		if (is_Me)
		{
			int Cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
			power = ArtefactTovar[SlotActivation]._ArtefMagicPow + ConfigPanel.Artef_perk_Power[SlotActivation];
			// Too little energy clears CostEnough, which skips the effect switch, the network send
			// and the energy charge.
			if (ConfigPanel.__ArtefMagicCUR < Cost) CostEnough = false;
		}
		
		// Power is a percentage. Power 100 gives a factor of 1.0, and power 150 gives 1.5, so case
		// 1 then adds 7.5 shield instead of 5.
		float PowerArtef = power * 0.01f;
		
		if (CostEnough && Artef >= 1)
		{
		// Effects 8, 9, 10 and 12 skip the generic slot effect and drive particle systems on the
		// slot's ArtefactGO children themselves. For every other effect the generic effect starts
		// before any target check, so it also shows when the activation then fails for lack of a
		// target.
		if (Artef != 8 && Artef != 9 && Artef != 10 && Artef != 12)
			SetArtefactPFX_ON(SlotActivation);
		switch (Artef)
		{ // 1 way
			case 1:
				// Shield and heal use +=, so activating again while the last one is still active
				// adds to it. Reload and speed use =, so a new activation overwrites the old
				// value.
				Artef_Shld += 5f * PowerArtef;
				break;
				
			case 2:
#region healer_01
				Artef_Heal += 2.5f * PowerArtef;
				H_Sound_Music.PlayClipAt(T_Core.MySelf.Healer, transform.position, 0.6f, 2f, 12f);
				
				// The flare is spawned at the origin and tied to this ship through attachto. The
				// reference is kept in MyHealer.
				GameObject MyHealerflare = Instantiate(T_Core.MySelf.FastRepair_Pref, new Vector3(0, 0, 0), 
				                                       Quaternion.Euler(270, 0, 0)) as GameObject;
				MyHealer = MyHealerflare.GetComponent<FxTexTrans>();
				MyHealer.attachto = this.gameObject;
				MyHealer.Alpha = 0.3f;
				MyHealer.GBcolors = 0;
#endregion
				break;

			case 3:
#region reload
				Artef_Reload = 3f * PowerArtef;
				GameObject MyReloadflare = Instantiate(T_Core.MySelf.FastRELOADER_Pref,
				                                       new Vector3(0, 0, 0), Quaternion.Euler(270, 0, 0)) as GameObject;
				MyReload = MyReloadflare.GetComponent<FxTexTrans>();
				MyReload.attachto = this.gameObject;
				MyReload.Alpha = 0.3f;
				MyReload.GBcolors = 0;
#endregion
				break;
				
			case 4:
#region octopus
				// The octopus damage is fixed at 40/40/30 and does not scale with power; only the
				// GoAway value scales. The target is marked as last hit by this ship, so the kill
				// checks credit it.
				if (OctoTrg != null)
				{
					GameObject MyOcto = Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle) as GameObject;
					OctoTrg.OctoOnMe = MyOcto.GetComponent<Octopus>();
					OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
					
					T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
					OctoTrg.OctoOnMe.GoAway = 4f * PowerArtef;
					
					OctoTrg.DamageShip(40 ,40, 30, 0, true, is_Me);
					OctoTrg.lastHitedBy = this;
					
					Artef_Octo = 1f;
				}
				else
				{
					if (is_Me)
					{
						// Only the local player gets a notice. AnyEnemyFar chooses between the
						// "too far" and "no target" messages, and the same pattern repeats in
						// every targeted case.
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					Artef_Octo = 0.01f;
					CostEnough = false;
				}
#endregion
				break;

			case 5:
			{
#region meteor
				Vector3 Pos = H_camera.CurCamera.transform.position;
				if (MeteorFlashMortarMnogostwTrg != null)
				{
					Artef_Meteor = 1f;
					Pos = MeteorFlashMortarMnogostwTrg.transform.position;
					if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null)
						Pos += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.9f; // слегка вперед
					// Flattens the point to height 0, so the marker sits on the plane y = 0
					// whatever the target's height.
					Pos.y = 0f;
					GameObject T = Instantiate(T_Core.MySelf._Telegraph, Pos, H_math.ZeroAngle) as GameObject;
					T.GetComponent<Telegraph>().SetParams_Circle(1f);
					T.GetComponent<Telegraph>().StartVisiblity = true;
					T.GetComponent<Telegraph>().WithDamage = true;
					// The zone deals damage only between 3.7 s and 5.3 s after it spawns, hitting
					// at 0.75 s intervals. DmgFromMe lets the damage be credited to the local
					// player.
					T.GetComponent<Telegraph>().DmgStartAfterSec = 3.7f;
					T.GetComponent<Telegraph>().DmgEndAfterSec = 5.3f;
					T.GetComponent<Telegraph>().DmgFrecSec = 0.75f;
					T.GetComponent<Telegraph>().DmgFromMe = is_Me;
					Tovar TT = ArtefactTovar[SlotActivation];
					// The item's base damage is scaled by power and rounded. For example,
					// _damage_case 50 at power 120 gives 60.
					T.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(TT._damage_case * PowerArtef);
					T.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(TT._damage_parus * PowerArtef);
					T.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(TT._damage_team * PowerArtef);
					
					float YY = 4f;
					// Three meteors start on the diagonal above the marker, at offsets of 11, 13
					// and 15 on each axis, each with up to ±0.4 of random jitter, so they come in
					// one after another.
					Vector3 METEOR = T.transform.position + new Vector3(YY + 7f, YY + 7f, YY + 7f) +
					new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f));
					Instantiate(T_Core.MySelf.Meteor, METEOR, H_math.ZeroAngle);
					METEOR = T.transform.position + new Vector3(YY + 9f, YY + 9f, YY + 9f) +
							 new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f));
					Instantiate(T_Core.MySelf.Meteor, METEOR, H_math.ZeroAngle);
					METEOR = T.transform.position + new Vector3(YY + 11f, YY + 11f, YY + 11f) +
							 new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f));
					Instantiate(T_Core.MySelf.Meteor, METEOR, H_math.ZeroAngle);
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					Artef_Meteor = 0.01f;
					CostEnough = false;
				}
#endregion
				break;
			}

			case 6:
#region flash
				// Lightning needs both a target and the Events.RAIN flag. It deals its scaled
				// damage at once, with no delay.
				if (MeteorFlashMortarMnogostwTrg != null && Events.RAIN)
				{
					Artef_Flash = 1f;
					Tovar TT = ArtefactTovar[SlotActivation];
					T_Core.MySelf.PutFlash(MeteorFlashMortarMnogostwTrg.transform.position);
					T_Core.MySelf.PutEpicWaterSplash(MeteorFlashMortarMnogostwTrg.transform.position, 1.2f);
					MeteorFlashMortarMnogostwTrg.DamageShip(Mathf.RoundToInt(TT._damage_case * PowerArtef), Mathf.RoundToInt(TT._damage_parus * PowerArtef),
					                                        Mathf.RoundToInt(TT._damage_team * PowerArtef), 0, true, is_Me);
					MeteorFlashMortarMnogostwTrg.lastHitedBy = this;
				}
				else
				{
					if (is_Me)
					{
						// Both notices can show together when it isn't raining and there is no
						// target.
						if (!Events.RAIN) H_Notify.AddNotify(H_Notify.singletone.No_rain, 3f, false, "notf_rain");
						if (MeteorFlashMortarMnogostwTrg == null)
						{
							if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
							else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
						}
					}
					Artef_Flash = 0.01f;
					CostEnough = false;
				}
#endregion
				break;
				
			case 7:
				Artef_speedUP = 2.25f * PowerArtef;
				break;
			
			case 8:
				if (MeteorFlashMortarMnogostwTrg != null)
				{
					// The hit is put off through a DelayDamageProc object, which lands it 2.1–2.2
					// s later with the scaled damage and MiddleHit set.
					GameObject AT = (GameObject) Instantiate(T_Core.MySelf.DelayAttak);
					DelayDamageProc DLY = AT.GetComponent<DelayDamageProc>();
					DLY.TargetShip = MeteorFlashMortarMnogostwTrg;
					DLY.OwnerShip = this;
					DLY.MiddleHit = true;
					DLY.DAMAGE_case = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * PowerArtef);
					DLY.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * PowerArtef);
					DLY.DAMAGE_team = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * PowerArtef);
					DLY.Timer = Random.Range(2.1f, 2.2f);

					Transform ArtefactCache = ArtefactGO[SlotActivation].transform;
					// GetAngle2D works in radians on the XZ plane, and dividing by PI and
					// multiplying by 180 turns the result into degrees. For example, PI/2 becomes
					// 90.
					float AngleArtef = H_math.GetAngle2D(transform.position.x, transform.position.z,
				                                     MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z) / H_math.PI
								     * 180f;
					// The angle goes into the X Euler component of the local rotation, with Y and
					// Z fixed at 90 and -90, to tilt this slot's model toward the target.
					ArtefactCache.localRotation = Quaternion.Euler(AngleArtef, 90f, -90f);
					if (is_Me)
					{
						H_camera.ShakeOnce(7f);
					}
					// The integer Random.Range excludes its upper bound, so the clip is picked
					// from indices 0 to 3.
					H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[Random.Range(0, 4)], ArtefactCache.position, Random.Range(0.55f, 0.95f), 1f, 12f);
					H_light.PutLight(ArtefactCache.position, 0.5f, Random.Range(9, 14), new Color(0.9f, 0.4f, 0f, 1f));
					// Every child of the slot object must have a ParticleSystem, or GetComponent
					// returns null here.
					for (int IX = 0; IX < ArtefactCache.childCount; IX++)
					{
						ArtefactCache.GetChild(IX).GetComponent<ParticleSystem>().Emit(5);
					}

				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					CostEnough = false;
				}
				break;
				
			case 9:
				if (MeteorFlashMortarMnogostwTrg != null)
				{
					GameObject AT = (GameObject) Instantiate(T_Core.MySelf.DelayAttak);
					DelayDamageProc DLY = AT.GetComponent<DelayDamageProc>();
					DLY.TargetShip = MeteorFlashMortarMnogostwTrg;
					DLY.OwnerShip = this;
					DLY.MiddleHit = false;
					DLY.DAMAGE_case = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * PowerArtef);
					DLY.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * PowerArtef);
					DLY.DAMAGE_team = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * PowerArtef);
					// This delayed hit lands almost at once, in 0.1–0.2 s, and MiddleHit is false,
					// unlike effect 8.
					DLY.Timer = Random.Range(0.1f, 0.2f);
					
					Transform ArtefactCache = ArtefactGO[SlotActivation].transform;
					H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[5], ArtefactCache.position, Random.Range(0.3f, 0.72f), 1f, 12f);
					float AngleArtef = H_math.GetAngle2D(transform.position.x, transform.position.z,
				                                     MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z) / H_math.PI
								     * 180f;
					// This model turns by a world yaw, not by the local tilt that effect 8 uses.
					ArtefactCache.rotation = Quaternion.Euler(0, AngleArtef, 0);
					if (is_Me)
					{
						H_camera.ShakeRegular(8f);
					}
					H_light.PutLight(ArtefactCache.position, 0.35f, Random.Range(8, 12), new Color(0.9f, 0.4f, 0f, 1f));
					// The loop starts at 1, so child 0 gives off no particles for this effect.
					for (int IX = 1; IX < ArtefactCache.childCount; IX++)
					{
						ArtefactCache.GetChild(IX).GetComponent<ParticleSystem>().Emit(2);
					}
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					CostEnough = false;
				}
				break;
				
			case 10:
				// FlameCache is set even when there is no target, before the target check.
				FlameCache = ArtefactGO[SlotActivation].transform;
				if (FlameThrowTrg != null)
				{
					// FlameThisShip keeps the target for the rest of the Ship class. Setting the
					// children's emissionRate to 10 turns the flame particles on, and
					// Artef_Flamethrow scales with power.
					FlameThisShip = FlameThrowTrg;
					T_Core.MySelf.PutFlamethrower(transform.position);
					for (int IX = 0; IX < FlameCache.childCount; IX++)
						FlameCache.GetChild(IX).GetComponent<ParticleSystem>().emissionRate = 10;
					Artef_Flamethrow = 1.5f * PowerArtef;
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					CostEnough = false;
				}
				break;
				
			case 11:
				Artef_magnetto = 5f * PowerArtef;
				MagnCache = ArtefactGO[SlotActivation].transform;
				break;
				
			case 12:
#region mine
				Transform ArtefactCacheMine = ArtefactGO[SlotActivation].transform;
				// The mine is dropped 0.4 units from the slot object, in the direction opposite
				// the sin/cos vector of Ship_RotationCurr minus H_math.PI05. This effect needs no
				// target and never clears CostEnough.
				T_Core.MySelf.PutMine(ArtefactCacheMine.position
				                      + new Vector3(H_math.RADsin(Ship_RotationCurr - H_math.PI05), 0, H_math.RADcos(Ship_RotationCurr - H_math.PI05)) * -0.4f,
				                      this.gameObject, PowerArtef);
				H_light.PutLight(ArtefactCacheMine.position, 0.3f, Random.Range(4, 6), new Color(0.8f, 0.1f, 0f, 1f));		
				ArtefactCacheMine.GetChild(0).GetComponent<ParticleSystem>().Emit(1);
#endregion
				break;
				
			case 13:
				Artef_Rotor = 2.5f * PowerArtef;
				// The slot needs a child 0 with an H_AnimRotation component. That component is
				// kept in PropellerCache, with Artef_Rotor scaled by power.
				PropellerCache = ArtefactGO[SlotActivation].transform.GetChild(0).GetComponent<H_AnimRotation>();
				break;
				
			case 14:
			{
#region icefire
				Vector3 Pos = H_camera.CurCamera.transform.position;
				if (MeteorFlashMortarMnogostwTrg != null)
				{
					Artef_Freez = 3.5f * PowerArtef;
					Pos = MeteorFlashMortarMnogostwTrg.transform.position;
					if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null)
						Pos += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.5f;
					Pos.y = 0f;
					GameObject T = Instantiate(T_Core.MySelf._Telegraph, Pos, H_math.ZeroAngle) as GameObject;
					T.GetComponent<Telegraph>().SetParams_Circle(1.5f);
					T.GetComponent<Telegraph>().StartVisiblity = true;
					T.GetComponent<Telegraph>().WithDamage = true;
					T.GetComponent<Telegraph>().DmgStartAfterSec = 1.5f;
					T.GetComponent<Telegraph>().DmgEndAfterSec = 6.5f;
					T.GetComponent<Telegraph>().DmgFrecSec = 0.3f;
					T.GetComponent<Telegraph>().DmgFromMe = is_Me;
					Tovar TT = ArtefactTovar[SlotActivation];
					T.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(TT._damage_case * PowerArtef);
					T.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(TT._damage_parus * PowerArtef);
					T.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(TT._damage_team * PowerArtef);

					// Telegraph holds this delegate to run when damage starts. It captures T, so
					// the ice rain appears at the marker's position at that moment.
					T.GetComponent<Telegraph>().DmgStartAditionalFunc = delegate()
					{
						Vector3 XXex = T.transform.position;
						Instantiate (T_Core.MySelf.IceRain, XXex, Quaternion.Euler(90f, 0, 0));
					};
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					Artef_Freez = 0.01f;
					CostEnough = false;
				}
#endregion
				break;
			}
				
			case 15:
			{
				Vector3 Pos = H_camera.CurCamera.transform.position;
				if (MeteorFlashMortarMnogostwTrg != null)
				{
					Artef_Poison = 3.5f * PowerArtef;
					// Poison and blind add straight to the target's timers, so repeated
					// activations stack. No marker or delay is involved.
					MeteorFlashMortarMnogostwTrg.PoisonTimer += 3f * PowerArtef;
					MeteorFlashMortarMnogostwTrg.BlindTimer += 3.5f * PowerArtef;
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					Artef_Poison = 0.01f;
					CostEnough = false;
				}
				break;
			}
			
			case 16:
#region octo_kraken
				if (OctoTrg != null)
				{
					GameObject MyOcto = Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle) as GameObject;
					OctoTrg.OctoOnMe = MyOcto.GetComponent<Octopus>();
					OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
					
					T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
					OctoTrg.OctoOnMe.GoAway = 4f * PowerArtef;
					
					// Same as effect 4 except for the higher fixed damage of 45/45/35 and its own
					// flag, Artef_OctoKraken.
					OctoTrg.DamageShip(45, 45, 35, 0, true, is_Me);
					OctoTrg.lastHitedBy = this;
					
					Artef_OctoKraken = 1f;
				}
				else
				{
					if (is_Me)
					{
						if (AnyEnemyFar) H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						else H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg");
					}
					Artef_OctoKraken = 0.01f;
					CostEnough = false;
				}
#endregion
				break;

		}
		}
		
		// send NET
		if (SendNetwork && CostEnough)
		{
			// 50777 is sent in place of the ID for any target that is null. The send also happens
			// when Artef was 0 and the switch was skipped, as long as CostEnough stayed true.
			int OctoTRGIndex = 50777;
			int MTRGIndex = 50777;
			int PTRGIndex = 50777;
			if (OctoTrg != null) OctoTRGIndex = OctoTrg.UniqueID;
			if (MeteorFlashMortarMnogostwTrg != null) MTRGIndex = MeteorFlashMortarMnogostwTrg.UniqueID;
			if (FlameThrowTrg != null) PTRGIndex = FlameThrowTrg.UniqueID;
			H_Network.singletone.ArtefCaller(UniqueID, SlotActivation, power, OctoTRGIndex, MTRGIndex, PTRGIndex);
		}

		// The cost is worked out again with the same formula as the check above, and energy is
		// only spent once the effect has gone through.
		if (is_Me && CostEnough) // тратим мп и стартуем перезар
		{
			int Cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
			ConfigPanel.__ArtefMagicCUR -= Cost;

			// The cooldown is a tenth of the summed base and perk value, with a floor of 0.5. For
			// example, 80 plus a perk of -10 gives 7.0, and 3 gives 0.3, which is raised to 0.5.
			ConfigPanel.ArtefactACTIVATION[SlotActivation] = (ArtefactTovar[SlotActivation]._ArtefCulldown + ConfigPanel.Artef_perk_Culldown[SlotActivation]) * 0.1f;
			if (ConfigPanel.ArtefactACTIVATION[SlotActivation] < 0.5f) ConfigPanel.ArtefactACTIVATION[SlotActivation] = 0.5f;
			NewControlling.singletone.Artefact_reload_culldown[SlotActivation].enabled = true;
			
			NewControlling.singletone.CheckArtefactEnabing();
		}

	}

	
	public void CheckForDestroing_TOWER() // проверка на уничтожение башни
	{
		// Setting sinkin to -0.05 below makes the sinkin == 0 test fail on later calls, so this
		// block runs once per destruction.
		if (case_HP.Get() <= 0 &&
			sinkin == 0f)
		{
			DEFEATED = true;

			sinkin = -0.05f;
			if (MyMarker != null) Destroy(MyMarker);
			int Last_E_INDEX = 0;
			// For each enabled event, the scan walks the script from its current step, EXE. It
			// skips the current step if it is a WAIT and stops at the first later DO or WAIT step.
			// A command 29 whose fraction is -1 or this tower's fraction adds one to
			// param_int_save and ends the scan, so each event counts this kill at most once.
			foreach (NewEvent Evnt in Events.Singletone.NewEventsList)
			{

				if (Evnt.ENABLE.Get() == 1)
				{
					Last_E_INDEX = Evnt.EXE.Get();
					for (int c = Last_E_INDEX; c < Evnt.SCR.Length; c++)
					{
						if ((c == Last_E_INDEX && !Evnt.SCR[c].WAIT) || c != Last_E_INDEX)
						{
							if (Evnt.SCR[c].DO || Evnt.SCR[c].WAIT) break;
							if (Evnt.SCR[c].cmd == 29) // is_DestoryAnyMobks
							{
								if (Evnt.SCR[c].param_int[0] == -1 || ParamsLink.Fraction == Evnt.SCR[c].param_int[0])
								{
									Evnt.SCR[c].param_int_save += 1;
									break;
								}
							}
						}
					}
				}
			}
		
		// лут получает
			if (lastHitedBy == T_Core.MyShip && LootLink != null)
			{
				// Loot only goes to the local player when they landed the last hit. Each entry is
				// handed out only if its LootSolver flag is set.
				for (int LT = 0; LT < LootLink.TowarIndex.Length; LT++)
					if (LootSolver[LT])
				{
					int CurrRandomTov = Mathf.RoundToInt((float)Random.Range(LootLink.TowarMin[LT], LootLink.TowarMax[LT]));
					// The loot-search bonus is a percentage of the rolled amount. For example, 20
					// with __LootSearching at 15 gives 20 + 3 = 23.
					CurrRandomTov += Mathf.RoundToInt(CurrRandomTov / 100f * ConfigPanel.__LootSearching);
					if (LootLink.TowarIndex[LT] == -2) // gold
					{
						if (H_Core.ENABLED_GOLD)
						{
						    ConfigPanel.ChangeGold(CurrRandomTov);
						    H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" +
						                       CurrRandomTov.ToString() + " ");
						}
						else
						{
							// When gold is turned off, gold loot is paid in piastres at 13 each,
							// so 23 gold becomes 299.
							ConfigPanel.ChangePiastr(CurrRandomTov * 13);
							H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" +
											   (CurrRandomTov * 13).ToString() + " ");
						}
					}
					else
					if (LootLink.TowarIndex[LT] == -1) // piastr
					{
						ConfigPanel.ChangePiastr(CurrRandomTov);
						H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" +
						                   CurrRandomTov.ToString() + " ");
					}
					else
					{
						// Any other index is a child position under TowarsList. The last notify
						// argument flags Flag-type and Fraction-type items.
						Tovar TT = ConfigPanel.Singleton.TowarsList.GetChild(LootLink.TowarIndex[LT]).GetComponent<Tovar>();
						ConfigPanel.AddTovarUNIVERSAL(LootLink.TowarIndex[LT], CurrRandomTov);
						H_Notify.AddNotify(ConfigPanel.GetIconTovar(TT), 5f, false, "+" +
						                   CurrRandomTov.ToString() + " "
						                   ,TT._Type == AWE_global.SlotType.Flag || TT._Type == AWE_global.SlotType.Fraction);
					}
				}
			}
			// Kill stats, faction points and XP only apply to towers whose fraction differs from
			// the player's.
			if (FracIndex != T_Core.MyShip.FracIndex)
			{
				// More than one shoot point counts the kill as a fort, and anything else counts as
				// a monster.
				if (MyShootPoints.childCount > 1)
				{
					++Journal.Stat_Kills_Fort;
					if (FracIndex >= 0)
					{
						// A tower whose FracIndex matches the player's fraction, directly or
						// shifted by 100 or 200, belongs to the player's own side. Killing one
						// costs the player both frac_points and frac_points_allay.
						if (T_Core.MyShip.FracIndex == FracIndex || T_Core.MyShip.FracIndex == FracIndex - 100 || T_Core.MyShip.FracIndex == FracIndex - 200)
						{
							if (lastHitedBy == T_Core.MyShip)
								Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
						}
						else
						{
							if (lastHitedBy == T_Core.MyShip)
							{
								// Killing another fraction's tower costs frac_points with that
								// fraction. It also gains frac_points_allay with the player's own
								// fraction, except when the tower's FracIndex is 1.
								Fractions.ChangeFrac2Player(FracIndex, -AdvCnfg.frac_points);
								if (FracIndex != 1) // не гомугели
									Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
							}
						}
					}
				}
				else
				{
					++Journal.Stat_Kills_Monstr;
				}
			
				if (lastHitedBy == T_Core.MyShip && ParamsLink.XP_and_POP > 0)
				{
					ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, ParamsLink.XP_and_POP
					                              , 0);
						H_Notify.AddNotify(H_Notify.singletone.XP_Icon, 4f, false, "+" +
						                   ParamsLink.XP_and_POP + " ");
				}
			}

			if (DestructibleHolder != null)
			{				
				// Swaps the mesh to the wrecked tower model.
				DestructibleHolder.GetComponent<MeshFilter>().mesh = Damaged_Tower; // сломанная башня
			}
			
			// The explosion then sets the fire going, with UnfireAuto set to 20.
			if (MyFirePFX != null)
				T_Core.MySelf.PutEpicBoom(MyFirePFX.transform.position);

			if (MyFirePFX != null)
			{
				FireOnShip = true;
				IsFireOnShip = true;
				MyFireSound.Play();
				MyFireSound.volume = 0.97f;
				UnfireAuto = 20f;
				MyFirePFX.enableEmission = true;
			}
			
			// The damage view is refreshed after the mesh swap and the fire changes.
			RefreshShipDamageView();
			
			//Disable decorative tower particleFX
			if(DecorativeMagicTowerFX1 != null)
				DecorativeMagicTowerFX1.enableEmission = false;
			// Each decorative effect is checked separately, so towers without all three still
			// work.
			if(DecorativeMagicTowerFX2 != null)
				DecorativeMagicTowerFX2.enableEmission = false;
			if(DecorativeMagicTowerFX3 != null)
				DecorativeMagicTowerFX3.enableEmission = false;

			//Disable Telegraph when destroyed			
			if(Telegraph_LEFT != null)
				Telegraph_LEFT.SetVisible(false);
		}
	}


}
