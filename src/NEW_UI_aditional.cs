/*
 * Each LateUpdate recomputes from global game state which UI panels are active: map shown or
 * mid-transition, enemy engaged or colossus attack running, ship defeated, zoom, town, and
 * overlays such as the journal and monetization screen. Button handlers open the journal, open and
 * close the monetization screen, and start camera panning or rotation.
 * Ship_Map_TimeGoStop_nodelegat either acts on a pending fight-bar slot or resets the bar and
 * calls Ship_Map_TimeGoStop, which passes a town-clearing delegate to the global map. Awake
 * publishes the instance in singletne and fills Monetiz_Bought.singletone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NEW_UI_aditional : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one stored.
	/// </summary>
	public static NEW_UI_aditional singletne;
	public GameObject Map_title;
	public Text Map_title_text;
	public Image Map_title_bg;

	public GameObject UI_journBtn;
	public GameObject UI_base_down, UI_base_MENU_HELP, UI_monetization, UI_monetization_bougth, UI_fight, UI_fight_controll, UI_fight_victory_speedUP, UI_fight_pickup, UI_map, UI_town, UI_conf, UI_conf_equip, UI_conf_qwest, UI_conf_artef, UI_conf_decor, UI_conf_team, UI_conf_skill, UI_trum_storage_market;
	public GameObject UI_evnt_revard = null, UI_slot_predlog = null, UI_slot_details, UI_slot_details_BG, UI_slot_Functions_FF;
	public GameObject UI_slot_Functions_FF_show_on_map;
	public GameObject UI_RepairServ, UI_RepairServPiastr;
	public RectTransform UI_RepairSlider, Repair_LONG, Repair_SHORT, Repair_NOGOLD;
	public GameObject UI_Journal;
	public GameObject UI_SwitchToMap;
	public GameObject UI_chat_btn, UI_chat_list;
	public GameObject UI_InfoBar;
	public GameObject UI_Zoom;
	public Text ReloadTimeL, ReloadTimeR;
	public Image ReloadTimeL_img, ReloadTimeR_img;
	public void ToggleChatList() { UI_chat_list.SetActive(!UI_chat_list.activeSelf); }
	public Button MapPaning;

    /// <summary>
    /// With FightBAR_cnt at zero this goes straight to the map. Otherwise it scans slots 0 to 2 in
    /// order and calls FightBarAct on the first active slot whose skip marker colour is not
    /// skipAllay1, then returns without showing the map. Example: slots 0 and 1 active, slot 0
    /// already coloured skipAllay1, so only slot 1 is acted on.
    /// </summary>
    public void Ship_Map_TimeGoStop_nodelegat() {
		if(Events.FightBAR_cnt == 0) {
			Ship_Map_TimeGoStop();
		} else {
			bool nw = false;
			for(int i = 0; i < 3; i++) {
				if(Events.Singletone.FightBAR[i].activeSelf) {
					if(Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1) {
						Events.Singletone.FightBarAct(i);
						nw = true;
						break;
					}
				}
			}
			// Reached only when no slot qualified; all three slots lose button interaction, hide
			// their auto marker and get -145 as appear target before the map is requested.
			if(nw == false) {
				Events.FightBAR_cnt = 0;
				Events.Singletone.FightBAR_icon[0].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[0].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[0] = -145;
				Events.Singletone.FightBAR_icon[1].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[1].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[1] = -145;
				Events.Singletone.FightBAR_icon[2].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[2].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[2] = -145;
				Ship_Map_TimeGoStop();
			}
		}
	}

	/// <summary>
	/// Clears the map track first, then builds Base, which drops every town flag and service and
	/// the sale list, to be handed to ShowMap with false.
	/// </summary>
	public void Ship_Map_TimeGoStop(H_Core.H_delegate addIt = null) {
		NewGlobalMap.ClearMapTrack();
		H_Core.H_delegate Base = delegate {
			Events.SetWeather(false);
			Events.InTown = false;
			Events.InTown_serv_repair = false;
			Events.InTown_serv_reconfig = false;
			Events.InTown_serv_storage = false;
			Events.InTown_serv_market = false;
			Events.InTown_serv_tabern = false;
			Events.InTown_serv_OFFER = 1;
			Events.InTown_sale_list = null;
		};

		// Only in a Photon room: for each map ship whose OwnerOnMap is false, a squared distance
		// below 0.01 (distance below 0.1 units) between ShipPoint and its OSM_MustBeHere sets
		// waitCyclone.
		bool waitCyclone = false;
		if(PhotonNetwork.inRoom) {
			for(int i = 0; i < Ship.MapShipsArray.Length; i++) {
				if(!Ship.MapShipsArray[i].GetComponent<MapShip>().OwnerOnMap) {
					if((NewGlobalMap.singletone.ShipPoint.position - Ship.MapShipsArray[i].GetComponent<MapShip>().OSM_MustBeHere).sqrMagnitude < 0.01f) {
						waitCyclone = true;
						break;
					}
				}
			}
		}
		// When waitCyclone is set the caller's addIt is dropped and only Base is passed; otherwise
		// the combined multicast delegate runs Base first, then addIt.
		if(addIt == null || waitCyclone) {
			NewGlobalMap.singletone.ShowMap(false, Base);
		} else {
			NewGlobalMap.singletone.ShowMap(false, Base + addIt);
		}
	}


	/// <summary>
	/// Only journal tabs whose GameObject is currently active get refreshed on opening.
	/// </summary>
	public void Call_Journal() {
		UI_Journal.SetActive(true);
		if(Journal.singletone.Task.activeSelf) { Journal.singletone.Task_refresh(); }
		if(Journal.singletone.Legend.activeSelf) { Journal.singletone.Legend_refresh(); }
		if(Journal.singletone.Goods.activeSelf) { Journal.singletone.Goods_refresh(); }
		if(Journal.singletone.Status.activeSelf) { Journal.singletone.Status_Refresh(); }
		if(Journal.singletone.Statistic.activeSelf) { Journal.singletone.Statistic_Refresh(); }
	}
	/// <summary>
	/// Opens only when H_Core.ENABLED_GOLD is true, and stops the current camera rendering behind
	/// the overlay.
	/// </summary>
	public void Call_Monetization() {
		if(H_Core.ENABLED_GOLD == true) {
			UI_monetization.SetActive(true);
			H_camera.CurCamera.transform.GetComponent<Camera>().enabled = false;
		}
	}
	/// <summary>
	/// Re-enables the camera without checking ENABLED_GOLD.
	/// </summary>
	public void Close_Monetization() {
		UI_monetization.SetActive(false);
		H_camera.CurCamera.transform.GetComponent<Camera>().enabled = true;
	}

	/// <summary>
	/// Panning starts only while H_input.OnGui is true, and it also stops the map following the
	/// ship; Update clears the pan flag when the first touch is released under touch control.
	/// </summary>
	public void PaningCamera() {
		if(H_input.OnGui == true) {
			H_camera.CurCamera.Pan_By_LMB_or_Finger = true;
			NewGlobalMap.FallowShip = false;
		}
	}
	public void RotaionCamera() {
		H_camera.CurCamera.Rot_By_MouseMove = true;
	}

	static H_Core.H_delegate delDelDel;

	/// <summary>
	/// Activates UI_conf_team and UI_trum_storage_market at startup; LateUpdate reads their
	/// activeSelf in several conditions.
	/// </summary>
	void Awake() {
		singletne = this;
		UI_conf_team.SetActive(true);
		UI_trum_storage_market.SetActive(true);
		Monetiz_Bought.singletone = UI_monetization_bougth.GetComponent<Monetiz_Bought>();
	}
	void Start() {
	}

	void Update() {
		if(H_input.TouchControll == true && H_input.Up[0]) {
			H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
		}
	}
	void LateUpdate() {
		// The map UI needs MapShowed equal to MapTargetShowed, so it stays hidden while the map is
		// mid-transition.
		UI_map.SetActive(NewGlobalMap.MapShowed && !UI_monetization.activeSelf && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
		UI_base_MENU_HELP.SetActive(!UI_monetization.activeSelf && !UI_Journal.activeSelf);
		// By operator precedence the combat part reads (no aggro enemy and no colossus attack) or
		// map shown, so the journal button can appear on the map even during combat.
		UI_journBtn.SetActive(!UI_monetization.activeSelf && (NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 || NewGlobalMap.MapShowed) && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !UI_slot_predlog.activeSelf && !UI_conf_artef.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_conf_decor.activeSelf && !UI_conf_equip.activeSelf && !UI_conf_qwest.activeSelf && !UI_conf_skill.activeSelf && !UI_trum_storage_market.activeSelf && !UI_conf_team.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !T_Core.MyShip.DEFEATED);
		UI_base_down.SetActive(NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_Journal.activeSelf);
		UI_town.SetActive(Events.InTown && !NewGlobalMap.MapShowed && !NewControlling.zoom);
		UI_SwitchToMap.SetActive(!NewGlobalMap.MapShowed && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
		UI_conf.SetActive(!UI_monetization.activeSelf && !NewGlobalMap.MapShowed && !NewControlling.zoom && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_slot_predlog.activeSelf && !UI_conf_artef.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !UI_conf_decor.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_conf_equip.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !UI_conf_qwest.activeSelf && !UI_trum_storage_market.activeSelf && !UI_conf_team.activeSelf && !T_Core.MyShip.DEFEATED);
		UI_Zoom.SetActive(NewControlling.zoom && !NewGlobalMap.MapShowed);
		UI_fight.SetActive((NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED);
		UI_fight_controll.SetActive(!NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf);

		// A right click toggles mouse-look off the map: on, both cameras rotate by mouse and the
		// cursor is locked and hidden; off, the cursor returns and is Confined or None per the
		// LockCursorInWindow toggle.
		if(H_input.Click[1] && H_input.MouseMoveCam && !NewGlobalMap.MapShowed) {
			H_input.MouseMoveCam_ON = !H_input.MouseMoveCam_ON;
			if(H_input.MouseMoveCam_ON) {
				H_Settings.singletone.zoomCam.Rot_By_MouseMove = true;
				H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = true;
				H_Settings.singletone.mainCam.Rot_By_MouseMove = true;
				H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = true;
				Cursor.lockState = CursorLockMode.Locked;
				H_input.Hide_Cursor();
			} else {
				H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
				H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
				H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
				H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
				H_input.Show_Cursor();
				if(H_Settings.singletone.LockCursorInWindow.isOn) {
					Cursor.lockState = CursorLockMode.Confined;
				} else {
					Cursor.lockState = CursorLockMode.None;
				}
			}
		}
		

		// UI_conf.activeSelf here is the value set earlier this frame, so the ship info panel
		// follows the config panel without a frame's delay; NPC cameras are recognised by their
		// GameObject name.
		ConfigPanel.Singleton.Info_ship.SetActive(H_camera.CurCamera.name != "CameraNPCship" && H_camera.CurCamera.name != "CameraNPC" && !NewControlling.zoom && !UI_Journal.activeSelf && !UI_monetization.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !NewGlobalMap.MapShowed && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_conf.activeSelf && !T_Core.MyShip.DEFEATED);
		// If combat begins while the config panel's back button is showing, Call_BACK is invoked,
		// unless the result window is open.
		if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ConfigPanel.Singleton.BackBtn.activeSelf) {
			if(NewControlling.EnemyInAGR != null ||
			ColossusAttack.AttackCount > 0) {
				ConfigPanel.Singleton.Call_BACK();
			}
		}
		// The zoom button needs a sprite on ICON_ZOOM and no boarding in progress (UnderAbordage
		// null).
		NewControlling.singletone.BTTN_ZOOM.SetActive(T_Core.MyShip.UnderAbordage == null && NewControlling.singletone.ICON_ZOOM.sprite != null && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf);
	}
}
