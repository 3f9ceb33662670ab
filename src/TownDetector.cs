/*
 * Watches the distance between the player's ship and this town marker and drives entering and
 * leaving the town. While the global map is hidden, FixedUpdate checks once per second. In range
 * and with no aggro enemy, it either enters directly or, if the player's standing with the town's
 * faction is below the access threshold, offers entry for the port fee. Out of range, it clears
 * the shared Events town state when this detector's event is the current town. Enter_TOWN copies
 * the town's script entry into the static Events fields, plays music, and saves the respawn point
 * and the last visited town.
 */
using UnityEngine;

public class TownDetector : MonoBehaviour
{
    /// <summary>
    /// Town script plus the index of its SCR entry. Enter_TOWN reads the services (param_str),
    /// faction (param_int[1]), price factor (param_int_save) and goods (param_tovar) from that
    /// entry.
    /// </summary>
    public NewEvent eventLink;
    public int eventLinkEXE;
    /// <summary>
    /// Fixed time accumulated between the once-per-second range checks.
    /// </summary>
    public float timer;
    /// <summary>
    /// True once the player may enter, either because the faction allows it or because the fee was
    /// paid. Cleared on leaving range or when the map moves.
    /// </summary>
    public bool AllowEnter;
    /// <summary>
    /// True once the entry or fee prompt has been handled for this stay, so it is not repeated
    /// every second.
    /// </summary>
    public bool AskOnce;

    public void Enter_TOWN()
    {
			Debug.Log ("Enter town WoRK");
			PointOnMap.ClickedTown=false;
			NewControlling.singletone.Set_spd_Icon(0);
			T_Core.MyShip.Ship_TargetSpeed = 0f;
			Events.Town_Event = eventLink;
			Events.Town_EXE = eventLinkEXE;
			ConfigPanel.Singleton.InTownRefreshQwests = 0.01f;
			string tmpStr = Events.Town_Event.SCR [Events.Town_EXE].param_strLOC;
			Events.InTown = true;
			Events.InTown_serv_repair = false;
			Events.InTown_serv_reconfig = false;
			Events.InTown_serv_storage = false;
			Events.InTown_serv_market = false;
			Events.InTown_serv_tabern  = false;
			// The saved integer is a percentage. For example, 120 gives an offer factor of 1.2,
			// which TownPanel shows as +20%.
			Events.InTown_serv_OFFER = Events.Town_Event.SCR [Events.Town_EXE].param_int_save.Get () * 0.01f;
			Events.InTown_SAVEINDEX = Events.Town_Event.SaveIndex;
			Events.InFortBatllt = false;
			// -1 here makes TownPanel skip the faction and town name labels.
			Events.InTownFortFraction = Events.Town_Event.SCR [Events.Town_EXE].param_int [1];
			Events.InTown_sale_list = Events.Town_Event.SCR [Events.Town_EXE].param_tovar;
			// Random.Range with ints excludes the max, giving 0..59 split into six bands of ten,
			// each with an equal chance. For example, 37 falls in 30..39 and plays track 8.
			int tempMusIndx = Random.Range (0, 60);
			if (tempMusIndx < 10)		H_Sound_Music.playTrack (3)		;
				else
			if (tempMusIndx < 20)		H_Sound_Music.playTrack (6)		;
				else
			if (tempMusIndx < 30)		H_Sound_Music.playTrack (7)		;
				else
			if (tempMusIndx < 40)		H_Sound_Music.playTrack (8)		;
				else
			if (tempMusIndx < 50)		H_Sound_Music.playTrack (9)		;
				else
			if (tempMusIndx < 60)		H_Sound_Music.playTrack (10);
			// Each param_str entry is a service code. "1", "2", "4", "5" and "6" set the repair,
			// reconfig, storage, market and tabern flags; any other value is ignored.
			for (int ind=0;ind<Events.Town_Event.SCR[Events.Town_EXE].param_str.Length;ind++)
			{
				if (Events.Town_Event.SCR[Events.Town_EXE].param_str[ind]=="1")
				{
					Events.InTown_serv_repair = true;
				}
				else
					if (Events.Town_Event.SCR[Events.Town_EXE].param_str[ind]=="2")
				{
					Events.InTown_serv_reconfig = true;
				}
					else
					if (Events.Town_Event.SCR[Events.Town_EXE].param_str[ind]=="4")
				{
					Events.InTown_serv_storage = true;
				}
					else
					if (Events.Town_Event.SCR[Events.Town_EXE].param_str[ind]=="5")
				{
					Events.InTown_serv_market = true;
				}
					else
					if (Events.Town_Event.SCR[Events.Town_EXE].param_str[ind]=="6")
				{
					Events.InTown_serv_tabern = true;
				}
			}
			// A town offering tabern becomes the respawn point: the ship's current x and z and the
			// map number are stored and saved.
			if (Events.InTown_serv_tabern)
			{
				AdvCnfg.Respoun_X = NewGlobalMap.singletone.ShipPoint.position.x;
				AdvCnfg.Respoun_Y = NewGlobalMap.singletone.ShipPoint.position.z;
				AdvCnfg.Respoun_Map = NewGlobalMap.CurrentMapNumber;
				H_Core.SAVE_float ("nrespCrdX", AdvCnfg.Respoun_X);
				H_Core.SAVE_float ("nrespCrdY", AdvCnfg.Respoun_Y);
				H_Core.SAVE_int ("nrespMpn", AdvCnfg.Respoun_Map);
			}
			AdvCnfg.LastVisitedTown = Events.Town_Event.ID;
			H_Core.SAVE_string ("tninLAST", AdvCnfg.LastVisitedTown);
    }//Enter TOWN end
    void FixedUpdate()
    {
        if (NewGlobalMap.MapShowed)
        {
            // Any map movement revokes permission and re-arms the prompt. With the map open but
            // still, only the prompt is re-armed.
            if (NewGlobalMap.AnyMapMovement)
            {
                AllowEnter = false;
				AskOnce = false;
			}
            else
            {
                AskOnce = false;
            }
        }

        if (!NewGlobalMap.MapShowed)
        {
			// Checks run only while the black screen is hidden or H_blackScreen.ShowingPeek is
			// set.
			if ((!H_blackScreen.singletone.gameObject.activeSelf) || (H_blackScreen.ShowingPeek))
			{
				timer += Time.fixedDeltaTime;
				if (timer > 1.0f)
				{
					timer = 0.0f;
					// A squared distance under 35 means within about 5.9 units. An enemy in
					// NewControlling.EnemyInAGR blocks entry even at close range.
					bool CanEnter = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude < 35f;
					if (NewControlling.EnemyInAGR != null)				CanEnter = false;
					if (!CanEnter)
					{
						AllowEnter = false;
						AskOnce = false;
						// Only the detector whose event is the current town tears the town state
						// down, so leaving another marker's range leaves this town untouched.
						if (Events.InTown && Events.Town_Event == eventLink && Events.Town_EXE == eventLinkEXE)
						{
							if (ConfigPanel.Singleton.BackBtn.activeSelf)							ConfigPanel.Singleton.Call_BACK();
							Events.Town_Event = null;
							Events.Town_EXE = -1;
							Events.InTown = false;
							Events.InTown_serv_repair = false;
							Events.InTown_serv_reconfig = false;
							Events.InTown_serv_storage = false;
							Events.InTown_serv_market = false;
							Events.InTown_serv_OFFER = 1.0f;
							Events.InTown_SAVEINDEX = -1;
							Events.InTown_serv_tabern = false;
							AccumDmgRefresh.Play_Discover_Music();
						}
					}
					if (CanEnter)
					{
						if (!Events.InTown)
						{
							// Nothing happens while already in a town or while a message window is
							// open.
							if (!H_Message.singletone.MsgWin.activeSelf)
							{
								int FracID = eventLink.SCR[eventLinkEXE].param_int[1];
                                // Faction 1 and negative factions never restrict entry. For any
                                // other faction, a Frac2Player standing below Frac_town_acces
                                // withholds permission and raises the tutorial request flag.
                                if ((FracID >= 0) && (FracID != 1) && (Fractions.Frac2Player[FracID].Get() < AdvCnfg.Frac_town_acces.Get()))
                                {
                                    if (!AllowEnter) { Tutorial.singletone.tut_jrn_frac_Request = true; }
                                }
                                else
                                    AllowEnter = true;


                                if (!AskOnce)
                                {
                                    if (!AllowEnter)
                                    {
                                        // Two chained dialogs run here. The refusal comes first,
                                        // then a pay/cancel offer whose localized text has "777"
                                        // replaced by PortEnterPrice. Paying deducts the price and
                                        // enters only when PiastrEnought passes.
                                        H_Message.ShowMessage("cant_enter_town", "ok", () =>
                                        {
                                            string payText = H_Localization.GetTextLang("pay_to_enter", string.Empty);
                                            payText = payText.Replace("777", AdvCnfg.PortEnterPrice.ToString());
                                            H_Message.ShowMessage(payText, "pay", "cancel",
                                                () =>
                                                {
                                                    if (ConfigPanel.PiastrEnought(AdvCnfg.PortEnterPrice, true))
                                                    {
                                                        ConfigPanel.ChangePiastr(-AdvCnfg.PortEnterPrice);
                                                        AllowEnter = true;
                                                        Enter_TOWN();
                                                    }
                                                }, null);
                                        });
                                        // Set as soon as the dialog is shown, so the next check
                                        // does not show it again before the player answers.
                                        AskOnce = true;
                                    }
                                    else
                                    {
                                        Enter_TOWN();
                                        AskOnce = true;
                                    }
                                }
							}
						}
					}

				}//end sec
			}
        }//end if Map
    }//end other
    
}
