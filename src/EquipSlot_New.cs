/*
 * Handles a click on an equipment or perk slot in the configuration UI. A slot whose image shows
 * ConfigPanel's closed-perk sprite is locked, and clicking it offers to buy the unlock with
 * piastres or gold. A bought unlock enables the slot, swaps its sprite and saves the unlocked flag
 * under "bg" plus the slot index. An open slot finds the goods held in its main slot and up to
 * three perk slots through ConfigPanel's slot-to-item and item-to-goods tables. It passes them,
 * with the linked slots' visibility and enabled flags, to Show_Refresh_Equipment_Universal.
 * Outside the global map it then switches the camera by slot type.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipSlot_new : MonoBehaviour
{
    /// <summary>
    /// Slot category: SHIP hides the storage/market and team panels on click, and several decor and
    /// flag types pick a dedicated ship camera.
    /// </summary>
    public AWE_global.SlotType EquipType;

    /// <summary>
    /// Kept in step with the GameObject's active state by SetVisible; when a linked slot is clicked
    /// it reads this flag through AllSlots_New.
    /// </summary>
    public bool Visible=true;
    /// <summary>
    /// Set to true once an unlock is bought; linked slots pass it on as their enabled flag in the
    /// refresh call.
    /// </summary>
    public bool Enabled=true;
    /// <summary>
    /// When true, BackP is false in the refresh call even if goods are equipped.
    /// </summary>
    public bool ListOnly=false;
    public bool CanBeEquipedAnywhere=false;

    public int Auto_InedxNumber;        //автоиндекс слота, по нему ориентируются все остальные
    /// <summary>
    /// The link fields are indexes into ConfigPanel's AllSlots_eqindx and AllSlots_New; a negative
    /// value means no such link, and every lookup tests &gt;= 0 first.
    /// </summary>
    public int MyMainLink;              //на какой мейн-слот ориентируются
    public int MyPerkLink_1;            //на какой перк-1    -//-
    public int MyPerkLink_2;            //на какой перк-2    -//-
    public int MyPerkLink_3;            //на какой перк-3    -//-

    /// <summary>
    /// Keeps Visible and the active state together, so linked slots report what is actually shown.
    /// </summary>
    public void SetVisible(bool Vis)
    {
        Visible = Vis;
        gameObject.SetActive(Vis);
    }

    public void ClickME()
    {
        // Locked state is detected by comparing sprite references. Only the perk 1 and perk 2
        // roles offer an unlock; a locked slot in any other role does nothing on click.
        if (GetComponent<Image>().sprite == ConfigPanel.Singleton.ClosedPerk)
        {
            //===-проверка покупки разблокировки слота
            if (Auto_InedxNumber == MyPerkLink_1)
            {
                // Delegate handed to the message box: if PiastrEnought passes for OpenSlotPrc1 it
                // pays, enables the slot, shows the opened sprite and saves false under
                // "bg"+index, e.g. "bg5" for slot 5.
                H_Core.H_delegate OK_delegate = () => { if (ConfigPanel.PiastrEnought(AdvCnfg.OpenSlotPrc1, true)) { ConfigPanel.ChangePiastr(-AdvCnfg.OpenSlotPrc1); Enabled = true; GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk; H_Core.SAVE_bool("bg" + Auto_InedxNumber.ToString(), false); } };
                string message1 = H_Localization.GetTextLang("unl_Price1");
                // The localized text holds "777" where the price goes.
                message1 = message1.Replace("777", AdvCnfg.OpenSlotPrc1.ToString());
                H_Message.ShowMessage("OpenModule", message1, "Cancel", OK_delegate, null);
            }
            else
             if (Auto_InedxNumber == MyPerkLink_2)
            {
                H_Core.H_delegate OK_delegate = () => { if (ConfigPanel.PiastrEnought(AdvCnfg.OpenSlotPrc2, true)) { ConfigPanel.ChangePiastr(-AdvCnfg.OpenSlotPrc2); Enabled = true; GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk; H_Core.SAVE_bool("bg" + Auto_InedxNumber.ToString(), false); } };

                // With gold enabled the box offers two purchases: gold at OpenSlotPrc3 through
                // OK_delegate2, or piastres at OpenSlotPrc2 through OK_delegate; both end in the
                // same unlock steps.
                if (H_Core.ENABLED_GOLD)
                {
                    H_Core.H_delegate OK_delegate2 = () => { if (ConfigPanel.GoldEnought(AdvCnfg.OpenSlotPrc3, true)) { ConfigPanel.ChangeGold(-AdvCnfg.OpenSlotPrc3); Enabled = true; GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk; H_Core.SAVE_bool("bg" + Auto_InedxNumber.ToString(), false); } };
                    string message1 = H_Localization.GetTextLang("unl_Price1");
                    message1 = message1.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
                    string message2 = H_Localization.GetTextLang("unl_Price2");
                    // Puts the gold price in place of each "7" in the gold text.
                    message2 = message2.Replace("7", AdvCnfg.OpenSlotPrc3.ToString());

                    H_Message.ShowMessage("OpenModule", message2, "Cancel", message1, OK_delegate2, null, OK_delegate);
                }
                else
                {
                    string message1 = H_Localization.GetTextLang("unl_Price1");
                    message1 = message1.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
                    H_Message.ShowMessage("OpenModule", message1, "Cancel", OK_delegate, null);
                }
            }
        }
        else
        { 
            //===-Устанока всех параметров, если слот не закрыт

            Tovar tov1 = null; Tovar tov2 = null; Tovar tov3 = null; Tovar tov4 = null;
            // im, i1, i2 and i3 hold the item indexes found in the main and perk slots, inn takes
            // the one for the clicked slot, and -1 means nothing is there.
            int im = -1; int i1 = -1; int i2 = -1; int i3 = -1; int inn = -1;
            if (EquipType == AWE_global.SlotType.SHIP)
            {
                NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            }
            // Two-step lookup: AllSlots_eqindx maps slot to item, and Unvrs_item_Towar maps item
            // to a child position under TowarsList whose Tovar is taken. A negative at either step
            // leaves tov1 null. E.g. slot 3 holding item 12, whose goods value is 4, gives
            // TowarsList child 4.
            if ((MyMainLink >= 0) && (ConfigPanel.Singleton.AllSlots_eqindx[MyMainLink].Get() >= 0) && (ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[MyMainLink].Get()].Get() >= 0))
            {
                im = ConfigPanel.Singleton.AllSlots_eqindx[MyMainLink].Get();
                tov1 = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[im].Get()).GetComponent<Tovar>();
            }
            // The same lookup for each of the three perk links.
            if ((MyPerkLink_1 >= 0) && (ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_1].Get() >= 0) && (ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_1].Get()].Get() >= 0))
            {
                i1 = ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_1].Get();
                tov2 = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[i1].Get()).GetComponent<Tovar>();
            }
            if ((MyPerkLink_2 >= 0) && (ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_2].Get() >= 0) && (ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_2].Get()].Get() >= 0))
            {
                i2 = ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_2].Get();
                tov3 = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[i2].Get()).GetComponent<Tovar>();
            }
            if ((MyPerkLink_3 >= 0) && (ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_3].Get() >= 0) && (ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_3].Get()].Get() >= 0))
            {
                i3 = ConfigPanel.Singleton.AllSlots_eqindx[MyPerkLink_3].Get();
                tov4 = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[i3].Get()).GetComponent<Tovar>();
            }
            bool cthrway = false;
            int count = 0;
            Tovar Srch = null;

            // Picks the goods for the role this slot plays; if one index matches several links,
            // the last matching check wins. Srch stays null for an empty slot, so cthrway and
            // count keep false and 0.
            if ((Auto_InedxNumber == MyMainLink) && (tov1 != null)) { Srch = tov1; inn = im; }
            if ((Auto_InedxNumber == MyPerkLink_1) && (tov2 != null)) { Srch = tov2; inn = i1; }
            if ((Auto_InedxNumber == MyPerkLink_2) && (tov3 != null)) { Srch = tov3; inn = i2; }
            if ((Auto_InedxNumber == MyPerkLink_3) && (tov4 != null)) { Srch = tov4; inn = i3; }
            
            if (Srch != null)
            {
                cthrway = Srch._CantThrowAway;      //состояние кнопки "выбросить" зависит от того, является ли Тован "необходимым" для кораблЯ/команды/механика
                count = ConfigPanel.GetTowarCountUNIVERSAL(Srch._SysIndex, 0);  //количество патрон для наемника/оружия/брони/корабля (используется только для установки значений)
            }

            // BackP is true only when the slot is not list-only and holds goods.
            bool BackP = (!ListOnly);
            if ((BackP) && (Srch == null)) BackP = false;


            // The linked slots' Visible and Enabled flags are read from AllSlots_New, and each is
            // false when its link is negative.
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(Auto_InedxNumber, MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3, Srch,                                    //MAIN_IDX ---> SELECTED_TOWAR
                                                                                    tov1, tov2, tov3, tov4, null, inn, im, i1, i2, i3, SLOT_TO_CONFIG.dont_show,      //TOWAR_WEAPON ---> MORPFFS/SHELLS TOVAR
                                                                                    false, 
                                                                                     MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Visible,
                                                                                     MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Visible,
                                                                                      MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Visible,
                                                                                      MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Visible,
                                                                                     MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Enabled,
                                                                                     MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Enabled,
                                                                                      MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Enabled,
                                                                                      MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Enabled,
                                                                                     BackP, true, true, EquipType, false, true, false, count, null);

            // The camera is left alone while the global map is shown. Flag and Fraction share one
            // ship camera, the bort, color, aura and water decor types share another, and every
            // other type returns to H_Camera_Main.
            if (!NewGlobalMap.MapShowed)
            {
                if ((EquipType == AWE_global.SlotType.Flag) || (EquipType == AWE_global.SlotType.Fraction))
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
                }
                else if (EquipType == AWE_global.SlotType.Herb)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
                }
                else if (EquipType == AWE_global.SlotType.decor_nose)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
                }
                else if ((EquipType == AWE_global.SlotType.decor_bort) || (EquipType == AWE_global.SlotType.Case_color) || (EquipType == AWE_global.SlotType.decor_aura) || (EquipType == AWE_global.SlotType.decor_water))
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
                }
                else  H_camera.ChangeCamera("H_Camera_Main");
            }
        }
    }
}
