/*
 * Shows tutorial hint panels by polling the game's UI and inventory state every frame. Each hint
 * has its own float timer that counts eligible seconds only while ANY_TUT_SHOWED is false. When
 * the timer passes its threshold and the hint's conditions hold, the panel opens and sets that
 * flag, which stops every other timer. Leaving the relevant screen hides the hint and resets its
 * timer to 0. Doing the taught action hides it and drops the timer to a negative cooldown. Blocks
 * run in a fixed order, so an earlier block wins when two could open in the same frame.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Static reference to the instance, assigned in Awake.
	/// </summary>
	public static Tutorial singletone;
	public GameObject Map_movement;
	public GameObject Map_enter;
	public GameObject Map_amunition;
	public GameObject Map_overload;
	public GameObject Map_overload_HL_1;
	public GameObject Map_overload_HL_2;
	public GameObject Map_heal;
	public GameObject Map_repair;
	public GameObject Conf_Loot_sell;
	public GameObject Conf_lootsell_HL_1;
	public GameObject Conf_lootsell_HL_2;
	public GameObject Conf_buy_canonball;
	public GameObject Conf_buy_canonball_HL_1;
	public GameObject Conf_buy_canonball_HL_2;
	public GameObject Conf_buy_heal;
	public GameObject Conf_buy_heal_HL_1;
	public GameObject Conf_buy_heal_HL_2;
	public GameObject Conf_storage;
	public GameObject Conf_storage_slide;
	public GameObject Conf_storage_HL_1;
	public GameObject Team_hire;
	public GameObject Team_slide;
	public GameObject Team_train;
	public GameObject Team_train_HL1;
	public GameObject Team_officer;
	public GameObject Team_heal;
	public GameObject Journ_frac;
	public GameObject Journ_frac_HL_1;
	public GameObject Journ_frac_HL_2;
	public GameObject Journ_storage;
	public GameObject Journ_storage_HL_1;
	public GameObject Journ_storage_HL_2;
	public GameObject Fight_amun_chng;
	public GameObject Fight_patch;
	public GameObject Fight_loot;
	public GameObject Fight_preciss;
	public GameObject Fight_focus;
	public GameObject Fight_shoot;
	public GameObject Fight_treashure;
	/// <summary>
	/// Shared gate: set when a hint opens, cleared when it closes; each block advances its timer
	/// only while this is false.
	/// </summary>
	public bool ANY_TUT_SHOWED;
	/// <summary>
	/// Set by CallAnyClose and consumed only by the heal-map block while Map_heal is visible;
	/// otherwise it stays true until that happens.
	/// </summary>
	public bool Any_Close_signal;
	/// <summary>
	/// Per-hint timers in seconds. A negative value is a cooldown, since the timer must climb back
	/// past its threshold; e.g. -120 with a threshold of 4 needs 124 eligible seconds.
	/// </summary>
	public float tut_map_move;
	public float tut_map_entr;
	public float tut_map_noam;
	public float tut_map_over;
	public float tut_map_heal;
	public float tut_map_repr;
	public float tut_cfg_loot;
	public float tut_cfg_cbol;
	public float tut_cfg_heal;
	public float tut_cfg_skld;
	public float tut_tem_hire;
	public float tut_tem_lern;
	public float tut_tem_ofcr;
	public float tut_tem_heal;
	public float tut_jrn_frac;
	/// <summary>
	/// This class only reads and clears this flag; the Journ_frac hint can open only while it is
	/// true.
	/// </summary>
	public bool tut_jrn_frac_Request;
	public float tut_jrn_strg;
	public float tut_fgh_amun;
	public float tut_fgh_ctrl;
	public bool Fight_PickedUpSomething;
	public int Fights_without_preciss_changing;
	public bool UserLearned_preciss;
	public int Fights_without_focus;
	public bool UserLearned_focus;
	public float tut_fgh_shot;
	public float tut_fgh_star;






	/// <summary>
	/// Starts every panel under Map_movement's parent inactive, so Map_movement must be assigned
	/// and the hints should share that parent.
	/// </summary>
	void Awake () {
		singletone=this;

		for (int i=0;i<Map_movement.transform.parent.childCount;i++) {
			Map_movement.transform.parent.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only the map heal hint reacts to this, on the next Update while that hint is visible.
	/// </summary>
	public void CallAnyClose () {
		Any_Close_signal=true;
	}


	void Update () {

		// While the main menu is open nothing runs, so timers freeze rather than reset.
		if (!H_Menu.singletone.Menu.activeSelf ) {

			// Movement hint: opens after 4 seconds on the map with neither the journal nor the
			// event result window open.
			if (NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_map_move+=Time.deltaTime;
				if (tut_map_move>4) {
					Map_movement.SetActive(true);
					ANY_TUT_SHOWED=true;
				}
			}
			} else {
			// Leaving that map state hides the hint and restarts the 4-second wait from 0.
			if (Map_movement.activeSelf) {
				tut_map_move=0;
				Map_movement.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// A nonzero lastPointWrite together with H_input.Up[0] counts as learned movement.
			// This is re-applied every frame the condition holds, pinning the timer at -120.
			if (NewGlobalMap.lastPointWrite!=0 && H_input.Up[0]) {
			if (Map_movement.activeSelf) {
				Map_movement.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
				tut_map_move=-120;
			}





			// Enter hint additionally needs Events.State_Have_EnterEvent_Highlight and waits 3.2
			// seconds.
			if (NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && Events.State_Have_EnterEvent_Highlight) {
			if (!ANY_TUT_SHOWED) {
				tut_map_entr+=Time.deltaTime;
				if (tut_map_entr>3.2f) {
					Map_enter.SetActive(true);
					ANY_TUT_SHOWED=true;
				}
			}
			} else {
			if (Map_enter.activeSelf) {
				tut_map_entr=0;
				Map_enter.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// For as long as Town_Event is non-null, the timer stays pinned at -120.
			if (Events.Town_Event!=null) {
			if (Map_enter.activeSelf) {
				Map_enter.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
				tut_map_entr=-120;
			}





			// Ammo check: the 0.1 threshold is crossed almost at once, and the reset to -5 makes
			// the cannonball count be rechecked about every 5.1 seconds. The hint opens at 50 or
			// fewer, and this block closes it only when the map state is left.
			if (NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_map_noam+=Time.deltaTime;
				if (tut_map_noam>0.1f) {
					if (ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Canonballs,0)<=50) {
						Map_amunition.SetActive(true);
						ANY_TUT_SHOWED=true;
					}
					tut_map_noam=-5;
				}
			}
			} else {
			if (Map_amunition.activeSelf) {
				tut_map_noam=0;
				Map_amunition.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}





			// Heal hint: every 30 seconds it checks for cnt_wun of at least 3 and fewer than 3
			// items of the first TEAM_rank_Wund1 price entry; on failure it waits another 30
			// seconds.
			if (NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_map_heal+=Time.deltaTime;
				if (tut_map_heal>30) {
					int c=ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex,0);
					if (Team_managment_new.cnt_wun>=3 && c<3) {
						Map_heal.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_map_heal=0;}
				}
			}
			} else {
			if (Map_heal.activeSelf) {
				tut_map_heal=0;
				Map_heal.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Closing through CallAnyClose sets -360, so 390 eligible seconds pass before the next
			// check.
			if (Any_Close_signal && Map_heal.activeSelf) {
				Map_heal.SetActive(false);
				ANY_TUT_SHOWED=false;
				Any_Close_signal=false;
				tut_map_heal=-360;
			}





			// Loot-sell hint: needs the town screen with the config or storage-market panel open,
			// off the map.
			if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && NEW_UI_aditional.singletne.UI_town.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (NEW_UI_aditional.singletne.UI_conf.activeSelf || NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_cfg_loot+=Time.deltaTime;
				// Each frame H_input.Down[0] is set, a positive timer is halved, so clicking
				// pushes the hint back (3.0 becomes 1.5). Negative cooldowns are left unchanged.
				if (H_input.Down[0] && tut_cfg_loot>0) {
					tut_cfg_loot*=0.5f;
				}
				if (tut_cfg_loot>4) {
					int c=ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex,0);
					// cnt is the SlotType.NONE count minus the heal item count c; at 7 or more the
					// hint opens, otherwise -36 gives 40 seconds before the next check.
					int cnt=ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.NONE,0)-c;
					if (cnt>=7) {
						Conf_Loot_sell.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_cfg_loot=-36;}
				}
			} 
			else if (Conf_Loot_sell.activeSelf)
			{
			// While the hint is shown, the highlight follows the open panel: HL_1 without the
			// storage market, HL_2 with it.
			Conf_lootsell_HL_1.SetActive(!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			Conf_lootsell_HL_2.SetActive(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			}
			} else {
			// Closing the config or market panel hides the hint and both highlights and restarts
			// from 0; the outer else does the same when the town screen is left.
			if (Conf_Loot_sell.activeSelf) {
				tut_cfg_loot=0;
				Conf_Loot_sell.SetActive(false);
				Conf_lootsell_HL_1.SetActive(false);
				Conf_lootsell_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			} else {
			if (Conf_Loot_sell.activeSelf) {
				tut_cfg_loot=0;
				Conf_Loot_sell.SetActive(false);
				Conf_lootsell_HL_1.SetActive(false);
				Conf_lootsell_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Opening UI_slot_predlog while the hint is visible counts as acting on it.
			if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && Conf_Loot_sell.activeSelf) {
				Conf_Loot_sell.SetActive(false);
				Conf_lootsell_HL_1.SetActive(false);
				Conf_lootsell_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
				tut_cfg_loot=-120;
			}





			// Cannonball purchase hint, with the same screen rules, click halving and highlight
			// switching as the loot-sell block.
			if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && NEW_UI_aditional.singletne.UI_town.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (NEW_UI_aditional.singletne.UI_conf.activeSelf || NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_cfg_cbol+=Time.deltaTime;
				if (H_input.Down[0] && tut_cfg_cbol>0) {
					tut_cfg_cbol*=0.5f;
				}
				if (tut_cfg_cbol>4) {
					int c=ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Canonballs,0);
					bool trv=false;
					// The town sale list is scanned only while in town, stopping at the first
					// Canonballs entry.
					if (Events.InTown) {
						int max=Events.InTown_sale_list.Length;
						if (max>0) {
							for (int i=0;i<max;i++) {
								if (Events.InTown_sale_list[i]._Type==AWE_global.SlotType.Canonballs) {
									trv=true;
									break;
								}
							}
						}
					}
					// The hint opens only with 50 or fewer cannonballs and a town that sells them.
					if (c<=50 && trv) {
						Conf_buy_canonball.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_cfg_cbol=-36;}
				}
			} 
			else if (Conf_buy_canonball.activeSelf)
			{
			Conf_buy_canonball_HL_1.SetActive(!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			Conf_buy_canonball_HL_2.SetActive(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			}
			} else {
			if (Conf_buy_canonball.activeSelf) {
				tut_cfg_cbol=0;
				Conf_buy_canonball.SetActive(false);
				Conf_buy_canonball_HL_1.SetActive(false);
				Conf_buy_canonball_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			} else {
			if (Conf_buy_canonball.activeSelf) {
				tut_cfg_cbol=0;
				Conf_buy_canonball.SetActive(false);
				Conf_buy_canonball_HL_1.SetActive(false);
				Conf_buy_canonball_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && Conf_buy_canonball.activeSelf) {
				Conf_buy_canonball.SetActive(false);
				Conf_buy_canonball_HL_1.SetActive(false);
				Conf_buy_canonball_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
				tut_cfg_cbol=-120;
			}





			// Heal purchase hint, following the same pattern.
			if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && NEW_UI_aditional.singletne.UI_town.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (NEW_UI_aditional.singletne.UI_conf.activeSelf || NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_cfg_heal+=Time.deltaTime;
				if (H_input.Down[0] && tut_cfg_heal>0) {
					tut_cfg_heal*=0.5f;
				}
				if (tut_cfg_heal>4) {
					int c=ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex,0);
					bool trv=false;
					if (Events.InTown) {
						int max=Events.InTown_sale_list.Length;
						if (max>0) {
							for (int i=0;i<max;i++) {
								// Matches sale entries by == against the first TEAM_rank_Wund1
								// price entry.
								if (Events.InTown_sale_list[i]==TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]) {
									trv=true;
									break;
								}
							}
						}
					}
					// The threshold here is 5 or fewer heal items, not 50.
					if (c<=5 && trv) {
						Conf_buy_heal.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_cfg_heal=-36;}
				}
			} 
			else if (Conf_buy_heal.activeSelf)
			{
			Conf_buy_heal_HL_1.SetActive(!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			Conf_buy_heal_HL_2.SetActive(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
			}
			} else {
			if (Conf_buy_heal.activeSelf) {
				tut_cfg_heal=0;
				Conf_buy_heal.SetActive(false);
				Conf_buy_heal_HL_1.SetActive(false);
				Conf_buy_heal_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			} else {
			if (Conf_buy_heal.activeSelf) {
				tut_cfg_heal=0;
				Conf_buy_heal.SetActive(false);
				Conf_buy_heal_HL_1.SetActive(false);
				Conf_buy_heal_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && Conf_buy_heal.activeSelf) {
				Conf_buy_heal.SetActive(false);
				Conf_buy_heal_HL_1.SetActive(false);
				Conf_buy_heal_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
				tut_cfg_heal=-120;
			}









			// Officer hint: counts eligible seconds on the team config screen.
			if (NEW_UI_aditional.singletne.UI_conf_team.activeSelf && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_tem_ofcr+=Time.deltaTime;
				if (tut_tem_ofcr>6) {
					// Needs at least 2 Officer_Parus items and at least 2 of slots 50 to 52 with a
					// negative index. On failure the timer restarts, so the check repeats every 6
					// seconds.
					int cn=ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Parus,0);
					int ofc=0;
					if (ConfigPanel.Singleton.AllSlots_eqindx[50].Get()<0) {
						ofc++;
					}
					if (ConfigPanel.Singleton.AllSlots_eqindx[51].Get()<0) {
						ofc++;
					}
					if (ConfigPanel.Singleton.AllSlots_eqindx[52].Get()<0) {
						ofc++;
					}
					if (cn>=2 && ofc>=2) {
						Team_officer.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_tem_ofcr=0;}
				}
			} 
			else 
			{
			// The slide pointer is shown only while TargOffsetX is exactly 0.
			if (Team_officer.activeSelf) {
				Team_slide.SetActive(Team_managment_new.TargOffsetX==0);
			}
			}
			} else {
			if (Team_officer.activeSelf) {
				tut_tem_ofcr=0;
				Team_officer.SetActive(false);
				Team_slide.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// A LAST_Con_P3 other than -1, with slot details open, counts as acting on the hint.
			if (ConfigPanel.LAST_Con_P3!=-1 && NEW_UI_aditional.singletne.UI_slot_details.activeSelf && Team_officer.activeSelf) {
				Team_officer.SetActive(false);
				Team_slide.SetActive(false);
				ANY_TUT_SHOWED=false;
				tut_tem_ofcr=-120;
			}






			// Faction journal hint: on the map, with no result or message window, after 5 seconds;
			// a pending request is consumed when the hint opens.
			if (NewGlobalMap.MapShowed && !M_Event_ResultWin.singletone.MySelf.activeSelf && !H_Message.singletone.MsgWin.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_jrn_frac+=Time.deltaTime;
				if (tut_jrn_frac>5) {
					if (tut_jrn_frac_Request) {
						Journ_frac.SetActive(true);
						ANY_TUT_SHOWED=true;
						tut_jrn_frac_Request=false;
					}
					else {tut_jrn_frac=0;}
				}
			}
			else if (Journ_frac.activeSelf)
			{
			// HL_1 shows while the journal is closed; HL_2 shows while it is open but the Status
			// tab is not.
			Journ_frac_HL_1.SetActive(!NEW_UI_aditional.singletne.UI_Journal.activeSelf);
			Journ_frac_HL_2.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && !Journal.singletone.Status.activeSelf);
			}
			} else {
			if (Journ_frac.activeSelf) {
				tut_jrn_frac=0;
				Journ_frac.SetActive(false);
				Journ_frac_HL_1.SetActive(false);
				Journ_frac_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Opening the Status tab drops any pending request, even if the hint never opened, and
			// pins the cooldown.
			if (NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Status.activeSelf) {
				if (Journ_frac.activeSelf) {
					Journ_frac.SetActive(false);
					Journ_frac_HL_1.SetActive(false);
					Journ_frac_HL_2.SetActive(false);
					ANY_TUT_SHOWED=false;
				}
				tut_jrn_frac_Request=false;
				tut_jrn_frac=-120;
			}






			// Storage hint: checked every 30 seconds on the map.
			if (NewGlobalMap.MapShowed && !M_Event_ResultWin.singletone.MySelf.activeSelf) {
			if (!ANY_TUT_SHOWED) {
				tut_jrn_strg+=Time.deltaTime;
				if (tut_jrn_strg>30) {
					// Needs fewer than 200 Piastr and more than 7 units in items with a positive
					// count and Where >= 0. Summing stops early; counts 5 and 3 give 8, which is
					// enough.
					if (ConfigPanel.Piastr.Get()<200) {
					int max=0;
					for (int i=0;i<ConfigPanel.Unvrs_item_Towar.Length;i++) {
						if (ConfigPanel.Unvrs_item_Count[i].Get()>0 && ConfigPanel.Unvrs_item_Where[i].Get()>=0) {
							max+=ConfigPanel.Unvrs_item_Count[i].Get();
							if (max>7) {break;}
						}
					}
					if (max>7) {
						Journ_storage.SetActive(true);
						ANY_TUT_SHOWED=true;
					} 
					else {tut_jrn_strg=0;}
					} 
					else {tut_jrn_strg=0;}
				}
			}
			else if (Journ_storage.activeSelf)
			{
			Journ_storage_HL_1.SetActive(!NEW_UI_aditional.singletne.UI_Journal.activeSelf);
			Journ_storage_HL_2.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && !Journal.singletone.Goods.activeSelf);
			}
			} else {
			if (Journ_storage.activeSelf) {
				tut_jrn_strg=0;
				Journ_storage.SetActive(false);
				Journ_storage_HL_1.SetActive(false);
				Journ_storage_HL_2.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Opening the Goods tab pins this timer at -120.
			if (NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods.activeSelf) {
				if (Journ_storage.activeSelf) {
					Journ_storage.SetActive(false);
					Journ_storage_HL_1.SetActive(false);
					Journ_storage_HL_2.SetActive(false);
					ANY_TUT_SHOWED=false;
				}
				tut_jrn_strg=-120;
			}





			// Outside the fight UI the ammo timer is always 0 and only positive control time is
			// cleared, so the -600 control cooldown survives between fights.
			if (!NEW_UI_aditional.singletne.UI_fight.activeSelf) {
			tut_fgh_amun=0;
			if (tut_fgh_ctrl>0) {tut_fgh_ctrl=0;}
			}

			// Ammo-change hint: after 4 seconds unzoomed, if no ammunition is selected (-1) and
			// any cannonballs are owned.
			if (NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.zoom) {
			if (!ANY_TUT_SHOWED) {
				tut_fgh_amun+=Time.deltaTime;
				if (tut_fgh_amun>4) {
					int cb=ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Canonballs,0);
					if (NewControlling.SelectedAmunition_index==-1 && cb>0) {
						Fight_amun_chng.SetActive(true);
						ANY_TUT_SHOWED=true;
					} else {tut_fgh_amun=0;}
				}
			}
			} else {
			if (Fight_amun_chng.activeSelf) {
				tut_fgh_amun=0;
				Fight_amun_chng.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Opening the ammo list or holding Tab closes the hint with a -120 cooldown.
			if (NewControlling.singletone.AmunList_group.activeSelf || Input.GetKey(KeyCode.Tab)) {
			if (Fight_amun_chng.activeSelf) {
				Fight_amun_chng.SetActive(false);
				ANY_TUT_SHOWED=false;
				tut_fgh_amun=-120;
			}
			}





			// Steering hint: after 7 unzoomed seconds in a fight.
			if (NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.zoom) {
			if (!ANY_TUT_SHOWED) {
				tut_fgh_ctrl+=Time.deltaTime;
				if (tut_fgh_ctrl>7) {
					Fight_patch.SetActive(true);
					ANY_TUT_SHOWED=true;
				}
			}
			} else {
			if (Fight_patch.activeSelf) {
				tut_fgh_ctrl=0;
				Fight_patch.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
			}
			// Any steering input sets -600 every frame it is held, shown hint or not, so steering
			// keeps this hint away.
			if (NewControlling.PointTarget || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D) || NewControlling.Pressed_Left || NewControlling.Pressed_Right || Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.Keypad2)) {
			if (Fight_patch.activeSelf) {
				Fight_patch.SetActive(false);
				ANY_TUT_SHOWED=false;
			}
				tut_fgh_ctrl=-600;
			}
		}
	}
}
