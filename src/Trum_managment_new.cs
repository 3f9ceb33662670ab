/*
 * Drives the sliding town inventory view. It sets which category tabs are visible for Trum, for
 * the town storage and for the market, and it slides between the Trum/market and Trum/storage
 * layouts. OnEnable refreshes all three tab sets. Update turns a horizontal swipe into a target
 * offset of 0 or 428 and eases the RectTransform's anchored x toward it. The static
 * SetTrumAndMarket and SetTrumAndStorage flags are requests consumed on the next Update.
 */
using UnityEngine;

public class Trum_managment_new : MonoBehaviour
{
	/// <summary>
	/// Static, so the slide position is shared and survives re-enabling; Update moves OffsetX
	/// toward TargOffsetX.
	/// </summary>
	public static float TargOffsetX;
	public static float OffsetX=0;


	public static bool SetTrumAndMarket;
	public static bool SetTrumAndStorage;

	public static Trum_managment_new singletone;


	public GameObject Storage;
	public GameObject Market;

	public GameObject NoStoreText;
	public GameObject[] Trum_Categories;
	public GameObject[] Storage_Categories;
	public GameObject[] Market_Categories;

	/// <summary>
	/// Tabs 0..7 match SlotType values 0..7. A type's count under index 0 is reduced by one for
	/// each slot of that type whose equipped item still counts at least 1 there, and the tab shows
	/// only if something remains. For example, 3 items of a type with 3 such slots leaves 0 and
	/// hides the tab.
	/// </summary>
	public void RefreshTrum()
	{
		for (int lll = 0; lll < 8; lll++)
		{
			int tmpCOUNT = ConfigPanel.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)lll,0);
			for (int xxx=0;xxx<ConfigPanel.Singleton.AllSlots_eqindx.Length;xxx++)
				if ((int)ConfigPanel.Singleton.AllSlots_New[xxx].EquipType==lll)
				{
					int tmpEqIndx=ConfigPanel.Singleton.AllSlots_eqindx[xxx].Get();
					if (	tmpEqIndx>-1			)
					{
						int tmpTwIndx= ConfigPanel.Unvrs_item_Towar[tmpEqIndx].Get ();
						if (tmpTwIndx>-1)
						{
							int tmpMaxCount = ConfigPanel.GetTowarCountUNIVERSAL(tmpTwIndx,0);
							if (tmpMaxCount>=1)
							tmpCOUNT--;
						}
					}
				}
			if (tmpCOUNT > 0)Trum_Categories[lll].SetActive(true);
			else Trum_Categories[lll].SetActive(false);
		}
	}

	/// <summary>
	/// Storage tabs use the current town's save index instead of 0. Outside a town nothing is
	/// changed and the tabs keep their last state.
	/// </summary>
	public void RefreshStorage()
	{
		if ((Events.Singletone != null) && (Events.InTown))
		{
			for (int lll = 0; lll < 8; lll++)
			{
				if (ConfigPanel.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)lll,Events.InTown_SAVEINDEX) > 0)
				Storage_Categories[lll].SetActive(true);
				else Storage_Categories[lll].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Tabs 0..7 show when the sale list holds any item of that type. Tab 10 groups Fraction, Flag,
	/// Herb and the MusicDisk_new..RedO range, and tab 8 covers SHIP. Each of these two shows only
	/// if at least one matching item for sale has no positive count in ConfigPanel's universal item
	/// list. For example, with two ships for sale and one already held, 2 - 1 = 1, so tab 8 shows.
	/// </summary>
	public void RefreshMarket()
    {
	    if ((Events.Singletone != null) && (Events.InTown) && (Events.InTown_serv_market))
        {
            for (int lll = 0; lll < 8; lll++)
            {
                bool flgOut = false;
                for (int QQQ = 0; QQQ < Events.InTown_sale_list.Length; QQQ++)
                    if ((int)Events.InTown_sale_list[QQQ]._Type == lll)
                    {
                        flgOut = true;
                        break;
                    }
                Market_Categories[lll].SetActive(flgOut);
            }
            bool FLG_OutMisc = false;
            for (int QQQ = 0; QQQ < Events.InTown_sale_list.Length; QQQ++)
                if (  (Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Fraction)||
						(Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Flag) ||
						(Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Herb) ||
                        ((int)Events.InTown_sale_list[QQQ]._Type >= (int)AWE_global.SlotType.MusicDisk_new) && ((int)Events.InTown_sale_list[QQQ]._Type <= (int)AWE_global.SlotType.RedO))
                {
                    FLG_OutMisc = true;
                    break;
                }

            if (FLG_OutMisc)
            {
                int MiscAvailability = 0;
                for (int QQQ = 0; QQQ < Events.InTown_sale_list.Length; QQQ++)
                {
                    Tovar tmpTv = Events.InTown_sale_list[QQQ];
                    if ((Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Fraction)||
						(Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Flag) ||
						(Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.Herb) ||
						((int)Events.InTown_sale_list[QQQ]._Type >= (int)AWE_global.SlotType.MusicDisk_new) && ((int)Events.InTown_sale_list[QQQ]._Type <= (int)AWE_global.SlotType.RedO)) 
                    {
                        MiscAvailability++;
                        // Each sale item found with a positive count cancels its own increment, so
                        // only items not yet held are counted.
                        for (int q = 0; q < ConfigPanel.Unvrs_item_Towar.Length; q++)
                            if ((ConfigPanel.Unvrs_item_Count[q].Get() > 0) && (ConfigPanel.Unvrs_item_Towar[q].Get() == tmpTv._SysIndex))
                            {
                                MiscAvailability--;
                                break;
                            }
                    }
                }
                FLG_OutMisc = (MiscAvailability > 0);
            }
            Market_Categories[10].SetActive(FLG_OutMisc);

            bool FLG_OutShips = false;
            for (int QQQ = 0; QQQ < Events.InTown_sale_list.Length; QQQ++)
                if (Events.InTown_sale_list[QQQ]._Type == AWE_global.SlotType.SHIP)
                {
                    FLG_OutShips = true;
                    break;
                }
            if (FLG_OutShips)
            {
                FLG_OutShips = false;
                int ShipAvailability = 0;
                for (int QQQ = 0; QQQ < Events.InTown_sale_list.Length; QQQ++)
                {
                    Tovar tmpTv = Events.InTown_sale_list[QQQ];
                    if (tmpTv._Type == AWE_global.SlotType.SHIP)
                    {
                        ShipAvailability++;
                        for (int q = 0; q < ConfigPanel.Unvrs_item_Towar.Length; q++)
                            if ((ConfigPanel.Unvrs_item_Count[q].Get() > 0) && (ConfigPanel.Unvrs_item_Towar[q].Get() == tmpTv._SysIndex))
                            {
                                ShipAvailability--;
                                break;
                            }
                    }
                }
                FLG_OutShips = (ShipAvailability > 0);
            }
            Market_Categories[8].SetActive(FLG_OutShips);
        }
    }

	void OnEnable()
	{
		RefreshTrum ();
		RefreshStorage ();
		RefreshMarket ();
	}
    private bool SlideDetection = false;

    void Awake()
	{
		singletone=this;
	}

	void Update()
	{
		if ((Events.Singletone != null) && (Events.InTown))
		{
            // A press starts swipe detection unless UI_slot_predlog is open and the touch is at or
            // below y 0.075. An open Universal_Counter cancels detection.
            if (H_input.Down[0] && ((!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf) || (H_input.coord[0].y > 0.075f)))
				SlideDetection = true;
			if (ConfigPanel.Singleton.Universal_Counter.activeSelf)	SlideDetection = false;

			if (SlideDetection)
			{
				// Detection ends on release, during a global drag, or on a horizontal delta beyond
				// ±0.05. A rightward delta requests the market layout and a leftward one the
				// storage layout.
				if (H_input.Up[0]) 	SlideDetection = false;
				else
				{
					if (Dragable.GlobalDrag)		SlideDetection = false;
					else
					{
						if (H_input.delta [0].x > 0.05f) {SetTrumAndMarket = true; SetTrumAndStorage=false; SlideDetection = false;}
						if (H_input.delta [0].x < -0.05f){SetTrumAndMarket = false; SetTrumAndStorage=true; SlideDetection = false;}
					}
				}
			}
		}
				
		// Requests are consumed here. If both are set in the same frame, storage wins because it
		// is handled second.
		if (SetTrumAndMarket)
		{
			SetTrumAndMarket = false;
			TargOffsetX = 0;
		}
		if (SetTrumAndStorage)
		{
			SetTrumAndStorage = false;
			TargOffsetX = 428;
		}
		if (OffsetX!=TargOffsetX)
		{
			// Each frame applies two Flow steps and one Fade step to OffsetX. The RectTransform is
			// written only while OffsetX and TargOffsetX differ.
			H_math.Flow(ref OffsetX, TargOffsetX, 1,2);
			H_math.Flow(ref OffsetX, TargOffsetX, 1,2);
			H_math.Fade(ref OffsetX, TargOffsetX, 5);
			Vector3 scalePos = GetComponent<RectTransform> ().anchoredPosition;
			scalePos.x = OffsetX;
			GetComponent<RectTransform> ().anchoredPosition = scalePos;
		}
	}
}
