/*
 * Runs the ship configuration screen. The player's inventory is kept as three parallel 1000-entry
 * static arrays: catalogue type, count, and location, where 0 is the ship's hold and any other
 * value is a town storage index. A separate per-slot array holds the inventory record equipped in
 * each slot, and static helpers add, remove and count items across these arrays.
 * Show_Refresh_Equipment_Universal is the central redraw; it copies all its arguments into the
 * LAST_* statics so slot clicks, the candidate list and the shared quantity counter can replay or
 * act on the same selection. Buy, sell, move and hire buttons fill OK_action and open the counter,
 * and its OK button runs that delegate. CalculateShipParametrs rebuilds every ship stat from
 * skills and equipped items, recolours changed stats, respawns the ship model when the equipped
 * ship changes, and moves surplus crew into town storage; Awake must run before any helper because
 * it sets Singleton and creates the records they all read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigPanel : MonoBehaviour
{
    /// <summary>
    /// Besides being a normal Image, it receives the icon of whatever item is equipped in slot 63
    /// each time RefreshAllSlotsIcons draws that slot.
    /// </summary>
    public Image MapFractionIcon;
    /// <summary>
    /// Created in Awake with an initial value of 0, before Singleton is assigned; nothing else in
    /// this class reads or writes it.
    /// </summary>
    public static int_z Deposite;

    /// <summary>
    /// Played through H_Sound_Music.PlayClipAt after each completed sell, buy, premium buy and
    /// hire. Each call uses the same volume and distance arguments.
    /// </summary>
    public AudioClip BuySound;
    /// <summary>
    /// Stores minus (universal index of the equipped ship + 1), so the ship with index 0 is stored
    /// as -1 and index 4 as -5. Awake reads it with a default of -2. CalculateShipParametrs
    /// compares the old and new values to detect a ship change while in town, then saves the new
    /// value.
    /// </summary>
    public static int WasShip = 0;
    /// <summary>
    /// This and the two repair objects below are shown in Start only when H_Core.ENABLED_GOLD is
    /// true.
    /// </summary>
    public GameObject GOLD_panel;
    public GameObject Repair_GOLD_HL;
    public GameObject Repair_GOLD_BTN;

    /// <summary>
    /// Start gives this panel the opposite visibility of GOLD_panel, so exactly one of the two is
    /// active.
    /// </summary>
    public GameObject No_GOLD_panel;

    /// <summary>
    /// Start destroys the Button component on this object if it has one, so the object stays in the
    /// scene but no longer acts as a button.
    /// </summary>
    public GameObject Monetiz_BTN;

    /// <summary>
    /// The badge's first child holds a Text. CountAvailableQwests writes the quest count into it
    /// and turns the badge on only in town with at least one available quest.
    /// </summary>
    public GameObject AvailableQwestsCounter;
    /// <summary>
    /// CalculateShipParametrs turns this on when the crew in the hold is below __TeamMAX or when
    /// any wounded crew are aboard.
    /// </summary>
    public GameObject AvailableTeamProblems;
    public GameObject AvailableSkillPoint;

    public GameObject Info_ship;

    /// <summary>
    /// Close button for the details panel. It is shown only when the details panel is open and the
    /// candidate list is closed.
    /// </summary>
    public GameObject Close_In_describe;


    /// <summary>
    /// RefreshAllSlotsIcons puts this sprite, or ClosedPerk, on a slot's own Image, depending on
    /// the stored closed flag for that slot index.
    /// </summary>
    public Sprite OpenedPerk;
    public Sprite ClosedPerk;
    /// <summary>
    /// NullSprite fills empty slot icons and items with no icon. NullSprite_zoom and
    /// NullSprite_abord replace it on empty Zoom and Guns slots only.
    /// </summary>
    public Sprite NullSprite;
    public Sprite NullSprite_abord;
    public Sprite NullSprite_zoom;


#region  silka_na_skilly
    /// <summary>
    /// Ship stats in this region are rebuilt from scratch by every CalculateShipParametrs call:
    /// some start from a skill value, some from zero, and then each enabled equipped item adds its
    /// field of the same name. __TrumExtension is the hold capacity in display units that
    /// RecalcMass divides by.
    /// </summary>
    public static int __TrumExtension = 0;
    /// <summary>
    /// Sum of _Mass times count for each live hold record, in hundredths of a capacity unit.
    /// RecalcMass multiplies by 0.01 before comparing with __TrumExtension; for example, three
    /// items of mass 250 give 750, shown as 7.5.
    /// </summary>
    public static int __Mass = 0;
    public static int __LootSearching;
    /// <summary>
    /// Universal index of the SHIP item in an enabled slot, or 0 when there is none.
    /// CalculateShipParametrs compares it with the value it had before the rebuild and respawns the
    /// ship model when they differ.
    /// </summary>
    public static int __SHIP_FROM_LIST = 0;
    /// <summary>
    /// Sum of the _TeamMAX values of equipped items. Click_HIRE_BTN offers at most __TeamMAX minus
    /// Team_managment_new.cnt_summ hires, and the problem badge compares crew totals against it.
    /// </summary>
    public static int __TeamMAX = 0;

    public static int __PrecissionOnUs = 0;

    /// <summary>
    /// Rebuilt as the SailSpeed skill plus every equipped item's _Speed. __Maneur is built the same
    /// way from the SailManeur skill.
    /// </summary>
    public static int __Speed = 0;
    public static int __Maneur = 0;
    public static int __ParusOpening = 0;

    /// <summary>
    /// Starts at 7 per ArtefEnerg skill point, then each equipped item adds its _ArtefMagicMax; for
    /// example, skill 3 plus an item with 10 gives 31.
    /// </summary>
    public static int __ArtefMagicMax = 0;
    public static int __ArtefMagicCUR;
    /// <summary>
    /// Holds up to four equipped artefacts, in the order their main slots appear in AllSlots_New.
    /// Unused positions are null after each rebuild.
    /// </summary>
    public static Tovar[] __ArtefTovarLink = new Tovar[4];
    public static float[] ArtefactACTIVATION = new float[4];


    /// <summary>
    /// These three arrays are indexed by artefact position and sum the perk slots that follow that
    /// artefact's main slot. Energy cost and cooldown start at 0, and power starts at the
    /// ArtefPower skill value, with 24 raised to 25.
    /// </summary>
    public static int[] Artef_perk_EnCost = new int[4];
    public static int[] Artef_perk_Power = new int[4];
    public static int[] Artef_perk_Culldown = new int[4];


    /// <summary>
    /// Crew experience for sails and for cannons. Equipped Officer_Parus and Officer_Canon items
    /// add their _TeamXP; during a stat-panel refresh, every Team_Parus and Team_Canon record in
    /// the hold also adds count times _TeamXP.
    /// </summary>
    public static int __TeamXP_pars = 0;
    public static int __TeamXP_case = 0;
    /// <summary>
    /// Experience required for full sail or cannon effectiveness, summed from equipped items. When
    /// a value is zero, the matching Efective_* is set to 0.01.
    /// </summary>
    public static int __ReqEffect_pars = 0;
    public static int __ReqEffect_case = 0;
    /// <summary>
    /// The sail and hull defence sums start at 0; __Def_team starts at the AbordDef skill before
    /// item bonuses are added.
    /// </summary>
    public static int __Def_pars = 0;
    public static int __Def_team = 0;
    public static int __Def_case = 0;
    public static int __RepairCase = 0;
    public static int __RepairPars = 0;


    /// <summary>
    /// Boarding reload time summed from items. After the slot loop it is raised to at least 1, the
    /// same as __ReloadSpeed.
    /// </summary>
    public static int __AbordReload = 0;
    /// <summary>
    /// Boarding damage range: the minimum starts at 0 and the maximum at the AbordDmg skill. The
    /// panel shows "min-max" and colours by their integer average.
    /// </summary>
    public static int __AbordDamage_min = 0;
    public static int __AbordDamage_max = 0;
    /// <summary>
    /// Starts at the ShootDstn skill plus each item's _distance. The stat panel shows 10 plus this
    /// value.
    /// </summary>
    public static int __distance_addon = 0;
    public static int __CanonsShootCount = 0;

    /// <summary>
    /// Starts at the ShootPrec skill times 4, then adds each equipped item's _Precision; for
    /// example, skill 2 and an item with 5 give 13.
    /// </summary>
    public static int __ShootZone_Precis = 0;
    public static int __ShootZone_PrecisTime = 0;
    public static int __ShootZone_Wide = 0;
    public static int __ReloadSpeed = 0;
    public static int __Rotate_speed = 0;
    public static int __Rotate_limit = 0;

    public static int __ScanSpeed = 0;
    /// <summary>
    /// Six-character flag string. Any enabled equipped item whose _ScanPARAMS is longer than two
    /// characters replaces it, so the last such slot in array order wins. ScanParamCnt counts the
    /// '1' characters at positions 0 to 5.
    /// </summary>
    public static string __ScanPARAMS = "000000";
    public static int ScanParamCnt = 0;


    public static int DamageAccumC = 0;
    public static int DamageAccumP = 0;

    /// <summary>
    /// Visual choices taken from equipped Flag, Fraction, Herb, Case_color and decor items.
    /// CalculateShipParametrs resets them to these defaults before applying items, except that the
    /// case colour resets to 2 rather than 0.
    /// </summary>
    public static int FlagIndex = 10;
    public static int FracIndex = -1;
    public static int HerbIndex = 0;

    public static int CaseColorIndex = 0;

    /// <summary>
    /// -1 means no decor of that kind is equipped. Otherwise the value is the equipped item's
    /// _UnvrsalSysIndex and is passed to the ship's matching SetDecor_* call.
    /// </summary>
    public static int Decor_Index_Nose = -1;
    public static int Decor_Index_Bort = -1;
    public static int Decor_Index_Aura = -1;
    public static int Decor_Index_Watr = -1;
    public static int Decor_Index_Patch = -1;

    #endregion


    #region  UI_essences

    /// <summary>
    /// Shared quantity dialog. Its slider picks the amount, and when OK is pressed, whichever
    /// handler opened it consumes Universal_ProgBar.value through OK_action.
    /// </summary>
    public GameObject Universal_Counter;
    public Text Universal_Text;
    public Slider Universal_ProgBar;
    /// <summary>
    /// Each opening handler replaces this delegate. Universal_Counter_OK invokes it and then hides
    /// the dialog; the delegate itself is not cleared, so the same action runs again if OK is
    /// pressed after reopening without a new assignment.
    /// </summary>
    public H_Core.H_delegate OK_action;

    /// <summary>
    /// Snapshot of the last Show_Refresh_Equipment_Universal call. These are indices into
    /// AllSlots_New: MP123 is the focused slot, M the main slot, and P1 to P3 its perk slots; -1
    /// means no slot.
    /// </summary>
    public static int LAST_Con_MP123;
    public static int LAST_Con_M;
    public static int LAST_Con_P1;
    public static int LAST_Con_P2;
    public static int LAST_Con_P3 = -1;

    /// <summary>
    /// The items shown in the slots above, plus LAST_InList, the item chosen in the candidate list.
    /// The buy, sell and info handlers all read LAST_InList.
    /// </summary>
    public static Tovar LAST_T_MP123;
    public static Tovar LAST_T_M;
    public static Tovar LAST_T_P1;
    public static Tovar LAST_T_P2;
    public static Tovar LAST_T_P3;
    public static Tovar LAST_InList;

    /// <summary>
    /// Inventory record indices into the Unvrs_item_* arrays matching the items above, with -1 when
    /// there is no record. Click_Change_or_Equip writes LAST_Tindx_InList into the focused slot.
    /// </summary>
    public static int LAST_Tindx_MP123;
    public static int LAST_Tindx_M;
    public static int LAST_Tindx_P1;
    public static int LAST_Tindx_P2;
    public static int LAST_Tindx_P3;
    public static int LAST_Tindx_InList;

    /// <summary>
    /// True when the current selection came from a click in the candidate list rather than from a
    /// slot. Every counter action checks it before touching the inventory.
    /// </summary>
    public static bool LAST_ListClicked = false;
    /// <summary>
    /// Whether each of the four slots can be clicked to refocus it; ClickMainSlot and
    /// ClickPerkSlot_1..3 do nothing when their flag is false.
    /// </summary>
    public static bool LAST_selectable_M;
    public static bool LAST_selectable_P1;
    public static bool LAST_selectable_P2;
    public static bool LAST_selectable_P3;
    public static bool LAST_vis_M;
    public static bool LAST_vis_P1;
    public static bool LAST_vis_P2;
    public static bool LAST_vis_P3;
    public static bool LAST_ShowDescribe;

    /// <summary>
    /// Decide which sources Refresh_Predlog_List shows: the hold (ListTrum), the current town's
    /// storage (ListStorage) and the town market (ListStore), all filtered by LAST_ListFilter.
    /// </summary>
    public static bool LAST_ShowList;
    public static bool LAST_RebuildList;
    public static AWE_global.SlotType LAST_ListFilter;
    public static bool LAST_ListStore;
    public static bool LAST_ListTrum;
    public static bool LAST_ListStorage;
    /// <summary>
    /// Quantity available for the current selection. Throw, move, buy and sell pass it to
    /// Call_Universal_Counter as the slider maximum.
    /// </summary>
    public static int LAST_CountOutput;

    /// <summary>
    /// Moved to one of three preset local positions depending on which of the main and perk slots
    /// are visible. Other visibility combinations leave it where it was.
    /// </summary>
    public Transform SlotPositionCalibration;
    /// <summary>
    /// The price Text links and unit prices below are captured by Call_Universal_Counter.
    /// Counter_On_Change multiplies each unit price by the slider value and writes the total into
    /// its link.
    /// </summary>
    private Text Universal_PricePiaTextLink;
    private int Univ_PricePiastres;

    private Text Universal_PriceTowTextLink_1;
    private Text Universal_PriceTowTextLink_2;
    private Text Universal_PriceTowTextLink_3;
    /// <summary>
    /// Material amounts needed per unit for the selected item's first three _Price_TOW entries,
    /// matched in order to the three Tow links above.
    /// </summary>
    private int Univ_PriceTow_1;
    private int Univ_PriceTow_2;
    private int Univ_PriceTow_3;
    /// <summary>
    /// When true, the piastre and gold totals turn red while the player cannot afford them.
    /// Material totals are coloured whether or not this is set.
    /// </summary>
    private bool Universal_BUY;

    private Text Universal_PriceGldTextLink;
    private int Univ_PriceGold;

    /// <summary>
    /// Price labels for the three hire ranks, in the order C2, C3, C4, matching Click_HIRE_BTN's
    /// arguments 2, 3 and 4.
    /// </summary>
    public Text[] Hire_Price_output;
    /// <summary>
    /// The label of the rank chosen in Click_HIRE_BTN, passed to the counter so the hire total is
    /// written there.
    /// </summary>
    private Text CurrentPricer;

    public GameObject Unequip;
    public GameObject Change_or_Equip;
    public Text DescName;
    public Text Describe;
    public Text DescribeParam_title;
    public Text DescribeParam_1;
    public Text Tov_Count;
    public GameObject Selector;
    public GameObject Selector_M;
    public GameObject Selector_P1;
    public GameObject Selector_P2;
    public GameObject Selector_P3;
    /// <summary>
    /// Horizontal strip of candidate item buttons. Child 0 is never destroyed; the other entries
    /// are placed 70 units apart and the strip's width grows to match.
    /// </summary>
    public RectTransform ItemsPredlog_LIST;
    public GameObject ItemPredlogPrefab;
    /// <summary>
    /// The three perk slot roots. In each, child 0 is the icon Image and child 1 an overlay shown
    /// when equipping is not allowed at this location; MainSlotAll uses the same child layout.
    /// </summary>
    public GameObject[] PerkSlotsAllToHideOrShow;
    public GameObject MainSlotAll;

    /// <summary>
    /// Countdown in seconds. While in town, Update lowers it and refreshes event points once it
    /// falls below zero; Call_BACK rearms it to 0.01.
    /// </summary>
    public float InTownRefreshQwests = 0.01f;


    /// <summary>
    /// Zero-based position of the last artefact found by CalculateShipParametrs, or -1 when there
    /// is none. Only ArtefactPowerAll[ActiveArtefacts] is shown.
    /// </summary>
    public static int ActiveArtefacts = -1;
    /// <summary>
    /// Slot tiers read from the ship in slot 59 (_SlotParus, _SlotCase, _SlotCanon).
    /// RefreshAllSlotsIcons shows the tier-2 and tier-3 slot groups by comparing against 2 and 3.
    /// </summary>
    public static int parsslt = 1;
    public static int caseslt = 1;
    public static int canonslt = 1;

    /// <summary>
    /// The ship stat panel labels. RecalcMass fills the two load labels, and CalculateShipParametrs
    /// fills the rest only during its refresh branch.
    /// </summary>
    public Text ___info_Tov_Gruzopod;
    public Text ___info_Tov_Gruzopod_percent;
    public Text ___info_SHIP_speed;
    public Text ___info_SHIP_maneur;
    public Text ___info_SHIP_parusOpen;
    public Text ___info_SHIP_shootCount;
    public Text ___info_SHIP_reloSpeed;
    public Text ___info_SHIP_distance;
    public Text ___info_SHIP_def_par;
    public Text ___info_SHIP_def_abo;
    public Text ___info_SHIP_def_case;
    public Text ___info_SHIP_abordageDmg;
    public Text ___info_SHIP_abordageRelo;
    /// <summary>
    /// Reddy_text marks a stat that rose since the previous refresh and Greeny_text one that fell.
    /// For the two reload times the meaning is reversed, and Normal_text marks no change or no
    /// previous value.
    /// </summary>
    public Color Normal_text;
    public Color Reddy_text;
    public Color Greeny_text;

    public Text ___info_SHIP_HP;

    /// <summary>
    /// Values shown at the last panel refresh. -1000 means there is no previous value, so the first
    /// refresh colours every stat with Normal_text.
    /// </summary>
    public static int was___info_SHIP_speed = -1000;
    public static int was___info_SHIP_maneur = -1000;
    public static int was___info_SHIP_parusOpen = -1000;
    public static int was___info_SHIP_shootCount = -1000;
    public static int was___info_SHIP_reloSpeed = -1000;
    public static int was___info_SHIP_distance = -1000;
    public static int was___info_SHIP_def_par = -1000;
    public static int was___info_SHIP_def_abo = -1000;
    public static int was___info_SHIP_def_case = -1000;
    public static int was___info_SHIP_abordageDmg = -1000;
    public static int was___info_SHIP_abordageRelo = -1000;



    /// <summary>
    /// Crew effectiveness, computed as 0.01 + 0.99 times XP divided by required XP, capped at 1.2.
    /// For example, required 200 and XP 100 give 0.505. Click_HIRE_BTN hires for whichever of the
    /// two is lower.
    /// </summary>
    public static float Efective_Parus = 1;
    public static float Efective_Case = 1;


    /// <summary>
    /// Assigned in Awake. Every static helper in this class reaches scene objects through it, so
    /// none of them can run before Awake.
    /// </summary>
    public static ConfigPanel Singleton;

    public Button Prev;
    public Button Next;



    /// <summary>
    /// Item catalogue: child n carries the Tovar whose catalogue index is n. Unvrs_item_Towar
    /// values and AddTovarUNIVERSAL's Type are child indices into it.
    /// </summary>
    public Transform TowarsList;
    /// <summary>
    /// Fallback icons indexed by Tovar._IconID. They are used only when the item has neither
    /// GetIconHere nor spriteIcon.
    /// </summary>
    public Sprite[] TowarsListSprite;
    public Texture2D[] HerbListIconsAsTextures;

    public Text GoldOutput;
    public Text PiastrOutput;

    public static bool PremiumBuy = false;
    public static bool AnyBuy = false;
    public static bool TowEnought = false;
    /// <summary>
    /// The two currencies, created in Awake from the starting amounts. ChangeGold and ChangePiastr
    /// update the matching output labels on every change.
    /// </summary>
    public static int_z Gold;
    public static int_z Piastr;





    /// <summary>
    /// Moves every hold record that is not equipped and not of a fixed kind (decor, flags,
    /// factions, herbs, crew, officers, ships, XP, or marked _CantThrowAway) into the current
    /// town's storage. Does nothing when InTown_SAVEINDEX is -1.
    /// </summary>
    public void DropAllToStorage()
    {
        if(Events.InTown_SAVEINDEX != -1)
        {
            // Loops over all 1000 inventory records. Only records whose location is 0 (the hold)
            // are considered.
            for (int i = 0; i < ConfigPanel.Unvrs_item_Where.Length; i++)
            {
                if (Unvrs_item_Where[i].Get() == 0)
                {
                    // A record referenced by any equipment slot counts as in use and stays on
                    // board, whatever its type.
                    bool EquipAsNow = false;
                    for (int j = 0; j < AllSlots_eqindx.Length; j++)
                    {
                        if (AllSlots_eqindx[j].Get() == i)
                        {
                            EquipAsNow = true;
                            break;
                        }
                    }

                    // Emptied records have type -1 after DecTowarUNIVERSAL, so the >= 0 test keeps
                    // GetChild from receiving a negative index.
                    if (!EquipAsNow && Unvrs_item_Towar[i].Get() >= 0)
                    {
                        
                        Tovar T = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                        if ( !T._CantThrowAway &&
                        T._Type != AWE_global.SlotType.Case_color &&
                        T._Type != AWE_global.SlotType.decor_aura &&
                        T._Type != AWE_global.SlotType.decor_bort &&
                        T._Type != AWE_global.SlotType.decor_nose &&
                        T._Type != AWE_global.SlotType.decor_patch &&
                        T._Type != AWE_global.SlotType.decor_water &&
                        T._Type != AWE_global.SlotType.Flag &&
                        T._Type != AWE_global.SlotType.Fraction &&
                        T._Type != AWE_global.SlotType.Herb &&
                        T._Type != AWE_global.SlotType.Officer_Abordage &&
                        T._Type != AWE_global.SlotType.Officer_Canon &&
                        T._Type != AWE_global.SlotType.Officer_Parus &&
                        T._Type != AWE_global.SlotType.SHIP &&
                        T._Type != AWE_global.SlotType.Team_Abordage &&
                        T._Type != AWE_global.SlotType.Team_Canon &&
                        T._Type != AWE_global.SlotType.Team_Parus &&
                        T._Type != AWE_global.SlotType.Team_wunded &&
                        T._Type != AWE_global.SlotType.XP_poin
                        )
                        {
                            // Only the location field changes. The record keeps its index and
                            // count and is not merged with any storage record of the same type.
                            Unvrs_item_Where[i].Set(Events.InTown_SAVEINDEX);
                        }
                    }
                }
            }
            
                // Both views are redrawn because records have just moved from one to the other.
                Trum_managment_new.singletone.RefreshTrum();
                Trum_managment_new.singletone.RefreshStorage();
        }
    }

    /// <summary>
    /// Reverse of DropAllToStorage: every record located in the current town's storage with a
    /// non-negative type goes back to the hold, with no type restrictions.
    /// </summary>
    public void DropAllToTrum()
    {
        if(Events.InTown_SAVEINDEX != -1)
        {
            for (int i = 0; i < ConfigPanel.Unvrs_item_Where.Length; i++)
            {
                if (Unvrs_item_Where[i].Get() == Events.InTown_SAVEINDEX)
                {
                    if(Unvrs_item_Towar[i].Get() >= 0)
                    {
                        // Setting the location to 0 makes the record part of the hold again.
                        // RecalcMass is not called here.
                        Unvrs_item_Where[i].Set(0);
                    }
                }
            }
            
                Trum_managment_new.singletone.RefreshTrum();
                Trum_managment_new.singletone.RefreshStorage();
        }
    }



    /// <summary>
    /// Counts how many of the ten quests of the town fort's faction can be taken now and shows the
    /// count on the badge. Quest n (1 to 10) counts only when its event exists, neither it nor its
    /// "_culldown" event is enabled, and the player's standing reaches the tier for that pair of
    /// quests.
    /// </summary>
    public void CountAvailableQwests()
    {
        int lc_sys_indx = -1;
        if(Events.Town_Event != null)
        {
            // Outside a town event, lc_sys_indx stays -1; the loop is skipped and the badge is
            // hidden further down.
            lc_sys_indx = Events.InTownFortFraction;
        }

        int qwestAvailable = 0;

        if (lc_sys_indx >= 0)
        {
            for (int i = 0; i < 10; i++)
            {
                // Standing thresholds go in pairs: quests 1-2 need -1000, quests 3-4 need 0, 5-6
                // need 250, 7-8 need 500 and 9-10 need 750. For example, a standing of 300 unlocks
                // quests 1 to 6.
                bool if_Discount = true;
                if(i <= 1)
                {
                    if_Discount = Fractions.Frac2Player[lc_sys_indx].Get() >= -1000;
                }
                else if(i <= 3)
                {
                    if_Discount = Fractions.Frac2Player[lc_sys_indx].Get() >= 0;
                }
                else if(i <= 5)
                {
                    if_Discount = Fractions.Frac2Player[lc_sys_indx].Get() >= 250;
                }
                else if(i <= 7)
                {
                    if_Discount = Fractions.Frac2Player[lc_sys_indx].Get() >= 500;
                }
                else if(i <= 9)
                {
                    if_Discount = Fractions.Frac2Player[lc_sys_indx].Get() >= 750;
                }



                // Quest IDs are 1-based, so for faction 3, i = 0 builds "Frac_3_1" and the
                // cooldown ID "Frac_3_1_culldown".
                string wh = "Frac_" + lc_sys_indx.ToString() + "_" + (i + 1).ToString();
                string cd = wh + "_culldown";
                bool CD_enab = false;
                bool QE_enab = false;

                


                for (int j = 0; j < Events.Singletone.NewEventsList.Length; j++)
                {
                    // The quest event must exist. If it is already enabled, it sets CD_enab as
                    // well, so it is not counted, just like a quest whose cooldown is running.
                    if (Events.Singletone.NewEventsList[j].ID == wh)
                    {
                        QE_enab = true;

                        if (Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
                        {
                            CD_enab = true;
                        }
                        break;
                    }
                }

                for (int j = 0; j < Events.Singletone.NewEventsList.Length; j++)
                {
                    if (Events.Singletone.NewEventsList[j].ID == cd && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
                    {
                        CD_enab = true;
                        break;
                    }
                }


                // All three conditions must hold: no cooldown or active event, enough standing,
                // and the event exists.
                if( ! CD_enab && if_Discount && QE_enab)
                {
                    qwestAvailable++;
                }
            }
        }

        // The number is written even when the badge is about to be hidden.
        AvailableQwestsCounter.transform.GetChild(0).GetComponent<Text>().text = qwestAvailable.ToString();
        // The badge is hidden when nothing is available, when there is no faction, or outside a
        // town.
        if (qwestAvailable == 0 || lc_sys_indx == -1 || ! Events.InTown)
        {
            AvailableQwestsCounter.SetActive(false);
        }
        else if (Events.InTown)
        {
            AvailableQwestsCounter.SetActive(true);
        }
    }


    /// <summary>
    /// Lists the materials the selected candidate requires, each with the amount of it held in the
    /// hold, in a single message. LAST_InList must be set before this is called, and nothing is
    /// shown when the item has no materials.
    /// </summary>
    public void ShowInfo()
    {
        if (LAST_InList._Price_TOW.Length > 0)
        {
            string lc_outp = H_Localization.GetTextLang("Require_tow", string.Empty) + "\n";
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                lc_outp += "\n";
                Tovar T = LAST_InList._Price_TOW[i];
                // Counts only the first hold record of that material type (location 0). Required
                // amounts are not included in the text.
                int HaveRequire = GetTowarCountUNIVERSAL(T._SysIndex, 0);
                lc_outp += H_Localization.GetTextLang(T._ID, string.Empty);
                lc_outp += " ( " + H_Localization.GetTextLang("have", string.Empty) + " " + HaveRequire.ToString() + " )";
            }

            H_Message.ShowMessage(lc_outp, "ok", null);
        }
    }




    /// <summary>
    /// Opens the quantity dialog with the slider's maximum and its starting value both set to Max,
    /// and stores the price links and unit prices that Counter_On_Change recalculates. All optional
    /// arguments left out mean that total is not shown.
    /// </summary>
    public void Call_Universal_Counter(int Max, Text PriceOutput, int PricePia, Text Pto1 = null, Text Pto2 = null, Text Pto3 = null, int Pt1 = 0, int Pt2 = 0, int Pt3 = 0, bool Buy = false, Text PriceGoldOutput = null, int PriceGold = 0)
    {
        Universal_Counter.SetActive(true);
        // This briefly shows the raw Max, which can be negative. Counter_On_Change overwrites it
        // at the end of this method with the clamped slider value.
        Universal_Text.text = Max.ToString();

        // A negative maximum, for example from a full crew when hiring, becomes 0, so the slider
        // can only select zero.
        if(Max <= 0) Max = 0;

        Universal_ProgBar.maxValue = Max;
        Universal_ProgBar.value = Max;

        Universal_PricePiaTextLink = PriceOutput;
        Universal_PriceGldTextLink = PriceGoldOutput;
        
        Univ_PriceGold = PriceGold;
        Universal_BUY = Buy;

        Universal_PriceTowTextLink_1 = Pto1;
        Universal_PriceTowTextLink_2 = Pto2;
        Universal_PriceTowTextLink_3 = Pto3;
        Univ_PriceTow_1 = Pt1;
        Univ_PriceTow_2 = Pt2;
        Univ_PriceTow_3 = Pt3;
        Univ_PricePiastres = PricePia;
        // The first recalculation fills all totals for the starting amount, which equals the
        // maximum.
        Counter_On_Change();
    }
    /// <summary>
    /// Steps the slider down by 1, or by 5 while left Shift is held. Unity's Slider clamps value to
    /// its range, so it cannot drop below the minimum.
    /// </summary>
    public void Dec_valuer()
    {
        Universal_ProgBar.value--;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            Universal_ProgBar.value -= 4;
        }
        Counter_On_Change();
    }
    /// <summary>
    /// Mirror of Dec_valuer: +1 per click, +5 with left Shift held, clamped at maxValue.
    /// </summary>
    public void Inc_valuer()
    {
        Universal_ProgBar.value++;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            Universal_ProgBar.value += 4;
        }
        Counter_On_Change();
    }

    /// <summary>
    /// Recomputes every total as slider value times unit price. For example, 3 units at 40 piastres
    /// writes 120, and with Universal_BUY set, turns it red if Piastr is below 120.
    /// </summary>
    public void Counter_On_Change()
    {
        Universal_Text.text = Universal_ProgBar.value.ToString();
        if (Universal_PricePiaTextLink != null)
        {
            Universal_PricePiaTextLink.text = (Universal_ProgBar.value * Univ_PricePiastres).ToString();

            if(Universal_BUY)
            {
                // Passes false so the affordability check does not pop up a message while the
                // slider moves.
                if (PiastrEnought(Mathf.RoundToInt(Universal_ProgBar.value * Univ_PricePiastres), false))
                {
                    Universal_PricePiaTextLink.color = new Color32(255, 208, 137, 255);
                }
                else
                {
                    Universal_PricePiaTextLink.color = Color.red;
                }
            }
        }

        if (Universal_PriceGldTextLink != null)
        {
            Universal_PriceGldTextLink.text = (Universal_ProgBar.value * Univ_PriceGold).ToString();

            if (Universal_BUY)
            {
                if (GoldEnought(Mathf.RoundToInt(Universal_ProgBar.value * Univ_PriceGold), false))
                {
                    Universal_PriceGldTextLink.color = new Color32(255, 208, 137, 255);
                }
                else
                {
                    Universal_PriceGldTextLink.color = Color.red;
                }
            }
        }

        // Material row k is updated only when LAST_InList has at least k+1 materials. It compares
        // the hold count of that material with value times the per-unit need; for example, 4 units
        // at 2 each needs 8.
        if(Universal_PriceTowTextLink_1 != null && LAST_InList != null && LAST_InList._Price_TOW.Length > 0)
        {
            Universal_PriceTowTextLink_1.text = (Universal_ProgBar.value * Univ_PriceTow_1).ToString();

            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[0]._SysIndex, 0) >= Universal_ProgBar.value * Univ_PriceTow_1)
            {
                Universal_PriceTowTextLink_1.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                Universal_PriceTowTextLink_1.color = Color.red;
            }
        }

        if (Universal_PriceTowTextLink_2 != null && LAST_InList != null  && LAST_InList._Price_TOW.Length > 1)
        {
            Universal_PriceTowTextLink_2.text = (Universal_ProgBar.value * Univ_PriceTow_2).ToString();

            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[1]._SysIndex, 0) >= Universal_ProgBar.value * Univ_PriceTow_2)
            {
                Universal_PriceTowTextLink_2.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                Universal_PriceTowTextLink_2.color = Color.red;
            }
        }

        if (Universal_PriceTowTextLink_3 != null && LAST_InList != null  && LAST_InList._Price_TOW.Length > 2)
        {
            Universal_PriceTowTextLink_3.text = (Universal_ProgBar.value * Univ_PriceTow_3).ToString();

            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[2]._SysIndex, 0) >= Universal_ProgBar.value * Univ_PriceTow_3)
            {
                Universal_PriceTowTextLink_3.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                Universal_PriceTowTextLink_3.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Runs the pending action (when one is set) before hiding the dialog. The action still reads
    /// Universal_ProgBar.value, which the hiding does not reset.
    /// </summary>
    public void Universal_Counter_OK()
    {
        if (OK_action != null) OK_action();
        Universal_Counter.SetActive(false);
    }






    /// <summary>
    /// Opens the candidate list over the hold only, filtered by the given SlotType number, with no
    /// slot focused and the details panel off. The extra UI's CanvasGroup is then made interactive
    /// and fully opaque.
    /// </summary>
    public void Show_TRUMED_TOWAR(int type)
    {
        // Argument order after the three index rows: ListClicked false, four selectable falses,
        // four visible falses, ShowDescribe false, ShowList true, RebuildList true, the filter,
        // then ListStore false, ListTrum true, ListStorage false and a count of 0.
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
                                                    null, null, null, null, null, null,
                                                    -1, -1, -1, -1, -1, -1,
                                                    false,
                                                    false, false, false, false,
                                                    false, false, false, false,
                                                    false,
                                                    true, 
                                                    true, 
                                                    (AWE_global.SlotType)type,
                                                    false, 
                                                    true, 
                                                    false, 
                                                    0, 
                                                    null);

        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR except that the source is the current town's storage (ListStorage
    /// true, ListTrum false).
    /// </summary>
    public void Show_STORED_TOWAR(int type)
    {
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
                                                    null, null, null, null, null, null,
                                                    -1, -1, -1, -1, -1, -1,
                                                    false,
                                                    false, false, false, false,
                                                    false, false, false, false,
                                                    false,
                                                    true, 
                                                    true, 
                                                    (AWE_global.SlotType)type,
                                                    false, 
                                                    false, 
                                                    true, 
                                                    0, 
                                                    null);

        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Same as Show_TRUMED_TOWAR except that the source is the town market (ListStore true);
    /// Refresh_Predlog_List adds market entries only while Events.InTown is true.
    /// </summary>
    public void Show_MARKET_TOWAR(int type)
    {
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
                                                    null, null, null, null, null, null,
                                                    -1, -1, -1, -1, -1, -1,
                                                    false,
                                                    false, false, false, false,
                                                    false, false, false, false,
                                                    false,
                                                    true, 
                                                    true, 
                                                    (AWE_global.SlotType)type,
                                                    true, 
                                                    false, 
                                                    false, 
                                                    0, 
                                                    null);

        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1;
    }


    
    /// <summary>
    /// Arms the counter to delete the chosen amount of the selected item. The slider maximum is
    /// LAST_CountOutput.
    /// </summary>
    public void Click_Throw_Away()
    {
        OK_action = delegate()
        {
            if(LAST_ListClicked && LAST_InList != null)
            {
                // Always removes from the hold (location 0), after rounding the slider value to an
                // int.
                DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0);
                // Rebuilding with LAST_InList reselects the same item if any units remain, so the
                // details stay on it.
                Refresh_Predlog_List(LAST_InList);
                RecalcMass();
            }
        };
        Debug.Log("filled delegate");
        Call_Universal_Counter(LAST_CountOutput, null, 0);
    }

    /// <summary>
    /// Arms the counter to move the chosen amount from the hold into the storage of
    /// Events.Town_Event. The removal is done before the addition.
    /// </summary>
    public void Click_To_STORAGE()
    {
        OK_action = delegate()
        {
            if(LAST_ListClicked && LAST_InList != null)
            {
                DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0);
                // The destination is Town_Event.SaveIndex, so Events.Town_Event must be non-null
                // when OK is pressed.
                AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), Events.Town_Event.SaveIndex);

                Refresh_Predlog_List(LAST_InList);
                RecalcMass();
            }
        };
        Call_Universal_Counter(LAST_CountOutput, null, 0);
    }

    /// <summary>
    /// Reverse of Click_To_STORAGE: removes the amount from the town's storage record and adds it
    /// to the hold.
    /// </summary>
    public void Click_To_TRUM()
    {
        OK_action = delegate()
        {
            if(LAST_ListClicked && LAST_InList != null)
            {
                DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), Events.Town_Event.SaveIndex);
                AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0);
                Refresh_Predlog_List(LAST_InList);
                RecalcMass();
            }
        };
        Call_Universal_Counter(LAST_CountOutput, null, 0);
    }

    /// <summary>
    /// Empties the focused slot. Any remembered main or perk position holding the same record is
    /// cleared too, then the slot view, the candidate list and the ship stats are refreshed.
    /// </summary>
    public void Click_Unequip()
    {
        // The item is kept locally because LAST_T_MP123 is nulled below, and Refresh_Predlog_List
        // needs it to reselect the item.
        Tovar T_bckup = LAST_T_MP123;

        // Only the slot reference is cleared; the inventory record and its count are unchanged.
        AllSlots_eqindx[LAST_Con_MP123].Set(-1);

        // The focused slot is one of M or P1..P3, so the matching remembered entry is forgotten
        // too; later slot clicks then replay an empty slot.
        if(LAST_Tindx_MP123 == LAST_Tindx_M)
        {
            LAST_T_M = null;
            LAST_Tindx_M = -1;
        }
        if(LAST_Tindx_MP123 == LAST_Tindx_P1)
        {
            LAST_T_P1 = null;
            LAST_Tindx_P1 = -1;
        }
        if(LAST_Tindx_MP123 == LAST_Tindx_P2)
        {
            LAST_T_P2 = null;
            LAST_Tindx_P2 = -1;
        }
        if(LAST_Tindx_MP123 == LAST_Tindx_P3)
        {
            LAST_T_P3 = null;
            LAST_Tindx_P3 = -1;
        }

        LAST_T_MP123 = null;
        LAST_Tindx_MP123 = -1;

        // Clicks the same slot again so its view is rebuilt from the now-empty state before the
        // list is refreshed.
        AllSlots_New[LAST_Con_MP123].ClickME();
        Refresh_Predlog_List(T_bckup);

        // Passes true so the stat panel labels and colours are refreshed even when the map is
        // hidden and the player is not in town.
        CalculateShipParametrs(true);
    }

    /// <summary>
    /// Equips the candidate chosen in the list into the focused slot. Requires a list item, a
    /// focused slot, and an item different from the one already there.
    /// </summary>
    public void Click_Change_or_Equip()
    {
        if( LAST_InList != null && LAST_Con_MP123 >= 0 && LAST_T_MP123 != LAST_InList)
        {
            // The record is first moved into the hold (location 0), because equipment is read from
            // hold records; this also pulls a stored item aboard.
            Unvrs_item_Where[LAST_Tindx_InList].Set(0);
            // The slot now points at the new record. The previous record loses only its slot
            // reference and stays in the inventory.
            AllSlots_eqindx[LAST_Con_MP123].Set(LAST_Tindx_InList);


                AllSlots_New[LAST_Con_MP123].ClickME();
                CalculateShipParametrs(true);
                // A ship swap changes the maximum hull and sail HP, so the repair panel is
                // re-evaluated for SHIP lists only.
                if(LAST_ListFilter == AWE_global.SlotType.SHIP)
                {
                    ShowRepairOrNot();
                }
        }
    }




    /// <summary>
    /// Replays the last snapshot with the main slot focused. The list item is dropped and
    /// ListClicked is false; describe, list and rebuild are on, the source is the hold only, and
    /// the count is the hold count of the main item. Does nothing if the main slot is not
    /// selectable.
    /// </summary>
    public void ClickMainSlot()
    {
        if(LAST_selectable_M)
        {
            int cnt = 0;
            if(LAST_T_M != null)
            {
                // With an empty main slot the count stays 0, so the count label stays blank.
                cnt = GetTowarCountUNIVERSAL(LAST_T_M._SysIndex, 0);
            }
             Show_Refresh_Equipment_Universal(       LAST_Con_M,
                                                        LAST_Con_M,
                                                        LAST_Con_P1,
                                                        LAST_Con_P2,
                                                        LAST_Con_P3,
                                                        LAST_T_M,
                                                        LAST_T_M,
                                                        LAST_T_P1,
                                                        LAST_T_P2,
                                                        LAST_T_P3,
                                                        null,
                                                        LAST_Tindx_M,
                                                        LAST_Tindx_M,
                                                        LAST_Tindx_P1,
                                                        LAST_Tindx_P2,
                                                        LAST_Tindx_P3,
                                                        -1,
                                                        false,
                                                        LAST_selectable_M,
                                                        LAST_selectable_P1,
                                                        LAST_selectable_P2,
                                                        LAST_selectable_P3,
                                                        LAST_vis_M,
                                                        LAST_vis_P1,
                                                        LAST_vis_P2,
                                                        LAST_vis_P3,
                                                        true, true, true, LAST_ListFilter, false, true, false, cnt, null);

        }
    }

    /// <summary>
    /// Same as ClickMainSlot but focuses perk slot 1, using LAST_T_P1 for both the focused item and
    /// the count.
    /// </summary>
    public void ClickPerkSlot_1()
    {
        if(LAST_selectable_P1)
        {
            int cnt = 0;
            if(LAST_T_P1 != null)
            {
                cnt = GetTowarCountUNIVERSAL(LAST_T_P1._SysIndex, 0);
            }
             Show_Refresh_Equipment_Universal(       LAST_Con_P1,
                                                        LAST_Con_M,
                                                        LAST_Con_P1,
                                                        LAST_Con_P2,
                                                        LAST_Con_P3,
                                                        LAST_T_P1,
                                                        LAST_T_M,
                                                        LAST_T_P1,
                                                        LAST_T_P2,
                                                        LAST_T_P3,
                                                        null,
                                                        LAST_Tindx_P1,
                                                        LAST_Tindx_M,
                                                        LAST_Tindx_P1,
                                                        LAST_Tindx_P2,
                                                        LAST_Tindx_P3,
                                                        -1,
                                                        false,
                                                        LAST_selectable_M,
                                                        LAST_selectable_P1,
                                                        LAST_selectable_P2,
                                                        LAST_selectable_P3,
                                                        LAST_vis_M,
                                                        LAST_vis_P1,
                                                        LAST_vis_P2,
                                                        LAST_vis_P3,
                                                        true, true, true, LAST_ListFilter, false, true, false, cnt, null);

        }
    }
    /// <summary>
    /// Same as ClickMainSlot but focuses perk slot 2.
    /// </summary>
    public void ClickPerkSlot_2()
    {
        if(LAST_selectable_P2)
        {
            int cnt = 0;
            if(LAST_T_P2 != null)
            {
                cnt = GetTowarCountUNIVERSAL(LAST_T_P2._SysIndex, 0);
            }
                Show_Refresh_Equipment_Universal(   LAST_Con_P2,
                                                    LAST_Con_M,
                                                    LAST_Con_P1,
                                                    LAST_Con_P2,
                                                    LAST_Con_P3,
                                                    LAST_T_P2,
                                                    LAST_T_M,
                                                    LAST_T_P1,
                                                    LAST_T_P2,
                                                    LAST_T_P3,
                                                    null,
                                                    LAST_Tindx_P2,
                                                    LAST_Tindx_M,
                                                    LAST_Tindx_P1,
                                                    LAST_Tindx_P2,
                                                    LAST_Tindx_P3,
                                                    -1,
                                                    false,
                                                    LAST_selectable_M,
                                                    LAST_selectable_P1,
                                                    LAST_selectable_P2,
                                                    LAST_selectable_P3,
                                                    LAST_vis_M,
                                                    LAST_vis_P1,
                                                    LAST_vis_P2,
                                                    LAST_vis_P3,
                                                    true, true, true, LAST_ListFilter, false, true, false, cnt, null);

        }
    }
    /// <summary>
    /// Same as ClickMainSlot but focuses perk slot 3.
    /// </summary>
    public void ClickPerkSlot_3()
    {
        if(LAST_selectable_P3)
        {
            int cnt = 0;
            if(LAST_T_P3 != null)
            {
                cnt = GetTowarCountUNIVERSAL(LAST_T_P3._SysIndex, 0);
            }
                Show_Refresh_Equipment_Universal(   LAST_Con_P3,
                                                    LAST_Con_M,
                                                    LAST_Con_P1,
                                                    LAST_Con_P2,
                                                    LAST_Con_P3,
                                                    LAST_T_P3,
                                                    LAST_T_M,
                                                    LAST_T_P1,
                                                    LAST_T_P2,
                                                    LAST_T_P3,
                                                    null,
                                                    LAST_Tindx_P3,
                                                    LAST_Tindx_M,
                                                    LAST_Tindx_P1,
                                                    LAST_Tindx_P2,
                                                    LAST_Tindx_P3,
                                                    -1,
                                                    false,
                                                    LAST_selectable_M,
                                                    LAST_selectable_P1,
                                                    LAST_selectable_P2,
                                                    LAST_selectable_P3,
                                                    LAST_vis_M,
                                                    LAST_vis_P1,
                                                    LAST_vis_P2,
                                                    LAST_vis_P3,
                                                    true, true, true, LAST_ListFilter, false, true, false, cnt, null);
        }
    }

    /// <summary>
    /// Rebuilds the candidate strip from the enabled sources in the order hold, storage, market. If
    /// reselect_tovar appears, the last matching entry is clicked to restore the selection;
    /// otherwise the function buttons are hidden and the panel either closes or re-clicks the
    /// focused slot.
    /// </summary>
    public void Refresh_Predlog_List(Tovar reselect_tovar = null)
    {
        if(LAST_ShowList)
        {
            // Starts at 1 so child 0 survives. Unity's Destroy takes effect at the end of the
            // frame, so entries are positioned by anchoredPosition rather than by child order.
            for (int ff = 1; ff < ItemsPredlog_LIST.childCount; ff++)
            {
                Destroy(ItemsPredlog_LIST.GetChild(ff).gameObject);
            }
            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

            Selector.SetActive(false);

            int pridx = 0;

            GameObject auto_reselecter = null;

            // Hold pass: only live records (type >= 0, count >= 1) at location 0 are considered.
            if(LAST_ListTrum)
            {
                for (int i=0;i<Unvrs_item_Count.Length;i++)
                {
                    if(Unvrs_item_Towar[i].Get() >= 0 && Unvrs_item_Count[i].Get() >= 1 && Unvrs_item_Where[i].Get() == 0)
                    {
                        Tovar T = TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();

                        // For ordinary filters, the shown count drops by one for each slot
                        // equipped with this very record; for example, 3 cannons with 2 slots
                        // using the record shows 1. Decor, flag, fraction, herb and ship filters
                        // show the full count.
                        int lc_iterator = Unvrs_item_Count[i].Get();
                        if(LAST_ListFilter != AWE_global.SlotType.decor_aura && LAST_ListFilter != AWE_global.SlotType.Case_color && LAST_ListFilter != AWE_global.SlotType.decor_bort && LAST_ListFilter != AWE_global.SlotType.decor_nose && LAST_ListFilter != AWE_global.SlotType.decor_patch && LAST_ListFilter != AWE_global.SlotType.decor_water && LAST_ListFilter != AWE_global.SlotType.Flag && LAST_ListFilter != AWE_global.SlotType.Fraction && LAST_ListFilter != AWE_global.SlotType.Herb && LAST_ListFilter != AWE_global.SlotType.SHIP)
                        {
                            for (int j=0;j<AllSlots_New.Length;j++)
                            {
                                if (AllSlots_eqindx[j].Get() != -1)
                                {
                                    if (TowarsList.GetChild(Unvrs_item_Towar[AllSlots_eqindx[j].Get()].Get()).GetComponent<Tovar>() == T && AllSlots_eqindx[j].Get() == i)
                                    {
                                        lc_iterator--;
                                    }
                                }
                            }
                        }


                        // A record whose units are all equipped produces no entry.
                        if(lc_iterator > 0)
                        {
                            // An item matches when its type equals the filter. ALL accepts any
                            // type ordered before plant_Sunflower in the enum, and ALL_decor
                            // accepts flags, factions, herbs and every type from decor_nose to
                            // decor_patch.
                            if(T._Type == LAST_ListFilter || (LAST_ListFilter == AWE_global.SlotType.ALL && T._Type < AWE_global.SlotType.plant_Sunflower) || (LAST_ListFilter == AWE_global.SlotType.ALL_decor && (T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || (T._Type >= AWE_global.SlotType.decor_nose && T._Type <= AWE_global.SlotType.decor_patch))))
                            {
                                // Category check: everything passes when no slots are visible or
                                // the filter is ALL or ALL_decor. Otherwise the main slot accepts
                                // only _PerkSlotCategory 0 and the perk slots accept only non-zero
                                // categories.
                                if((!LAST_vis_M && !LAST_vis_P1 && !LAST_vis_P2 && !LAST_vis_P3) || ((LAST_Con_MP123 == LAST_Con_M && T._PerkSlotCategory == 0) || (LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor)) || ((LAST_Con_MP123 != LAST_Con_M && T._PerkSlotCategory != 0) || (LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor)))
                                {
                                    // Created at a world position and then reparented; the
                                    // anchoredPosition set below decides where it appears.
                                    GameObject GO = Instantiate(ItemPredlogPrefab, new Vector3(0,5.9f,0), H_math.ZeroAngle) as GameObject;

                                    SetIconTovar(T, GO.transform.GetChild(0).GetComponent<Image>());

                                    // The count label stays blank (a single space) for a single
                                    // unit.
                                    if (lc_iterator > 1)
                                    {
                                        GO.transform.GetChild(1).GetComponent<Text>().text = lc_iterator.ToString();
                                    }
                                    else
                                    {
                                        GO.transform.GetChild(1).GetComponent<Text>().text = " ";
                                    }

                                    // When several entries share the item, the last one created is
                                    // clicked later.
                                    if(reselect_tovar != null && reselect_tovar == T)
                                    {
                                        auto_reselecter = GO;
                                    }

                                    // MyIndex_Item is the entry's position in the strip, and
                                    // MyIndex_Slot is the inventory record index in the hold and
                                    // storage passes.
                                    GO.GetComponent<PredlogItem>().MyIndex_Item = pridx;
                                    GO.GetComponent<PredlogItem>().MyIndex_Slot = i;

                                    GO.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                    GO.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
                                    // x = 44 + 70 × position, so the third entry (pridx 2) sits at
                                    // 184, and the strip width becomes pridx × 70.
                                    GO.GetComponent<RectTransform>().anchoredPosition = new Vector2( 44 + pridx * 70, 5.9f);
                                    pridx += 1;
                                    ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pridx * 70);
                                }
                            }
                        }
                    }
                }
            }

            if(LAST_ListStorage)
            {
                // The sentinel is overwritten straight away, so the storage pass always runs and
                // lists records whose location equals InTown_SAVEINDEX.
                int plus_idx = -777777;
                plus_idx = Events.InTown_SAVEINDEX;

                if(plus_idx != -777777)
                {
                    for (int i=0;i<Unvrs_item_Count.Length;i++)
                    {
                        if(Unvrs_item_Towar[i].Get() >= 0 && Unvrs_item_Count[i].Get() >= 1 && Unvrs_item_Where[i].Get() == plus_idx)
                        {
                            Tovar T = TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();

                            int lc_iterator = Unvrs_item_Count[i].Get();
                            // Storage entries show their full count; equipped slots are not
                            // subtracted here.
                            if(lc_iterator > 0)
                            {
                                // Uses the same filter rules as the hold pass, but without the
                                // perk category check.
                                if(T._Type == LAST_ListFilter || (LAST_ListFilter == AWE_global.SlotType.ALL && T._Type < AWE_global.SlotType.plant_Sunflower) || (LAST_ListFilter == AWE_global.SlotType.ALL_decor && (T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || (T._Type >= AWE_global.SlotType.decor_nose && T._Type <= AWE_global.SlotType.decor_patch))))
                                {
                                    GameObject GO = Instantiate(ItemPredlogPrefab, new Vector3(0,5.9f,0), H_math.ZeroAngle) as GameObject;

                                    SetIconTovar(T, GO.transform.GetChild(0).GetComponent<Image>());

                                    if (lc_iterator > 1)
                                    {
                                        GO.transform.GetChild(1).GetComponent<Text>().text = lc_iterator.ToString();
                                    }
                                    else
                                    {
                                        GO.transform.GetChild(1).GetComponent<Text>().text = " ";
                                    }

                                    if(reselect_tovar != null && reselect_tovar == T)
                                    {
                                        auto_reselecter = GO;
                                    }

                                    GO.GetComponent<PredlogItem>().MyIndex_Item = pridx;
                                    GO.GetComponent<PredlogItem>().MyIndex_Slot = i;

                                    GO.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                    GO.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
                                    GO.GetComponent<RectTransform>().anchoredPosition = new Vector2( 44 + pridx * 70, 5.9f);
                                    pridx += 1;
                                    ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pridx * 70);
                                }
                            }
                        }
                    }
                }
            }

            // Market pass: entries come from Events.InTown_sale_list and are added only while in
            // town.
            if(LAST_ListStore && Events.InTown)
            {
                for (int i=0;i<Events.InTown_sale_list.Length;i++)
                {
                    Tovar T = Events.InTown_sale_list[i];
                    bool contineu = false;
                    // Items that can be owned only once (ships, flags, factions, herbs, case
                    // colours and decor) are hidden from the market when any live record of that
                    // type exists, in the hold or in any storage.
                    if(T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || T._Type == AWE_global.SlotType.Case_color || T._Type == AWE_global.SlotType.decor_aura || T._Type == AWE_global.SlotType.decor_water || T._Type == AWE_global.SlotType.decor_patch || T._Type == AWE_global.SlotType.decor_nose || T._Type == AWE_global.SlotType.decor_bort)
                    {
                        for (int j=0;j<Unvrs_item_Towar.Length;j++)
                        {
                            if(Unvrs_item_Count[j].Get() > 0)
                            {
                                if(Unvrs_item_Towar[j].Get() == T._SysIndex)
                                {
                                    contineu = true;
                                    break;
                                }
                            }
                        }
                    }
                    if(!contineu)
                    {
                        // The market filter differs from the hold: ALL also includes SHIP and
                        // Fraction, and flags, herbs and decor show under ALL as well as
                        // ALL_decor.
                        if(T._Type == LAST_ListFilter || (LAST_ListFilter == AWE_global.SlotType.ALL && (T._Type < AWE_global.SlotType.plant_Sunflower || T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Fraction)) || ((LAST_ListFilter == AWE_global.SlotType.ALL_decor || LAST_ListFilter == AWE_global.SlotType.ALL) && (T._Type == AWE_global.SlotType.Flag || T._Type == AWE_global.SlotType.Fraction || T._Type == AWE_global.SlotType.Herb || (T._Type >= AWE_global.SlotType.decor_nose && T._Type <= AWE_global.SlotType.decor_patch))))
                        {
                            GameObject GO = Instantiate(ItemPredlogPrefab, new Vector3(0,5.9f,0), H_math.ZeroAngle) as GameObject;

                            SetIconTovar(T, GO.transform.GetChild(0).GetComponent<Image>());

                            // Display-only stack label: Canonballs show 500, plant_Sunflower shows
                            // 50, and everything else shows blank.
                            int CNT = 1;
                            if(T._Type == AWE_global.SlotType.Canonballs)
                            {
                                CNT = 500;
                            }
                            if(T._Type == AWE_global.SlotType.plant_Sunflower)
                            {
                                CNT = 50;
                            }

                            if (CNT > 1)
                            {
                                GO.transform.GetChild(1).GetComponent<Text>().text = CNT.ToString();
                            }
                            else
                            {
                                GO.transform.GetChild(1).GetComponent<Text>().text = " ";
                            }

                            if(reselect_tovar != null && reselect_tovar == T)
                            {
                                auto_reselecter = GO;
                            }

                            GO.GetComponent<PredlogItem>().MyIndex_Item = pridx;
                            // In the market pass, MyIndex_Slot is the index in InTown_sale_list,
                            // not an inventory record.
                            GO.GetComponent<PredlogItem>().MyIndex_Slot = i;

                            GO.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                            GO.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
                            GO.GetComponent<RectTransform>().anchoredPosition = new Vector2( 44 + pridx * 70, 5.9f);
                            pridx += 1;
                            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pridx * 70);
                        }
                    }
                }
            }

            // Clicking the matching entry lets its own handler redraw the details and buttons for
            // it.
            if(auto_reselecter != null)
            {
                auto_reselecter.GetComponent<PredlogItem>().ClickOnMe();
            }
            else
            {
                // With nothing reselected, the buy-price (0), premium (1), unstore (4), store (5),
                // throw (6) and sell (7) buttons are hidden; equip (2) and change (3) are left as
                // they are.
                Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;

                ButtonsFunc.GetChild(0).gameObject.SetActive(false);
                ButtonsFunc.GetChild(1).gameObject.SetActive(false);

                ButtonsFunc.GetChild(4).gameObject.SetActive(false);
                ButtonsFunc.GetChild(5).gameObject.SetActive(false);
                ButtonsFunc.GetChild(6).gameObject.SetActive(false);

                ButtonsFunc.GetChild(7).gameObject.SetActive(false);

                // With no slot focused, the details close and any open hold/storage/market window
                // is refreshed; otherwise the focused slot is re-clicked, but only when the
                // selection came from the list.
                if(LAST_Con_MP123 == -1)
                {
                    NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
                    NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

                    if(Trum_managment_new.singletone.gameObject.activeSelf)
                    {
                        Trum_managment_new.singletone.RefreshMarket();
                        Trum_managment_new.singletone.RefreshTrum();
                        Trum_managment_new.singletone.RefreshStorage();
                    }
                }
                else
                {
                    if(LAST_ListClicked)
                    {
                        AllSlots_New[LAST_Con_MP123].ClickME();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Central redraw. Every argument is stored in LAST_*, then the panels are toggled, each action
    /// button in UI_slot_Functions_FF is decided, the main and perk slots are laid out and filled,
    /// and the description is written; the candidate list is rebuilt on request. Callers pass the
    /// whole state each time.
    /// </summary>
    public void Show_Refresh_Equipment_Universal(int Con_MP123, int Con_M, int Con_P1, int Con_P2, int Con_P3,
                                                Tovar T_MP123, Tovar T_M, Tovar T_P1, Tovar T_P2, Tovar T_P3, Tovar InList,
                                                int Tindx_MP123, int Tindx_M, int Tindx_P1, int Tindx_P2, int Tindx_P3, int Tindx_InList,
                                                bool ListClicked,
                                                bool selectable_M, bool selectable_P1, bool selectable_P2, bool selectable_P3,
                                                bool vis_M, bool vis_P1, bool vis_P2, bool vis_P3,
                                                bool ShowDescribe, bool ShowList, bool RebuildList,
                                                AWE_global.SlotType ListFilter, 
                                                bool ListStore, bool ListTrum, bool ListStorage,
                                                int CountOutput,
                                                Sprite custom_sprite = null)
    {
        // These copies let later clicks (slot buttons, list entries, counter actions) replay or
        // act on this exact state.
        LAST_Con_MP123 = Con_MP123;
        LAST_Con_M = Con_M;
        LAST_Con_P1 = Con_P1;
        LAST_Con_P2 = Con_P2;
        LAST_Con_P3 = Con_P3;

        LAST_T_MP123 = T_MP123;
        LAST_T_M = T_M;
        LAST_T_P1 = T_P1;
        LAST_T_P2 = T_P2;
        LAST_T_P3 = T_P3;
        LAST_InList = InList;

        LAST_Tindx_MP123 = Tindx_MP123;
        LAST_Tindx_M = Tindx_M;
        LAST_Tindx_P1 = Tindx_P1;
        LAST_Tindx_P2 = Tindx_P2;
        LAST_Tindx_P3 = Tindx_P3;
        LAST_Tindx_InList = Tindx_InList;

        LAST_ListClicked = ListClicked;
        LAST_selectable_M = selectable_M;
        LAST_selectable_P1 = selectable_P1;
        LAST_selectable_P2 = selectable_P2;
        LAST_selectable_P3 = selectable_P3;
        LAST_vis_M = vis_M;
        LAST_vis_P1 = vis_P1;
        LAST_vis_P2 = vis_P2;
        LAST_vis_P3 = vis_P3;
        LAST_ShowDescribe = ShowDescribe;
        LAST_ShowList = ShowList;
        LAST_RebuildList = RebuildList;
        LAST_ListFilter = ListFilter;
        LAST_ListStore = ListStore;
        LAST_ListTrum = ListTrum;
        LAST_ListStorage = ListStorage;
        LAST_CountOutput = CountOutput;

        // The details panel and its background follow ShowDescribe, the list follows ShowList, and
        // the function bar is always shown.
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(ShowList);
        NEW_UI_aditional.singletne.UI_slot_Functions_FF.SetActive(true);
        // The close button exists only in details-only mode; when the list is open it is hidden.
        Close_In_describe.SetActive( !NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);

        Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;

        // Equip button (child 2): shown when a slot was clicked directly (not via the list) with
        // an item and no list pick, the filter is not a decor, flag, fraction, herb or ship type,
        // and the slot can be equipped anywhere or the town offers reconfiguration.
        bool shouldActivateEQUIP = false;
        if( ! ListClicked)
        {
            if(T_MP123 != null)
            {
                if(Con_MP123 != -1 && InList == null)
                {
                    if(ListFilter != AWE_global.SlotType.Case_color && ListFilter != AWE_global.SlotType.SHIP && ListFilter != AWE_global.SlotType.decor_aura && ListFilter != AWE_global.SlotType.decor_bort && ListFilter != AWE_global.SlotType.decor_nose && ListFilter != AWE_global.SlotType.decor_patch && ListFilter != AWE_global.SlotType.decor_water && ListFilter != AWE_global.SlotType.Flag && ListFilter != AWE_global.SlotType.Fraction && ListFilter != AWE_global.SlotType.Herb)
                    {
                        if(AllSlots_New[Con_MP123].CanBeEquipedAnywhere || Events.InTown_serv_reconfig)
                        {
                            shouldActivateEQUIP = true;
                        }
                    }
                }
            }
        }
        ButtonsFunc.GetChild(2).gameObject.SetActive(shouldActivateEQUIP);

        // Change button (child 3): shown when the pick comes from the list outside the
        // hold/storage/market window and not from the market, differs from the slot's item, has a
        // record, and the slot allows equipping here.
        bool shouldActivateEQUIP_change = false;
        if(!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !ListStore && ListClicked)
        {
            if(InList != null && InList != T_MP123 && Tindx_InList >= 0)
            {
                if((Con_MP123 != -1 && AllSlots_New[Con_MP123].CanBeEquipedAnywhere) || Events.InTown_serv_reconfig)
                {
                    shouldActivateEQUIP_change = true;

                }
            }
        }
        if(shouldActivateEQUIP_change)
        {
            // For perk items the change is blocked when focusing P2 while P1 holds the same
            // category, or P1 while P2 does. The last check re-allows it when the item being
            // replaced has the same category as the new one.
            if(InList._PerkSlotCategory != 0)
            {
                if(InList != null && T_P1 != null && T_MP123 == T_P2 && InList._PerkSlotCategory == T_P1._PerkSlotCategory)
                {
                    shouldActivateEQUIP_change = false;
                }
                if(InList != null && T_P2 != null && T_MP123 == T_P1 && InList._PerkSlotCategory == T_P2._PerkSlotCategory)
                {
                    shouldActivateEQUIP_change = false;
                }
                if(T_MP123 != null && InList != null && T_MP123._PerkSlotCategory == InList._PerkSlotCategory)
                {
                    shouldActivateEQUIP_change = true;
                }
            }
        }
        ButtonsFunc.GetChild(3).gameObject.SetActive(shouldActivateEQUIP_change);

        // Throw button (child 6): shown for a throwable list pick that is not from the market and
        // not a crew type. In town it is shown only while the list shows the hold.
        bool shouldActivate_Uneq = false;
        if(!ListStore && ListClicked &&
            ListFilter != AWE_global.SlotType.Team_Abordage &&
            ListFilter != AWE_global.SlotType.Team_Canon &&
            ListFilter != AWE_global.SlotType.Team_Parus &&
            ListFilter != AWE_global.SlotType.Team_wunded &&
            InList != null &&
            !InList._CantThrowAway)
        {
                shouldActivate_Uneq = true;
        }
        if(Events.InTown && ! ListTrum )
        {
            shouldActivate_Uneq = false;
        }
        ButtonsFunc.GetChild(6).gameObject.SetActive(shouldActivate_Uneq);

        // Market price rows: the unit price is _Price × InTown_serv_OFFER rounded, so 100 at offer
        // 1.25 shows 125, coloured red when unaffordable; the premium gold price is not scaled.
        bool shouldActivate_price_unit = false;
        bool shouldActivate_price_have = false;
        if(ListClicked && ListStore)
        {
            if(InList != null)
            {
                if(InList._Price.Get() > 0 || InList._Price_TOW.Length >= 1)  
                {
                    shouldActivate_price_unit = true;
                    ButtonsFunc.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = Mathf.RoundToInt(InList._Price.Get() * Events.InTown_serv_OFFER).ToString();

                    if(PiastrEnought(Mathf.RoundToInt(InList._Price.Get() * Events.InTown_serv_OFFER), false))
                    {
                        ButtonsFunc.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                    }
                    else
                    {
                        ButtonsFunc.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().color = Color.red;
                    }
                }
                if(InList._Price_Premium.Get() > 0)  
                {
                    shouldActivate_price_have = true;
                    ButtonsFunc.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = InList._Price_Premium.Get().ToString();

                    if(GoldEnought(InList._Price_Premium.Get(), false))
                    {
                        ButtonsFunc.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                    }
                    else
                    {
                        ButtonsFunc.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().color = Color.red;
                    }
                }

                // All three material rows are hidden first, then one row is shown for each
                // material, with the per-unit amount coloured against the hold stock.
                for (int i = 0; i < 3; i++)
                {
                    ButtonsFunc.GetChild(0).GetChild(1 + i).gameObject.SetActive(false);
                }
                for (int i = 0; i < InList._Price_TOW.Length; i++)
                {
                    ButtonsFunc.GetChild(0).GetChild(1 + i).gameObject.SetActive(true);
                    SetIconTovar(InList._Price_TOW[i], ButtonsFunc.GetChild(0).GetChild(1 + i).GetChild(0).GetComponent<Image>(), false);
                    ButtonsFunc.GetChild(0).GetChild(1 + i).GetChild(2).GetComponent<Text>().text = InList._Price_TOW_cnt[i].Get().ToString();
                    
                    int HaveCount = GetTowarCountUNIVERSAL(InList._Price_TOW[i]._SysIndex, 0);
                    if (HaveCount >= InList._Price_TOW_cnt[i].Get())
                    {
                        ButtonsFunc.GetChild(0).GetChild(1 + i).GetChild(2).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                    }
                    else
                    {
                        ButtonsFunc.GetChild(0).GetChild(1 + i).GetChild(2).GetComponent<Text>().color = Color.red;
                    }
                }
            }
        }
        // The two price groups become visible only after their labels have been filled.
        ButtonsFunc.GetChild(0).gameObject.SetActive(shouldActivate_price_unit);
        ButtonsFunc.GetChild(1).gameObject.SetActive(shouldActivate_price_have);
        


        // Sell button (child 7): needs the town market service, a list pick not from the market, a
        // non-crew filter and a positive sell price; it shows _Price_SELL × offer rounded.
        bool shouldActivate_sell_unit = false;
        if(Events.InTown_serv_market && !ListStore && ListClicked  && ListFilter != AWE_global.SlotType.Team_Abordage && ListFilter != AWE_global.SlotType.Team_Canon && ListFilter != AWE_global.SlotType.Team_Parus && ListFilter != AWE_global.SlotType.Team_wunded)
        {
            if(InList != null)
            {
                if(InList._Price_SELL.Get() > 0)
                {
                    shouldActivate_sell_unit = true;
                    ButtonsFunc.GetChild(7).GetChild(1).GetChild(0).GetComponent<Text>().text = Mathf.RoundToInt(InList._Price_SELL.Get() * Events.InTown_serv_OFFER).ToString();
                }
            }
        }
        ButtonsFunc.GetChild(7).gameObject.SetActive(shouldActivate_sell_unit);
        


        // Store button (child 5): needs the storage service, a hold listing with the
        // hold/storage/market window open, a throwable item, and a filter other than crew,
        // officer, ship, decor, flag, fraction, herb or case colour.
        bool shouldActivate_guest_STORE = false;
        if(Events.InTown_serv_storage && !ListStore && ListTrum && !ListStorage && ListClicked)
        {
            if(InList != null && !InList._CantThrowAway && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf
            && ListFilter != AWE_global.SlotType.Team_Abordage
            && ListFilter != AWE_global.SlotType.Team_Canon
            && ListFilter != AWE_global.SlotType.Team_Parus
            && ListFilter != AWE_global.SlotType.Team_wunded
            && ListFilter != AWE_global.SlotType.SHIP
            && ListFilter != AWE_global.SlotType.decor_aura
            && ListFilter != AWE_global.SlotType.decor_bort
            && ListFilter != AWE_global.SlotType.decor_nose
            && ListFilter != AWE_global.SlotType.decor_patch
            && ListFilter != AWE_global.SlotType.decor_water
            && ListFilter != AWE_global.SlotType.Flag
            && ListFilter != AWE_global.SlotType.Fraction
            && ListFilter != AWE_global.SlotType.Herb
            && ListFilter != AWE_global.SlotType.Case_color
            && ListFilter != AWE_global.SlotType.Officer_Abordage
            && ListFilter != AWE_global.SlotType.Officer_Canon
            && ListFilter != AWE_global.SlotType.Officer_Parus)
            {
                shouldActivate_guest_STORE = true;
            }
        }
        ButtonsFunc.GetChild(5).gameObject.SetActive(shouldActivate_guest_STORE);




        // Unstore button (child 4): same type rules as Store, but for picks made while the list
        // shows storage.
        bool shouldActivate_guest_UNSTORE = false;
        if(Events.InTown_serv_storage && !ListStore && !ListTrum && ListStorage && ListClicked)
        {
            if(InList != null && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf
            && ListFilter != AWE_global.SlotType.Team_Abordage
            && ListFilter != AWE_global.SlotType.Team_Canon
            && ListFilter != AWE_global.SlotType.Team_Parus
            && ListFilter != AWE_global.SlotType.Team_wunded
            && ListFilter != AWE_global.SlotType.SHIP
            && ListFilter != AWE_global.SlotType.decor_aura
            && ListFilter != AWE_global.SlotType.decor_bort
            && ListFilter != AWE_global.SlotType.decor_nose
            && ListFilter != AWE_global.SlotType.decor_patch
            && ListFilter != AWE_global.SlotType.decor_water
            && ListFilter != AWE_global.SlotType.Flag
            && ListFilter != AWE_global.SlotType.Fraction
            && ListFilter != AWE_global.SlotType.Herb
            && ListFilter != AWE_global.SlotType.Case_color
            && ListFilter != AWE_global.SlotType.Officer_Abordage
            && ListFilter != AWE_global.SlotType.Officer_Canon
            && ListFilter != AWE_global.SlotType.Officer_Parus)
            {
                shouldActivate_guest_UNSTORE = true;
            }
        }
        ButtonsFunc.GetChild(4).gameObject.SetActive(shouldActivate_guest_UNSTORE);

        // The show-on-map button appears only while the journal is open with Goods_ShowType 1.
        NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods_ShowType == 1);



        // Each selector highlights the focused slot. When every Con value is -1, all four
        // comparisons are -1 == -1, so all four selectors show.
        Selector_M.SetActive(LAST_Con_MP123 == LAST_Con_M);
        Selector_P1.SetActive(LAST_Con_MP123 == LAST_Con_P1);
        Selector_P2.SetActive(LAST_Con_MP123 == LAST_Con_P2);
        Selector_P3.SetActive(LAST_Con_MP123 == LAST_Con_P3);

        MainSlotAll.SetActive(vis_M);
        PerkSlotsAllToHideOrShow[0].SetActive(vis_P1);
        PerkSlotsAllToHideOrShow[1].SetActive(vis_P2);
        PerkSlotsAllToHideOrShow[2].SetActive(vis_P3);

        // Three layouts: main slot only, main with P1 or P2 but without P3, and perk slots without
        // main. Main with P3, or nothing visible, keeps the previous position.
        if(vis_M && !vis_P1 && !vis_P2 && !vis_P3)
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.500f, -86.000f, 0);
        }
        if(vis_M && (vis_P1 || vis_P2) && !vis_P3)
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.500f, -56.900f, 0);
        }
        if(!vis_M && (vis_P1 || vis_P2 || vis_P3))
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.500f, -17.000f, 0);
        }

        // Equipping is allowed with no focused slot, in a slot that can be equipped anywhere, or
        // with the town's reconfiguration service. Otherwise each slot's child 1 overlay is shown.
        bool S_Eqp_Acc = (Con_MP123 == -1 || (Con_MP123 != -1 && AllSlots_New[Con_MP123].CanBeEquipedAnywhere) || Events.InTown_serv_reconfig);

        MainSlotAll.transform.GetChild(1).gameObject.SetActive(!S_Eqp_Acc);
        PerkSlotsAllToHideOrShow[0].transform.GetChild(1).gameObject.SetActive(!S_Eqp_Acc);
        PerkSlotsAllToHideOrShow[1].transform.GetChild(1).gameObject.SetActive(!S_Eqp_Acc);
        PerkSlotsAllToHideOrShow[2].transform.GetChild(1).gameObject.SetActive(!S_Eqp_Acc);
        // Child 8 appears only when neither equip button is shown, equipping is not allowed, and a
        // slot is focused that cannot be equipped anywhere.
        NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform.GetChild(8).gameObject.SetActive(!shouldActivateEQUIP && !shouldActivateEQUIP_change && !S_Eqp_Acc && Con_MP123 != -1 && !AllSlots_New[Con_MP123].CanBeEquipedAnywhere);

        // Counts of 0 and 1 leave the label empty; 2 and above are printed.
        if(CountOutput <= 1)
        {
            Tov_Count.text = string.Empty;
        }
        else
        {
            Tov_Count.text = CountOutput.ToString();
        }

        // Main icon, in order of preference: the main slot's item, a focused item without a record
        // (Tindx -1), the list pick when there is no main slot, and otherwise NullSprite.
        // custom_sprite replaces the item icon in the first three cases.
        if (vis_M)
        {
            if (!MainSlotAll.activeSelf) MainSlotAll.SetActive(true);

            if(T_M != null)
            {
                if(custom_sprite == null)
                {
                    SetIconTovar(T_M, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else if (T_MP123 != null && Tindx_MP123 == -1)
            {
                if(custom_sprite == null)
                {
                    SetIconTovar(T_MP123, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else if(InList != null && LAST_Con_M == -1)
            {
                if(custom_sprite == null)
                {
                    SetIconTovar(InList, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else
            {
                MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else MainSlotAll.SetActive(false);
            
        
        // Each perk slot shows its own item's icon or NullSprite; custom_sprite does not apply to
        // perk slots.
        if (vis_P1)
        {
            if (!PerkSlotsAllToHideOrShow[0].activeSelf) PerkSlotsAllToHideOrShow[0].SetActive(true);

            if(T_P1 != null)
            {
                SetIconTovar(T_P1, PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else PerkSlotsAllToHideOrShow[0].SetActive(false);





        if (vis_P2)
        {
            if (!PerkSlotsAllToHideOrShow[1].activeSelf) PerkSlotsAllToHideOrShow[1].SetActive(true);

            if(T_P2 != null)
            {
                SetIconTovar(T_P2, PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else PerkSlotsAllToHideOrShow[1].SetActive(false);





        if (vis_P3)
        {
            if (!PerkSlotsAllToHideOrShow[2].activeSelf) PerkSlotsAllToHideOrShow[2].SetActive(true);

            if(T_P3 != null)
            {
                SetIconTovar(T_P3, PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else PerkSlotsAllToHideOrShow[2].SetActive(false);
            





        // Cleared first so a missing item leaves no stale text.
        Describe.text = string.Empty;

        // The description is of the slot's item, replaced by the list pick when there is no slot
        // item or when the selection came from the list.
        desc_CURRENT = T_MP123;
        if(desc_CURRENT == null) desc_CURRENT = InList;
        if(ListClicked && InList != null) desc_CURRENT = InList;

        if(desc_CURRENT != null) Describe.text = H_Localization.GetTextLang(desc_CURRENT._Desc, string.Empty);

        if(desc_CURRENT != null)
        {
            // GenerateDescription_NEW reads desc_CURRENT, so desc_CURRENT must be set before this
            // call; all sections are enabled.
            Singleton.GenerateDescription_NEW(ref DescName,
                                            ref DescribeParam_title,
                                            ref DescribeParam_1,
                                            true, //move
                                            true, //шоот
                                            true, //телеграф
                                            true, //команда
                                            true, //защита
                                            true, //кол-во команды
                                            true, //артефакты
                                            true, //кораблик
                                            true, //ильекстив
                                            true, //зум
                                            true  //Масса
                                            );
        }

        // Rebuilds last so the list can reselect InList, which may click an entry and redraw this
        // panel again.
        if(RebuildList) Refresh_Predlog_List(InList);
    }

    /// <summary>
    /// Two per-frame jobs: the one-shot quest refresh countdown in town, and easing the candidate
    /// strip after Prev or Next.
    /// </summary>
    void Update ()
    {
        // Counts down only in town, with the result window and the back button both hidden, and
        // only while the timer is non-negative.
        if(Events.InTown && !M_Event_ResultWin.singletone.MySelf.activeSelf && ! BackBtn.activeSelf && InTownRefreshQwests >= 0.0f)
        {
            InTownRefreshQwests -= Time.deltaTime;
            if(InTownRefreshQwests < 0.0f)
            {
                // Once the timer drops below 0 the outer guard stops further countdown, so this
                // fires once until Call_BACK rearms the timer to 0.01.
                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
            }
        }
        if(PushSide != 0)
        {
            // The amount PushSide changes during this frame's two H_math.Flow calls is added to
            // the strip's x position, so each 200-unit push is spread over several frames.
            float target_pusher = PushSide;
            H_math.Flow(ref PushSide, 0, 1,2);
            H_math.Flow(ref PushSide, 0, 1,2);

            float valix = target_pusher - PushSide;

            Vector2 vPos = ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition;
            vPos.x += valix;
            ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition = vPos;
        }
    }

    /// <summary>
    /// Pending scroll distance shared by Click_Prev, Click_Next and Update. Positive values move
    /// the strip to the right.
    /// </summary>
    static float PushSide = 0;

    /// <summary>
    /// Adds a 200-unit push to the right, and Click_Next adds one to the left. Repeated clicks add
    /// up before Update spends them.
    /// </summary>
    public void Click_Prev()
    {
        PushSide += 200;
    }

    public void Click_Next()
    {
        PushSide -= 200;
    }



    /// <summary>
    /// Opens the details and the candidate list without touching the selection state. The close
    /// button then hides because the list is open.
    /// </summary>
    public void Slot_Click(int localF)
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(true);
        Close_In_describe.SetActive( ! NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
    }
    #endregion







    #region  ints_to_tow
    /// <summary>
    /// Equipment slot components; entry i pairs with AllSlots_eqindx[i]. Fixed roles used in this
    /// class: 59 is the ship, 63 is mirrored to the map icon, 24-35 are artefact slots in groups of
    /// three, and 3-8, 15-20, 39-41 and 60-62 are gated by ship tiers.
    /// </summary>
    public EquipSlot_new[] AllSlots_New;
    /// <summary>
    /// For each slot, the index of the inventory record equipped there, or -1 when empty. Awake
    /// creates only as many entries as AllSlots_New has.
    /// </summary>
    public int_z[] AllSlots_eqindx = new int_z[64];

    public Text OffersOutput;

    public Text TownName;
    public Text Fractionname;
    /// <summary>
    /// The inventory is three parallel records. Towar is the catalogue index (-1 after a record is
    /// emptied), Count the amount (a record is live when it is above 0), and Where the location (0
    /// is the hold, anything else a town storage index).
    /// </summary>
    public static int_z[] Unvrs_item_Towar = new int_z[1000];
    public static int_z[] Unvrs_item_Count = new int_z[1000];
    public static int_z[] Unvrs_item_Where = new int_z[1000];

    public GameObject Twn_Btn_MAIL;
    public GameObject Twn_Btn_MAIL_TownVisit;

    public GameObject BackBtn;


    /// <summary>
    /// Assigned outside this class. Call_MAIL and Call_MAIL_townVisit run them after switching to
    /// the NPC view.
    /// </summary>
    public static H_Core.H_delegate Twn_Btn_MAIL_delegate = null;
    public static H_Core.H_delegate Twn_Btn_MAIL_TownVisit_delegate = null;


    /// <summary>
    /// Inventory record index whose location Button_GoTo treats as the save index of the event to
    /// show on the map.
    /// </summary>
    public static int TowIndex = 0;

#endregion



#region bttons_handler

    /// <summary>
    /// The item the description panel describes. It is set by Show_Refresh_Equipment_Universal and
    /// read by GenerateDescription_NEW.
    /// </summary>
    public static Tovar desc_CURRENT = null;


    /// <summary>
    /// Does nothing without a delegate. Otherwise it hides every configuration tab and dialog,
    /// shows the pirate NPC with the NPC camera when present, hides the button, and runs the
    /// delegate last so it starts from a clean screen.
    /// </summary>
    public void Call_MAIL_townVisit()
    {
        if(Twn_Btn_MAIL_TownVisit_delegate != null)
        {
            EnterSubWindow();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            HideEquipmentDialog();
            if(PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL_TownVisit.SetActive(false);
            Twn_Btn_MAIL_TownVisit_delegate();
        }
    }
    /// <summary>
    /// Same sequence as Call_MAIL_townVisit for the other mail button; a missing delegate only
    /// writes a debug log.
    /// </summary>
    public void Call_MAIL()
    {
        if(Twn_Btn_MAIL_delegate != null)
        {
            EnterSubWindow();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            HideEquipmentDialog();
            if(PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_delegate();
        }
        else
        {
            Debug.Log( "CallMail==null! fail!");
        }
    }




    /// <summary>
    /// The repair panel is shown only in a town with the repair service while hull or sail HP is
    /// below maximum. The slider layout and size come from the gold-enabled or no-gold preset
    /// before Services_Repair refreshes the progress bar.
    /// </summary>
    public void ShowRepairOrNot()
    {
        bool conditions = (Events.Town_Event != null && Events.InTown && Events.InTown_serv_repair);
        bool conditions_2 = false;
        if(conditions)
        {
            // Either damaged hull or damaged sails is enough; team HP is not considered.
            conditions_2 = T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get();
        }

        if(conditions_2)
        {
            if(H_Core.ENABLED_GOLD)
            {
                NEW_UI_aditional.singletne.UI_RepairServ.SetActive(true);
                NEW_UI_aditional.singletne.UI_RepairServPiastr.SetActive(conditions);
                if(conditions)
                {
                    NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_SHORT.sizeDelta;
                }
                else
                {
                    NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_LONG.sizeDelta;
                }
                if(conditions)
                {
                    NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_SHORT.anchoredPosition;
                }
                else
                {
                    NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_LONG.anchoredPosition;
                }

                Services_Repair.singletone.ProgerssbarChanging();
            }
            else
            {
                NEW_UI_aditional.singletne.UI_RepairServ.SetActive(conditions);
                NEW_UI_aditional.singletne.UI_RepairServPiastr.SetActive(conditions);
                if(conditions)
                {
                    NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_NOGOLD.sizeDelta;
                    NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_NOGOLD.anchoredPosition;
                }

                Services_Repair.singletone.ProgerssbarChanging();
            }
        }
        else
        {
            NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
        }
    }


    /// <summary>
    /// Stats are recomputed first so the equipment tab opens with current values. Then the main
    /// config panel is left, only this tab is shown, and slot icons are redrawn.
    /// </summary>
    public void CallEquipment()
    {
        CalculateShipParametrs();
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(true);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
    }
    /// <summary>
    /// Same as CallEquipment but shows the artefact tab.
    /// </summary>
    public void CallArtefact()
    {
        CalculateShipParametrs();
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(true);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
    }

    /// <summary>
    /// Same pattern for the decor tab, without a stat recompute.
    /// </summary>
    public void CallDecor()
    {
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(true);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
    }

    /// <summary>
    /// Opens the skill tab with ship view 3 and the NPC ship camera; Call_BACK closes it, leaves
    /// first person and recomputes stats.
    /// </summary>
    public void CallHeroXP()
    {
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_skill.SetActive(true);
        T_Core.MyShip.SetShipView(3);
        H_camera.ChangeCamera("CameraNPCship");
    }

    /// <summary>
    /// Without a tavern, the team panel's current and target offsets and its anchored x are all set
    /// to 410, so it jumps there without sliding and the tavern backgrounds stay hidden.
    /// </summary>
    public void Call_TeamWindow()
    {
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
        if(Events.InTown_serv_tabern)
        {
            Team_managment_new.singletone.TabernBG.SetActive(true);
            Team_managment_new.singletone.TabernBG_2.SetActive(true);
            Team_managment_new.singletone.TabernBG_3.SetActive(true);
        }
        else
        {
            Team_managment_new.OffsetX = 410;
            Team_managment_new.TargOffsetX = 410;
            Vector3 lc = Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
            lc.x = 410;
            Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = lc;

            Team_managment_new.singletone.TabernBG.SetActive(false);
            Team_managment_new.singletone.TabernBG_2.SetActive(false);
            Team_managment_new.singletone.TabernBG_3.SetActive(false);
        }
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(true);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        // The team panel is put in ship-only mode before the hire prices are recoloured by
        // CounterCancale.
        Team_managment_new.SetTabern = false;
        Team_managment_new.SetShipOnly = true;
        HideEquipmentDialog();
        Singleton.RefreshAllSlotsIcons();
        CounterCancale();
    }

    /// <summary>
    /// Layout offset: 0 when the town has a market, 428 with storage only, and 295 with neither or
    /// outside a town, where the storage, market and no-store parts are all hidden.
    /// </summary>
    public void Call_Trum_Store_Storage()
    {
        CalculateShipParametrs();
        EnterSubWindow();
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);

        if(Events.Singletone != null && Events.InTown)
        {
            Trum_managment_new.singletone.Storage.SetActive(Events.InTown_serv_storage);
            Trum_managment_new.singletone.NoStoreText.SetActive(true);
            Trum_managment_new.singletone.Market.SetActive(Events.InTown_serv_market);

            if(Events.InTown_serv_market)
            {
                Trum_managment_new.OffsetX = 0;
                Trum_managment_new.TargOffsetX = 0;
            }
            else if(Events.InTown_serv_storage)
            {
                Trum_managment_new.OffsetX = 428;
                Trum_managment_new.TargOffsetX = 428;
            }
            else
            {
                Trum_managment_new.OffsetX = 295;
                Trum_managment_new.TargOffsetX = 295;
            }
            Vector3 lc = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
            // The panel is placed at its target at once, so it does not slide in.
            lc.x = Trum_managment_new.TargOffsetX;
            Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = lc;
        }
        else
        {
            Trum_managment_new.OffsetX = 295;
            Trum_managment_new.TargOffsetX = 295;

            Vector3 lc = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
            lc.x = 295;
            Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = lc;

            Trum_managment_new.singletone.Storage.SetActive(false);
            Trum_managment_new.singletone.NoStoreText.SetActive(false);
            Trum_managment_new.singletone.Market.SetActive(false);
        }
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(true);
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
    }

    /// <summary>
    /// Ignored while the boarding result is shown. Otherwise it leaves any sub-window, closes every
    /// tab and shows the map.
    /// </summary>
    public void Call_Exit()
    {
        if(!NewControlling.singletone.BoardingResult.activeSelf)
        {
            if(BackBtn.activeSelf)
            {
                Call_BACK();
            }

            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            NewGlobalMap.singletone.ShowMap(true, null, false);
        }
    }



    /// <summary>
    /// Only when the map is hidden: shows Back, hides the hire button, both mail buttons and the
    /// main config panel, and re-evaluates the repair panel.
    /// </summary>
    public void EnterSubWindow()
    {
        if(!NewGlobalMap.MapShowed)
        {
            BackBtn.SetActive(true);
            Team_managment_new.singletone.HireSalag.SetActive(false);
            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_TownVisit.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf.SetActive(false);
            ShowRepairOrNot();
        }
    }

    /// <summary>
    /// Acts only while Back is visible. Leaving the equipment tab refreshes the main panel; leaving
    /// the skill tab also exits first person and recomputes stats. It finishes by rearming the town
    /// quest refresh.
    /// </summary>
    public void Call_BACK()
    {
        if(BackBtn.activeSelf)
        {
            if(PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(false);
            }
            if(NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
            {
                NewControlling.singletone.UpdatemainPanel();
            }
            Team_managment_new.singletone.HireSalag.SetActive(false);
            BackBtn.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            H_camera.ChangeCamera("H_Camera_Main");
            T_Core.MyShip.PirateOnShip.SetActive(false);
            if(NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
            {
                NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
                H_camera.CurCamera.Exit_firstPerson();
                CalculateShipParametrs(true);
            }

            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_TownVisit.SetActive(false);

            InTownRefreshQwests = 0.01f;
        }
    }

    /// <summary>
    /// Closes the item dialog, then looks for the event whose SaveIndex equals the location of
    /// record TowIndex. The first script command with cmd 34 and a first int parameter equal to the
    /// current map number supplies the point to show.
    /// </summary>
    public void Button_GoTo()
    {


        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_Functions_FF.SetActive(false);
        bool FindEvent = false;

        bool GO_for_MapEvent = false;
        int MapEventToGo = 0;
        // Without a focused slot item nothing is searched, so the not-on-this-map message is
        // shown.
        if (LAST_T_MP123 != null)
        {
            GO_for_MapEvent = true;
            MapEventToGo = Unvrs_item_Where[TowIndex].Get();
        }

        if (GO_for_MapEvent)
        {
            foreach (NewEvent zz in Events.Singletone.NewEventsList)
            {
                if (zz.SaveIndex == MapEventToGo)
                {
                    Vector2 pos = new Vector2(0, 0);

                    for (int k = 0; k < zz.SCR.Length; k++)
                    {
                        if (zz.SCR[k].cmd == 34 && zz.SCR[k].param_int[0] == NewGlobalMap.CurrentMapNumber)
                        {
                            FindEvent = true;
                            // The first two float parameters are the map position. The command's
                            // visual child 8 is switched off and on again.
                            pos = new Vector2(zz.SCR[k].param_flo[0], zz.SCR[k].param_flo[1]);
                            
                            zz.SCR[k].visualComponent.transform.GetChild(8).gameObject.SetActive(false);
                            zz.SCR[k].visualComponent.transform.GetChild(8).gameObject.SetActive(true);
                            break;
                        }
                    }
                    if (FindEvent)
                    {
                        if(!NewGlobalMap.MapShowed)
                        {
                            NewGlobalMap.singletone.ShowMap(true, null, false);
                        }
                        // The map is opened if needed, set to follow the ship and show the point,
                        // and the journal is closed.
                        NewGlobalMap.FallowShip = true;
                        NewGlobalMap.ShowPoint = true;
                        NewGlobalMap.PointToShow = pos;
                        Journal.singletone.Close_Journal();
                    }
                    // Only the first event with that save index is checked, whether or not it had
                    // a matching command.
                    break;
                }
            }
        }

        if (!FindEvent)
        {
            H_Message.ShowMessage("NotOnThisMap", "ok");
        }
    }
#endregion

#region  advanced_UI

    public Image ConfigShipBtn_icon;

    private static H_Core.H_delegate al = null;

    /// <summary>
    /// Sells the chosen amount of the selected item. The unit price is _Price_SELL ×
    /// InTown_serv_OFFER rounded; for example, 30 at 0.8 gives 24 each, so selling 5 pays 120.
    /// </summary>
    public void SELL_Selected()
    {
        OK_action = delegate()
        {
             if(LAST_ListClicked && LAST_InList != null)
             {
                    // Payment is computed from the rounded slider value times the stored unit
                    // price.
                    ChangePiastr(Univ_PricePiastres * Mathf.RoundToInt(Universal_ProgBar.value));
                    H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3.0f, 25.0f);
                    
                    // Only plant_Sunflower sales count towards the journal's trade statistic.
                    if(LAST_InList._Type ==AWE_global.SlotType.plant_Sunflower)
                    {
                        Journal.Stat_SummarTrade += Mathf.RoundToInt(Universal_ProgBar.value);
                    }

                    // Sells from the town's storage when the list shows storage; otherwise from
                    // the hold.
                    if(LAST_ListStorage && Events.Town_Event != null)
                    {
                        DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), Events.Town_Event.SaveIndex);
                    }
                    else
                    {
                        DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0);
                    }

                    Refresh_Predlog_List(LAST_InList);
                    RecalcMass();
                }
                // Runs even when the guard failed, so every price label is recoloured for the new
                // balance.
                CounterCancale();
        };

        Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;
        int Pia_req = LAST_InList._Price_SELL.Get();
        Pia_req = Mathf.RoundToInt(Pia_req * Events.InTown_serv_OFFER);

        // Opens the counter with the sell button's price label as the piastre total, without the
        // buy flag, so that total is never coloured red.
        Call_Universal_Counter(LAST_CountOutput, ButtonsFunc.GetChild(7).GetChild(1).GetChild(0).GetComponent<Text>(), Pia_req);
    }

    /// <summary>
    /// Writes each unit price into its label and colours it red when the player cannot afford one
    /// unit. Null labels and zero prices are skipped.
    /// </summary>
    public void Colorer(Tovar tt, Text p_pistr, Text p_pistrSell = null, Text p_gld = null, Text pt1 = null, Text pt2 = null, Text pt3 = null)
    {
        if(p_pistr != null && tt._Price.Get() > 0)
        {
            p_pistr.text = tt._Price.Get().ToString();

            if(tt._Price.Get() > Piastr.Get())
            {
                p_pistr.color = Color.red;
            }
            else
            {
                p_pistr.color = new Color32(255, 208, 137, 255);
            }
        }

        if(p_pistrSell != null && tt._Price_SELL.Get() > 0)
        {
            p_pistrSell.text = tt._Price_SELL.Get().ToString();
        }

        if(p_gld != null && tt._Price_Premium.Get() > 0)
        {
            p_gld.text = tt._Price_Premium.Get().ToString();
            if(tt._Price_Premium.Get() > Gold.Get())
            {
                p_gld.color = Color.red;
            }
            else
            {
                p_gld.color = new Color32(255, 208, 137, 255);
            }
        }

        // Material rows compare tt's per-unit amounts with the hold stock of LAST_InList's
        // materials, so LAST_InList must be set when these labels are given.
        if(pt1 != null && tt._Price_TOW.Length > 0)
        {
            pt1.text = tt._Price_TOW_cnt[0].Get().ToString();
            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[0]._SysIndex, 0) >= tt._Price_TOW_cnt[0].Get())
            {
                pt1.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                pt1.color = Color.red;
            }
        }

        if(pt2 != null && tt._Price_TOW.Length > 1)
        {
            pt2.text = tt._Price_TOW_cnt[1].Get().ToString();
            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[1]._SysIndex, 0) >= tt._Price_TOW_cnt[1].Get())
            {
                pt2.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                pt2.color = Color.red;
            }
        }

        if(pt3 != null && tt._Price_TOW.Length > 2)
        {
            pt3.text = tt._Price_TOW_cnt[2].Get().ToString();
            if (GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[2]._SysIndex, 0) >= tt._Price_TOW_cnt[2].Get())
            {
                pt3.color = new Color32(255, 208, 137, 255);
            }
            else
            {
                pt3.color = Color.red;
            }
        }
    }
    

    /// <summary>
    /// Recolours the three hire price labels and, when an item is selected, all of its price labels
    /// in the function bar. It runs after every counter action so colours follow the new balance.
    /// </summary>
    public void CounterCancale()
    {
        Colorer(TowarListLoad.TEAM_rank_C2, Hire_Price_output[0]);
        Colorer(TowarListLoad.TEAM_rank_C3, Hire_Price_output[1]);
        Colorer(TowarListLoad.TEAM_rank_C4, Hire_Price_output[2]);

        Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;

        if(LAST_InList != null)
        {
            Colorer(LAST_InList,
            ButtonsFunc.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>(),
            ButtonsFunc.GetChild(7).GetChild(1).GetChild(0).GetComponent<Text>(),
            ButtonsFunc.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>(),
            ButtonsFunc.GetChild(0).GetChild(1).GetChild(2).GetComponent<Text>(),
            ButtonsFunc.GetChild(0).GetChild(2).GetChild(2).GetComponent<Text>(),
            ButtonsFunc.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>());
        }
    }

    /// <summary>
    /// Arms the counter for a market purchase. On OK, materials are checked for amount × per-unit
    /// need, then piastres (showing the shortage message); after that it pays, consumes the
    /// materials, adds the items, and rebuilds the list for once-only types so they disappear from
    /// the market.
    /// </summary>
    public void BUY_DEFAULT()
    {
        OK_action = delegate()
        {
            bool EnoughtTow = true;
            if (LAST_InList._Price_TOW.Length > 0)
            {
                for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
                {
                    int HaveRequire = GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);
                    // For example, a material needed 2 per unit while buying 4 requires 8 in the
                    // hold.
                    int ProcessingTow = LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(Universal_ProgBar.value);

                    if (HaveRequire < ProcessingTow)
                    {
                        EnoughtTow = false;
                        break;
                    }
                }
            }

            if(!EnoughtTow)
            {
                H_Message.ShowMessage("Not_enought_mtrl", "ok");
            }
            else if(PiastrEnought(Mathf.RoundToInt(Univ_PricePiastres * Mathf.RoundToInt(Universal_ProgBar.value))))
            {
                ChangePiastr(-Mathf.RoundToInt(Univ_PricePiastres * Mathf.RoundToInt(Universal_ProgBar.value)));

                Transform PanelButtons = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;
                // After paying, the price is recoloured for whether one more unit is affordable.
                if(PiastrEnought(LAST_InList._Price.Get(), false))
                {
                    PanelButtons.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                }
                else
                {
                    PanelButtons.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().color = Color.red;
                }

                // Each material is removed from a single hold record; amounts split over several
                // records are not combined.
                for (int i = 0; i < LAST_InList._Price_TOW_cnt.Length; i++)
                {
                    DecTowarUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(Universal_ProgBar.value), 0);
                }
                for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
                {
                    int HaveCount = GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);

                    if (HaveCount >= LAST_InList._Price_TOW_cnt[i].Get())
                    {
                        PanelButtons.GetChild(0).GetChild(1 + i).GetChild(2).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                    }
                    else
                    {
                        PanelButtons.GetChild(0).GetChild(1 + i).GetChild(2).GetComponent<Text>().color = Color.red;
                    }
                }
                
            // Ships are added without auto-equip; other bought items may be auto-equipped into a
            // free main slot.
            AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0, !(LAST_InList._Type ==AWE_global.SlotType.SHIP));
                // Once-only types are removed from the market view by rebuilding the list with no
                // reselection.
                if(LAST_InList._Type == AWE_global.SlotType.SHIP || LAST_InList._Type == AWE_global.SlotType.Fraction || LAST_InList._Type == AWE_global.SlotType.Flag  || LAST_InList._Type == AWE_global.SlotType.Herb || LAST_InList._Type == AWE_global.SlotType.Case_color || LAST_InList._Type == AWE_global.SlotType.decor_aura || LAST_InList._Type == AWE_global.SlotType.decor_water || LAST_InList._Type == AWE_global.SlotType.decor_patch || LAST_InList._Type == AWE_global.SlotType.decor_nose || LAST_InList._Type == AWE_global.SlotType.decor_bort)
                {
                    Refresh_Predlog_List(null);
                }
                RecalcMass();
                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3.0f, 25.0f);
            }
            CounterCancale();
        };

        Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;
        int requ_1 = 0;
        int requ_2 = 0;
        int requ_3 = 0;
        if (LAST_InList._Price_TOW.Length > 0)
        {
            requ_1 = LAST_InList._Price_TOW_cnt[0].Get();
        }
        if (LAST_InList._Price_TOW.Length > 1)
        {
            requ_2 = LAST_InList._Price_TOW_cnt[1].Get();
        }
        if (LAST_InList._Price_TOW.Length > 2)
        {
            requ_3 = LAST_InList._Price_TOW_cnt[2].Get();
        }

        // The unit price gets the town's offer factor, the same one the buy button shows.
        int Pia_req = LAST_InList._Price.Get();
        Pia_req = Mathf.RoundToInt(Pia_req * Events.InTown_serv_OFFER);
        Call_Universal_Counter(LAST_CountOutput, ButtonsFunc.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>(), Pia_req,
                            ButtonsFunc.GetChild(0).GetChild(1).GetChild(2).GetComponent<Text>(),
                            ButtonsFunc.GetChild(0).GetChild(2).GetChild(2).GetComponent<Text>(),
                            ButtonsFunc.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>(),
                            requ_1,
                            requ_2,
                            requ_3, true);
    }

    /// <summary>
    /// Arms the counter for a gold purchase at the unscaled _Price_Premium per unit. A bought ship
    /// also closes the item dialog.
    /// </summary>
    public void BUY_PREMIUM()
    {
        OK_action = delegate()
        {
            if(GoldEnought( Mathf.RoundToInt( LAST_InList._Price_Premium.Get() * Mathf.RoundToInt(Universal_ProgBar.value) )))
            {
                ChangeGold( - Mathf.RoundToInt( LAST_InList._Price_Premium.Get() * Mathf.RoundToInt(Universal_ProgBar.value) ));

                Transform PanelButtons = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;
                if(GoldEnought(LAST_InList._Price_Premium.Get(), false))
                {
                    PanelButtons.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
                }
                else
                {
                    PanelButtons.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().color = Color.red;
                }


                AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0, !(LAST_InList._Type ==AWE_global.SlotType.SHIP));
                if(LAST_InList._Type == AWE_global.SlotType.SHIP)
                {
                    HideEquipmentDialog();
                }
                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3.0f, 25.0f);
                RecalcMass();
            }
            CounterCancale();
        };

        Transform ButtonsFunc = NEW_UI_aditional.singletne.UI_slot_Functions_FF.transform;
        Call_Universal_Counter(LAST_CountOutput, null, 0, null, null, null, 0, 0, 0, true, ButtonsFunc.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>(), LAST_InList._Price_Premium.Get());
    }

    /// <summary>
    /// Hires crew of rank 2, 3 or 4; any other argument leaves t_curr null, so only those values
    /// are valid. The counter's maximum is the free crew room, and a full team only shows a
    /// message.
    /// </summary>
    public void Click_HIRE_BTN(int Hire_chelowek)
    {
        Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
        Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
        Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();

        Tovar t_curr = null;
        if(Hire_chelowek == 2)
        {
            t_curr = TowarListLoad.TEAM_rank_C2;
            CurrentPricer = Hire_Price_output[0];
        }
        if(Hire_chelowek == 3)
        {
            t_curr = TowarListLoad.TEAM_rank_C3;
            CurrentPricer = Hire_Price_output[1];
        }
        if(Hire_chelowek == 4)
        {
            t_curr = TowarListLoad.TEAM_rank_C4;
            CurrentPricer = Hire_Price_output[2];
        }

        // When cnt_summ exceeds __TeamMAX the result is negative and not equal to 0, so the
        // counter opens and is clamped to a maximum of 0.
        int FreePlaces = __TeamMAX - Team_managment_new.cnt_summ;
        if(FreePlaces == 0)
        {
            H_Message.ShowMessage("full_team", "ok");
        }
        else
        {
            OK_action = delegate()
            {
                if(PiastrEnought(Mathf.RoundToInt(t_curr._Price.Get() * Mathf.RoundToInt(Universal_ProgBar.value))))
                {
                    int HireIndex = -1;
                    bool HireAbordage = false;
                    bool HireCanon = true;
                    bool HireParus = false;

                    // Hires for the weaker department. Values below 0.01 are ignored, and sails
                    // win ties; for example, sails 0.4 and hull 0.7 hire sail crew. With neither
                    // usable, MinEffect stays 1000 and canon crew is hired.
                    float MinEffect = 1000;
                    if(Efective_Parus < MinEffect && Efective_Parus >= 0.01f)
                    {
                        MinEffect = Efective_Parus;
                    }
                    if(Efective_Case < MinEffect && Efective_Case >= 0.01f)
                    {
                        MinEffect = Efective_Case;
                    }

                    if(Efective_Parus == MinEffect)
                    {
                        HireParus = true;
                        HireCanon = false;
                        HireAbordage = false;
                    }
                    else if(Efective_Case == MinEffect)
                    {
                        HireParus = false;
                        HireCanon = true;
                        HireAbordage = false;
                    }

                    if(HireAbordage)
                    {
                        if(t_curr == TowarListLoad.TEAM_rank_C2) HireIndex = TowarListLoad.TEAM_rank_A2._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C3) HireIndex = TowarListLoad.TEAM_rank_A3._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C4) HireIndex = TowarListLoad.TEAM_rank_A4._SysIndex;
                    }
                    else if(HireParus)
                    {
                        if(t_curr == TowarListLoad.TEAM_rank_C2) HireIndex = TowarListLoad.TEAM_rank_P2._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C3) HireIndex = TowarListLoad.TEAM_rank_P3._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C4) HireIndex = TowarListLoad.TEAM_rank_P4._SysIndex;
                    }
                    else if(HireCanon)
                    {
                        if(t_curr == TowarListLoad.TEAM_rank_C2) HireIndex = TowarListLoad.TEAM_rank_C2._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C3) HireIndex = TowarListLoad.TEAM_rank_C3._SysIndex;
                        if(t_curr == TowarListLoad.TEAM_rank_C4) HireIndex = TowarListLoad.TEAM_rank_C4._SysIndex;
                    }

                    // The charge always uses the canon rank's price, whichever department the crew
                    // joins.
                    ChangePiastr(-Mathf.RoundToInt(t_curr._Price.Get() * Mathf.RoundToInt(Universal_ProgBar.value)));
                    // Crew go to the hold without auto-equip or a main panel update; the team
                    // panel is refreshed right after.
                    AddTovarUNIVERSAL(HireIndex, Mathf.RoundToInt(Universal_ProgBar.value), 0, false, false);
                    Team_managment_new.singletone.Refresh();
                    H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3.0f, 25.0f);
                }
                CounterCancale();
            };
            Call_Universal_Counter(FreePlaces, CurrentPricer, t_curr._Price.Get(), null, null, null, 0, 0, 0, true);
        }
    }

    /// <summary>
    /// Load multiplier from RecalcMass: 1.1 minus 0.3 × load fraction, capped at 1.0, and 0 once
    /// the load exceeds 100%. For example, half load gives 0.95, full load 0.8 and 110% gives 0.
    /// </summary>
    public static float GRUZOPODJOMmul = 1;
    /// <summary>
    /// Sums the mass of every live hold record, derives the load fraction against __TrumExtension,
    /// sets GRUZOPODJOMmul, and updates the two load labels. CalculateShipParametrs calls it after
    /// __TrumExtension has been rebuilt.
    /// </summary>
    public static void RecalcMass()
    {
        __Mass = 0;

        for (int i = 0; i < Unvrs_item_Towar.Length; i++)
        {
            if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Where[i].Get() == 0 && Unvrs_item_Towar[i].Get() >= 0)
            {
                Tovar TTT = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                    __Mass += TTT._Mass * Unvrs_item_Count[i].Get();
            }
        }

        // Mass is in hundredths, so 1500 mass with capacity 20 gives 15 / 20 = 0.75.
        float __percent_overgruz = __Mass * 0.01f / __TrumExtension;

        GRUZOPODJOMmul = 1.100f - __percent_overgruz * 0.300f;

        if(__percent_overgruz > 1.0f)
        {
            GRUZOPODJOMmul = 0;
        }
        if(GRUZOPODJOMmul > 1.0f)
        {
            GRUZOPODJOMmul = 1.0f;
        }
        // Fires for both over-capacity and a result of exactly 0, raising the overload
        // notification for 7 seconds.
        if(GRUZOPODJOMmul <= 0)
        {
            GRUZOPODJOMmul = 0;

            H_Notify.AddNotify(H_Notify.singletone.Overload, 7.0f, true, "notf_overload", false, true, false);
        }




        // Label text is "mass / capacity", for example "7.5 / 20"; the percent label rounds the
        // fraction × 100.
        Singleton.___info_Tov_Gruzopod.text = (__Mass * 0.01f).ToString() + " / " + ( __TrumExtension).ToString();
        Singleton.___info_Tov_Gruzopod_percent.text = Mathf.RoundToInt(__percent_overgruz * 100).ToString() + "%";

        string was = Singleton.___info_Tov_Gruzopod.text;
        // Any dot in the text starts a colour tag. The tag is closed before "/" only when a dot
        // was found, giving "7<color=#665544>.5 </color>/ 20".
        Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace(".", "<color=#665544>.");
        if (was != Singleton.___info_Tov_Gruzopod.text)
        {
            Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace("/", "</color>/");
        }

        // The mass label turns red at 100% load or more and otherwise uses a fixed translucent
        // tint.
        if(__percent_overgruz >= 1.00f)
        {
            Singleton.___info_Tov_Gruzopod.color = Color.red;
        }
        else
        {
            Singleton.___info_Tov_Gruzopod.color = new Color32(212, 179, 131, 171);
        }

    }


    /// <summary>
    /// Rebuilds all ship stats. It resets the aggregates to skill-based values, walks every
    /// equipment slot adding item fields and collecting artefacts, adds crew HP from the hold, then
    /// optionally refreshes the stat panel, respawns the ship on a type change, and restores HP
    /// values that were full. Does nothing without T_Core.MyShip.
    /// </summary>
    public static void CalculateShipParametrs(bool DeepRefresh = false)
    {

        if(T_Core.MyShip != null)
        {
            // Records whether hull, sail and team HP were full before the maximums are rebuilt, so
            // a full ship is topped up to the new maximum at the end.
            bool WeNeedToHealowWHEN = false;
            if(T_Core.MyShip.Max_HP_case.Get() <= T_Core.MyShip.case_HP.Get())
            {
                WeNeedToHealowWHEN = true;
            }
            
            bool WeNeedToHealowWHENparusHP = false;
            if(T_Core.MyShip.Max_HP_parus.Get() <= T_Core.MyShip.parus_HP.Get())
            {
                WeNeedToHealowWHENparusHP = true;
            }

            bool WeNeedToHealowWHENteamHP = false;
            if(T_Core.MyShip.Max_HP_team.Get() <= T_Core.MyShip.team_HP.Get())
            {
                WeNeedToHealowWHENteamHP = true;
            }

            // The old ship index is kept so a change of equipped ship can be detected after the
            // slot walk.
            int CheckShipType = __SHIP_FROM_LIST;

            bool FullHealedCase = T_Core.MyShip.Max_HP_case.Get() == T_Core.MyShip.case_HP.Get();
            bool FullHealedParus = T_Core.MyShip.Max_HP_parus.Get() == T_Core.MyShip.parus_HP.Get();

            if(FullHealedCase)
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }
            if(FullHealedParus)
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }
            
            // From here on every aggregate is reset; any stat not rebuilt below stays at its reset
            // value.
            __TrumExtension = 0;
            __Mass = 0;
            __LootSearching = 0;

            FlagIndex = 10;
            FracIndex = -1;
            HerbIndex = 0;

            CaseColorIndex = 2;

            Decor_Index_Nose = -1;
            Decor_Index_Bort = -1;
            Decor_Index_Aura = -1;
            Decor_Index_Watr = -1;
            Decor_Index_Patch = -1;
            
            __SHIP_FROM_LIST = 0;
            __TeamMAX = 0;

            __PrecissionOnUs = 0;

            __Speed = Skills.SailSpeed.Get();
            __Maneur = Skills.SailManeur.Get();
            __ParusOpening = 0;

            __ArtefMagicMax = Skills.ArtefEnerg.Get() * 7;
            __ArtefTovarLink[0] = null;
            __ArtefTovarLink[1] = null;
            __ArtefTovarLink[2] = null;
            __ArtefTovarLink[3] = null;

            __ReqEffect_pars = 0;
            __ReqEffect_case = 0;
            __Def_pars = 0;
            __Def_team = Skills.AbordDef.Get();

            __Def_case = 0;
            __RepairCase = 0;
            __RepairPars = 0;

            // Maximum HP values start from 0 and are rebuilt from items and then from crew counts.
            T_Core.MyShip.Max_HP_case.Set(0);
            T_Core.MyShip.Max_HP_parus.Set(0);
            T_Core.MyShip.Max_HP_team.Set(0);

            __AbordReload = 0;
            __AbordDamage_min = 0;
            __AbordDamage_max = Skills.AbordDmg.Get();
            __distance_addon = Skills.ShootDstn.Get();
            __CanonsShootCount = 0;

            __ShootZone_Precis = Skills.ShootPrec.Get() * 4;
            __ShootZone_PrecisTime = 0;
            __ShootZone_Wide = 0;
            __ReloadSpeed = 0;
            __Rotate_speed = 0;
            __Rotate_limit = 0;

            __TeamXP_case = 0;
            __TeamXP_pars = 0;

            __ScanSpeed = 0;
            __ScanPARAMS = "000000";


            int Artefact_Ebaniy_Index = 0;
            ActiveArtefacts = -1;

            // All four artefact icons are hidden and their perk sums reset. Power starts at the
            // ArtefPower skill, with 24 raised to 25.
            for (int i = 0; i < 4; i++)
            {
                NewControlling.singletone.Artefact_ICON[i].gameObject.SetActive(false);
                NewControlling.singletone.Atefact_BG[i].gameObject.SetActive(false);

                Artef_perk_EnCost[i] = 0;
                Artef_perk_Power[i] = Skills.ArtefPower.Get();
                if(Artef_perk_Power[i] == 24)
                {
                    Artef_perk_Power[i] = 25;
                }
                Artef_perk_Culldown[i] = 0;
                T_Core.MyShip.ArtefactOnBoard[i] = 0;
                T_Core.MyShip.ArtefactTovar[i] = null;
                __ArtefTovarLink[i] = null;
            }
            // Slot visibility is refreshed from the ship's artefact limit before the loop reads
            // Visible.
            Singleton.RefreshArtefSlotsIcons();

            for (int j = 0; j < Singleton.AllSlots_eqindx.Length; j++)
            {
                // A visible main artefact slot (one whose own index equals its main link) with an
                // item takes the next artefact position, up to the ship's ArtefactsLimit, and its
                // icon is shown in the HUD.
                if(Singleton.AllSlots_New[j].Visible && Singleton.AllSlots_New[j].Auto_InedxNumber == Singleton.AllSlots_New[j].MyMainLink)
                {
                    if(Singleton.AllSlots_New[j].EquipType == AWE_global.SlotType.Artefact && Artefact_Ebaniy_Index < T_Core.MyShip.ArtefactsLimit)
                    {
                        if(Singleton.AllSlots_eqindx[j].Get() >= 0)
                        {
                            Tovar ArtefactAsTovar = Singleton.TowarsList.GetChild( Unvrs_item_Towar[  Singleton.AllSlots_eqindx[j].Get()  ].Get()  ).GetComponent<Tovar>();

                            SetIconTovar(ArtefactAsTovar, NewControlling.singletone.Artefact_ICON[Artefact_Ebaniy_Index].GetComponent<Image>());
                            NewControlling.singletone.Artefact_ICON[Artefact_Ebaniy_Index].gameObject.SetActive(true);
                            NewControlling.singletone.Atefact_BG[Artefact_Ebaniy_Index].gameObject.SetActive(true);

                            T_Core.MyShip.ArtefactOnBoard[ Artefact_Ebaniy_Index ] = ArtefactAsTovar._UnvrsalSysIndex;
                            T_Core.MyShip.ArtefactTovar[Artefact_Ebaniy_Index] = ArtefactAsTovar;
                            __ArtefTovarLink[Artefact_Ebaniy_Index] = ArtefactAsTovar;

                            ActiveArtefacts++;

                            Artefact_Ebaniy_Index++;
                        }
                    }
                }
                // Perk slots of type Artefact add their cost, power and cooldown to the most
                // recently found artefact, so slots 25 and 26 add to the artefact in slot 24. This
                // works because perk slots come after their main slot in array order.
                if(Artefact_Ebaniy_Index > 0 && Singleton.AllSlots_New[j].Auto_InedxNumber != Singleton.AllSlots_New[j].MyMainLink &&  Singleton.AllSlots_New[j].EquipType == AWE_global.SlotType.Artefact)
                {
                    if(Singleton.AllSlots_eqindx[j].Get() >= 0)
                    {
                        Tovar ArtefactAsTovar = Singleton.TowarsList.GetChild( Unvrs_item_Towar[  Singleton.AllSlots_eqindx[j].Get()  ].Get()  ).GetComponent<Tovar>();

                        Artef_perk_EnCost[ Artefact_Ebaniy_Index - 1 ] += ArtefactAsTovar._ArtefEnergyCost;
                        Artef_perk_Power[ Artefact_Ebaniy_Index - 1 ] += ArtefactAsTovar._ArtefMagicPow;
                        Artef_perk_Culldown[ Artefact_Ebaniy_Index - 1 ] += ArtefactAsTovar._ArtefCulldown;
                    }
                }

                // Every slot that is Enabled and holds an item adds its stats, whether or not the
                // slot is Visible.
                if(Singleton.AllSlots_eqindx[j].Get() >= 0  &&  Singleton.AllSlots_New[j].Enabled)
                {
                    Tovar bebra = Singleton.TowarsList.GetChild(Unvrs_item_Towar[Singleton.AllSlots_eqindx[j].Get()].Get()).GetComponent<Tovar>();

                    __TrumExtension += bebra._TrumExtension;

                    // Visual items are applied to the ship model as they are met; if two slots
                    // hold the same kind, the later slot wins.
                    if(bebra._Type == AWE_global.SlotType.Flag)
                    {
                        FlagIndex = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FlagIndex);
                    }
                    if(bebra._Type == AWE_global.SlotType.Fraction)
                    {
                        FracIndex = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FracIndex, true);
                    }
                    if(bebra._Type == AWE_global.SlotType.Herb)
                    {
                        HerbIndex = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetHerb(HerbIndex);
                    }

                    if(bebra._Type == AWE_global.SlotType.Case_color)
                    {
                        CaseColorIndex = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetCaseColor(CaseColorIndex);
                    }

                    if(bebra._Type == AWE_global.SlotType.decor_aura)
                    {
                        Decor_Index_Aura = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Aura(Decor_Index_Aura);
                    }
                    if(bebra._Type == AWE_global.SlotType.decor_water)
                    {
                        Decor_Index_Watr = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Water(Decor_Index_Watr);
                    }
                    if(bebra._Type == AWE_global.SlotType.decor_patch)
                    {
                        Decor_Index_Patch = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Patch(Decor_Index_Patch);
                    }
                    if(bebra._Type == AWE_global.SlotType.decor_bort)
                    {
                        Decor_Index_Bort = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Bort(Decor_Index_Bort);
                    }
                    if(bebra._Type == AWE_global.SlotType.decor_nose)
                    {
                        Decor_Index_Nose = bebra._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Nose(Decor_Index_Nose);
                    }



                    if(bebra._Type == AWE_global.SlotType.SHIP)
                    {
                        __SHIP_FROM_LIST = bebra._UnvrsalSysIndex;
                    }

                    __TeamMAX += bebra._TeamMAX;
                    __PrecissionOnUs += bebra._PrecissionOnUs;
                    __LootSearching += bebra._LootSearching;
                    __Speed += bebra._Speed;
                    __Maneur += bebra._Maneur;
                    __ParusOpening += bebra._ParusOpening;

                    __ArtefMagicMax += bebra._ArtefMagicMax;
                    __ReqEffect_pars += bebra._ReqEffect_pars;
                    __ReqEffect_case += bebra._ReqEffect_case;
                    __Def_pars += bebra._Def_pars;
                    __Def_team += bebra._Def_team;
                    __Def_case += bebra._Def_case;
                    __RepairCase += bebra._RepairCase;
                    __RepairPars += bebra._RepairPars;
                    
                    // Crew items are left out here because their HP is added per unit from the
                    // hold further down.
                    if(bebra._Type != AWE_global.SlotType.Team_Abordage && bebra._Type != AWE_global.SlotType.Team_Parus && bebra._Type != AWE_global.SlotType.Team_Canon)
                    {
                        T_Core.MyShip.Max_HP_case += bebra._CaseHP;
                        T_Core.MyShip.Max_HP_parus += bebra._ParuHP;
                        T_Core.MyShip.Max_HP_team += bebra._TeamHP;
                    }
                    __AbordReload += bebra._AbordReload;
                    __AbordDamage_min += bebra._AbordDamage_min;
                    __AbordDamage_max += bebra._AbordDamage_max;

                    __CanonsShootCount += bebra._CanonsShootCount;
                    __ShootZone_Precis += bebra._Precision;
                    __ShootZone_PrecisTime += bebra._ShootZone_PrecisTime;
                    
                    if(bebra._Type == AWE_global.SlotType.Officer_Parus)
                    {
                        __TeamXP_pars += bebra._TeamXP;
                    }
                    if(bebra._Type == AWE_global.SlotType.Officer_Canon)
                    {
                        __TeamXP_case += bebra._TeamXP;
                    }

                    __ShootZone_Wide += bebra._ShootZone_Wide;
                    __distance_addon += bebra._distance;
                    __ReloadSpeed += bebra._ReloadSpeed;
                    __Rotate_speed += bebra._Rotate_speed;
                    __Rotate_limit += bebra._Rotate_limit;

                    __ScanSpeed += bebra._ScanSpeed;
                    if(bebra._ScanPARAMS.Length > 2)
                    {
                        __ScanPARAMS = bebra._ScanPARAMS;
                    }

                    // The count is recomputed for every equipped item, so it always reflects the
                    // current __ScanPARAMS.
                    ScanParamCnt = 0;
                    if(__ScanPARAMS[0] == '1') ScanParamCnt++;
                    if(__ScanPARAMS[1] == '1') ScanParamCnt++;
                    if(__ScanPARAMS[2] == '1') ScanParamCnt++;
                    if(__ScanPARAMS[3] == '1') ScanParamCnt++;
                    if(__ScanPARAMS[4] == '1') ScanParamCnt++;
                    if(__ScanPARAMS[5] == '1') ScanParamCnt++;
                }
            }

            // Needs the rebuilt __TrumExtension, so it must stay after the slot loop.
            RecalcMass();
            

            for (int i = 0; i < 4; i++)
            {
                // Only the indicator at position ActiveArtefacts is lit; with no artefacts (-1)
                // all are hidden.
                NewControlling.singletone.ArtefactPowerAll[i].gameObject.SetActive(ActiveArtefacts == i);
            }

            if(__AbordReload < 1)
                __AbordReload = 1;
            
            if(__ReloadSpeed < 1)
                __ReloadSpeed = 1;

            // Each crew record in the hold adds count × its HP; for example, 10 sailors with 5
            // team HP add 50.
            for (int i = 0; i < Unvrs_item_Count.Length; i++)
            {
                if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Where[i].Get() == 0 && Unvrs_item_Towar[i].Get() >= 0)
                {
                    Tovar crew = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                    if(crew._Type == AWE_global.SlotType.Team_Abordage || crew._Type == AWE_global.SlotType.Team_Parus || crew._Type == AWE_global.SlotType.Team_Canon)
                    {
                        int crewCount = Unvrs_item_Count[i].Get();
                        T_Core.MyShip.Max_HP_case += crewCount * crew._CaseHP;
                        T_Core.MyShip.Max_HP_parus += crewCount * crew._ParuHP;
                        T_Core.MyShip.Max_HP_team += crewCount * crew._TeamHP;
                    }
                }
            }

            // The stat panel, effectiveness and badge are refreshed only on the map, in town, or
            // when DeepRefresh is set.
            if( NewGlobalMap.MapShowed  || Events.InTown || DeepRefresh)
            {
                // Each stat is compared with its value at the previous refresh to pick a colour;
                // -1000 means no previous value.
                if(was___info_SHIP_speed == -1000)
                {
                    Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_speed < __Speed)
                {
                    Singleton.___info_SHIP_speed.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_speed > __Speed)
                {
                    Singleton.___info_SHIP_speed.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_maneur == -1000)
                {
                    Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_maneur < __Maneur)
                {
                    Singleton.___info_SHIP_maneur.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_maneur > __Maneur)
                {
                    Singleton.___info_SHIP_maneur.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_parusOpen == -1000)
                {
                    Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_parusOpen < __ParusOpening)
                {
                    Singleton.___info_SHIP_parusOpen.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_parusOpen > __ParusOpening)
                {
                    Singleton.___info_SHIP_parusOpen.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_shootCount == -1000)
                {
                    Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_shootCount < __CanonsShootCount)
                {
                    Singleton.___info_SHIP_shootCount.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_shootCount > __CanonsShootCount)
                {
                    Singleton.___info_SHIP_shootCount.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_reloSpeed == -1000)
                {
                    Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_reloSpeed > __ReloadSpeed)
                {
                    Singleton.___info_SHIP_reloSpeed.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_reloSpeed < __ReloadSpeed)
                {
                    Singleton.___info_SHIP_reloSpeed.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_distance == -1000)
                {
                    Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_distance < __distance_addon)
                {
                    Singleton.___info_SHIP_distance.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_distance > __distance_addon)
                {
                    Singleton.___info_SHIP_distance.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                }


                if(was___info_SHIP_def_par == -1000)
                {
                    Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_def_par < __Def_pars)
                {
                    Singleton.___info_SHIP_def_par.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_def_par > __Def_pars)
                {
                    Singleton.___info_SHIP_def_par.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_def_abo == -1000)
                {
                    Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_def_abo < __Def_team)
                {
                    Singleton.___info_SHIP_def_abo.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_def_abo > __Def_team)
                {
                    Singleton.___info_SHIP_def_abo.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                }


                if(was___info_SHIP_def_case == -1000)
                {
                    Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_def_case < __Def_case)
                {
                    Singleton.___info_SHIP_def_case.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_def_case > __Def_case)
                {
                    Singleton.___info_SHIP_def_case.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                }


                if(was___info_SHIP_abordageDmg == -1000)
                {
                    Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_abordageDmg < (__AbordDamage_min + __AbordDamage_max)  / 2)
                {
                    Singleton.___info_SHIP_abordageDmg.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_abordageDmg > (__AbordDamage_min + __AbordDamage_max) / 2)
                {
                    Singleton.___info_SHIP_abordageDmg.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                }

                if(was___info_SHIP_abordageRelo == -1000)
                {
                    Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                }
                else if (was___info_SHIP_abordageRelo > __AbordReload)
                {
                    Singleton.___info_SHIP_abordageRelo.color = Singleton.Reddy_text;
                }
                else if (was___info_SHIP_abordageRelo < __AbordReload)
                {
                    Singleton.___info_SHIP_abordageRelo.color = Singleton.Greeny_text;
                }
                else
                {
                    Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                }



                // Current values are stored so the next refresh can colour changes.
                was___info_SHIP_speed = __Speed;
                was___info_SHIP_maneur = __Maneur;
                was___info_SHIP_parusOpen = __ParusOpening;
                was___info_SHIP_shootCount = __CanonsShootCount;
                was___info_SHIP_reloSpeed = __ReloadSpeed;
                was___info_SHIP_distance = __distance_addon;
                was___info_SHIP_def_par = __Def_pars;
                was___info_SHIP_def_abo = __Def_team;
                was___info_SHIP_def_case = __Def_case;
                was___info_SHIP_abordageDmg = (__AbordDamage_min + __AbordDamage_max) / 2;
                was___info_SHIP_abordageRelo = __AbordReload;

                






                Singleton.___info_SHIP_speed.text = __Speed.ToString();
                Singleton.___info_SHIP_maneur.text = __Maneur.ToString();
                Singleton.___info_SHIP_parusOpen.text = __ParusOpening.ToString();
                Singleton.___info_SHIP_shootCount.text = __CanonsShootCount.ToString();
                Singleton.___info_SHIP_reloSpeed.text = __ReloadSpeed.ToString() + H_Localization.GetTextLang("sec", string.Empty);

                Singleton.___info_SHIP_distance.text = (10 + __distance_addon).ToString();
                Singleton.___info_SHIP_def_par.text = __Def_pars.ToString();
                Singleton.___info_SHIP_def_abo.text = __Def_team.ToString();
                Singleton.___info_SHIP_def_case.text = __Def_case.ToString();
                Singleton.___info_SHIP_abordageDmg.text = __AbordDamage_min.ToString() + "-" + __AbordDamage_max.ToString();
                Singleton.___info_SHIP_abordageRelo.text = __AbordReload.ToString() + H_Localization.GetTextLang("sec", string.Empty);

                // HP percent is 100 ÷ total max × total current, so 150 current of 200 max shows
                // 75%.
                float HPx = T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get();
                float HPm = T_Core.MyShip.Max_HP_case.Get() + T_Core.MyShip.Max_HP_parus.Get();
                Singleton.___info_SHIP_HP.text = Mathf.RoundToInt(100 / HPm * HPx).ToString() + "%";


                // Crew XP is added only here, so Efective_Parus and Efective_Case change only
                // during a refresh.
                __TeamXP_case += GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Canon);
                __TeamXP_pars += GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Parus);

                // The four crew totals feed the problem badge: crew below capacity or any wounded.
                int Canoners = GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
                int Abordage = GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
                int CannonCanoners = GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
                int GetWounded = GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

                if(__ReqEffect_pars != 0)
                {
                    // For example, required 200 with XP 300 gives 0.01 + 1.485, which the cap
                    // below lowers to 1.2.
                    Efective_Parus = 0.01f + 0.99f/ __ReqEffect_pars * __TeamXP_pars;
                }
                else
                {
                    Efective_Parus = 0.01f;
                }
                if(__ReqEffect_case != 0)
                {
                    Efective_Case = 0.01f + 0.99f/ __ReqEffect_case * __TeamXP_case;
                }
                else
                {
                    Efective_Case = 0.01f;
                }

                if(Efective_Parus > 1.2f)
                {
                    Efective_Parus = 1.2f;
                }
                if(Efective_Case > 1.2f)
                {
                    Efective_Case = 1.2f;
                }


                Singleton.RefreshAllSlotsIcons();

                T_Core.MyShip.ResetMyArtefacts();

                Singleton.AvailableTeamProblems.SetActive(Canoners + CannonCanoners + Abordage + GetWounded < __TeamMAX || GetWounded > 0);
            }

            // Ship type changed: the old model is destroyed at once and a new one is created with
            // the same unique ID, layer, x/z position and rotation, or -180 outside main gameplay,
            // plus the current flag and faction.
            if(CheckShipType != __SHIP_FROM_LIST)
            {
                int Ustanovlen_U = T_Core.MyShip.UniqueID;
                int Ustanovlen_Layer = T_Core.MyShip.gameObject.layer;

                float pozX = T_Core.MyShip.transform.position.x;
                float pozZ = T_Core.MyShip.transform.position.z;
                float Roty = T_Core.MyShip.Ship_RotationCurr360;
                if(!H_Core.Main_Gameplay) Roty = -180;

                DestroyImmediate(T_Core.MyShip.gameObject);
                T_Core.MySelf.InitShipAsPlayer(__SHIP_FROM_LIST,
                                Ustanovlen_U,
                                FlagIndex,
                                FracIndex,
                                pozX,
                                pozZ,
                                Roty);

                T_Core.LastSpounedShip.gameObject.layer = Ustanovlen_Layer;
            }

            // Slot 59 holds the ship item. Its icon goes on the config button without rotation,
            // and WasShip is updated and saved while on the map or in town.
            if(Singleton.AllSlots_eqindx[59].Get() >= 0)
            {
                Tovar asTovar = Singleton.TowarsList.GetChild(Unvrs_item_Towar[Singleton.AllSlots_eqindx[59].Get()].Get()).GetComponent<Tovar>();
                SetIconTovar(asTovar, Singleton.ConfigShipBtn_icon, false);

                if(NewGlobalMap.MapShowed || Events.InTown)
                {
                    int LC_before = WasShip;
                    WasShip = -(asTovar._UnvrsalSysIndex + 1);
                    H_Core.SAVE_int("whrIndxscd", WasShip);

                    // After a ship change in town, items in slots the new ship disables or hides
                    // are unequipped, then surplus crew is moved off.
                    if(LC_before != WasShip && Events.InTown)
                    {
                        Singleton.RefreshAllSlotsIcons();
                            for (int i = 0; i < Singleton.AllSlots_New.Length; i++)
                            {
                                if(Singleton.AllSlots_eqindx[i].Get() >= 0)
                                {
                                    if(!Singleton.AllSlots_New[i].Enabled || !Singleton.AllSlots_New[i].Visible)
                                    {
                                        Singleton.AllSlots_eqindx[i].Set(-1);
                                    }
                                }
                            }

                            // Crew over the new ship's _TeamMAX is removed one person per rank per
                            // pass: abordage ranks 1-5 move to storage as they are, cannon and
                            // sail ranks move as abordage of the same rank, and wounded are
                            // deleted. For example, 3 over with A1, A2 and A3 aboard finishes in
                            // one pass.
                            int all_count = GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage) + GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon) + GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus) + GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);
                            if(all_count > asTovar._TeamMAX)
                            {
                                int cnt = all_count - asTovar._TeamMAX;
                                for (int i = 0; i < cnt; i++)
                                {
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            // Moved crew go to the storage at InTown_SAVEINDEX
                                            // without auto-equip or a main panel update.
                                            AddTovarUNIVERSAL(f, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(f, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(f, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(f, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(f, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_C1._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_C2._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_C3._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_C4._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_C5._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_P1._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_P2._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_P3._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_P4._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_P5._SysIndex;
                                        int to = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            AddTovarUNIVERSAL(to, 1, Events.InTown_SAVEINDEX, false, false);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        // Wounded crew are removed without being stored.
                                        int f = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            all_count -= 1;
                                        }
                                    }
                                    if(all_count > asTovar._TeamMAX)
                                    {
                                        int f = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                                        if(GetTowarCountUNIVERSAL(f) > 0)
                                        {
                                            DecTowarUNIVERSAL(f, 1);
                                            all_count -= 1;
                                        }
                                    }
                                }
                            }
                    }
                }
            }
            
            // HP that was full before the rebuild is set to the new maximum, for example after
            // equipping a hull upgrade.
            if(WeNeedToHealowWHEN)
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }
            if(WeNeedToHealowWHENparusHP)
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }
            if(WeNeedToHealowWHENteamHP)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            

            // The repair panel is re-evaluated only when both hull and sails were full.
            if(WeNeedToHealowWHEN && WeNeedToHealowWHENparusHP)
            {
                Singleton.ShowRepairOrNot();
            }
            
            // Outside the fight UI, team HP is always reset to its maximum.
            if(!NEW_UI_aditional.singletne.UI_fight.activeSelf)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }
        }
    }

    /// <summary>
    /// Adds the amount, which may be negative, and updates the gold label; unlike ChangePiastr, the
    /// balance is not clamped at zero.
    /// </summary>
    public static void ChangeGold(int AddOrDecrease)
    {
        Gold += AddOrDecrease;
        Singleton.GoldOutput.text = Gold.Get().ToString();
    }

    /// <summary>
    /// With gold enabled, offers to open the monetization window; otherwise shows the no_gold
    /// message.
    /// </summary>
    public static void NotEnoughtPiastrsMessage()
    {
        if(H_Core.ENABLED_GOLD)
        {
            H_Core.H_delegate OpenMonetization = delegate()
            {
                NEW_UI_aditional.singletne.Call_Monetization();
            };
            H_Message.ShowMessage("no_piastrs", "yes", "no", OpenMonetization, null);
        }
        else
        {
            H_Message.ShowMessage("no_gold", "ok", null);
        }
    }

    /// <summary>
    /// True when the balance covers HowMutch. Otherwise it shows the shortage message (unless
    /// ShowMessage is false, as used for colouring) and returns false.
    /// </summary>
    public static bool PiastrEnought(int HowMutch, bool ShowMessage = true)
    {
        if(Piastr.Get() >= HowMutch)
        {
            return true;
        }
        if(ShowMessage)
        {
            NotEnoughtPiastrsMessage();
        }
        return false;
    }

    /// <summary>
    /// Gold version of PiastrEnought; a shortage always shows the no_gold message when ShowMessage
    /// is true.
    /// </summary>
    public static bool GoldEnought(int HowMutch, bool ShowMessage = true)
    {
        if(Gold.Get() >= HowMutch)
        {
            return true;
        }
        if(ShowMessage)
        {
            H_Message.ShowMessage("no_gold", "ok", null);
        }
        return false;
    }

    /// <summary>
    /// Only gains count toward Stat_SummarGold. The balance is clamped at 0, so 50 − 80 leaves 0,
    /// and the label is updated.
    /// </summary>
    public static void ChangePiastr(int AddOrDecrease)
    {
        if(AddOrDecrease > 0)
        {
            Journal.Stat_SummarGold += AddOrDecrease;
        }
        Piastr += AddOrDecrease;
        if(Piastr.Get() < 0)
        {
            Piastr.Set(0);
        }
        Singleton.PiastrOutput.text = Piastr.Get().ToString();
    }
    
    #endregion




    #region Calibrate_Ship

    /// <summary>
    /// Must run before anything else in this class: it sets Singleton, creates both currencies with
    /// their starting amounts, the calendar values, every inventory record and every slot
    /// reference.
    /// </summary>
    private void Awake()
    {
        Deposite = new int_z(0, "dvp5szt");
        Singleton = this;

        // WasShip is read under its key with this default.
        int DefaultShip = -2;
        H_Core.LOAD_int("whrIndxscd", ref WasShip, DefaultShip);

        Gold = new int_z(AdvCnfg.Starter_GOL, "gold");
        Piastr = new int_z(AdvCnfg.Starter_PIA, "piastr");
        Singleton.GoldOutput.text = Gold.Get().ToString();
        Singleton.PiastrOutput.text = Piastr.Get().ToString();

        AWE_global.ShipFromStoreList = new int_z(0, "rankpl");
        NewGlobalMap.Year = new int_z(AdvCnfg.Starter_YEAR, "yaet");
        NewGlobalMap.Month = new int_z(AdvCnfg.Starter_MNTH, "montj");
        NewGlobalMap.Day = new int_z(AdvCnfg.Starter_DAY, "day");

        // New records start with type 0 and count 0, so lookups rely on count > 0 rather than type
        // to skip empty records.
        for (int i = 0; i < Unvrs_item_Towar.Length; i++)
        {
            Unvrs_item_Towar[i] = new int_z(0, "untTw" + i.ToString());
            Unvrs_item_Count[i] = new int_z(0, "untCo" + i.ToString());
            Unvrs_item_Where[i] = new int_z(0, "untWe" + i.ToString());
            // A negative location read at start-up is set to 0, which puts the record in the hold.
            if(Unvrs_item_Where[i].Get() < 0)
            {
                Unvrs_item_Where[i].Set(0);
            }
        }

        for (int i = 0; i < AllSlots_New.Length; i++)
        {
            // Slot references start at -1 (empty), and only as many are created as there are
            // slots.
            AllSlots_eqindx[i] = new int_z(-1, "eqpTv" + i.ToString());
        }
    }

    /// <summary>
    /// Sets the gold-dependent panels, then grants the starting items on the first run and saves
    /// the FirstTime flag. Later runs re-grant missing Fraction and Flag start items and trim
    /// once-only types held in quantities above 1 down to 1.
    /// </summary>
    private void Start()
    {
        GOLD_panel.SetActive(H_Core.ENABLED_GOLD);
        Repair_GOLD_HL.SetActive(H_Core.ENABLED_GOLD);
        Repair_GOLD_BTN.SetActive(H_Core.ENABLED_GOLD);

        No_GOLD_panel.SetActive(! H_Core.ENABLED_GOLD);

        if (Monetiz_BTN.GetComponent<Button>() != null)
        {
            Destroy (Monetiz_BTN.GetComponent<Button>());
        }

        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);

        int WasFirstTime = 0;
        H_Core.LOAD_Zerg_int("FirstTime", ref WasFirstTime, 0);

        if (WasFirstTime == 0)
        {
            if(TowarStartSetup_Load.singletone.StartType.Length > 0)
            {
                for (int i = 0; i < TowarStartSetup_Load.singletone.StartType.Length; i++)
                {
                    // First-run items go to the hold with auto-equip and no main panel update; a
                    // failed add only writes a log line.
                    if(! AddTovarUNIVERSAL( TowarStartSetup_Load.singletone.StartType[i], TowarStartSetup_Load.singletone.StartCount[i], 0, true, false))
                    {
                        Debug.Log("FAIL");
                    }
                }
            }

            H_Core.SAVE_Zerg_int("FirstTime", 1);
        }
        else
        {
            if(TowarStartSetup_Load.singletone.StartType.Length > 0)
            {
                for (int i = 0; i < TowarStartSetup_Load.singletone.StartType.Length; i++)
                {
                    Tovar f = TowarsList.GetChild(TowarStartSetup_Load.singletone.StartType[i]).GetComponent<Tovar>();
                    if(f._Type == AWE_global.SlotType.Fraction || f._Type == AWE_global.SlotType.Flag)
                    {
                        // Only fractions and flags are re-granted, and only when the hold has
                        // none.
                        if(GetTowarCountUNIVERSAL(f._SysIndex) == 0)
                        {
                            AddTovarUNIVERSAL( TowarStartSetup_Load.singletone.StartType[i], TowarStartSetup_Load.singletone.StartCount[i], 0, true, false);
                        }
                    }
                    
                }
            }


            for (int i = 0; i < Unvrs_item_Towar.Length; i++)
            {
                if(Unvrs_item_Count[i].Get()  > 1)
                {
                    int tovi = Unvrs_item_Towar[i].Get();
                    if(tovi >= 0)
                    {
                        Tovar from_list = TowarsList.GetChild(tovi).GetComponent<Tovar>();
                        // Decor, flags, factions, herbs, case colours and officers may be owned
                        // only once, so any such record above 1 is set to 1.
                        if(from_list._Type == AWE_global.SlotType.Case_color || from_list._Type == AWE_global.SlotType.Flag || from_list._Type == AWE_global.SlotType.Fraction || from_list._Type == AWE_global.SlotType.Herb || from_list._Type == AWE_global.SlotType.decor_aura || from_list._Type == AWE_global.SlotType.decor_bort || from_list._Type == AWE_global.SlotType.decor_nose || from_list._Type == AWE_global.SlotType.decor_patch || from_list._Type == AWE_global.SlotType.decor_water || from_list._Type == AWE_global.SlotType.Officer_Abordage || from_list._Type == AWE_global.SlotType.Officer_Canon || from_list._Type == AWE_global.SlotType.Officer_Parus)
                        {
                            Unvrs_item_Count[i].Set(1);
                        }
                    }
                }
            }
        }


        // Slot icons are drawn once at start, after the inventory is final.
        RefreshAllSlotsIcons();
    }

    /// <summary>
    /// Shows artefact slots in groups of three per allowed artefact: a limit of 2 shows slots 24-29
    /// and hides 30-35.
    /// </summary>
    public void RefreshArtefSlotsIcons()
    {
        if (T_Core.MyShip != null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
        }
    }

    /// <summary>
    /// Redraws every equipment slot. Visibility comes from the artefact limit and the ship's tiers,
    /// open/closed state is read for perk slots, stale or disallowed references are cleared, and
    /// each slot gets its icon and overlay.
    /// </summary>
    public void RefreshAllSlotsIcons()
    {


        if (T_Core.MyShip != null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);

            int mainSlotItem = Singleton.AllSlots_eqindx[59].Get();
            // The tier-gated slots are updated only when a ship is equipped; otherwise their
            // visibility is left as it was.
            if(mainSlotItem >= 0)
            {
                Tovar mainTowar = Singleton.TowarsList.GetChild(Unvrs_item_Towar[mainSlotItem].Get()).GetComponent<Tovar>();
                parsslt = mainTowar._SlotParus;
                caseslt = mainTowar._SlotCase;
                canonslt = mainTowar._SlotCanon;

                AllSlots_New[3].SetVisible(parsslt >= 2);
                AllSlots_New[4].SetVisible(parsslt >= 2);
                AllSlots_New[5].SetVisible(parsslt >= 2);
                AllSlots_New[6].SetVisible(parsslt >= 3);
                AllSlots_New[7].SetVisible(parsslt >= 3);
                AllSlots_New[8].SetVisible(parsslt >= 3);

                AllSlots_New[15].SetVisible(caseslt >= 2);
                AllSlots_New[16].SetVisible(caseslt >= 2);
                AllSlots_New[17].SetVisible(caseslt >= 2);
                AllSlots_New[18].SetVisible(caseslt >= 3);
                AllSlots_New[19].SetVisible(caseslt >= 3);
                AllSlots_New[20].SetVisible(caseslt >= 3);

                AllSlots_New[60].SetVisible(canonslt >= 2);
                AllSlots_New[61].SetVisible(canonslt >= 2);
                AllSlots_New[62].SetVisible(canonslt >= 2);

                AllSlots_New[39].SetVisible(canonslt >= 3);
                AllSlots_New[40].SetVisible(canonslt >= 3);
                AllSlots_New[41].SetVisible(canonslt >= 3);
            }

            for (int i = 0; i < AllSlots_New.Length; i++)
            {
                // Slots whose own index is one of their perk links, except officer slots, read a
                // stored "bg"+index flag (default closed) that sets Enabled and the open or closed
                // background.
                if(AllSlots_New[i].MyPerkLink_1 == AllSlots_New[i].Auto_InedxNumber || AllSlots_New[i].MyPerkLink_2 == AllSlots_New[i].Auto_InedxNumber)
                {
                    if(   AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage && AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon && AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        bool closed = false;
                        H_Core.LOAD_bool("bg" + i.ToString(), ref closed, true);

                        if(closed)
                        {
                            AllSlots_New[i].Enabled = false;
                            AllSlots_New[i].GetComponent<Image>().sprite = ClosedPerk;
                        }
                        else
                        {
                            AllSlots_New[i].Enabled = true;
                            AllSlots_New[i].GetComponent<Image>().sprite = OpenedPerk;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < AllSlots_New.Length; i++)
        {
            int CurrTOW = AllSlots_eqindx[i].Get();
            // A slot pointing at an emptied record loses its reference before drawing.
            if(CurrTOW >= 0 && Unvrs_item_Count[CurrTOW].Get() <= 0)
            {
                AllSlots_eqindx[i].Set(-1);
                CurrTOW = -1;
            }

            // Disabled slots drop their item and hide the overlay, except officer slots, which
            // keep the item and show the overlay; the icon is hidden either way.
            if(!AllSlots_New[i].Enabled)
            {
                if(AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage && AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus && AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon)
                {
                    AllSlots_eqindx[i].Set(-1);
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(true);
                }
                AllSlots_New[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bool vsh = AllSlots_New[i].gameObject.activeSelf;
                AllSlots_New[i].transform.GetChild(0).gameObject.SetActive(vsh);

                if(vsh)
                {
                    bool evwhere = Events.Town_Event != null && Events.InTown_serv_reconfig;
                    // Enabled, visible slots show the overlay when they cannot be equipped here
                    // and the town offers no reconfiguration.
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(!(AllSlots_New[i].CanBeEquipedAnywhere || evwhere));
                }
                else
                {
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(vsh);
                }

                // Empty slots get the placeholder for their type: zoom, guns or the default.
                if(CurrTOW < 0)
                {
                    if(AllSlots_New[i].EquipType == AWE_global.SlotType.Zoom)
                    {
                        AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_zoom;
                    }
                    else if(AllSlots_New[i].EquipType == AWE_global.SlotType.Guns)
                    {
                        AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_abord;
                    }
                    else
                    {
                        AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
                    }
                }
                else
                {
                    Tovar asTovar = Singleton.TowarsList.GetChild(Unvrs_item_Towar[CurrTOW].Get()).GetComponent<Tovar>();

                    SetIconTovar(asTovar, AllSlots_New[i].transform.GetChild(0).GetComponent<Image>());

                    // The item in slot 63 is also shown on MapFractionIcon.
                    if(i == 63)
                    {
                        SetIconTovar(asTovar, MapFractionIcon);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the icon in order: the XP icon for XP items, GetIconHere, the item's own sprite, then
    /// TowarsListSprite[_IconID]. If none applies, the sprite is left unchanged. A null item gets
    /// NullSprite.
    /// </summary>
    public static void SetIconTovar(Tovar t, SpriteRenderer where, bool SetRot = true)
    {
        if(t == null)
        {
            where.sprite = Singleton.NullSprite;
        }
        else
        {
            if(t._Type == AWE_global.SlotType.XP_poin)
            {
                where.sprite = H_Notify.singletone.XP_Icon;
            }    
            else if(t.GetIconHere != null)
            {
                where.sprite = t.GetIconHere.spriteIcon;
            }
            else if(t.spriteIcon != null)
            {
                where.sprite = t.spriteIcon;
            }
            else if(t._IconID >= 0)
            {
                where.sprite = Singleton.TowarsListSprite[t._IconID];
            }

            // Flags and fractions are rotated -90 degrees when SetRot is true; all other cases
            // reset the rotation.
            int wasRotation = 0;
            if(t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
            {
                wasRotation = -90;
            }

            if(SetRot && wasRotation != 0)
            {
                where.transform.rotation = Quaternion.Euler(0, 0, wasRotation);
            }
            else
            {
                where.transform.rotation = H_math.ZeroAngle;
            }
        }
    }

    /// <summary>
    /// Same lookup order as SetIconTovar, returning null for a null item or when no source applies.
    /// </summary>
    public static Sprite GetIconTovar(Tovar t)
    {
        if(t == null)
        {
            return null;
        }
        else
        {
            if(t._Type == AWE_global.SlotType.XP_poin)
            {
                return H_Notify.singletone.XP_Icon;
            }    
            else if(t.GetIconHere != null)
            {
                return t.GetIconHere.spriteIcon;
            }
            else if(t.spriteIcon != null)
            {
                return t.spriteIcon;
            }
            else if(t._IconID >= 0)
            {
                return Singleton.TowarsListSprite[t._IconID];
            }
        }
        return null;
    }

    /// <summary>
    /// Image version. A null item sets NullSprite and hides the image object; otherwise the object
    /// is shown and the same icon and rotation rules apply.
    /// </summary>
    public static void SetIconTovar(Tovar t, Image where, bool SetRot = true)
    {
        if(t == null)
        {
            where.sprite = Singleton.NullSprite;
            where.gameObject.SetActive(false);
        }
        else
        {
            where.gameObject.SetActive(true);

            if(t._Type == AWE_global.SlotType.XP_poin)
            {
                where.sprite = H_Notify.singletone.XP_Icon;
            }    
            else if(t.GetIconHere != null)
            {
                where.sprite = t.GetIconHere.spriteIcon;
            }
            else if(t.spriteIcon != null)
            {
                where.sprite = t.spriteIcon;
            }
            else if(t._IconID >= 0)
            {
                where.sprite = Singleton.TowarsListSprite[t._IconID];
            }

            int wasRotation = 0;
            if(t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
            {
                wasRotation = -90;
            }

            if(SetRot && wasRotation != 0)
            {
                where.transform.rotation = Quaternion.Euler(0, 0, wasRotation);
            }
            else
            {
                where.transform.rotation = H_math.ZeroAngle;
            }
        }
    }

    /// <summary>
    /// Appends one line "value ending   label\n" when the value is not zero. SmallNumber divides by
    /// 10 and VerySmallNumber by 100, adding ".0" to whole results, and a "+" is added for positive
    /// values when HavePlus is set.
    /// </summary>
    public static void param(ref string intout, int param, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        // The ending always gets a leading space, so an empty ending leaves one trailing space
        // after the value.
        Ending = " " + Ending;
        if(param != 0)
        {
            if(!SmallNumber)
            {
                if(param > 0 && HavePlus)
                {
                    intout += "+" + param + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                }            
                else
                {
                    intout += param + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                }
            }
            else
            {
                if(VerySmallNumber)
                {
                    // For example, 250 gives "+2.5" and 300 gives 3 followed by ".0", so "+3.0".
                    if(param % 100 != 0)
                    {
                        if(param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.01f) + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }            
                        else
                        {
                            intout += (param * 0.01f) + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                    else
                    {
                        if(param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.01f) + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }            
                        else
                        {
                            intout += (param * 0.01f) + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                }
                else
                {
                    // For example, 25 gives "+2.5" and 30 gives "+3.0"; negative values get no
                    // plus, so -15 gives "-1.5".
                    if(param % 10 != 0)
                    {
                        if(param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.1f) + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }            
                        else
                        {
                            intout += (param * 0.1f) + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                    else
                    {
                        if(param > 0 && HavePlus)
                        {
                            intout += "+" + (param * 0.1f) + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }            
                        else
                        {
                            intout += (param * 0.1f) + ".0" + Ending + "   " + H_Localization.GetTextLang(lang, string.Empty) + "\n";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Two-column form of param: the label goes to intout_Name and the value to intout1, one line
    /// each, so the two columns stay row-aligned. Zero values add to neither.
    /// </summary>
    public static void paramDual(ref string intout_Name, ref string intout1, int param1, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        Ending = " " + Ending;
        if(param1 != 0)
        {
            intout_Name = intout_Name + H_Localization.GetTextLang(lang, string.Empty) + "\n";
            if(!SmallNumber)
            {
                if(param1 > 0 && HavePlus)
                {
                    intout1 += "+" + param1 + Ending + "\n";
                }            
                else
                {
                    intout1 += param1 + Ending + "\n";
                }
            }
            else
            {
                if(VerySmallNumber)
                {
                    if(param1 % 100 != 0)
                    {
                        if(param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.01f) + Ending + "\n";
                        }            
                        else
                        {
                            intout1 += (param1 * 0.01f) + Ending + "\n";
                        }
                    }
                    else
                    {
                        if(param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.01f) + ".0" + Ending + "\n";
                        }            
                        else
                        {
                            intout1 += (param1 * 0.01f) + ".0" + Ending + "\n";
                        }
                    }
                }
                else
                {
                    if(param1 % 10 != 0)
                    {
                        if(param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.1f) + Ending + "\n";
                        }            
                        else
                        {
                            intout1 += (param1 * 0.1f) + Ending + "\n";
                        }
                    }
                    else
                    {
                        if(param1 > 0 && HavePlus)
                        {
                            intout1 += "+" + (param1 * 0.1f) + ".0" + Ending + "\n";
                        }            
                        else
                        {
                            intout1 += (param1 * 0.1f) + ".0" + Ending + "\n";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the name, label column and value column for desc_CURRENT, section by section according
    /// to the flags; with no current item it blanks all three.
    /// </summary>
    public void GenerateDescription_NEW(ref Text TovName, ref Text Out_Title, ref Text Out_1, bool Movement = true, bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true, bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true, bool Zoom = true, bool mass = true)
    {
        string names = string.Empty;
        string values = string.Empty;

        if(desc_CURRENT != null)
        {
            Tovar T = desc_CURRENT;
            // Main-category ships, canonballs, artefacts and zoom items show plain values;
            // everything else shows a "+" on positive stats.
            bool WithPlus = !(T._PerkSlotCategory == 0 && (T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Canonballs || T._Type == AWE_global.SlotType.Artefact || T._Type == AWE_global.SlotType.Zoom));

            TovName.text = H_Localization.GetTextLang(T._ID, "...");

            if(Movement)
            {
                paramDual(ref names, ref values, T._Speed, "_Speed", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Maneur, "_Maneur", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._ParusOpening, "_ParusOpening", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._TrumExtension, "_TrumExtension", string.Empty, WithPlus);
                // Loot search always gets a plus, whatever the item type.
                paramDual(ref names, ref values, T._LootSearching, "_LootSearching", "%", true);
            }
            if(ShootParam)
            {
                paramDual(ref names, ref values, T._damage_case, "_damage_case", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._damage_parus, "_damage_parus", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._damage_team, "_damage_team", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._ReloadSpeed, "_ReloadSpeed", H_Localization.GetTextLang("sec", string.Empty), WithPlus);
                paramDual(ref names, ref values, T._distance, "_distance", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._CanonsShootCount, "_CanonsShootCount", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Rotate_limit, "_Rotate_limit", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Rotate_speed, "_Rotate_speed", string.Empty, WithPlus, true);
            }
            if(TelegraphParam)
            {
                paramDual(ref names, ref values, T._ShootZone_Wide, "_ShootZone_Wide", string.Empty, WithPlus, true);
                paramDual(ref names, ref values, T._Precision, "_Shoot_Precis", "%", WithPlus);
                paramDual(ref names, ref values, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec", string.Empty), WithPlus, true);
            }
            if(TeamAbordageInfo)
            {
                paramDual(ref names, ref values, T._AbordReload, "_AbordReload", H_Localization.GetTextLang("sec", string.Empty), WithPlus);
                paramDual(ref names, ref values, T._AbordDamage_min, "_AbordDamage_min", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._AbordDamage_max, "_AbordDamage_max", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._TeamXP, "_TeamXP", string.Empty, WithPlus);
            }
            if(DefenceInfo)
            {
                paramDual(ref names, ref values, T._ParuHP, "_ParuHP", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._TeamHP, "_TeamHP", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._CaseHP, "_CaseHP", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Def_pars, "_Def_pars", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Def_team, "_Def_team", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._Def_case, "_Def_case", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._RepairCase, "_RepairCase", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._RepairPars, "_RepairPars", string.Empty, WithPlus);
            }
            if(TeamCountParams)
            {
                paramDual(ref names, ref values, T._TeamMAX, "_TeamMAX", string.Empty, WithPlus);
            }
            if(ArtefactInfo)
            {
                paramDual(ref names, ref values, T._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._ArtefMagicMax, "_ArtefMagicMax", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._ArtefMagicPow, "_ArtefMagicRes", "%", WithPlus);
                // Artefact cooldown always gets a plus and is shown in tenths (SmallNumber).
                paramDual(ref names, ref values, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec", string.Empty), true, true);
            }
            if(ShipParams)
            {
                paramDual(ref names, ref values, T._PrecissionOnUs, "_PrecissionOnUs", "%", WithPlus);
            }
            if(Effectivity)
            {
                paramDual(ref names, ref values, T._ReqEffect_pars, "_ReqEffect_pars", string.Empty, WithPlus);
                paramDual(ref names, ref values, T._ReqEffect_case, "_ReqEffect_case", string.Empty, WithPlus);
            }
            if(Zoom)
            {
                paramDual(ref names, ref values, T._Zoom, "_Zoom", "x", WithPlus);
                paramDual(ref names, ref values, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec", string.Empty), WithPlus, true);
            }
            if(mass)
            {
                // A blank row separates mass and price from the stats. Mass is shown in hundredths
                // without a plus, so 250 shows 2.5.
                names += "\n";
                values += "\n";
                paramDual(ref names, ref values, T._Mass, "_Mass", string.Empty, false, true, true);
                paramDual(ref names, ref values, T._Price_SELL.Get(), "_Price", string.Empty, false);
            }

            Out_Title.text = names;
            Out_1.text = values;
        }
        else
        {
            TovName.text = string.Empty;
            Out_Title.text = " ";
            Out_1.text = " ";
        }
    }

    /// <summary>
    /// Single-string form of the description for a given item, with an optional name line and
    /// description text before the same stat sections built through param.
    /// </summary>
    public string GenerateDescription(Tovar T, bool name = true, bool desc = true, bool Movement = true, bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true, bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true, bool Zoom = true, bool mass = true)
    {
        string result = string.Empty;
        bool WithPlus = !(T._PerkSlotCategory == 0 && (T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Canonballs || T._Type == AWE_global.SlotType.Artefact || T._Type == AWE_global.SlotType.Zoom));

        if(name)
        {
            result += H_Localization.GetTextLang(T._ID, "...") + "\n";
        }
        // The description is added only when the item has a non-empty _Desc key, followed by a
        // blank line.
        if(desc && T._Desc.Length > 0)
        {
            result += H_Localization.GetTextLang(T._Desc, string.Empty) + "\n\n";
        }
        if(Movement)
        {
            param(ref result, T._Speed, "_Speed", string.Empty, WithPlus);
            param(ref result, T._Maneur, "_Maneur", string.Empty, WithPlus);
            param(ref result, T._ParusOpening, "_ParusOpening", string.Empty, WithPlus);
            param(ref result, T._TrumExtension, "_TrumExtension", string.Empty, WithPlus);
            param(ref result, T._LootSearching, "_LootSearching", "%", true);
        }
        if(ShootParam)
        {
            param(ref result, T._damage_case, "_damage_case", string.Empty, WithPlus);
            param(ref result, T._damage_parus, "_damage_parus", string.Empty, WithPlus);
            param(ref result, T._damage_team, "_damage_team", string.Empty, WithPlus);
            param(ref result, T._ReloadSpeed, "_ReloadSpeed", "sec", WithPlus);
            param(ref result, T._distance, "_distance", string.Empty, WithPlus);
            param(ref result, T._CanonsShootCount, "_CanonsShootCount", string.Empty, WithPlus);
            param(ref result, T._Rotate_limit, "_Rotate_limit", string.Empty, WithPlus);
            param(ref result, T._Rotate_speed, "_Rotate_speed", string.Empty, WithPlus, true);
        }
        if(TelegraphParam)
        {
            param(ref result, T._ShootZone_Wide, "_ShootZone_Wide", string.Empty, WithPlus, true);
            param(ref result, T._Precision, "_Shoot_Precis", "%", WithPlus);
            param(ref result, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec", string.Empty), WithPlus, true);
        }
        if(TeamAbordageInfo)
        {
            param(ref result, T._AbordReload, "_AbordReload", H_Localization.GetTextLang("sec", string.Empty), WithPlus);
            param(ref result, T._AbordDamage_min, "_AbordDamage_min", string.Empty, WithPlus);
            param(ref result, T._AbordDamage_max, "_AbordDamage_max", string.Empty, WithPlus);
            param(ref result, T._TeamXP, "_TeamXP", string.Empty, WithPlus);
        }
        if(DefenceInfo)
        {
            param(ref result, T._ParuHP, "_ParuHP", string.Empty, WithPlus);
            param(ref result, T._TeamHP, "_TeamHP", string.Empty, WithPlus);
            param(ref result, T._CaseHP, "_CaseHP", string.Empty, WithPlus);
            param(ref result, T._Def_pars, "_Def_pars", string.Empty, WithPlus);
            param(ref result, T._Def_team, "_Def_team", string.Empty, WithPlus);
            param(ref result, T._Def_case, "_Def_case", string.Empty, WithPlus);
            param(ref result, T._RepairCase, "_RepairCase", string.Empty, WithPlus);
            param(ref result, T._RepairPars, "_RepairPars", string.Empty, WithPlus);
        }
        if(TeamCountParams)
        {
            param(ref result, T._TeamMAX, "_TeamMAX", string.Empty, WithPlus);
        }
        if(ArtefactInfo)
        {
            param(ref result, T._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, WithPlus);
            param(ref result, T._ArtefMagicMax, "_ArtefMagicMax", string.Empty, WithPlus);
            param(ref result, T._ArtefMagicPow, "_ArtefMagicRes", "%", WithPlus);
            param(ref result, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec", string.Empty), WithPlus, true);
        }
        if(ShipParams)
        {
            param(ref result, T._PrecissionOnUs, "_PrecissionOnUs", "%", WithPlus);
        }
        if(Effectivity)
        {
            param(ref result, T._ReqEffect_pars, "_ReqEffect_pars", string.Empty, WithPlus);
            param(ref result, T._ReqEffect_case, "_ReqEffect_case", string.Empty, WithPlus);
        }
        if(Zoom)
        {
            param(ref result, T._Zoom, "_Zoom", "x", WithPlus);
            param(ref result, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec", string.Empty), WithPlus, true);
        }
        if(mass)
        {
            result += "\n";
            param(ref result, T._Mass, "_Mass", string.Empty, false, true, true);
            param(ref result, T._Price_SELL.Get(), "_Price", string.Empty, false);
        }
        return result;
    }

    /// <summary>
    /// Adds Count units of catalogue item Type at location where. Once-only types are refused when
    /// the hold already has one. Otherwise the amount merges into the first live record of the same
    /// type and location, or takes the first empty record; true means the units were stored.
    /// </summary>
    public static bool AddTovarUNIVERSAL(int Type, int Count = 1, int where = 0, bool AUTOEQUIP = false, bool Upd_MainPanel = true)
    {
        Tovar TTT = Singleton.TowarsList.GetChild(Type).GetComponent<Tovar>();
        bool addTow = true;
        if (TTT._Type == AWE_global.SlotType.Case_color || TTT._Type == AWE_global.SlotType.Flag || TTT._Type == AWE_global.SlotType.Fraction || TTT._Type == AWE_global.SlotType.Herb ||
            TTT._Type == AWE_global.SlotType.decor_aura || TTT._Type == AWE_global.SlotType.decor_bort || TTT._Type == AWE_global.SlotType.decor_nose || TTT._Type == AWE_global.SlotType.decor_patch || TTT._Type == AWE_global.SlotType.decor_water ||
            TTT._Type == AWE_global.SlotType.Officer_Abordage || TTT._Type == AWE_global.SlotType.Officer_Canon || TTT._Type == AWE_global.SlotType.Officer_Parus )
        {
            // The check looks at the hold only (default location), even when adding to a storage.
            if (GetTowarCountUNIVERSAL(TTT._SysIndex) >= 1)
            {
                addTow = false;
            }
        }
        bool Found = false;
        if (addTow)
        {
            int IndxFound = -1;
            for (int i = 0; i < Unvrs_item_Count.Length; i++)
            {
                // Merge key is type plus location, so the same item in the hold and in a storage
                // are separate records.
                if (Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Towar[i].Get() == Type && Unvrs_item_Where[i].Get() == where)
                {
                    Unvrs_item_Count[i] += Count;
                    Found = true;
                    IndxFound = i;
                    break;
                }
            }
            if (!Found)
            {
                for (int i = 0; i < Unvrs_item_Count.Length; i++)
                {
                    // An empty record is one with count exactly 0; emptied records keep an old
                    // type value until reused.
                    if (Unvrs_item_Count[i].Get() == 0)
                    {
                        Unvrs_item_Towar[i].Set(Type);
                        Unvrs_item_Where[i].Set(where);
                        Unvrs_item_Count[i].Set(Count);
                        Found = true;
                        IndxFound = i;
                        break;
                    }
                }
            }



            // Auto-equip applies only to main-category items added to the hold. It uses the first
            // visible, empty main slot of the item's type whose neighbours within two positions do
            // not already hold this record.
            if (AUTOEQUIP && Found && TTT._PerkSlotCategory == 0 && where == 0)
            {
                for (int i = 0; i < Singleton.AllSlots_New.Length; i++)
                {
                    if (Singleton.AllSlots_New[i].EquipType == TTT._Type && Singleton.AllSlots_New[i].Auto_InedxNumber == Singleton.AllSlots_New[i].MyMainLink && Singleton.AllSlots_New[i].Visible && Singleton.AllSlots_eqindx[i].Get() < 0)
                    {
                        bool CantBeEquip = false;
                            // For example, if slot 10 holds record 12 and the units merged into
                            // record 12, slots 11 and 12 are skipped and slot 13 can take it.
                            if (i > 0 && Singleton.AllSlots_eqindx[i - 1].Get() == IndxFound)
                            {
                                CantBeEquip = true;
                            }
                            if (i > 1 && Singleton.AllSlots_eqindx[i - 2].Get() == IndxFound)
                            {
                                CantBeEquip = true;
                            }
                            if (i + 1 < Singleton.AllSlots_New.Length && Singleton.AllSlots_eqindx[i + 1].Get() == IndxFound)
                            {
                                CantBeEquip = true;
                            }
                            if (i + 2 < Singleton.AllSlots_New.Length && Singleton.AllSlots_eqindx[i + 2].Get() == IndxFound)
                            {
                                CantBeEquip = true;
                            }
                        if (!CantBeEquip)
                        {
                                Singleton.AllSlots_eqindx[i].Set(IndxFound);
                                // Newly equipped canonballs trigger a stat rebuild and let the HUD
                                // pick ammunition if none is set.
                                if(TTT._Type == AWE_global.SlotType.Canonballs)
                                {
                                    CalculateShipParametrs();
                                        NewControlling.singletone.SetAmunitionIfEmpty();
                                }
                                break;
                        }
                    }
                }
            }





            // No free record among the 1000: the notification names the hold or the storage
            // depending on where.
            if (!Found)
            {
                {
                    // The hold (where 0) gets the hold message, a town's storage the storage message.
                    if(where == 0)
                    {
                        H_Notify.AddNotify(H_Notify.singletone.Overload, 5.0f, false, H_Localization.GetTextLang("trum_no_place", string.Empty), false, false, false);

                    }
                    else
                    {
                        H_Notify.AddNotify(H_Notify.singletone.Overload, 5.0f, false, H_Localization.GetTextLang("sklad_no_place", string.Empty), false, false, false);
                    }
                }
            }
            else
            {
                // A successful canonball add refreshes the main panel unless Upd_MainPanel is
                // false.
                if(TTT._Type == AWE_global.SlotType.Canonballs)
                {
                    if(Upd_MainPanel)
                    {
                        NewControlling.singletone.UpdatemainPanel();
                    }
                }
            }
        }
        return Found;
    }

    /// <summary>
    /// Removes Count from the first record with this type and location holding at least Count;
    /// amounts are not split across records. Returns false when no single record qualifies.
    /// </summary>
    public static bool DecTowarUNIVERSAL(int Type, int Count = 1, int where = 0)
    {
        for (int i = 0; i < Unvrs_item_Count.Length; i++)
        {
            if(Unvrs_item_Towar[i].Get() == Type && Unvrs_item_Where[i].Get() == where && Unvrs_item_Count[i].Get() >= Count)
            {
                // For example, taking 5 from a record of 5 empties it: its type becomes -1, and if
                // it was in the hold, the first slot using it is cleared and stats are recomputed.
                Unvrs_item_Count[i] -= Count;
                if(Unvrs_item_Count[i].Get() <= 0)
                {
                    if(where == 0)
                    {
                        for (int j = 0; j < Singleton.AllSlots_eqindx.Length; j++)
                        {
                            if(Singleton.AllSlots_eqindx[j].Get() == i)
                            {
                                Singleton.AllSlots_eqindx[j].Set(-1);
                                CalculateShipParametrs();
                                break;
                            }
                        }
                    }
                    Unvrs_item_Towar[i].Set(-1);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the count of the first live record of this type at the location, or 0. A second
    /// record of the same type is not added.
    /// </summary>
    public static int GetTowarCountUNIVERSAL(int Type, int where = 0)
    {
        for (int i = 0; i < Unvrs_item_Count.Length; i++)
        {
            if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Towar[i].Get() == Type && Unvrs_item_Where[i].Get() == where)
            {
                return Unvrs_item_Count[i].Get();
            }
        }
        return 0;
    }

    /// <summary>
    /// Sums counts over every live record at the location whose item has this SlotType.
    /// </summary>
    public static int GetTowarCountTypeUNIVERSAL(AWE_global.SlotType what, int where = 0)
    {
        int total = 0;
        for (int i = 0; i < Unvrs_item_Count.Length; i++)
        {
            if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Where[i].Get() == where && Unvrs_item_Towar[i].Get() >= 0)
            {
                Tovar T = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                if(T._Type == what)
                {
                    total += Unvrs_item_Count[i].Get();
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Same as GetTowarCountTypeUNIVERSAL but counts only main-category (_PerkSlotCategory 0)
    /// items.
    /// </summary>
    public static int GetTowarCountTypeUNIVERSAL_notPerk(AWE_global.SlotType what, int where = 0)
    {
        int total = 0;
        for (int i = 0; i < Unvrs_item_Count.Length; i++)
        {
            if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Where[i].Get() == where && Unvrs_item_Towar[i].Get() >= 0)
            {
                Tovar T = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                if(T._Type == what && T._PerkSlotCategory == 0)
                {
                    total += Unvrs_item_Count[i].Get();
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Sums count × _TeamXP for the type; for example, 4 crew with 15 XP each gives 60.
    /// </summary>
    public static int GetTowarCountAsTeamXP(AWE_global.SlotType what, int where = 0)
    {
        int total = 0;
        for (int i = 0; i < Unvrs_item_Count.Length; i++)
        {
            if(Unvrs_item_Count[i].Get() > 0 && Unvrs_item_Where[i].Get() == where && Unvrs_item_Towar[i].Get() >= 0)
            {
                Tovar T = Singleton.TowarsList.GetChild(Unvrs_item_Towar[i].Get()).GetComponent<Tovar>();
                if(T._Type == what)
                {
                    total += Unvrs_item_Count[i].Get() * T._TeamXP;
                }
            }
        }
        return total;
    }




    /// <summary>
    /// Closes the item dialog. Any open hold/storage/market and team panels are refreshed first,
    /// and the main camera is restored unless the map is showing.
    /// </summary>
    public void HideEquipmentDialog()
    {
        if(Trum_managment_new.singletone.gameObject.activeSelf)
        {
            Trum_managment_new.singletone.RefreshMarket();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }

        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_Functions_FF.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);


        if(Team_managment_new.singletone.gameObject.activeSelf)
        {
            Team_managment_new.singletone.Refresh();
        }

        if(! NewGlobalMap.MapShowed)
        {
            H_camera.ChangeCamera("H_Camera_Main");
        }
    }
    #endregion
}
