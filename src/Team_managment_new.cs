/*
 * Drives a Unity crew panel: it shows how many crew items of each rank the player holds in three
 * rank groups plus a wounded group, and lets the player upgrade, heal or hire crew. Each button
 * handler changes the inventory through ConfigPanel and then calls Refresh, which rereads every
 * count, toggles icons, counters and buttons, recalculates the ship parameters and rewrites the
 * summary texts. Update watches for a horizontal swipe while in a town tavern and slides the panel
 * between two horizontal offsets kept in static fields. Awake stores the instance in singletone,
 * which the grade and heal handlers use to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class Team_managment_new : MonoBehaviour
{
    //----------Блоки-офицеров----------

    public GameObject Offic_block_parus;
    public GameObject Offic_block_abord;
    public GameObject Offic_block_canon;

    //----------Детальные информации при выборе эффективности---------

    public Text Effect_det_parus;
    public Text Effect_det_canon;

    //----------Динамический сдвиг-----------

    public static float TargOffsetX = 0;
    public static float OffsetX = 0;

    //---------МОД-Таверна-----------

    public static bool SetTabern = false;
    public static bool SetShipOnly = false;

    public GameObject TabernBG;
    public GameObject TabernBG_2;
    public GameObject TabernBG_3;

    public GameObject TabernArea;

    /// <summary>
    /// Assigned in Awake; if more than one instance wakes, the last one wins, and GradeIt and
    /// HealIt refresh that one.
    /// </summary>
    public static Team_managment_new singletone;
    public GameObject HireSalag;

    //----------Информация-о-Команде-------------

    public Text ___info_team_all_count;
    public Text ___info_team_effect_1;
    public Text ___info_team_effect_3;
    public Text ___info_team_Strelok;
    public Text ___info_team_Boec;
    public Text ___info_team_count_Wunded;
    public Text ___info_team_count_Wunded_title;

    public Image HealIcon;


    public Text ___info_team_xp_have;
    public Text ___info_team_xp_have_shadow;
    public Text ___info_team_medicine;
    public Text ___info_team_medicine_shadow;

    //----------Иконки-Команды-------------

    public Image[] team_hire;
    public Image[] team_rest;
    public Image[] team_wund;
    public Image[] team_paru;
    public Image[] team_abor;
    public Image[] team_case;

    //----------Цена-Команды-------------

    public Text[] price_hire;

    //----------Количество-Команды-------------

    public Text[] count_rest;
    public Text[] count_wund;
    public Text[] count_paru;
    public Text[] count_abor;
    public Text[] count_case;

    //------------Выгода инструменты по смене уровня, лечению и найму

    public GameObject DraggerPricer;
    public Slider Drag_Slider;
    public Text Drag_Count;
    public Image Drag_TovIcon;
    public Sprite PiastresPriceIcon;

    /// <summary>
    /// Shows the drag price tool with its slider capped at limitDrag and filled in the given
    /// direction. The icon is set only when the tool was hidden, so later calls during the same
    /// drag keep the icon chosen on the first call.
    /// </summary>
    public void ShowDragPricer(float CountFloat, int Count, Tovar TovarLink, Sprite TovSprite, int limitDrag, bool LeftToRight)
    {
        Drag_Slider.maxValue = limitDrag;

        if (LeftToRight)
            Drag_Slider.direction =Slider.Direction.LeftToRight;
         else
            Drag_Slider.direction = Slider.Direction.RightToLeft;
        



        // Blends the smooth count with the whole count, weighting the float three to one, so the
        // handle moves smoothly but leans toward the shown integer; CountFloat 2.4 and Count 3
        // give (7.2 + 3) / 4 = 2.55.
        Drag_Slider.value = (CountFloat * 3+ Count)/4;

        Drag_Count.text = Count.ToString();
        // Checked before DraggerPricer is activated below, so this branch runs only on the call
        // that first opens the tool.
        if (DraggerPricer.activeSelf == false)
        {
            Drag_TovIcon.gameObject.SetActive(true);
            Drag_TovIcon.sprite = ConfigPanel.GetIconTovar(TovarLink);        
        }

        DraggerPricer.SetActive(true);
    }

    public void HideDraggingPricer()
    {
        DraggerPricer.SetActive(false);
    }
    
    //------------Найм Пиратов

    public void HIRE_SALAG()
    {
        // Free slots are the team maximum minus all crew, wounded included; a team already over
        // the maximum gives a negative value, so every Need below is capped to it and nothing is
        // added.
        int MY_Abord_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
        int MY_Canon_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
        int MY_Parus_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
        int MY_Wund_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

        int All_Count = MY_Abord_Count + MY_Canon_Count + MY_Parus_Count + MY_Wund_Count;
        int free_slots = ConfigPanel.__TeamMAX - All_Count;

        // Tops up the cannon group to a third of the maximum first, then the sail group, then the
        // boarding group, each capped by the slots still free. With a maximum of 30, cannon 4,
        // sail 10, boarding 6 and wounded 2: free is 8, cannon gets 6, sail needs 0, boarding
        // needs 4 but gets the remaining 2.
        int Need = ConfigPanel.__TeamMAX / 3 - MY_Canon_Count;
        if (Need > free_slots) Need = free_slots;
        if (Need > 0)
        {
            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex,Need);
            free_slots -= Need;
        }

        Need = ConfigPanel.__TeamMAX / 3 - MY_Parus_Count;
        if (Need > free_slots) Need = free_slots;
        if (Need > 0)
        {
            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, Need);
            free_slots -= Need;
        }

        Need = ConfigPanel.__TeamMAX / 3 - MY_Abord_Count;
        if (Need > free_slots) Need = free_slots;
        if (Need > 0)
        {
            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, Need);
            free_slots -= Need;
        }





        // Counts are read again from the inventory after the additions rather than trusted from
        // free_slots, and any room still left goes to rank-1 boarding crew. With a maximum of 31,
        // each third is 10, so the last slot is filled here.
        MY_Abord_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
        MY_Canon_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
        MY_Parus_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
        MY_Wund_Count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

        All_Count = MY_Abord_Count + MY_Canon_Count + MY_Parus_Count + MY_Wund_Count;
        free_slots = ConfigPanel.__TeamMAX - All_Count;
        // When there is no room left the team stays as it is and only the refresh below runs.
        if (free_slots > 0)
        {
            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, free_slots);
            free_slots -= free_slots;
        }

        Refresh();
    }
    

    //------------Выгода инструменты-----------

    private int cnt_prs;
    private int cnt_abr;
    private int cnt_can;
    public static int cnt_wun;
    public static int cnt_summ;


    /// <summary>
    /// Set when a touch goes down in the tavern and cleared as soon as the gesture is resolved,
    /// cancelled by an open counter or turned into a drag.
    /// </summary>
    private bool SlideDetection = false;
    private void Update()
    {
        // Swipe switching works only while Events exists and the player is both in town and at the
        // tavern service; elsewhere a global drag hides the tavern area instead.
        if (Events.Singletone != null && Events.InTown_serv_tabern && Events.InTown)
        {
            if (H_input.Down[0])
                SlideDetection = true;

            // Runs after the touch-down check, so an open Universal_Counter cancels detection even
            // in the frame the touch began.
            if (ConfigPanel.Singleton.Universal_Counter.activeSelf)
                SlideDetection = false;

            if (SlideDetection)
            {
                // A drag of an item takes priority over a swipe, so the panel never slides while
                // something is being dragged.
                if (Dragable.GlobalDrag)
                    SlideDetection = false;
                else
                {
                    // Horizontal movement beyond 0.05 in either direction decides the view:
                    // rightward requests the tavern view, leftward the ship-only view, and either
                    // ends detection until the next touch-down.
                    if (H_input.delta[0].x > 0.05f)
                    {
                        SetTabern = true;
                        SetShipOnly = false;
                        SlideDetection = false;
                    }

                    if (H_input.delta[0].x < -0.05f)
                    {
                        SetTabern = false;
                        SetShipOnly = true;
                        SlideDetection = false;
                    }
                }
            }
            
        }
        else if (Dragable.GlobalDrag)
                TabernArea.SetActive(false);



        // The flags are turned into a target and cleared here, in the same frame, whether they
        // came from the swipe above or from other code.
        if (SetTabern)
        {
            SetTabern = false;
            TargOffsetX = 0;
        }

        if (SetShipOnly)
        {
            SetShipOnly = false;
            TargOffsetX = 410;
        }

        // The easing runs only while the offset differs from the target; the resulting value is
        // copied into the X of the anchored position, leaving Y and Z untouched.
        if (OffsetX != TargOffsetX)
        {
            H_math.Flow(ref OffsetX, TargOffsetX, 1,2);
            H_math.Flow(ref OffsetX, TargOffsetX, 1,2);
            H_math.Fade(ref OffsetX, TargOffsetX, 5);
            Vector3 A = GetComponent<RectTransform>().anchoredPosition;
            A.x = OffsetX;
            GetComponent<RectTransform>().anchoredPosition = A;
        }
    }


    //------------------------Кнопки Прокачки и Лечения на каждой ячейки матросов-------------------------------


    public GameObject[] GradeButtons;
    public GameObject[] HealButtons;

    /// <summary>
    /// index runs 0 to 11 in three groups of four: 0 to 3 sail, 4 to 7 boarding, 8 to 11 cannon,
    /// each position being the rank being raised from. The XP cost is that position plus one, so
    /// index 6 costs 3 points and turns one A3 into one A4.
    /// </summary>
    public void GradeIt(int index)
    {
        //Меняем очки-опыта
        int cos_temp = 1;
        // These costs match the thresholds Refresh uses to show GradeButtons, so a visible button
        // always has enough points for its own cost.
        if ((index == 1) || (index == 5) || (index == 9))
            cos_temp = 2;
        if ((index == 2) || (index == 6) || (index == 10))
            cos_temp = 3;
        if ((index == 3) || (index == 7) || (index == 11))
            cos_temp = 4;

        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, cos_temp);


        int To_id = -1;     //если мы улучшаем команду эффективности
        if (index == 0)
            To_id = TowarListLoad.TEAM_rank_P2._SysIndex;
        if (index == 1)
            To_id = TowarListLoad.TEAM_rank_P3._SysIndex;
        if (index == 2)
            To_id = TowarListLoad.TEAM_rank_P4._SysIndex;
        if (index == 3)
            To_id = TowarListLoad.TEAM_rank_P5._SysIndex;

        if (index == 4)
            To_id = TowarListLoad.TEAM_rank_A2._SysIndex;
        if (index == 5)
            To_id = TowarListLoad.TEAM_rank_A3._SysIndex;
        if (index == 6)
            To_id = TowarListLoad.TEAM_rank_A4._SysIndex;
        if (index == 7)
            To_id = TowarListLoad.TEAM_rank_A5._SysIndex;

        if (index == 8)
            To_id = TowarListLoad.TEAM_rank_C2._SysIndex;
        if (index == 9)
            To_id = TowarListLoad.TEAM_rank_C3._SysIndex;
        if (index == 10)
            To_id = TowarListLoad.TEAM_rank_C4._SysIndex;
        if (index == 11)
            To_id = TowarListLoad.TEAM_rank_C5._SysIndex;

        ConfigPanel.AddTovarUNIVERSAL(To_id, 1, 0, false, true);
        // Removes one crew item of the rank below by taking To_id minus one, which relies on each
        // group's rank indices being consecutive in TowarListLoad.
        ConfigPanel.DecTowarUNIVERSAL(To_id - 1);

        // Shows the spent points as a negative number next to the XP icon for 3 seconds.
        H_Notify.AddNotify(H_Notify.singletone.XP_Icon,3f,false,"-" + cos_temp.ToString());

        singletone.Refresh();
    }


    /// <summary>
    /// index 1 to 5 is the wounded rank; rank 5 costs two medicine items and the others one,
    /// matching the threshold Refresh uses for the fifth heal button.
    /// </summary>
    public void HealIt(int index)
    {
        int cosval = 1;
        if (index == 5)
            cosval = 2;

        //Определяем тип раненого матроса
        int ID_Wund = -1;
        if (index == 1)
            ID_Wund = TowarListLoad.TEAM_rank_Wund1._SysIndex;
        if (index == 2)
            ID_Wund = TowarListLoad.TEAM_rank_Wund2._SysIndex;
        if (index == 3)
            ID_Wund = TowarListLoad.TEAM_rank_Wund3._SysIndex;
        if (index == 4)
            ID_Wund = TowarListLoad.TEAM_rank_Wund4._SysIndex;
        if (index == 5)
            ID_Wund = TowarListLoad.TEAM_rank_Wund5._SysIndex;
        
        int ID_Norm = -1;
        bool For_Abord = false;
        bool For_Parus = false;
        bool For_Case = true;
        // Picks the group the healed sailor rejoins. MinInitEff becomes the lower of sail and
        // cannon effectiveness, skipping any below 0.01; if the boarding group has 1 to 4 members
        // it is forced to 70 instead. Sail 0.6, cannon 0.9 and ten boarders give sail; the same
        // with three boarders give boarding.
        float MinInitEff = 1000;

        int AbordCount = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
        if (ConfigPanel.Efective_Parus < MinInitEff)
        {
            if (ConfigPanel.Efective_Parus >= 0.01f)
                MinInitEff = ConfigPanel.Efective_Parus;
        }

        if (ConfigPanel.Efective_Case < MinInitEff)
        {
            if (ConfigPanel.Efective_Case >= 0.01f)
                MinInitEff = ConfigPanel.Efective_Case;
        }

        // Runs after both effectiveness checks, so a small boarding group overrides whichever
        // effectiveness was lowest.
        if (AbordCount < 5)
        {
            if (AbordCount >= 1)
                MinInitEff = 70;
        }

      
        // Sail is tested first, so a tie with cannon goes to sail. When nothing matches, for
        // example both effectiveness values below 0.01 with no boarders, the flags keep their
        // start values and the sailor joins the cannon group.
        if (ConfigPanel.Efective_Parus == MinInitEff)
        {
            For_Parus = true;
            For_Abord = false;
            For_Case = false;
        }

        else if (ConfigPanel.Efective_Case == MinInitEff)
        {
            For_Parus = false;
            For_Abord = false;
            For_Case = true;
        }

        else if (MinInitEff == 70f)
        {
            For_Parus = false;
            For_Abord = true;
            For_Case = false;
        }
        

        if (For_Abord)
        {
            if (index == 1)
                ID_Norm = TowarListLoad.TEAM_rank_A1._SysIndex;
            if (index == 2)
                ID_Norm = TowarListLoad.TEAM_rank_A2._SysIndex;
            if (index == 3)
                ID_Norm = TowarListLoad.TEAM_rank_A3._SysIndex;
            if (index == 4)
                ID_Norm = TowarListLoad.TEAM_rank_A4._SysIndex;
            if (index == 5)
                ID_Norm = TowarListLoad.TEAM_rank_A5._SysIndex;
        }

        else if (For_Case)
        {
            if (index == 1)
                ID_Norm = TowarListLoad.TEAM_rank_C1._SysIndex;
            if (index == 2)
                ID_Norm = TowarListLoad.TEAM_rank_C2._SysIndex;
            if (index == 3)
                ID_Norm = TowarListLoad.TEAM_rank_C3._SysIndex;
            if (index == 4)
                ID_Norm = TowarListLoad.TEAM_rank_C4._SysIndex;
            if (index == 5)
                ID_Norm = TowarListLoad.TEAM_rank_C5._SysIndex;
        }

        else if (For_Parus)
        {
            if (index == 1)
                ID_Norm = TowarListLoad.TEAM_rank_P1._SysIndex;
            if (index == 2)
                ID_Norm = TowarListLoad.TEAM_rank_P2._SysIndex;
            if (index == 3)
                ID_Norm = TowarListLoad.TEAM_rank_P3._SysIndex;
            if (index == 4)
                ID_Norm = TowarListLoad.TEAM_rank_P4._SysIndex;
            if (index == 5)
                ID_Norm = TowarListLoad.TEAM_rank_P5._SysIndex;
        }



        // The Efective values used above come from the last ship recalculation that Refresh ran,
        // not from this heal.
        ConfigPanel.AddTovarUNIVERSAL(ID_Norm, 1, 0, false, false);
        ConfigPanel.DecTowarUNIVERSAL(ID_Wund);
        // The first price item of rank-1 wounded is the medicine item; Refresh shows the same
        // item's count and uses it to enable the heal buttons.
        ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, cosval);

        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7F, false, "-" + cosval.ToString());
        singletone.Refresh();

        //-----------Звук Лечения
        H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound, Vector3.zero, 0.6f, 3f, 25);

    }

    /// <summary>
    /// Rereads every rank count, rebuilds the group totals and all visibility from them, so it must
    /// run after each inventory change; OnEnable also calls it, but only when T_Core.MyShip exists
    /// because the boarding line below dereferences it.
    /// </summary>
    public void Refresh()
    {
        int[] MY_parusi = new int[5] {  ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex) ,
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex),
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex) };

        cnt_prs = 0;

        int[] MY_abordagi = new int[5] {  ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex) ,
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex),
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex) };

        cnt_abr = 0;

        int[] MY_cannoiri = new int[5] {  ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex) ,
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex),
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex) };

        cnt_can = 0;

        int[] MY_wounded = new int[5] {  ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex) ,
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex),
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex) };

        cnt_wun = 0;
        //-------------Указываем задействованные тавары--------------

        team_rest[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A2;
        team_rest[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A3;
        team_rest[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A4;
        team_rest[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A5;

        // Each icon's Dragable is bound again to its rank item on every refresh; team_rest was
        // bound above to A2 through A5, the same ranks RefreshTabern counts for those slots.
        team_abor[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A1;
        team_abor[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A2;
        team_abor[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A3;
        team_abor[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A4;
        team_abor[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A5;

        team_case[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C1;
        team_case[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C2;
        team_case[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C3;
        team_case[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C4;
        team_case[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C5;

        team_paru[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P1;
        team_paru[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P2;
        team_paru[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P3;
        team_paru[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P4;
        team_paru[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P5;

    



        // Each rank slot a from 0 to 4 shows its icon and counter only when the count is above
        // zero, and adds the count to its group total whether shown or not.
        for (int a = 0; a < 5; a++)
        {

            if (MY_parusi[a] > 0)
            {
                team_paru[a].gameObject.SetActive(true);
                count_paru[a].gameObject.SetActive(true);
                count_paru[a].text = MY_parusi[a].ToString();
            }
            else
            {
                team_paru[a].gameObject.SetActive(false);
                count_paru[a].gameObject.SetActive(false);
            }
            cnt_prs += MY_parusi[a];


            if (MY_abordagi[a] > 0)
            {
                team_abor[a].gameObject.SetActive(true);
                count_abor[a].gameObject.SetActive(true);
                count_abor[a].text = MY_abordagi[a].ToString();
            }
            else
            {
                team_abor[a].gameObject.SetActive(false);
                count_abor[a].gameObject.SetActive(false);
            }
            cnt_abr += MY_abordagi[a];


            if (MY_cannoiri[a] > 0)
            {
                team_case[a].gameObject.SetActive(true);
                count_case[a].gameObject.SetActive(true);
                count_case[a].text = MY_cannoiri[a].ToString();
            }
            else
            {
                team_case[a].gameObject.SetActive(false);
                count_case[a].gameObject.SetActive(false);

            }
            cnt_can += MY_cannoiri[a];


            if (MY_wounded[a] > 0)
            {
               
                team_wund[a].gameObject.SetActive(true);
                count_wund[a].gameObject.SetActive(true);
                count_wund[a].text = MY_wounded[a].ToString();
            }
            else
            {
                team_wund[a].gameObject.SetActive(false);
                count_wund[a].gameObject.SetActive(false);
            }
            cnt_wun += MY_wounded[a];

        }



      
        



        //--------------Активируем или отключаем кнопки ПРОКАЧКИ матросов

        int MyPoint = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.XP_poin);
        // Grade button visibility depends on the icon state set by the loop above, so this must
        // follow it. The fifth rank has no grade button, and each button needs as many points as
        // its GradeIt cost.
        GradeButtons[0].SetActive((team_paru[0].gameObject.activeSelf && !(MyPoint < 1)));
        GradeButtons[1].SetActive((team_paru[1].gameObject.activeSelf && !(MyPoint < 2)));
        GradeButtons[2].SetActive((team_paru[2].gameObject.activeSelf && !(MyPoint < 3)));
        GradeButtons[3].SetActive((team_paru[3].gameObject.activeSelf && !(MyPoint < 4)));

        GradeButtons[4].SetActive((team_abor[0].gameObject.activeSelf && !(MyPoint < 1)));
        GradeButtons[5].SetActive((team_abor[1].gameObject.activeSelf && !(MyPoint < 2)));
        GradeButtons[6].SetActive((team_abor[2].gameObject.activeSelf && !(MyPoint < 3)));
        GradeButtons[7].SetActive((team_abor[3].gameObject.activeSelf && !(MyPoint < 4)));

        GradeButtons[8].SetActive((team_case[0].gameObject.activeSelf && !(MyPoint < 1)));
        GradeButtons[9].SetActive((team_case[1].gameObject.activeSelf && !(MyPoint < 2)));
        GradeButtons[10].SetActive((team_case[2].gameObject.activeSelf && !(MyPoint < 3)));
        GradeButtons[11].SetActive((team_case[3].gameObject.activeSelf && !(MyPoint < 4)));


        //--------------Активируем или отключаем кнопки ЛЕЧЕНИЯ матросов
        int MYHeals = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex);
        // The first four wounded ranks need one medicine item to heal and the fifth needs two, as
        // in HealIt.
        HealButtons[0].SetActive((team_wund[0].gameObject.activeSelf && !(MYHeals < 1)));
        HealButtons[1].SetActive((team_wund[1].gameObject.activeSelf && !(MYHeals < 1)));
        HealButtons[2].SetActive((team_wund[2].gameObject.activeSelf && !(MYHeals < 1)));
        HealButtons[3].SetActive((team_wund[3].gameObject.activeSelf && !(MYHeals < 1)));
        HealButtons[4].SetActive((team_wund[4].gameObject.activeSelf && !(MYHeals < 2)));





        ___info_team_xp_have.text = ___info_team_xp_have_shadow.text = H_Localization.GetTextLang("XP_point") + "\n" + MyPoint.ToString();
        ___info_team_medicine.text = ___info_team_medicine_shadow.text = H_Localization.GetTextLang(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._ID) + "\n" + MYHeals.ToString();

        // Total crew counts the wounded too. The ship parameters are recalculated next, before the
        // effectiveness and XP fields are read below, so those texts show values for the current
        // team.
        cnt_summ = cnt_prs + cnt_can + cnt_abr + cnt_wun;




        //----------пересчитывем характеристики корабля
        ConfigPanel.CalculateShipParametrs(true);






        if (cnt_wun > 0)
        {
            ___info_team_count_Wunded.text = cnt_wun.ToString();
            ___info_team_count_Wunded.enabled = true;
            ___info_team_count_Wunded_title.enabled = true;
        }
        else
        {
            ___info_team_count_Wunded.enabled = false;
            ___info_team_count_Wunded_title.enabled = false;

        }
        ___info_team_all_count.text = cnt_summ.ToString() + "/" + ConfigPanel.__TeamMAX;

        // Effectiveness is shown as a rounded percentage, so 0.734 reads 73%; when no sail XP is
        // required the text is simply 0%.
        if (ConfigPanel.__ReqEffect_pars > 0)
            ___info_team_effect_1.text = Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100).ToString() + "%";
        else
            ___info_team_effect_1.text = "0%";

        // Shooters fill at most half the length of the boarding crew array, and fighters are the
        // boarders left over once shooters are full. With a length of 12 and nine boarders the
        // texts read 6 / 6 and 3; with four boarders they read 4 / 6 and 0.
        int AbordBoard = T_Core.MyShip.BoardingMAIN._CrewAsCrew.Length / 2;
        int Streloks = cnt_abr;
        if (Streloks > AbordBoard)
            Streloks = AbordBoard;

        ___info_team_Strelok.text = Streloks.ToString() + " / " + AbordBoard.ToString();

        if (Streloks >= AbordBoard)
        {
            ___info_team_Boec.text = (cnt_abr - Streloks).ToString();
        }
        else
            ___info_team_Boec.text = "0";




        if (ConfigPanel.__ReqEffect_case > 0)
            ___info_team_effect_3.text = Mathf.RoundToInt(ConfigPanel.Efective_Case * 100).ToString() + "%";
        else
            ___info_team_effect_3.text = "0%";





        // Outside town the hire button keeps whatever state it had; in town it shows only at the
        // tavern and while the team is below its maximum.
        if (Events.InTown)
        {
            HireSalag.SetActive(((cnt_summ < ConfigPanel.__TeamMAX) && Events.InTown_serv_tabern));

        }

        // Each detail text shows the team XP against the requirement for that group.
        Effect_det_parus.text = ConfigPanel.__TeamXP_pars.ToString() + " / " + ConfigPanel.__ReqEffect_pars.ToString();
        Effect_det_canon.text = ConfigPanel.__TeamXP_case.ToString() + " / " + ConfigPanel.__ReqEffect_case.ToString();
    }

    



    //---------Таверна-----------
    public void RefreshTabern()
    {
        // RefreshTabern fills the tavern side: resting boarders stored for the town and the hire
        // offers on sale there; outside the tavern it hides both.
        if ((Events.Singletone != null) && (Events.InTown_serv_tabern == true))
        {
            


            // Counts ranks A2 to A5 held under Events.InTown_SAVEINDEX, one for each of the four
            // team_rest slots bound in Refresh.
            int[] MY_wounded = new int[4] {  ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Events.InTown_SAVEINDEX) ,
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Events.InTown_SAVEINDEX), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Events.InTown_SAVEINDEX), 
                                         ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Events.InTown_SAVEINDEX)};

            bool inTownHasP2 = false;
            bool inTownHasP3 = false;
            bool inTownHasP4 = false;


            // Hire slots 0, 1 and 2 map to ranks P2, P3 and P4 and show only when the town sale
            // list holds that exact item reference; duplicates in the list change nothing.
            for (int i = 0; i < Events.InTown_sale_list.Length; i++)
            {
                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2)
                    inTownHasP2 = true;
                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3)
                    inTownHasP3 = true;
                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4)
                    inTownHasP4 = true;
            }

            team_hire[0].gameObject.SetActive(inTownHasP2);
            price_hire[0].gameObject.SetActive(inTownHasP2);
            team_hire[1].gameObject.SetActive(inTownHasP3);
            price_hire[1].gameObject.SetActive(inTownHasP3);
            team_hire[2].gameObject.SetActive(inTownHasP4);
            price_hire[2].gameObject.SetActive(inTownHasP4);      


            for (int a = 0; a < 4; a++)
            {
              

                if (MY_wounded[a] > 0)
                {

                    team_rest[a].gameObject.SetActive(true);
                    count_rest[a].gameObject.SetActive(true);
                    count_rest[a].text = MY_wounded[a].ToString();
                }
                else
                {
                    team_rest[a].gameObject.SetActive(false);
                    count_rest[a].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Hides all four rest slots; the hire arrays are used only with indices 0 to 2, so the
            // fourth pass skips them.
            for (int a = 0; a < 4; a++)
            {
                
                team_rest[a].gameObject.SetActive(false);
                count_rest[a].gameObject.SetActive(false);
                if (a != 3)
                {
                    team_hire[a].gameObject.SetActive(false);
                    price_hire[a].gameObject.SetActive(false);
                }


            }
        }
    }





    //------------------------Часть команды являющаяся офицерами. Добавило визуальную логику их отображения---------------------------------------

    private void Refresh_Block_officerst_visiblity()
    {
        // Each officer block is shown only when at least one officer of its slot type is held.
        int officParus = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Parus);
        int officAbord = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Abordage);
        int officCanon = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Canon);

        Offic_block_parus.SetActive((officParus != 0));
        Offic_block_abord.SetActive((officAbord != 0));
        Offic_block_canon.SetActive((officCanon != 0));
    }


    /// <summary>
    /// All three refreshes are skipped while there is no ship, so the panel keeps its previous
    /// contents until it is enabled again with one.
    /// </summary>
    void OnEnable()
    {
        if (T_Core.MyShip != null)
        {
            Refresh();
            RefreshTabern();
            Refresh_Block_officerst_visiblity();
        }
      
    }

    /// <summary>
    /// Runs before OnEnable, so singletone is already set by the time any handler calls its
    /// Refresh.
    /// </summary>
    private void Awake()
    {
        singletone = this;
    }
}
