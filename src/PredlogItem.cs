/*
 * Handles a click on one entry of an item list. It finds which goods item the entry stands for,
 * works out how many may be taken, moves the selector over the entry and asks ConfigPanel to
 * redraw for that item. Which branch runs depends on the list mode remembered in ConfigPanel's
 * LAST_ fields. A pending double-click then runs the panel's main button action.
 */
using UnityEngine;
using UnityEngine.UI;

public class PredlogItem : MonoBehaviour
{
	/// <summary>
	/// show_describe starts from the remembered setting and is forced on while the
	/// Trum_managment_new panel is open.
	/// </summary>
	public void ClickOnMe()
	{
		bool show_describe = ConfigPanel.LAST_ShowDescribe;
		if (Trum_managment_new.singletone.gameObject.activeSelf)
		{
			show_describe = true;
		}
		if (ConfigPanel.LAST_ListStore && Events.InTown)
		{
			Tovar tovar = null;
			int num = this.MyIndex_Slot;
			if (num >= 0)
			{
				// In store mode MyIndex_Slot indexes the town sale list directly; a negative index
				// leaves tovar null.
				tovar = Events.InTown_sale_list[this.MyIndex_Slot];
			}
			// The purchase limit is 1 by default, 500 for Canonballs and 50 for Bullets.
			int maxcount = 1;
			if (tovar != null && tovar._Type == AWE_global.SlotType.Canonballs)
			{
				maxcount = 500;
			}
			if (tovar != null && tovar._Type == AWE_global.SlotType.Bullets)
			{
				maxcount = 50;
			}
			ConfigPanel.Singleton.Selector.GetComponent<RectTransform>().localPosition = base.GetComponent<RectTransform>().localPosition;
			ConfigPanel.Singleton.Selector.SetActive(true);
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, tovar, -1, -1, -1, -1, -1, this.MyIndex_Slot, true, false, false, false, false, true, false, false, false, show_describe, true, false, ConfigPanel.LAST_ListFilter, true, false, false, maxcount, null);
		}
		else if (ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
		{
			Tovar tovar2 = null;
			// In the other modes the entry maps through Unvrs_item_Towar to a child index of
			// TowarsList, where a negative value means no item. MyIndex_Slot must be a valid index
			// here.
			int num2 = ConfigPanel.Unvrs_item_Towar[this.MyIndex_Slot].Get();
			if (num2 >= 0)
			{
				tovar2 = ConfigPanel.Singleton.TowarsList.GetChild(num2).GetComponent<Tovar>();
			}
			int num3 = 0;
			if (tovar2 != null)
			{
				if (ConfigPanel.LAST_ListTrum)
				{
					num3 = ConfigPanel.GetTowarCountUNIVERSAL(tovar2._SysIndex, 0);
					// Subtracts one for each equipment slot holding an item with the same
					// _SysIndex; a returned 3 with 2 such slots gives 1.
					for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
					{
						if (ConfigPanel.Singleton.AllSlots_eqindx[i].Get() != -1 && ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[i].Get()].Get() == tovar2._SysIndex)
						{
							num3--;
						}
					}
				}
				if (ConfigPanel.LAST_ListStorage)
				{
					// Storage mode replaces the count with the figure for the current town's save
					// index.
					num3 = ConfigPanel.GetTowarCountUNIVERSAL(tovar2._SysIndex, Events.InTown_SAVEINDEX);
				}
			}
			ConfigPanel.Singleton.Selector.GetComponent<RectTransform>().localPosition = base.GetComponent<RectTransform>().localPosition;
			ConfigPanel.Singleton.Selector.SetActive(true);
			bool activeSelf = Trum_managment_new.singletone.gameObject.activeSelf;
			if (activeSelf)
			{
				ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, tovar2, -1, -1, -1, -1, -1, this.MyIndex_Slot, true, false, false, false, false, true, false, false, false, show_describe, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, num3, null);
			}
			else
			{
				// Outside the Trum panel, the panel is redrawn with every remembered LAST_ value
				// so its state is kept. Description is forced on when the remembered slot is not
				// list-only.
				if (ConfigPanel.LAST_Con_MP123 >= 0 && !ConfigPanel.Singleton.AllSlots_New[ConfigPanel.LAST_Con_MP123].ListOnly)
				{
					show_describe = true;
				}
				ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_MP123, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_MP123, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, tovar2, ConfigPanel.LAST_Tindx_MP123, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, this.MyIndex_Slot, true, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, show_describe, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, num3, null);
				// For these filters a click also changes or equips the item straight away.
				if (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Case_color || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_aura || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_bort || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_nose || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_patch || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_water || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Flag || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Fraction || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Herb)
				{
					ConfigPanel.Singleton.Click_Change_or_Equip();
				}
			}
		}
		// A double-click runs the first visible action in this order: change/equip, sell, premium
		// buy (only when the default buy is hidden), default buy. The flag is then cleared so it
		// fires only once.
		if (H_input.DoubleClick_catch)
		{
			if (T_Core.MySelf.ChangeOrEquip_BTN_remote.activeSelf)
			{
				ConfigPanel.Singleton.Click_Change_or_Equip();
			}
			else if (T_Core.MySelf.Buy_SELL_remote.activeSelf)
			{
				ConfigPanel.Singleton.SELL_Selected();
			}
			else if (T_Core.MySelf.Buy_BTN_prem_remote.activeSelf && !T_Core.MySelf.Buy_BTN_remote.activeSelf)
			{
				ConfigPanel.Singleton.BUY_PREMIUM();
			}
			else if (T_Core.MySelf.Buy_BTN_remote.activeSelf)
			{
				ConfigPanel.Singleton.BUY_DEFAULT();
			}
			H_input.DoubleClick_catch = false;
		}
	}

	public int MyIndex_Slot = -1;

	public int MyIndex_Item = -1;
}
