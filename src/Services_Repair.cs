/*
 * Prices and performs ship repairs. The cost is the missing hull HP plus missing sail HP,
 * multiplied by AdvCnfg.MulPriceRepair, the difficulty and the slider percentage. The gold price
 * multiplies that cost by MulPriceRepairPremium. ProgerssbarChanging displays both prices, and
 * each button recomputes its own price, pays it in its currency and restores the chosen percentage
 * of each kind of missing HP.
 */
using UnityEngine;

using UnityEngine.UI;

public class Services_Repair : MonoBehaviour
{
	public static Services_Repair singletone;

	public GameObject Repair_Prem;

	public GameObject Repair;

	public Text Pricing_Perc;

	public Text Pricing_Piastr;

	public Text Pricing_Gold;

	public Slider RepairVal;

	public void ProgerssbarChanging()
	{
		// Returns without changes while there is no player ship.
		if (!(T_Core.MyShip != null))
		{
			return;
		}
		int value = T_Core.MyShip.case_HP.Get();
		int value2 = T_Core.MyShip.parus_HP.Get();
		int value3 = T_Core.MyShip.Max_HP_case.Get();
		int value4 = T_Core.MyShip.Max_HP_parus.Get();
		float num = 0f;
		if (value < value3)
		{
			num += (float)(value3 - value);
		}
		if (value2 < value4)
		{
			num += (float)(value4 - value2);
		}
		// For example, hull 80/100 and sails 50/60 give 30 missing. With a combined multiplier of
		// 2 and the slider at 50, the price is 30 * 2 * 0.5 = 30.
		num *= AdvCnfg.MulPriceRepair * H_input.Difficulty;
		num *= 0.01f * RepairVal.value;
		int num2 = Mathf.RoundToInt(num);
		int num3 = Mathf.RoundToInt(num * AdvCnfg.MulPriceRepairPremium);
		// A repair is never shown as free: a rounded price of 0 becomes 1.
		if (num2 == 0)
		{
			num2 = 1;
		}
		if (num3 == 0)
		{
			num3 = 1;
		}
		Pricing_Perc.text = RepairVal.value + "%";
		Pricing_Piastr.text = num2.ToString();
		Pricing_Gold.text = num3.ToString();
		if (ConfigPanel.PiastrEnought(Mathf.RoundToInt(num), ShowMessage: false))
		{
			Pricing_Piastr.color = new Color32(byte.MaxValue, 208, 137, byte.MaxValue);
		}
		else
		{
			Pricing_Piastr.color = Color.red;
		}
		if (ConfigPanel.GoldEnought(num3, ShowMessage: false))
		{
			Pricing_Gold.color = new Color32(byte.MaxValue, 208, 137, byte.MaxValue);
		}
		else
		{
			Pricing_Gold.color = Color.red;
		}
		// Hides the repair panel once both hull and sails are at full HP.
		if (value + value2 >= value3 + value4)
		{
			NEW_UI_aditional.singletne.UI_RepairServ.SetActive(value: false);
		}
	}

	public void Repair_Act_Btn()
	{
		int value = T_Core.MyShip.case_HP.Get();
		int value2 = T_Core.MyShip.parus_HP.Get();
		int value3 = T_Core.MyShip.Max_HP_case.Get();
		int value4 = T_Core.MyShip.Max_HP_parus.Get();
		float num = 0f;
		if (value < value3)
		{
			num += (float)(value3 - value);
		}
		if (value2 < value4)
		{
			num += (float)(value4 - value2);
		}
		num *= AdvCnfg.MulPriceRepair * H_input.Difficulty;
		num *= 0.01f * RepairVal.value;
		int num2 = Mathf.RoundToInt(num);
		if (num2 == 0)
		{
			num2 = 1;
		}
		// With ShowMessage set to true, the currency check may notify the player when the piastres
		// are short.
		if (ConfigPanel.PiastrEnought(num2, ShowMessage: true))
		{
			// Each part is healed by the same percentage of what it is missing. Rounding can make
			// the gain 0: for example, 1 missing HP at 40% rounds 0.4 down to 0.
			if (value < value3)
			{
				T_Core.MyShip.case_HP += Mathf.RoundToInt((float)(value3 - value) * 0.01f * RepairVal.value);
			}
			if (value2 < value4)
			{
				T_Core.MyShip.parus_HP += Mathf.RoundToInt((float)(value4 - value2) * 0.01f * RepairVal.value);
			}
			// Money is taken only if some HP actually changed, and the display is then refreshed.
			// That refresh can close the panel once the ship is full.
			if (value != T_Core.MyShip.case_HP.Get() || value2 != T_Core.MyShip.parus_HP.Get())
			{
				ConfigPanel.ChangePiastr(-num2);
				ConfigPanel.CalculateShipParametrs(DeepRefresh: true);
				ProgerssbarChanging();
				T_Core.MyShip.RefreshShipDamageView();
			}
		}
	}

	public void Repair_PREM_Act_Btn()
	{
		int value = T_Core.MyShip.case_HP.Get();
		int value2 = T_Core.MyShip.parus_HP.Get();
		int value3 = T_Core.MyShip.Max_HP_case.Get();
		int value4 = T_Core.MyShip.Max_HP_parus.Get();
		float num = 0f;
		if (value < value3)
		{
			num += (float)(value3 - value);
		}
		if (value2 < value4)
		{
			num += (float)(value4 - value2);
		}
		num *= AdvCnfg.MulPriceRepair * H_input.Difficulty;
		num *= 0.01f * RepairVal.value;
		// Same cost as the piastre repair, scaled by the premium multiplier and paid in gold.
		int num2 = Mathf.RoundToInt(num * AdvCnfg.MulPriceRepairPremium);
		if (num2 == 0)
		{
			num2 = 1;
		}
		if (ConfigPanel.GoldEnought(num2, ShowMessage: true))
		{
			if (value < value3)
			{
				T_Core.MyShip.case_HP += Mathf.RoundToInt((float)(value3 - value) * 0.01f * RepairVal.value);
			}
			if (value2 < value4)
			{
				T_Core.MyShip.parus_HP += Mathf.RoundToInt((float)(value4 - value2) * 0.01f * RepairVal.value);
			}
			if (value != T_Core.MyShip.case_HP.Get() || value2 != T_Core.MyShip.parus_HP.Get())
			{
				ConfigPanel.ChangeGold(-num2);
				ConfigPanel.CalculateShipParametrs(DeepRefresh: true);
				ProgerssbarChanging();
				T_Core.MyShip.RefreshShipDamageView();
			}
		}
	}

	private void Awake()
	{
		singletone = this;
	}
}
