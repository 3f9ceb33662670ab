/*
 * Drives a faction window that opens in town. CallWindow reads the town's faction into the
 * fraction field and fills in the description, flag, reputation text, colour and bar. It also
 * marks each quest slot as available, locked or taken by scanning the event list. Run_QWEST takes
 * a slot number and uses that stored fraction to build the quest's event ID and switch the event
 * on, so CallWindow has to run first. CALL_SPEC runs one faction service chosen by a numeric code,
 * changing state held in static ConfigPanel inventory and money, Fractions reputation and the
 * Events list.
 */
using UnityEngine;
using UnityEngine.UI;
using static AWE_global;

// Окно заказа квестов у фракций
public class QWEST_window : MonoBehaviour {

    public static QWEST_window singletone;

    public GameObject MyWindow;
    public Text Frac_describe;
    public Text Frac_specialization;
    public Image FlagOnTop;
    public Text ReputatoionText;
    public Text ReputatoionPoints;
    public Slider ReputatoionBar;
    /// <summary>
    /// The three quest arrays are indexed in parallel by quest slot; CallWindow walks qwests_titles
    /// and uses the same index on the button and label arrays, so those must be at least as long.
    /// </summary>
    public Text[] qwests_titles;
    public Button[] qwests_buttons;
    public Text[] qwests_available;
    /// <summary>
    /// Indexed by faction number 0 to 8; null entries are allowed and skipped, and only the entry
    /// for the current faction is turned on.
    /// </summary>
    public GameObject[] Fraction_spec_button;
    /// <summary>
    /// Shows current artefact energy as a 0..1 fraction of the maximum.
    /// </summary>
    public Slider Artef_energy;
    public Text Bank_output;

    /// <summary>
    /// Faction of the town the window was last filled for; it stays -1 until CallWindow passes its
    /// town check, and Run_QWEST builds its event ID from it.
    /// </summary>
    private int fraction = -1;

    /// <summary>
    /// Number is the zero-based quest slot and the ID uses Number + 1, so fraction 3 and slot 0
    /// give "Frac_3_1", the same ID CallWindow uses for the slot's title and taken check.
    /// </summary>
    public void Run_QWEST(int Number)
    {
        string qwestID = "Frac_" + fraction.ToString() + "_" + (Number + 1).ToString();
        bool found = false;

        // Only the first event whose ID matches is started; the loop breaks right after it.
        for (int i = 0; i < Events.Singletone.NewEventsList.Length; i++)
        {
            if (Events.Singletone.NewEventsList[i].ID == qwestID)
            {
                // The window is hidden and, when the pirate animation object exists, it is shown
                // with the NPC camera before the event starts.
                MyWindow.SetActive(false);
                if (PirateAnimation.singletone != null)
                {
                    PirateAnimation.singletone.gameObject.SetActive(true);
                    H_camera.ChangeCamera("CameraNPC");
                }

                // The event is enabled and its execution counters cleared before
                // NEW_DisablingEnablingEventsPoint, so the quest starts from its beginning; the
                // enable flag set here is also what CallWindow reads later to mark the slot taken.
                Events.Singletone.NewEventsList[i].ENABLE.Set(1);
                Events.Singletone.NewEventsList[i].EXE.Set(0);
                Events.Singletone.NewEventsList[i].debug_EXE = 0;
                Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.Singletone.NewEventsList[i], false, true);
                found = true;
                break;
            }
        }

        // The button is locked at once, matching what CallWindow shows on the next opening, and
        // the panel's count of open quests is refreshed.
        if (found)
        {
            qwests_buttons[Number].interactable = false;
            qwests_available[Number].text = H_Localization.GetTextLang("Taken", string.Empty);
            ConfigPanel.Singleton.CountAvailableQwests();
        }
        else
        {
            // A missing event only shows a message; the window stays open and the button stays
            // clickable.
            H_Message.ShowMessage("No such qwest in events list:\n" + qwestID, "ok", null);
        }
    }

    /// <summary>
    /// func picks the service: 0 repair and ammo, 1 crew for an artefact chance, 2 artefact energy,
    /// 3 promotion, 5 deposit, 55 withdrawal, 6 ammo, 7 reputation, 8 healing. Other values, such
    /// as 4, do nothing.
    /// </summary>
    public void CALL_SPEC(int func)
    {
        if (func == 0)
        {
            // Ремонт до 70% и пополнение бесплатных снарядов
            if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
                T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.7f));
            // Same rule as the hull check above: sail HP below 70 percent of its maximum is raised
            // to that value, so a maximum of 500 with 200 HP gives 350, while 400 HP is left
            // alone.
            if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
                T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.7f));

            // Ship parameters are recalculated after the HP change, and only then is the repair
            // panel's progress bar refreshed, so it reads the new values.
            ConfigPanel.CalculateShipParametrs(true);
            Services_Repair.singletone.ProgerssbarChanging();

            // Free ammo is counted in both inventory 0 and the town's storage, and only the
            // shortfall up to 200 is added to inventory 0; holding 120 and 30 gives +50.
            int ammoCount = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, 0);
            ammoCount += ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex);
            int ammoToAdd = 200 - ammoCount;
            if (ammoToAdd != 0)
            {
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + ammoToAdd.ToString() + " ", false, false, true);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, ammoToAdd, 0, false, false);
            }
        }
        else if (func == 1)
        {
            // Обмен опытной команды на случайный артефакт
            int total = 0;
            // Counts of each crew type at ranks 2 to 5; rank 1 is not read, so only experienced
            // crew count toward the 12 needed.
            int a2 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
            int a3 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
            int a4 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
            int a5 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
            int c2 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
            int c3 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
            int c4 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
            int c5 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
            int p2 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
            int p3 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
            int p4 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
            int p5 = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
            total = a2 + a3 + a4 + a5 + c2 + c3 + c4 + c5 + p2 + p3 + p4 + p5;

            if (total < 12)
            {
                H_Message.ShowMessage("no_xp_team", "ok", null);
            }
            else
            {
                int lost2 = 0;
                int lost3 = 0;
                int lost4 = 0;
                int lost5 = 0;
                // Nine crew are removed, highest rank first and within a rank in the order A, C,
                // P, each count clamped to what is still owed. With a5 = 4, c5 = 2 and p4 = 10 the
                // code takes 4, 2, then 3 from p4, so lost5 = 6 and lost4 = 3. Since total is at
                // least 12 here, all nine are always taken.
                int remaining = 9;

                if (a5 != 0 && remaining != 0)
                {
                    if (a5 > remaining) a5 = remaining;
                    lost5 += a5;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, a5, 0);
                    remaining -= a5;
                }
                if (c5 != 0 && remaining != 0)
                {
                    if (c5 > remaining) c5 = remaining;
                    lost5 += c5;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, c5, 0);
                    remaining -= c5;
                }
                if (p5 != 0 && remaining != 0)
                {
                    if (p5 > remaining) p5 = remaining;
                    lost5 += p5;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, p5, 0);
                    remaining -= p5;
                }
                if (a4 != 0 && remaining != 0)
                {
                    if (a4 > remaining) a4 = remaining;
                    lost4 += a4;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, a4, 0);
                    remaining -= a4;
                }
                if (c4 != 0 && remaining != 0)
                {
                    if (c4 > remaining) c4 = remaining;
                    lost4 += c4;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, c4, 0);
                    remaining -= c4;
                }
                if (p4 != 0 && remaining != 0)
                {
                    if (p4 > remaining) p4 = remaining;
                    lost4 += p4;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, p4, 0);
                    remaining -= p4;
                }
                if (a3 != 0 && remaining != 0)
                {
                    if (a3 > remaining) a3 = remaining;
                    lost3 += a3;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, a3, 0);
                    remaining -= a3;
                }
                if (c3 != 0 && remaining != 0)
                {
                    if (c3 > remaining) c3 = remaining;
                    lost3 += c3;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, c3, 0);
                    remaining -= c3;
                }
                if (p3 != 0 && remaining != 0)
                {
                    if (p3 > remaining) p3 = remaining;
                    lost3 += p3;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, p3, 0);
                    remaining -= p3;
                }
                if (a2 != 0 && remaining != 0)
                {
                    if (a2 > remaining) a2 = remaining;
                    lost2 += a2;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, a2, 0);
                    remaining -= a2;
                }
                if (c2 != 0 && remaining != 0)
                {
                    if (c2 > remaining) c2 = remaining;
                    lost2 += c2;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, c2, 0);
                    remaining -= c2;
                }
                if (p2 != 0 && remaining != 0)
                {
                    if (p2 > remaining) p2 = remaining;
                    lost2 += p2;
                    ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, p2, 0);
                    remaining -= p2;
                }

                // Losses are reported per rank, each with the A-type icon of that rank whatever
                // type was removed.
                if (lost2 > 0)
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + lost2, false, true, false);
                if (lost3 > 0)
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + lost3, false, true, false);
                if (lost4 > 0)
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + lost4, false, true, false);
                if (lost5 > 0)
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + lost5, false, true, false);

                // Integer Random.Range excludes its upper bound, so the roll is 1 to 99 and 10 of
                // those 99 values find an artefact; the crew is spent either way.
                if (Random.Range(1, 100) <= 10)
                {
                    H_Message.ShowMessage("found_something", "ok", null);

                    Tovar artefact = null;
                    // Children of the panel's goods list are drawn at random until one of type
                    // Artefact comes up, so artefact is set whenever the loop exits.
                    while (true)
                    {
                        int childIndex = Random.Range(0, ConfigPanel.Singleton.TowarsList.childCount - 1);
                        Tovar candidate = ConfigPanel.Singleton.TowarsList.GetChild(childIndex).GetComponent<Tovar>();
                        if (candidate._Type == SlotType.Artefact)
                        {
                            artefact = candidate;
                            break;
                        }
                    }

                    if (artefact != null)
                    {
                        ConfigPanel.AddTovarUNIVERSAL(artefact._SysIndex, 1, 0, false, false);
                        H_Notify.AddNotify(artefact.spriteIcon, 7f, false, "+1", false, false, true);
                    }
                }
                else
                {
                    H_Message.ShowMessage("nothing_found", "ok", null);
                }
            }
        }
        else if (func == 2)
        {
            // Восстановление энергии артефактов
            ConfigPanel.__ArtefMagicCUR = ConfigPanel.__ArtefMagicMax;
            // The slider is set full to match the refilled energy, the value is saved under its
            // key, and artefact controls are rechecked so they reflect the new energy.
            Artef_energy.value = 1f;
            H_Core.SAVE_int("G95nhd4", ConfigPanel.__ArtefMagicCUR);
            NewControlling.singletone.CheckArtefactEnabing();
        }
        else if (func == 3)
        {
            // Повышение новичков до третьего ранга
            int promoted = 0;
            // Rank 1 and rank 2 crew of each type move to rank 3 of the same type; promoted sums
            // every unit moved, so 3 A1 and 2 C2 give +5.
            int count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, count, 0, false, true);
            }
            count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, count, 0, false, true);
            }
            count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, count, 0, false, true);
            }
            count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, count, 0, false, true);
            }
            count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, count, 0, false, true);
            }
            count = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
            if (count > 0)
            {
                promoted += count;
                ConfigPanel.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, count, 0);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, count, 0, false, true);
            }

            if (promoted == 0)
            {
                H_Message.ShowMessage("no_slabak", "ok", null);
            }
            else
            {
                // The notification uses the third team_case image, and the team view is redrawn to
                // show the new ranks.
                H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + promoted.ToString(), false, false, true);
                Team_managment_new.singletone.Refresh();
            }
        }
        else if (func == 5)
        {
            // Вклад в банк
            int amount = ConfigPanel.Piastr.Get();
            // A deposit moves at most 1000 per call and keeps the deposit at 15000 or less; with
            // 3000 in hand and 14500 deposited, amount goes 3000, then 1000, then 500.
            if (amount > 1000)
                amount = 1000;
            if (ConfigPanel.Deposite.Get() + amount > 15000)
                amount = 15000 - ConfigPanel.Deposite.Get();

            if (amount != 0)
            {
                ConfigPanel.ChangePiastr(-amount);
                ConfigPanel.Deposite += amount;
                Bank_output.text = ConfigPanel.Deposite.Get().ToString();
            }
        }
        else if (func == 55)
        {
            // Снятие из банка
            int amount = ConfigPanel.Deposite.Get();
            // A withdrawal pays at most 1000 per call; with 2500 deposited it pays 1000 and leaves
            // 1500.
            if (amount > 1000)
                amount = 1000;

            ConfigPanel.ChangePiastr(amount);
            ConfigPanel.Deposite -= amount;
            Bank_output.text = ConfigPanel.Deposite.Get().ToString();
        }
        else if (func == 6)
        {
            // Same top-up as service 0 but for the other free-ammo item and a target of 30 across
            // inventory 0 and the town's storage.
            int ammoCount = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, 0);
            ammoCount += ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, Events.Town_Event.SaveIndex);
            int ammoToAdd = 30 - ammoCount;
            if (ammoToAdd != 0)
            {
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + ammoToAdd.ToString() + " ", false, false, true);
                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, ammoToAdd, 0, false, false);
            }
        }
        else if (func == 7)
        {
            // Улучшение отношений со случайной фракцией
            int targetFrac = -1;
            // Random.Range(0, 9) draws 0 to 8; factions 1 and 7 are skipped, and a faction must be
            // under 950 reputation. When none of the eligible factions is below 950, targetFrac
            // becomes -1 and nothing is bought.
            while (true)
            {
                targetFrac = Random.Range(0, 9);
                if (targetFrac != 1 && targetFrac != 7 && targetFrac != 9 && Fractions.Frac2Player[targetFrac].Get() < 950)
                    break;

                bool allMaxed = true;
                for (int f = 0; f < 9; f++)
                {
                    if (f != 1 && f != 7 && f != 9 && Fractions.Frac2Player[f].Get() < 950)
                    {
                        allMaxed = false;
                        break;
                    }
                }
                if (allMaxed)
                {
                    targetFrac = -1;
                    break;
                }
            }

            // Money is checked only after a target exists; a purchase raises that faction by 15 to
            // 74, lowers faction 7 by 5 and costs 500.
            if (targetFrac != -1 && ConfigPanel.PiastrEnought(500, true))
            {
                Fractions.ChangeFrac2Player(targetFrac, Random.Range(15, 75));
                Fractions.ChangeFrac2Player(7, -5);
                ConfigPanel.ChangePiastr(-500);
                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "-500", false, true, false);
            }
        }
        else if (func == 8)
        {
            // Лечение раненых
            int healedGroups = 0;
            // Each wounded rank from 1 to 5 is healed as a whole group into one crew type of the
            // same rank.
            for (int rank = 1; rank <= 5; rank++)
            {
                int woundedCount = 0;
                int woundedIndex = -1;
                if (rank == 1) woundedIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                else if (rank == 2) woundedIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                else if (rank == 3) woundedIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                else if (rank == 4) woundedIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                else if (rank == 5) woundedIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;

                if (woundedIndex != -1)
                    woundedCount = ConfigPanel.GetTowarCountUNIVERSAL(woundedIndex, 0);

                if (woundedCount != 0)
                {
                    Tovar healed = null;
                    bool toAbordage = false;
                    bool toCase = true;
                    bool toParus = false;
                    // The destination is the role with the lowest effectiveness. Sail and hull
                    // values count only from 0.01 upward, and an abordage crew of 1 to 4 overrides
                    // both with the marker 70. With sail 0.8, hull 0.5 and no abordage crew, hull
                    // wins; with 3 abordage crew, abordage wins. If nothing matches, toCase stays
                    // true and the crew go to the hull.
                    float minEffective = 1000f;
                    int abordageCount = ConfigPanel.GetTowarCountTypeUNIVERSAL(SlotType.Team_Abordage, 0);

                    if (ConfigPanel.Efective_Parus < minEffective && ConfigPanel.Efective_Parus >= 0.01f)
                        minEffective = ConfigPanel.Efective_Parus;
                    if (ConfigPanel.Efective_Case < minEffective && ConfigPanel.Efective_Case >= 0.01f)
                        minEffective = ConfigPanel.Efective_Case;
                    if (abordageCount < 5 && abordageCount >= 1)
                        minEffective = 70f;

                    if (ConfigPanel.Efective_Parus == minEffective)
                    {
                        toParus = true;
                        toCase = false;
                        toAbordage = false;
                    }
                    else if (ConfigPanel.Efective_Case == minEffective)
                    {
                        toParus = false;
                        toCase = true;
                        toAbordage = false;
                    }
                    else if (minEffective == 70f)
                    {
                        toParus = false;
                        toCase = false;
                        toAbordage = true;
                    }

                    if (toAbordage)
                    {
                        if (rank == 1) healed = TowarListLoad.TEAM_rank_A1;
                        if (rank == 2) healed = TowarListLoad.TEAM_rank_A2;
                        if (rank == 3) healed = TowarListLoad.TEAM_rank_A3;
                        if (rank == 4) healed = TowarListLoad.TEAM_rank_A4;
                        if (rank == 5) healed = TowarListLoad.TEAM_rank_A5;
                    }
                    else if (toParus)
                    {
                        if (rank == 1) healed = TowarListLoad.TEAM_rank_P1;
                        if (rank == 2) healed = TowarListLoad.TEAM_rank_P2;
                        if (rank == 3) healed = TowarListLoad.TEAM_rank_P3;
                        if (rank == 4) healed = TowarListLoad.TEAM_rank_P4;
                        if (rank == 5) healed = TowarListLoad.TEAM_rank_P5;
                    }
                    else if (toCase)
                    {
                        if (rank == 1) healed = TowarListLoad.TEAM_rank_C1;
                        if (rank == 2) healed = TowarListLoad.TEAM_rank_C2;
                        if (rank == 3) healed = TowarListLoad.TEAM_rank_C3;
                        if (rank == 4) healed = TowarListLoad.TEAM_rank_C4;
                        if (rank == 5) healed = TowarListLoad.TEAM_rank_C5;
                    }

                    // The healed units are added to the chosen type before the wounded are
                    // removed, and each rank counts once toward healedGroups.
                    if (healed != null)
                    {
                        healedGroups++;
                        ConfigPanel.AddTovarUNIVERSAL(healed._SysIndex, woundedCount, 0, false, false);
                        ConfigPanel.DecTowarUNIVERSAL(woundedIndex, woundedCount, 0);
                        H_Notify.AddNotify(healed.spriteIcon, 3.7f, false, "+" + woundedCount, false, false, true);
                    }
                }
            }

            // If no rank had wounded, a message is shown instead of refreshing the team view.
            if (healedGroups != 0)
                Team_managment_new.singletone.Refresh();
            else
                H_Message.ShowMessage("no_wunded", "ok", null);
        }
    }

    /// <summary>
    /// Fills and opens the window only when a town event exists and the town UI is active;
    /// otherwise a message is shown and fraction keeps its previous value.
    /// </summary>
    public void CallWindow()
    {
        if (Events.Town_Event != null && NEW_UI_aditional.singletne.UI_town.activeSelf)
        {
            // Artefact energy is shown as a ratio, so 30 of 120 sets the slider to 0.25.
            Artef_energy.value = (float)ConfigPanel.__ArtefMagicCUR / (float)ConfigPanel.__ArtefMagicMax;
            Bank_output.text = ConfigPanel.Deposite.Get().ToString();
            ConfigPanel.Singleton.EnterSubWindow();

            // The faction comes from the town's fort, and only its spec button among the first
            // nine is turned on.
            fraction = Events.InTownFortFraction;
            for (int i = 0; i < 9; i++)
            {
                if (Fraction_spec_button[i] != null)
                    Fraction_spec_button[i].SetActive(i == fraction);
            }

            Journal.singletone.Status_Refresh();

            // The bar colour uses five reputation bands: below -750, below -250, below 0, below
            // 500, and 500 or more.
            Color barColor = Color.white;
            int reputation = Fractions.Frac2Player[fraction].Get();
            if (reputation < -750)
                barColor = Journal.singletone.Col_WARS;
            else if (reputation < -250)
                barColor = Journal.singletone.Col_ENEM;
            else if (reputation < 0)
                barColor = Journal.singletone.Col_NEUT;
            else if (reputation < 500)
                barColor = Journal.singletone.Col_FRND;
            else
                barColor = Journal.singletone.Col_ALAY;

            Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction.ToString(), string.Empty);
            Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction.ToString(), string.Empty);
            FlagOnTop.sprite = Journal.singletone.Status_Flags[fraction].sprite;

            // The text label uses eight bands 250 wide, from below -750 up to 750 and above; a
            // reputation of 300 gives frac_rate6.
            if (reputation < -750)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate1", string.Empty);
            else if (reputation < -500)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate2", string.Empty);
            else if (reputation < -250)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate3", string.Empty);
            else if (reputation < 0)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate4", string.Empty);
            else if (reputation < 250)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate5", string.Empty);
            else if (reputation < 500)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate6", string.Empty);
            else if (reputation < 750)
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate7", string.Empty);
            else
                ReputatoionText.text = H_Localization.GetTextLang("frac_rate8", string.Empty);

            // Quest buttons are hidden entirely when the faction is 1.
            for (int i = 0; i < qwests_buttons.Length; i++)
                qwests_buttons[i].gameObject.SetActive(!(fraction == 1));

            // Positive reputation gets a plus sign; zero and negative values print as they are.
            if (reputation > 0)
                ReputatoionPoints.text = "+" + reputation.ToString();
            else
                ReputatoionPoints.text = reputation.ToString();

            // The bar receives the raw reputation, and the Image under its fourth child's first
            // child is tinted with the band colour.
            ReputatoionBar.value = (float)reputation;
            ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = barColor;

            for (int i = 0; i < qwests_titles.Length; i++)
            {
                qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + fraction.ToString() + "_" + (i + 1).ToString(), string.Empty);

                bool available = true;
                // Slots unlock in pairs by reputation: 0-1 from -1000, 2-3 from 0, 4-5 from 250,
                // 6-7 from 500, 8-9 from 750; any slot past 9 stays available.
                if (i <= 1)
                    available = Fractions.Frac2Player[fraction].Get() >= -1000;
                else if (i <= 3)
                    available = Fractions.Frac2Player[fraction].Get() >= 0;
                else if (i <= 5)
                    available = Fractions.Frac2Player[fraction].Get() >= 250;
                else if (i <= 7)
                    available = Fractions.Frac2Player[fraction].Get() >= 500;
                else if (i <= 9)
                    available = Fractions.Frac2Player[fraction].Get() >= 750;

                string qwestID = "Frac_" + fraction.ToString() + "_" + (i + 1).ToString();
                // A slot is taken when either its quest event or the event with the "_culldown"
                // suffix is enabled; only the cooldown event supplies the days left.
                string cooldownID = qwestID + "_culldown";
                bool taken = false;
                int daysLeft = -1;

                for (int e = 0; e < Events.Singletone.NewEventsList.Length; e++)
                {
                    if (Events.Singletone.NewEventsList[e].ID == qwestID && Events.Singletone.NewEventsList[e].ENABLE.Get() == 1)
                    {
                        taken = true;
                        break;
                    }
                }
                for (int e = 0; e < Events.Singletone.NewEventsList.Length; e++)
                {
                    if (Events.Singletone.NewEventsList[e].ID == cooldownID && Events.Singletone.NewEventsList[e].ENABLE.Get() == 1)
                    {
                        taken = true;
                        daysLeft = Events.Singletone.NewEventsList[e].DaysTo_Block.Get();
                        break;
                    }
                }

                if (taken)
                {
                    qwests_buttons[i].interactable = false;
                    qwests_available[i].text = H_Localization.GetTextLang("Taken", string.Empty);
                    // With 1 or more days left the label becomes the localized BecomeIn text,
                    // where every "#" becomes a line break and every "7" is replaced by the day
                    // count.
                    if (daysLeft >= 1)
                    {
                        string becomeText = H_Localization.GetTextLang("BecomeIn", string.Empty);
                        becomeText = becomeText.Replace("#", "\n");
                        becomeText = becomeText.Replace("7", daysLeft.ToString());
                        qwests_available[i].text = becomeText;
                    }
                }
                else
                {
                    // Untaken slots are clickable only when unlocked; a locked slot names the
                    // standing needed, and a locked slot 0 or 1 also falls into the ForNeutral
                    // branch.
                    qwests_buttons[i].interactable = available;
                    if (available)
                        qwests_available[i].text = H_Localization.GetTextLang("Available", string.Empty);
                    else if (i <= 3)
                        qwests_available[i].text = H_Localization.GetTextLang("ForNeutral", string.Empty);
                    else if (i <= 5)
                        qwests_available[i].text = H_Localization.GetTextLang("ForBlago", string.Empty);
                    else if (i <= 7)
                        qwests_available[i].text = H_Localization.GetTextLang("ForDover", string.Empty);
                    else if (i <= 9)
                        qwests_available[i].text = H_Localization.GetTextLang("ForAllay", string.Empty);
                }
            }

            // The window is shown only after every element has been filled.
            MyWindow.SetActive(true);
        }
        else
        {
            H_Message.ShowMessage("InTownElseJourn", "ok", null);
        }
    }

    void Start () {
	
	}

    void Update () {
	
	}
}
