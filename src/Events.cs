/*
 * Runs scripted events as small step machines and drives the weather and sky. Each NewEvent holds
 * an SCR array of steps and an EXE cursor. NEW_DisablingEnablingEventsPoint walks enabled events
 * and sends WAIT steps to CheckWait, IF steps to PassIF and DO steps to Do_it, advancing,
 * rewinding through Back_TO_First_IF, or finishing and resetting the event. A fight point in
 * CheckWait builds two closures, one that spawns ships and one that settles the fight on the spot;
 * on the global map they are offered in three fight-bar slots that Update animates, and Update's
 * escape checks later feed Answer_FORVARD back into the walker. The static SetWeather reaches
 * scene objects through Singletone, which Awake must set before Start calls it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Events : MonoBehaviour {

    /// <summary>
    /// Tints for the three fill images of a fight-bar slot. CheckWait uses the Enem set for
    /// hostile, quest, legend or two-sided fights and the Allay set for a lone same-faction event.
    /// The second and third colours are crossed when applied: skip2 gets the third colour and skip3
    /// gets the second.
    /// </summary>
    public Color skipEnem1;
    public Color skipEnem2;
    public Color skipEnem3;
    public Color skipAllay1;
    public Color skipAllay2;
    public Color skipAllay3;

    /// <summary>
    /// Click actions for the three fight-bar slots, indexed by slot. CheckWait replaces a free
    /// slot's entry with a wrapper that stops map time and then runs the spawn closure.
    /// FightBarAct(i) invokes entry i, so the entry must be set before its button is made
    /// interactable.
    /// </summary>
    public H_Core.H_delegate[] FightBAR_Delegate = new H_Core.H_delegate[3];
    /// <summary>
    /// Per-slot auto-resolve actions. CheckWait fills them together with FightBAR_Delegate, and
    /// FightBarActAuto(i) runs them. They settle an encounter from inventory and health figures
    /// without putting ships into the scene.
    /// </summary>
    public H_Core.H_delegate[] FightBAR_DelegateAuto = new H_Core.H_delegate[3];
    /// <summary>
    /// Escape state for a spawned fight. The spawn closure sets 1. Update moves it to 2 once an
    /// enemy is in aggro, and from 2 back to 0 when no aggro target is left, advancing the fight's
    /// event at that moment.
    /// </summary>
    public static int RequestEscape = 0;
    /// <summary>
    /// HighWATER is the water state in effect and TargHightWATER the one read from the map grid on
    /// each hour pass. SetWeather fades WaterChanger down to 0.05 before copying the target into
    /// HighWATER, so the jump happens while the effect is near its minimum.
    /// </summary>
    public static bool HighWATER = false;
    public static bool TargHightWATER = false;
    /// <summary>
    /// Number of fight-bar slots counted as shown. Filling a slot sets it to active slots plus one,
    /// a slot that finishes sliding out lowers it by one (floored at 0), and acting on any slot
    /// sets it to 0. Update shows the dark backdrop while it is above 0.
    /// </summary>
    public static int FightBAR_cnt = 0;

    public Image FightBAR_shadow;
    /// <summary>
    /// Backdrop alpha. Update fades it toward 0.7 while slots are shown and toward 0 otherwise, and
    /// deactivates the backdrop once it reaches exactly 0.
    /// </summary>
    public static float FightBAR_shadowAlpha = 0f;
    public GameObject[] FightBAR;
    public RectTransform[] FightBAR_rect;
    public Image[] FightBAR_skip1;
    /// <summary>
    /// Set on fill to 1 divided by the step's param_int[1], or 0 when that is not positive. A
    /// positive value, together with a non-quest, non-legend event, is what makes the auto button
    /// appear.
    /// </summary>
    public float[] FightBAR_skipSpeed;
    /// <summary>
    /// Set to 1 when a slot is filled. Update eases the three fill images toward 0.14 + 0.7 × this
    /// value, so a value of 1 targets a fill of 0.84.
    /// </summary>
    public float[] FightBAR_skipValue;
	public Image[] FightBAR_skip2;
	public Image[] FightBAR_skip3;
    public GameObject[] FightBAR_auto;
    public Image[] FightBAR_f1;
    public Text[] FightBAR_title;
    public Image[] FightBAR_f2;
    public Image[] FightBAR_icon;
    /// <summary>
    /// Event shown in each slot. CheckWait compares it with the event being checked so the same
    /// event is not queued in two visible slots.
    /// </summary>
    public NewEvent[] FightBar_event;
    /// <summary>
    /// Event whose spawned fight is running. The spawn closure sets it. Update gives it
    /// Answer_FORVARD and walks it when the escape sequence ends, and clears it once neither an
    /// aggro nor a vision target remains.
    /// </summary>
    public static NewEvent FightBarEventCurrent;
    /// <summary>
    /// Vertical offset of each slot. -145 is hidden below and 50 is shown. Update eases the CURR
    /// value toward TARG, and a slot moving down is deactivated once it passes below -143.
    /// </summary>
    public float[] FightBAR_appearCURR;
    public float[] FightBAR_appearTARG;
    /// <summary>
    /// Horizontal offset of each slot, in steps of 103. Filling and closing slots change only the
    /// TARG values, and Update eases CURR toward them.
    /// </summary>
    public float[] FightBAR_slide_CURR;
    public float[] FightBAR_slide_TARG;
    /// <summary>
    /// Event that queued the latest deferred spawn. The spawn closure writes it when the map view
    /// was closed at trigger time.
    /// </summary>
    public NewEvent initEventThis;
    /// <summary>
    /// Parallel arrays, one entry per ship queued when a fight starts with the map closed. Each
    /// entry records the quest or legend flag, the team-change flag, faction code, facing, 2D
    /// position, ship params and, for roster ships, loot. All of them are indexed by init_count.
    /// </summary>
    public bool[] init_as_quest;
    public bool[] init_as_questChangeTeam;
    public int[] init_frac;
    public float[] init_angle;
    public Vector2[] init_coord;
    /// <summary>
    /// Ship template for each queued entry. Roster ships take it from the step and generated groups
    /// take the chosen enemy-list ship.
    /// </summary>
    public ShipParams[] init_param;
    public Loot[] init_loot;
    /// <summary>
    /// Multiplier on water speed and wave height. It fades between 1 and 0.05 around high-water
    /// changes.
    /// </summary>
    public static float WaterChanger = 1f;
    /// <summary>
    /// Index of the last queued spawn entry. It starts at -1 and is incremented before each write,
    /// so the first entry lands at index 0. The arrays must be long enough for every ship queued.
    /// </summary>
    public static int init_count = -1;
    /// <summary>
    /// While above 0.1, the walker refuses to start fights. Update fades it toward 0 off the map
    /// whenever neither the fight UI nor the boarding result panel is open.
    /// </summary>
    public static float LockFightInOpenWorld = 0f;
    public static float EnemyAgressiveArea_SQR = 120f;
    public static int FortRespounMinDays = 15;
    public static int FortRespounMaxDays = 20;
    public static float InTown_serv_OFFER = 1f;

    public static bool State_Have_EnterEvent_Highlight = false;

    /// <summary>
    /// Palettes indexed by hour 0–23. SetWeather mixes the previous hour's colour with the current
    /// hour's colour by the fraction of the hour that has passed.
    /// </summary>
    public Color[] HoursColor_Light;
    public Color[] HoursColor_HAZE;
    public Color[] HoursColor_Fog;
    public Color[] HoursColor_Shadow;
    /// <summary>
    /// Two haze sprites tinted with the sun colour at 80% and then 56% of its alpha.
    /// </summary>
    public SpriteRenderer Haze1;
    public SpriteRenderer Haze2;

    /// <summary>
    /// Every scripted event this walker can process. It is also searched by ID for enable and
    /// disable steps, and scanned for kill, boarding and mail counters.
    /// </summary>
    public NewEvent[] NewEventsList;

    /// <summary>
    /// Set in Awake. The static SetWeather and the closures built in CheckWait reach scene
    /// references through it.
    /// </summary>
    public static Events Singletone;
    /// <summary>
    /// Icon sprites for fight-bar slots. CheckWait indexes 0 to 6, so at least seven entries are
    /// needed.
    /// </summary>
    public Sprite[] EventsIcons;

	/// <summary>
	/// True while the player is in a town. It blocks fights in the local view until the town is
	/// clicked, moves the text window, and gates town mail steps.
	/// </summary>
	public static bool InTown = false;
    public static bool InTown_serv_repair = false;
    public static bool InTown_serv_reconfig = false;
    public static bool InTown_serv_storage = false;
    public static bool InTown_serv_market = false;
    public static bool InTown_serv_tabern = false;
    public static bool InFortBatllt = false;
    /// <summary>
    /// Town-related state shared with other components; within this class only InTown and
    /// Town_Event are read.
    /// </summary>
    public static int InTown_SAVEINDEX = -1;
    public static Tovar[] InTown_sale_list;
    public static int InTownFortFraction = -1;
    /// <summary>
    /// Event and step whose text the result window is showing. While it is set, another text step
    /// does not open the window, and the walker still runs this event even though the window is
    /// open.
    /// </summary>
    public static NewEvent ShowText_Event;
    public static int ShowText_EXE = -1;
    /// <summary>
    /// Town currently entered. Mail steps 36 and 37 compare it against their param_event entries to
    /// decide whether to offer their buttons.
    /// </summary>
    public static NewEvent Town_Event;
    public static int Town_EXE = -1;

    /// <summary>
    /// Frame-time accumulator. It is reset to 0 right after it exceeds 0.5, and Update runs its
    /// escape checks only on the frame of that reset.
    /// </summary>
    static float Freq_halfsec = 0f;
    /// <summary>
    /// Cleared at the start of each walker pass and set by CheckWait when it handles a fight point.
    /// As a result, at most one fight point per pass prepares a fight, even if no slot is then
    /// offered.
    /// </summary>
    bool DoneOneFightPerCheck = false;

    /// <summary>
    /// Two "new task" indicators, one on the journal and one on the main HUD.
    /// CheckNewJournalMessage turns them on when any enabled event has NewQwestInJournal set.
    /// </summary>
    public GameObject NewTask_main_btn;
    public GameObject NewTask_journ_btn;

    /// <summary>
    /// Star material whose tint alpha SetWeather derives from the sun elevation term and the rain
    /// strength.
    /// </summary>
    public Material StarsMtrl;
    public Transform StarsTransfor;
    public Transform SkyBoxTranform;

    /// <summary>
    /// Current weather flags. They are rolled in Awake and again on each SetWeather hour pass, and
    /// drive fog, particles, fire time, lightning and skybox changes.
    /// </summary>
    public static bool RAIN = false;
    public static bool WIND = false;
    /// <summary>
    /// Smoothed 0–1 strengths that follow RAIN and WIND at 0.1 per SetWeather call. They feed water
    /// motion and colour darkening.
    /// </summary>
    public static float RainPower = 0f;
    public static float WindPower = 0f;
    /// <summary>
    /// Skybox switch. When rain starts, TargetSkyBox gets a new index. SwitchSkyProc then fades to
    /// 1, the material is swapped once it reaches 1, and it fades back to 0. Its value is written
    /// into the skybox tint alpha.
    /// </summary>
    private static int CurrentSkyBox = 0;
	public static int TargetSkyBox;
	private static float SwitchSkyProc = 1f;
    public SpriteRenderer Sun;
    public SpriteRenderer Moon;
    public SpriteRenderer MoonHalf;


    public static float wasStarsAlpha = -0.1f;
    /// <summary>
    /// Seconds until the next lightning flash while it rains. It counts down by frame time and is
    /// reset to 2, 3 or 4, since the integer Random.Range excludes its maximum.
    /// </summary>
    static float Flash = 4f;
	/// <summary>
	/// Fog density in effect and its target. SetWeather moves FogPower toward FogPowerTarg by 0.007
	/// per call and writes it to the render fog settings.
	/// </summary>
	public static float FogPower = 0.04f;
	public static float FogPowerTarg = 0.04f;
	private static float debug;

	/// <summary>
	/// Runs before any Start, so Singletone is ready for the static SetWeather called in Start.
	/// </summary>
	void Awake()
	{
		Singletone = this;

		// The integer roll covers 0–99. Rain starts on 21–99, 79 chances in 100, and wind on
		// 41–99, 59 chances in 100.
		RAIN = UnityEngine.Random.Range(0,100)>20;
		WIND = UnityEngine.Random.Range(0,100)>40;
	}

	/// <summary>
	/// Button handler for a slot icon. It closes all three slots, not just the chosen one: buttons
	/// become non-interactable, auto buttons hide, every slot is sent down to -145 so Update
	/// deactivates it, and the counter drops to 0. Then the chosen slot's delegate runs.
	/// </summary>
	public void FightBarAct(int index)
	{
		FightBAR_icon[0].GetComponent<Button>().interactable = false;
		FightBAR_auto[0].SetActive(false);
		FightBAR_appearTARG[0] = -145f;

		FightBAR_icon[1].GetComponent<Button>().interactable = false;
		FightBAR_auto[1].SetActive(false);
		FightBAR_appearTARG[1] = -145f;

		FightBAR_icon[2].GetComponent<Button>().interactable = false;
		FightBAR_auto[2].SetActive(false);
		FightBAR_appearTARG[2] = -145f;

        // The counter is zeroed here directly. Update's per-slot decrement is floored at 0, so it
        // cannot go negative afterwards.
        FightBAR_cnt = 0;

		// Runs after the reset, so the delegate sees a closed fight bar. The delegate stored by
		// CheckWait stops map time and then spawns the ships.
		Singletone.FightBAR_Delegate[index]();
	}

    /// <summary>
    /// Auto button handler. It performs the same full reset of all three slots as FightBarAct, then
    /// runs the chosen slot's auto-resolve closure. No ships are placed in the scene.
    /// </summary>
    public void FightBarActAuto(int index)
    {
        FightBAR_icon[0].GetComponent<Button>().interactable = false;
        FightBAR_auto[0].SetActive(false);
        FightBAR_appearTARG[0] = -145f;

        FightBAR_icon[1].GetComponent<Button>().interactable = false;
        FightBAR_auto[1].SetActive(false);
        FightBAR_appearTARG[1] = -145f;

        FightBAR_icon[2].GetComponent<Button>().interactable = false;
        FightBAR_auto[2].SetActive(false);
        FightBAR_appearTARG[2] = -145f;

        FightBAR_cnt = 0;

        Singletone.FightBAR_DelegateAuto[index]();
    }



    /// <summary>
    /// Called by the walker for a WAIT step that has no answer yet. It never moves EXE. Steps 34,
    /// 77, 321 and 78 keep their map marker visible only on their own map, 77 can also trigger a
    /// fight, and 9 opens the text window. Progress happens on a later walker pass that sees
    /// Answer_FORVARD or Answer_BACK on the event.
    /// </summary>
    public void CheckWait(NewEvent eve, int ex, int itcmd, bool CanExecuteFight, bool Allowdecline)
    {
        switch (itcmd)
        {
            case 34:    //TOWN
                // param_int[0] is the map number the step's marker belongs to. It is compared with
                // the map currently loaded.
                if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        // Only on the frame the marker switches on: markers of all earlier steps
                        // are hidden so the event shows one marker, and the small status icons are
                        // refreshed for this event only.
                        if (!eve.SCR[ex].visualComponent.activeSelf)
                        {
                            for (int tc_i = ex - 1; tc_i >= 0; tc_i--)
                            {
                                if (eve.SCR[tc_i].visualComponent != null)
                                {
                                    eve.SCR[tc_i].visualComponent.SetActive(false);
                                }
                            }
                            eve.SCR[ex].visualComponent.SetActive(true);
                            Refresh_small_icons(eve);
                        }
                    }
                }
                else
                {
                    // On any other map the marker is hidden, so a marker from another map does not
                    // remain visible.
                    if (eve.SCR[ex].visualComponent != null)
                    eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

            case 77:    //QEST POINT
                // The marker handling matches step 34, including the icon refresh. The trigger
                // test below is what makes this step a fight point.
                if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        if (!eve.SCR[ex].visualComponent.activeSelf)
                        {
                            for (int tc_i = ex - 1; tc_i >= 0; tc_i--)
                            {
                                if (eve.SCR[tc_i].visualComponent != null)
                                {
                                    eve.SCR[tc_i].visualComponent.SetActive(false);
                                }
                            }
                            eve.SCR[ex].visualComponent.SetActive(true);
                            Refresh_small_icons(eve);
                        }
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }

                // Trigger test. It fires when the step has no marker at all, or when the map view
                // is closed, the step is on this map, and the ship's world x and z divided by
                // SCALE_COORD both lie within 0.21 of param_flo[0] and [1]. The area is a square,
                // not a circle. Example: SCALE_COORD 10 and x 52 gives 5.2, which matches any
                // param_flo[0] from about 5.0 to 5.4.
                if (eve.SCR[ex].visualComponent == null ||
                    (!NewGlobalMap.MapShowed && eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber &&
                    Mathf.Abs((T_Core.MyShip.transform.position.x / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[0]) < 0.21f &&
                    Mathf.Abs((T_Core.MyShip.transform.position.z / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[1]) < 0.21f))
                {
                        // A fight needs the caller's permission, and only one fight point per
                        // walker pass may prepare one.
                        if (CanExecuteFight && !DoneOneFightPerCheck)
                        {
                            // Repeated here because a step without a marker reaches this point
                            // from any map.
                            if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                            {
                                // Captured now, so both closures act on whether the map view was
                                // open when the fight was found, not when they later run.
                                bool MapOpenedPass = NewGlobalMap.MapShowed;

                                // Looks for this event in a visible slot. If it is already
                                // offered, nothing new is built for it.
                                bool IsEventInList = false;
                                for (int fint = 0; fint < 3; fint++)
                                {
                                    if (FightBAR[fint].activeSelf)
                                    {
                                        if (FightBar_event[fint] == eve)
                                        {
                                            IsEventInList = true;
                                            break;
                                        }
                                    }
                                }

                                if (!IsEventInList)
                                {
                                    // Set before the map test below, so this pass handles no
                                    // further fight points even if no free slot is found or the
                                    // random offer roll fails.
                                    DoneOneFightPerCheck = true;
                                    // Local copies captured by the closures, so they keep pointing
                                    // at this event and step when invoked later from a slot.
                                    NewEvent localEVE = eve;
                                    int localEx = ex;


                                    // Auto-resolve closure. With a roster in param_ship_team, each
                                    // listed ship whose team value is 1 or more is settled against
                                    // the player's cannonballs. Without one, one or two groups are
                                    // generated from faction codes. It then clears the damage
                                    // accumulators, may grant XP, and sets Answer_FORVARD so the
                                    // next walker pass moves past the WAIT step.
                                    H_Core.H_delegate childDelegAuto =
                                        delegate ()
                                        {
                                        int GivedXPpoints = 0;
                                        // Health weighted toward the current hull: (3 × current +
                                        // max) / 4. Example: hull 200 of 400 gives (600 + 400) / 4
                                        // = 250.
                                        float CurrentHealthMax = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) / 4f;
                                        int IDnotForTitle = -1;
                                        int IDnotForTitle2 = -1;
                                            // param_int[3] is the first faction code and
                                            // param_int[4], if the step has more than four ints,
                                            // the second. A code is a faction index plus 0, 100 or
                                            // 200.
                                            IDnotForTitle = localEVE.SCR[localEx].param_int[3];
                                        if (localEVE.SCR[localEx].param_int.Length > 4)
                                            {
                                                IDnotForTitle2 = localEVE.SCR[localEx].param_int[4];
                                            }
                                        // With two sides, a side coded as the player's faction
                                        // plus 100 or 200 is rewritten to the bare player faction.
                                        // That side then falls below 100, so its ships skip the
                                        // combat block below, and the opposing group's budget is
                                        // halved.
                                        if (IDnotForTitle2 != -1)
                                        {
                                            if (IDnotForTitle - 100 == T_Core.MyShip.FracIndex ||
                                                IDnotForTitle - 200 == T_Core.MyShip.FracIndex)
                                            {
                                                IDnotForTitle = T_Core.MyShip.FracIndex;
                                            }
                                            if (IDnotForTitle2 - 100 == T_Core.MyShip.FracIndex ||
                                                IDnotForTitle2 - 200 == T_Core.MyShip.FracIndex)
                                            {
                                                IDnotForTitle2 = T_Core.MyShip.FracIndex;
                                            }
                                        }

                                        // param_int[2] is a percentage. It is scaled by 1.2 for
                                        // two sides, then by a random 0.4–0.5 and by
                                        // H_input.Difficulty. Example: 80 with two sides, roll
                                        // 0.45 and difficulty 1 gives 0.8 × 1.2 × 0.45 = 0.432.
                                        float PrefferedHealth = localEVE.SCR[localEx].param_int[2] * 0.01f;
                                        if (IDnotForTitle2 != -1)
                                        {
                                            PrefferedHealth *= 1.2f;
                                        }
                                        PrefferedHealth *= UnityEngine.Random.Range(0.4f, 0.5f);
                                        PrefferedHealth *= H_input.Difficulty;
                                        // Shake and three hit clips at delays 20, 30 and 40. The
                                        // integer Random.Range(2, 3) yields 2, so the third clip
                                        // is Hit[2].
                                        H_camera.ShakeOnce(30f);
                        
                           
                                        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[0], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 20f);
                                            H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[1], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 30f);
                                            H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[UnityEngine.Random.Range(2, 3)], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 40f);
                                        

                                  

                                        // Roster path: ships are taken from the step's own lists
                                        // in order, with param_ship, param_loot and
                                        // param_ship_team sharing the index fint.
                                        if (localEVE.SCR[localEx].param_ship_team.Length > 0)
                                        {
                                            for (int fint = 0; fint < localEVE.SCR[localEx].param_ship_team.Length; fint++)
                                            {
                                                // Only entries with team 1 or 2 are settled; team 0
                                                // entries are passed over.
                                                if (localEVE.SCR[localEx].param_ship_team[fint] >= 1)
                                                {
                                                    // Cannonball cost is the ship's base max hull
                                                    // divided by 7 with integer division. Example: 350
                                                    // hull costs 50 balls and 20 hull costs 2.
                                                    int CanonBallCountMinus = localEVE.SCR[localEx].param_ship[fint].Base_MaxHP_Case / 7;
                                                    int CanonBallCouPlus = 0;
                                                    // Counts stock held at location 0 whose item is
                                                    // cannonballs with _damage_case above 3. Other
                                                    // ammunition does not count toward the cost.
                                                    for (int canall_int = 0; canall_int < ConfigPanel.Unvrs_item_Count.Length; canall_int++)
                                                    {
                                                        if (ConfigPanel.Unvrs_item_Where[canall_int].Get() == 0 && ConfigPanel.Unvrs_item_Towar[canall_int].Get() >= 0)
                                                        {
                                                            int towarcoUNT = ConfigPanel.Unvrs_item_Count[canall_int].Get();
                                                            if (towarcoUNT > 0)
                                                            {
                                                                Tovar towarThis = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[canall_int].Get()).GetComponent<Tovar>();
                                                                if (towarThis._damage_case > 3 && towarThis._Type == AWE_global.SlotType.Canonballs)
                                                                {
                                                                    CanonBallCouPlus += towarcoUNT;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // With enough balls the ship counts as beaten: loot,
                                                    // ammunition spent, kill and reputation counters,
                                                    // XP, and lighter self-damage of 25% hull and 20%
                                                    // sails. Otherwise nothing is gained and the player
                                                    // takes 35% hull and 25% sails.
                                                    if (CanonBallCouPlus >= CanonBallCountMinus)
                                                    {
                                                        //LOOT
                                                        if (localEVE.SCR[localEx].param_loot[fint] != null)
                                                        {
                                                            for (int lootint = 0; lootint < localEVE.SCR[localEx].param_loot[fint].TowarIndex.Length; lootint++)
                                                            {
                                                                // One roll per loot row against 60% of its chance.
                                                                // The integer roll 0–99 must be below chance × 0.6,
                                                                // so a chance of 50 succeeds on 0–29, 30 times in
                                                                // 100.
                                                                if (UnityEngine.Random.Range(0, 100) < localEVE.SCR[localEx].param_loot[fint].TowarChance[lootint] * 0.6f)
                                                                {
                                                                    // Amount from the float Random.Range between the
                                                                    // row's min and max, rounded to the nearest integer.
                                                                    int cnt_res = Mathf.RoundToInt(UnityEngine.Random.Range(localEVE.SCR[localEx].param_loot[fint].TowarMin[lootint], localEVE.SCR[localEx].param_loot[fint].TowarMax[lootint]));
                                                                    // Index -2 pays gold when gold is enabled, otherwise
                                                                    // 13 times the amount in piastres. Index -1 pays
                                                                    // piastres. Any other index is a child index in
                                                                    // TowarsList added to location 0.
                                                                    if (localEVE.SCR[localEx].param_loot[fint].TowarIndex[lootint] == -2)
                                                                    {
                                                                        if (H_Core.ENABLED_GOLD)
                                                                        {
                                                                            ConfigPanel.ChangeGold(cnt_res);
                                                                            H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + cnt_res.ToString() + " ", false, false, true);
                                                                        }
                                                                        else
                                                                        {
                                                                            ConfigPanel.ChangePiastr(cnt_res * 13);
                                                                            H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + (cnt_res * 13).ToString() + " ", false, false, true);
                                                                        }
                                                                    }
                                                                    else
                                                                    if (localEVE.SCR[localEx].param_loot[fint].TowarIndex[lootint] == -1)
                                                                    {
                                                                        ConfigPanel.ChangePiastr(cnt_res);
                                                                        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + cnt_res.ToString() + " ", false, false, true);
                                                                    }
                                                                    else
                                                                    {
                                                                        // Flag and fraction items get the special
                                                                        // notification flag, matching the other item grants
                                                                        // in this file.
                                                                        Tovar towar_ThisLoot = ConfigPanel.Singleton.TowarsList.GetChild(localEVE.SCR[localEx].param_loot[fint].TowarIndex[lootint]).GetComponent<Tovar>();
                                                                        ConfigPanel.AddTovarUNIVERSAL(localEVE.SCR[localEx].param_loot[fint].TowarIndex[lootint], cnt_res, 0, false, true);
                                                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(towar_ThisLoot), 5f, false, "+" + cnt_res.ToString() + " ", (towar_ThisLoot._Type == AWE_global.SlotType.Flag || towar_ThisLoot._Type == AWE_global.SlotType.Fraction), false, true);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        //LOOT

                                                        //Cannonballs removing
                                                        for (int canall_int = 0; canall_int < ConfigPanel.Unvrs_item_Count.Length; canall_int++)
                                                    {
                                                        // Spends the cost from qualifying stacks in storage
                                                        // order. A stack smaller than what remains is
                                                        // emptied and the remainder reduced; otherwise only
                                                        // the remainder is taken and the scan stops.
                                                        // Example: cost 50 with stacks 30 and 40 takes 30,
                                                        // then 20.
                                                        if (ConfigPanel.Unvrs_item_Where[canall_int].Get() == 0&& ConfigPanel.Unvrs_item_Towar[canall_int].Get() >= 0)
                                                        {
                                                            int towarcoUNT = ConfigPanel.Unvrs_item_Count[canall_int].Get();
                                                            if (towarcoUNT > 0)
                                                            {
                                                                Tovar towarThis = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[canall_int].Get()).GetComponent<Tovar>();
                                                                if (towarThis._damage_case > 3 && towarThis._Type== AWE_global.SlotType.Canonballs)
                                                                {
                                                                    if (towarcoUNT < CanonBallCountMinus)
                                                                    {
                                                                        ConfigPanel.DecTowarUNIVERSAL(towarThis._SysIndex, towarcoUNT, 0);
                                                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarThis), 5f, false, "-" + towarcoUNT.ToString() + " ", false, true, false);
                                                                        CanonBallCountMinus -= towarcoUNT;
                                                                    }
                                                                    else
                                                                    {
                                                                        ConfigPanel.DecTowarUNIVERSAL(towarThis._SysIndex, CanonBallCountMinus, 0);
                                                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarThis), 5f, false, "-" + CanonBallCountMinus.ToString() + " ", false, true, false);
                                                                        CanonBallCountMinus = 0;
                                                                    }
                                                                    if (CanonBallCountMinus == 0)
                                                                    {
                                                                        break;
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                        //Cannonballs removing

                                                        //Counters
                                                        Journal.Stat_Kills += 1;
                                                        // Reputation: beating a ship of the player's own
                                                        // faction costs frac_points plus frac_points_allay
                                                        // with that faction. Any other faction loses
                                                        // frac_points, and unless that faction is 1, the
                                                        // player's own faction gains frac_points_allay.
                                                        if (T_Core.MyShip.FracIndex == localEVE.SCR[localEx].param_ship[fint].Fraction)
                                                        {
                                                            Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[fint].Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                                                        }
                                                        else
                                                        {
                                                            Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[fint].Fraction, -AdvCnfg.frac_points);

                                                            if (localEVE.SCR[localEx].param_ship[fint].Fraction != 1)
                                                            {
                                                                Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                                                            }
                                                        }

                                                        // Kill counters in every enabled event. Each scan
                                                        // runs from its cursor forward; a WAIT at the cursor
                                                        // is stepped over, and any other DO or WAIT stops
                                                        // the scan. The first step 29 whose param_int[0] is
                                                        // -1 or the beaten faction gets its counter raised
                                                        // by one.
                                                        foreach (NewEvent NE in Singletone.NewEventsList)
                                                        {
                                                            if (NE.ENABLE.Get() == 1)
                                                            {
                                                                int Save_exe = NE.EXE.Get();
                                                                for (int ex_such = Save_exe; ex_such < NE.SCR.Length; ex_such++)
                                                                {
                                                                    // At the cursor a WAIT is neither checked nor a
                                                                    // stopper; this lets a counter step that follows a
                                                                    // waiting fight point be reached.
                                                                    if ((ex_such == Save_exe && !NE.SCR[ex_such].WAIT) || ex_such != Save_exe)
                                                                    {
                                                                        if (NE.SCR[ex_such].DO || NE.SCR[ex_such].WAIT)
                                                                        {
                                                                            break;
                                                                        }
                                                                        if (NE.SCR[ex_such].cmd == 29)
                                                                        {
                                                                            if (NE.SCR[ex_such].param_int[0] == -1 || localEVE.SCR[localEx].param_ship[fint].Fraction == NE.SCR[ex_such].param_int[0])
                                                                            {
                                                                                NE.SCR[ex_such].param_int_save += 1;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // The fight's own event is scanned the same way for
                                                        // the first step 7. That step is raised regardless
                                                        // of faction, and PassIF later compares it with
                                                        // param_int[0].
                                                        if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                                        {
                                                            int Save_exe = localEVE.EXE.Get();
                                                            for (int ex_such = Save_exe; ex_such < localEVE.SCR.Length; ex_such++)
                                                            {
                                                                if ((ex_such == Save_exe && !localEVE.SCR[ex_such].WAIT) || ex_such != Save_exe)
                                                                {
                                                                    if (localEVE.SCR[ex_such].DO || localEVE.SCR[ex_such].WAIT)
                                                                    {
                                                                        break;
                                                                    }
                                                                    if (localEVE.SCR[ex_such].cmd == 7)
                                                                    {
                                                                    ///WrwToFight [param_int_saver]  ++  (param_int [0] - is need)
                                                                    localEVE.SCR[ex_such].param_int_save += 1;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        //Counters

                                                        GivedXPpoints += localEVE.SCR[localEx].param_ship[fint].XP_and_POP;

                                                        // Self-damage for a won fight: 25% of max hull and
                                                        // 20% of max sails. Each is capped so the result
                                                        // stays above 12% of max. Example: max hull 400 and
                                                        // current 120: removing 100 would leave 20, at or
                                                        // below 48, so 120 − 48 = 72 is removed instead.
                                                        int rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.25f);
                                                        int rmParusHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.2f);
                                                        
                                                        if (T_Core.MyShip.case_HP.Get() - rmCaseHP <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                                                        {
                                                            rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
                                                        }
                                                        if (T_Core.MyShip.parus_HP.Get() - rmParusHP <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                                                        {
                                                            rmParusHP = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
                                                        }
                                                        //Damage own
                                                        T_Core.MyShip.DamageShip(rmCaseHP, rmParusHP, rmCaseHP / 2,0, true, false);
                                                    }
                                                    else
                                                    {


                                                        // Damage for a fight lost on ammunition, 35% hull
                                                        // and 25% sails, with the same 12% floor.
                                                        int rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.35f);
                                                        int rmParusHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.25f);

                                                        if (T_Core.MyShip.case_HP.Get() - rmCaseHP <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                                                        {
                                                            rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
                                                        }
                                                        if (T_Core.MyShip.parus_HP.Get() - rmParusHP <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                                                        {
                                                            rmParusHP = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
                                                        }
                                                        //Damage own
                                                        T_Core.MyShip.DamageShip(rmCaseHP, rmParusHP, rmCaseHP / 2, 0, true,false);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //SINGLE ENEMY
                                            int CountAllayEnemy = 1;
                                            // Generated path, used when the step has no roster.
                                            // One group is built from param_int[3], and a second
                                            // from param_int[4] when that is set.
                                            if (IDnotForTitle2 != -1)
                                            {
                                                CountAllayEnemy += 1;
                                            }
                                            for (int cntEnemies = 0; cntEnemies < CountAllayEnemy; cntEnemies++)
                                            {
                                                // Group budget is weighted health × PrefferedHealth.
                                                // It is halved for the side opposing a rewritten
                                                // player-faction side. Example: 250 × 0.432 rounds
                                                // to 108, or 54 when halved.
                                                int CurrentHealthReal = Mathf.RoundToInt(CurrentHealthMax * PrefferedHealth);
                                                if (IDnotForTitle2 != -1)
                                                {
                                                    if (IDnotForTitle < 100 && cntEnemies == 1)
                                                    {
                                                        CurrentHealthReal = Mathf.RoundToInt(CurrentHealthMax * (PrefferedHealth * 0.5f));
                                                    }
                                                    if (IDnotForTitle2 < 100 && cntEnemies == 0)
                                                    {
                                                        CurrentHealthReal = Mathf.RoundToInt(CurrentHealthMax * (PrefferedHealth * 0.5f));
                                                    }
                                                }

                                                // The first pick may use at most 90% of the budget,
                                                // and the search caps hull at 90% of that, about 81%
                                                // of the budget. Later picks compare against 90% of
                                                // the remaining budget.
                                                int CurrentHealth = Mathf.RoundToInt(CurrentHealthReal * 0.9f);

                                                bool stillnoenemy = true;
                                                // Up to four ships per group. Slots 0 and 1 are
                                                // always tried; slots 2 and 3 are skipped on rolls
                                                // 0–70, so each joins 29 times in 100.
                                                for (int ef = 0; ef < 4; ef++)
                                                {
                                                    if (ef == 2 || ef == 3)
                                                    {
                                                        if (UnityEngine.Random.Range(0, 100) <= 70)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    // Group 0 uses the first code and group 1 the
                                                    // second. A code matches enemy-list ships whose
                                                    // Fraction equals it, or equals it minus 100 or
                                                    // minus 200.
                                                    int FracID = IDnotForTitle;
                                                    if (cntEnemies != 0)
                                                        FracID = IDnotForTitle2;

                                                    ShipParams SpshPrmsThis = null;
                                                    int SpshPrmsThisCase_HP = 0;
                                                    // Picks the largest enemy-list ship of that faction
                                                    // whose base hull fits under the cap. On equal hulls
                                                    // the earlier child is kept, because the comparison
                                                    // is strictly greater.
                                                    for (int spsint = 0; spsint < ShipListLoader.SingletoneEnemy.transform.childCount; spsint++)
                                                    {
                                                        ShipParams shp = ShipListLoader.SingletoneEnemy.transform.GetChild(spsint).GetComponent<ShipParams>();
                                                        if (shp.Fraction == FracID || shp.Fraction == FracID - 100 || shp.Fraction == FracID - 200)
                                                        {
                                                            if (shp.Base_MaxHP_Case > SpshPrmsThisCase_HP && shp.Base_MaxHP_Case <= CurrentHealth * 0.9f)
                                                            {
                                                                SpshPrmsThisCase_HP = shp.Base_MaxHP_Case;
                                                                SpshPrmsThis = shp;
                                                                stillnoenemy = false;
                                                            }
                                                        }
                                                    }
                                                    // Fallback only while the group has no ship yet: the
                                                    // first listed ship of the faction is taken whatever
                                                    // its size, so a small budget still yields an
                                                    // opponent.
                                                    if (SpshPrmsThis == null && stillnoenemy)
                                                    {
                                                        for (int spsint = 0; spsint < ShipListLoader.SingletoneEnemy.transform.childCount; spsint++)
                                                        {
                                                            ShipParams shp = ShipListLoader.SingletoneEnemy.transform.GetChild(spsint).GetComponent<ShipParams>();
                                                            if (shp.Fraction == FracID || shp.Fraction == FracID - 100 || shp.Fraction == FracID - 200)
                                                            {
                                                                SpshPrmsThis = shp;
                                                                stillnoenemy = false;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // No ship of that faction exists, or nothing fits
                                                    // after the group's first pick, so the group ends
                                                    // early.
                                                    if (SpshPrmsThis == null)
                                                    {
                                                        break;
                                                    }

                                                    // The budget shrinks by the chosen hull. After an
                                                    // oversized fallback it goes negative, no hull fits,
                                                    // and the next tried slot ends the group.
                                                    CurrentHealthReal -= SpshPrmsThis.Base_MaxHP_Case;
                                                    CurrentHealth = CurrentHealthReal;

                                                    // Only codes of 100 or more are fought. A side
                                                    // rewritten to the bare player faction adds no loot,
                                                    // cost, counters, XP or damage.
                                                    if (FracID >= 100)
                                                    {
                                                        // Same cannonball cost and stock count as the roster
                                                        // path: base hull / 7 against location-0 cannonballs
                                                        // with _damage_case above 3.
                                                        int CanonBallCountMinus = SpshPrmsThis.Base_MaxHP_Case / 7;
                                                        int CanonBallCouPlus = 0;
                                                        for (int canall_int = 0; canall_int < ConfigPanel.Unvrs_item_Count.Length; canall_int++)
                                                        {
                                                            if (ConfigPanel.Unvrs_item_Where[canall_int].Get() == 0 && ConfigPanel.Unvrs_item_Towar[canall_int].Get() >= 0)
                                                            {
                                                                int towarcoUNT = ConfigPanel.Unvrs_item_Count[canall_int].Get();
                                                                if (towarcoUNT > 0)
                                                                {
                                                                    Tovar towarThis = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[canall_int].Get()).GetComponent<Tovar>();
                                                                    if (towarThis._damage_case > 3 && towarThis._Type == AWE_global.SlotType.Canonballs)
                                                                    {
                                                                        CanonBallCouPlus += towarcoUNT;
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // With enough balls: the ship type's own ShipLoot,
                                                        // ammunition spent, counters, XP, and 10% hull and
                                                        // 7% sails self-damage. Short of balls: 35% hull and
                                                        // 20% sails, nothing gained.
                                                        if (CanonBallCouPlus >= CanonBallCountMinus)
                                                        {
                                                            //LOOT
                                                            Loot shipLoot = SpshPrmsThis.ShipLoot;
                                                            if (shipLoot != null)
                                                            {
                                                                for (int lootint = 0; lootint < shipLoot.TowarIndex.Length; lootint++)
                                                                {
                                                                    // Same 60%-of-chance roll and payout rules as roster
                                                                    // loot, but read from the chosen ship type's
                                                                    // ShipLoot.
                                                                    if (UnityEngine.Random.Range(0, 100) < shipLoot.TowarChance[lootint] * 0.6f)
                                                                    {
                                                                        int cnt_res = Mathf.RoundToInt(UnityEngine.Random.Range(shipLoot.TowarMin[lootint], shipLoot.TowarMax[lootint]));
                                                                        if (shipLoot.TowarIndex[lootint] == -2)
                                                                        {
                                                                            if (H_Core.ENABLED_GOLD)
                                                                            {
                                                                                ConfigPanel.ChangeGold(cnt_res);
                                                                                H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + cnt_res.ToString() + " ", false, false, true);
                                                                            }
                                                                            else
                                                                            {
                                                                                ConfigPanel.ChangePiastr(cnt_res * 13);
                                                                                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + (cnt_res * 13).ToString() + " ", false, false, true);
                                                                            }
                                                                        }
                                                                        else
                                                                        if (shipLoot.TowarIndex[lootint] == -1)
                                                                        {
                                                                            ConfigPanel.ChangePiastr(cnt_res);
                                                                            H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + cnt_res.ToString() + " ", false, false, true);
                                                                        }
                                                                        else
                                                                        {
                                                                            Tovar towar_ThisLoot = ConfigPanel.Singleton.TowarsList.GetChild(shipLoot.TowarIndex[lootint]).GetComponent<Tovar>();
                                                                            ConfigPanel.AddTovarUNIVERSAL(shipLoot.TowarIndex[lootint], cnt_res, 0, false, true);
                                                                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(towar_ThisLoot), 5f, false, "+" + cnt_res.ToString() + " ", (towar_ThisLoot._Type == AWE_global.SlotType.Flag || towar_ThisLoot._Type == AWE_global.SlotType.Fraction), false, true);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //LOOT

                                                            //Cannonballs removing
                                                            for (int canall_int = 0; canall_int < ConfigPanel.Unvrs_item_Count.Length; canall_int++)
                                                            {
                                                                // Same spending order as the roster path: whole
                                                                // stacks while they are smaller than the remainder,
                                                                // then the remainder, and stop.
                                                                if (ConfigPanel.Unvrs_item_Where[canall_int].Get() == 0 && ConfigPanel.Unvrs_item_Towar[canall_int].Get() >= 0)
                                                                {
                                                                    int towarcoUNT = ConfigPanel.Unvrs_item_Count[canall_int].Get();
                                                                    if (towarcoUNT > 0)
                                                                    {
                                                                        Tovar towarThis = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[canall_int].Get()).GetComponent<Tovar>();
                                                                        if (towarThis._damage_case > 3 && towarThis._Type == AWE_global.SlotType.Canonballs)
                                                                        {
                                                                            if (towarcoUNT < CanonBallCountMinus)
                                                                            {
                                                                                ConfigPanel.DecTowarUNIVERSAL(towarThis._SysIndex, towarcoUNT, 0);
                                                                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarThis), 5f, false, "-" + towarcoUNT.ToString() + " ", false, true, false);
                                                                                CanonBallCountMinus -= towarcoUNT;
                                                                            }
                                                                            else
                                                                            {
                                                                                ConfigPanel.DecTowarUNIVERSAL(towarThis._SysIndex, CanonBallCountMinus, 0);
                                                                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarThis), 5f, false, "-" + CanonBallCountMinus.ToString() + " ", false, true, false);
                                                                                CanonBallCountMinus = 0;
                                                                            }
                                                                            if (CanonBallCountMinus == 0)
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //Cannonballs removing

                                                            //Counters
                                                            Journal.Stat_Kills += 1;
                                                            // Same reputation rule as the roster path, keyed on
                                                            // the chosen ship's Fraction.
                                                            if (T_Core.MyShip.FracIndex == SpshPrmsThis.Fraction)
                                                            {
                                                                Fractions.ChangeFrac2Player(SpshPrmsThis.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                                                            }
                                                            else
                                                            {
                                                                Fractions.ChangeFrac2Player(SpshPrmsThis.Fraction, -AdvCnfg.frac_points);

                                                                if (SpshPrmsThis.Fraction != 1)
                                                                {
                                                                    Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                                                                }
                                                            }

                                                            // Same forward scan through enabled events for a
                                                            // matching step 29, keyed on the chosen ship's
                                                            // faction.
                                                            foreach (NewEvent NE in Singletone.NewEventsList)
                                                            {
                                                                if (NE.ENABLE.Get() == 1)
                                                                {
                                                                    int Save_exe = NE.EXE.Get();
                                                                    for (int ex_such = Save_exe; ex_such < NE.SCR.Length; ex_such++)
                                                                    {
                                                                        if ((ex_such == Save_exe && !NE.SCR[ex_such].WAIT) || ex_such != Save_exe)
                                                                        {
                                                                            if (NE.SCR[ex_such].DO || NE.SCR[ex_such].WAIT)
                                                                            {
                                                                                break;
                                                                            }
                                                                            if (NE.SCR[ex_such].cmd == 29)
                                                                            {
                                                                                if (NE.SCR[ex_such].param_int[0] == -1 || SpshPrmsThis.Fraction == NE.SCR[ex_such].param_int[0])
                                                                                {
                                                                                    NE.SCR[ex_such].param_int_save += 1;
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Unlike the roster path, only the step directly
                                                            // after the cursor is tested, and it is raised only
                                                            // if it is a step 7.
                                                            if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                                            {
                                                                int Save_exe = localEVE.EXE.Get();
                                                                if (Save_exe + 1 < localEVE.SCR.Length && localEVE.SCR[Save_exe + 1].cmd == 7)
                                                                {
                                                                    localEVE.SCR[Save_exe + 1].param_int_save += 1;
                                                                }
                                                            }

                                                            //Boarding
                                                            if (UnityEngine.Random.Range(0, 100) < 7)
                                                            {
                                                                // Reached on a boarding roll of 0–6, 7 times in 100
                                                                // per beaten ship. A step 14 right after this
                                                                // event's cursor is raised, and so is the first
                                                                // matching step 27 in enabled events found by the
                                                                // usual forward scan.
                                                                if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                                                {
                                                                    int Save_exe = localEVE.EXE.Get();
                                                                    if (Save_exe + 1 < localEVE.SCR.Length && localEVE.SCR[Save_exe + 1].cmd == 14)
                                                                    {
                                                                        localEVE.SCR[Save_exe + 1].param_int_save += 1;
                                                                    }
                                                                }

                                                                foreach (NewEvent NE in Singletone.NewEventsList)
                                                                {
                                                                    if (NE.ENABLE.Get() == 1)
                                                                    {
                                                                        int Save_exe = NE.EXE.Get();
                                                                        for (int ex_such = Save_exe; ex_such < NE.SCR.Length; ex_such++)
                                                                        {
                                                                            if ((ex_such == Save_exe && !NE.SCR[ex_such].WAIT) || ex_such != Save_exe)
                                                                            {
                                                                                if (NE.SCR[ex_such].DO || NE.SCR[ex_such].WAIT)
                                                                                {
                                                                                    break;
                                                                                }
                                                                                if (NE.SCR[ex_such].cmd == 27)
                                                                                {
                                                                                    if (NE.SCR[ex_such].param_int[0] == -1 || SpshPrmsThis.Fraction == NE.SCR[ex_such].param_int[0])
                                                                                    {
                                                                                        NE.SCR[ex_such].param_int_save += 1;
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //Counters

                                                            GivedXPpoints += SpshPrmsThis.XP_and_POP;

                                                            // Self-damage for a won generated fight, 10% hull
                                                            // and 7% sails, with the same cap that keeps each
                                                            // above 12% of max.
                                                            int rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.1f);
                                                            int rmParusHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.07f);

                                                            if (T_Core.MyShip.case_HP.Get() - rmCaseHP <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                                                            {
                                                                rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
                                                            }
                                                            if (T_Core.MyShip.parus_HP.Get() - rmParusHP <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                                                            {
                                                                rmParusHP = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
                                                            }
                                                            //Damage own
                                                            T_Core.MyShip.DamageShip(rmCaseHP, rmParusHP, rmCaseHP / 2, 0, true, false);
                                                        }
                                                        else
                                                        {
                                                            // Damage when short of balls, 35% hull and 20%
                                                            // sails, with the same 12% floor.
                                                            int rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.35f);
                                                            int rmParusHP = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.2f);

                                                            if (T_Core.MyShip.case_HP.Get() - rmCaseHP <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
                                                            {
                                                                rmCaseHP = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
                                                            }
                                                            if (T_Core.MyShip.parus_HP.Get() - rmParusHP <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
                                                            {
                                                                rmParusHP = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
                                                            }
                                                            //Damage own
                                                            T_Core.MyShip.DamageShip(rmCaseHP, rmParusHP, rmCaseHP / 2, 0, true, false);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Both accumulators on ConfigPanel are reset once all
                                        // damage above has been applied.
                                        ConfigPanel.DamageAccumC = 0;
                                        ConfigPanel.DamageAccumP = 0;

                                        //XP

                                        if (GivedXPpoints > 0)
                                        {
                                            // XP is paid on rolls 51–99, 49 times in 100, and then
                                            // halved with a minimum of 1. Example: 7 becomes 3,
                                            // and 1 becomes 0 and is raised to 1.
                                            if (UnityEngine.Random.Range(0, 100) > 50)
                                            {
                                                GivedXPpoints = GivedXPpoints / 2;
                                                if (GivedXPpoints == 0)
                                                {
                                                    GivedXPpoints = 1;
                                                }
                                                // XP arrives as an item at location 0, not as a
                                                // separate counter.
                                                ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, GivedXPpoints, 0, false, true);
                                                H_Notify.AddNotify(H_Notify.singletone.XP_Icon, 4f, false, "+" + GivedXPpoints + " ", false, false, true);
                                            }
                                        }

                                        // The next walker pass over this event sees the answer,
                                        // hides its markers and moves past the WAIT step.
                                        localEVE.Answer_FORVARD = true;
                                      };



                                    // Spawn closure. It records the fight for Update's escape
                                    // logic and places ships around the player. If the map view
                                    // was open at trigger time, each ship is created at once and
                                    // set as the aggro and vision target. Otherwise only the spawn
                                    // parameters are queued in the init_ arrays.
                                    H_Core.H_delegate childDeleg = delegate ()
                                    {
                                        // Same weighting as the auto path: (3 × current hull + max
                                        // hull) / 4.
                                        float currentHP_Ship = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) / 4f;
                                        int shpID = -1;
                                        int shpID_2 = -1;
                                        // Update later hands this event Answer_FORVARD when the
                                        // escape sequence ends.
                                        FightBarEventCurrent = localEVE;
                                        shpID = localEVE.SCR[localEx].param_int[3];
                                        if (localEVE.SCR[localEx].param_int.Length > 4)
                                        {
                                            shpID_2 = localEVE.SCR[localEx].param_int[4];
                                        }
                                        // One code: a code equal to the player's faction plus 100
                                        // loses its 100, but only when the map was closed. Two
                                        // codes: the first loses 100 if it is player plus 100,
                                        // otherwise the second loses 200 if it is player plus 200.
                                        if (shpID_2 == -1)
                                        {
                                            if (shpID - 100 == T_Core.MyShip.FracIndex)
                                            {
                                                if (!MapOpenedPass)
                                                {
                                                    shpID -= 100;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (shpID - 100 == T_Core.MyShip.FracIndex)
                                            {
                                                shpID -= 100;
                                            }
                                            else
                                            if (shpID_2 - 200 == T_Core.MyShip.FracIndex)
                                            {
                                                shpID_2 -= 200;
                                            }
                                        }
                                        // Same budget formula as the auto path, except two sides
                                        // scale by 1.3 instead of 1.2. Example: 80, roll 0.45,
                                        // difficulty 1 gives 0.8 × 1.3 × 0.45 = 0.468.
                                        float PrefferedHealth = localEVE.SCR[localEx].param_int[2] * 0.01f;
                                        if (shpID_2 != -1)
                                        {
                                            PrefferedHealth *= 1.3f;
                                        }
                                        PrefferedHealth *= UnityEngine.Random.Range(0.4f, 0.5f);
                                        PrefferedHealth *= H_input.Difficulty;

                                        // Triggered from the map: the speed icon is set to 100,
                                        // with current speed 0.6 and target speed 1.
                                        if (MapOpenedPass)
                                        {
                                            NewControlling.singletone.Set_spd_Icon(100);
                                            T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                                            T_Core.MyShip.Ship_TargetSpeed = 1f;
                                        }
                                        // Starts the escape state machine that Update advances
                                        // every half second.
                                        RequestEscape = 1;
                                        if (localEVE.SCR[localEx].param_ship_team.Length > 0)
                                        {
                                            // Ships are placed on a circle around the player's
                                            // position. The base angle is the ship's rotation plus
                                            // 180, or, when coming from the map, is derived from
                                            // the map marker's z rotation.
                                            float EnemyOX = T_Core.MyShip.transform.position.x;
                                            float EnemyOZ = T_Core.MyShip.transform.position.z;
                                            float SpounEnemyAngle = T_Core.MyShip.Ship_RotationCurr360 + 180;
                                            if (MapOpenedPass)
                                            {
                                                SpounEnemyAngle = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90;
                                            }

                                            // Separate running counts for the two fan directions,
                                            // so each side spreads out independently.
                                            int CountEnemies = 0;
                                            int CountAllays = 0;

                                            // Radius is 20 from the map view and 26 otherwise.
                                            float MoveOffsetAccumToAllay = 0f;
                                            if (!MapOpenedPass)
                                            {
                                                MoveOffsetAccumToAllay += 6f;
                                            }

                                            for (int fint = 0; fint < localEVE.SCR[localEx].param_ship_team.Length; fint++)
                                            {
                                                // Team 0 fans to one side and other teams to the
                                                // opposite side, each further ship stepping 5
                                                // degrees more. Example: team 0 ships land at −20,
                                                // −45 and −75 from the base, others at +20, +45 and
                                                // +75.
                                                if (localEVE.SCR[localEx].param_ship_team[fint] == 0)
                                                {
                                                    SpounEnemyAngle -= 20 + CountEnemies * 5;
                                                    CountEnemies++;
                                                }
                                                else
                                                {
                                                    SpounEnemyAngle += 20 + CountAllays * 5;
                                                    CountAllays++;
                                                }

                                                // Land probe: three points 8 degrees apart at height
                                                // 10 each cast 12 units down. If any hits a
                                                // collider, the angle moves 7 degrees further in the
                                                // fan direction and the probe repeats, up to 21
                                                // tries, after which the last angle is used.
                                                int GarantyITCount = 0;
                                                while (true)
                                                {
                                                    GarantyITCount++;
                                                    Vector3 SpounPos = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle - 8f) * (20f + MoveOffsetAccumToAllay), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle - 8f) * (20f + MoveOffsetAccumToAllay));
                                                    Vector3 SpounPos2 = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay));
                                                    Vector3 SpounPos3 = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle + 8f) * (20f + MoveOffsetAccumToAllay), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle + 8f) * (20f + MoveOffsetAccumToAllay));
                                                    if (Physics.Raycast(SpounPos2, Vector3.down, 12f) || Physics.Raycast(SpounPos, Vector3.down, 12f) || Physics.Raycast(SpounPos3, Vector3.down, 12f))
                                                    {
                                                        if (localEVE.SCR[localEx].param_ship_team[fint] == 0)
                                                        {
                                                            SpounEnemyAngle -= 7f;
                                                        }
                                                        else
                                                        {
                                                            SpounEnemyAngle += 7f;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                    if (GarantyITCount > 20)
                                                    {
                                                        break;
                                                    }
                                                }


                                                // Immediate spawn. The faction code adds 100 for
                                                // team 1 and 200 for team 2. The ship faces the
                                                // angle plus 20, carries this step's loot, and gets
                                                // the quest flag when the event has a quest or is a
                                                // legend.
                                                if (MapOpenedPass)
                                                {
                                                    initEventThis = null;
                                                    bool ILoq = false;
                                                    if (localEVE != null)
                                                    {
                                                        ILoq = (localEVE.HAVE_QWEST || localEVE.IS_LEGEND);
                                                    }

                                                    int searchedFracINdex = localEVE.SCR[localEx].param_ship[fint].Fraction;
                                                    if (localEVE.SCR[localEx].param_ship_team[fint] == 1)
                                                    {
                                                        searchedFracINdex += 100;
                                                    }
                                                    if (localEVE.SCR[localEx].param_ship_team[fint] == 2)
                                                    {
                                                        searchedFracINdex += 200;
                                                    }

                                                    T_Core.MySelf.InitShipAsPlayer(localEVE.SCR[localEx].param_ship[fint], 0, searchedFracINdex, EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay), EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay), SpounEnemyAngle + 20f, false, true, 0.7f, ILoq, false, localEVE.SCR[localEx].param_loot[fint]);
                                                    // Making the new ship the aggro target is what lets
                                                    // Update's escape check move from state 1 to 2.
                                                    NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                                                    NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                                                    // An open journal is closed so the fight is not
                                                    // hidden behind it.
                                                    if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                                                    {
                                                        Journal.singletone.Close_Journal();
                                                    }
                                                    // Links the spawned ship back to the event that
                                                    // created it.
                                                    T_Core.LastSpounedShip.InitedFromHere = localEVE;
                                                }
                                                else
                                                {
                                                    // Deferred spawn. init_count is raised before
                                                    // writing, and this entry is marked as a roster ship
                                                    // with questChangeTeam false.
                                                    initEventThis = localEVE;
                                                    init_count++;
                                                    int shpFRACid= localEVE.SCR[localEx].param_ship[fint].Fraction;
                                                    if (localEVE.SCR[localEx].param_ship_team[fint] == 1)
                                                    {
                                                        shpFRACid += 100;
                                                    }
                                                    if (localEVE.SCR[localEx].param_ship_team[fint] == 2)
                                                    {
                                                        shpFRACid += 200;
                                                    }
                                                    if (initEventThis == null)
                                                    {
                                                        init_as_quest[init_count] = false;
                                                    }
                                                    else
                                                    {
                                                        init_as_quest[init_count] = (initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND);
                                                    }
                                                    init_as_questChangeTeam[init_count] = false;
                                                    init_frac[init_count] = shpFRACid;
                                                    init_angle[init_count] = SpounEnemyAngle + 20f;
                                                    // Same position the probe settled on, stored as (x,
                                                    // z).
                                                    init_coord[init_count] = new Vector2(EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay), EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + MoveOffsetAccumToAllay));
                                                    init_param[init_count] = localEVE.SCR[localEx].param_ship[fint];
                                                    init_loot[init_count] = localEVE.SCR[localEx].param_loot[fint];
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //SingleENEMY
                                            int SpwnEnemyCount = 1;
                                            // Generated groups, as in the auto path. Group 1 uses
                                            // the second code, but here budgets are boosted rather
                                            // than halved.
                                            if (shpID_2 != -1)
                                            {
                                                SpwnEnemyCount++;
                                            }

                                            for (int spwBoxIT = 0; spwBoxIT < SpwnEnemyCount; spwBoxIT++)
                                            {
                                                int CurrentHealthReal = Mathf.RoundToInt(currentHP_Ship * PrefferedHealth);


                                                int shpFRACid = shpID;
                                                if (spwBoxIT != 0)
                                                    shpFRACid = shpID_2;
                                                // When the player's faction is one side, the other
                                                // side's budget gets an extra 0.11 of the weighted
                                                // health. Example: weighted 200 and PrefferedHealth
                                                // 0.4 gives 80 normally and 102 for the boosted
                                                // side.
                                                if (shpID_2 != -1)
                                                {
                                                    if (T_Core.MyShip.FracIndex == shpID || T_Core.MyShip.FracIndex == shpID - 100)
                                                    {
                                                        if (spwBoxIT == 1)
                                                        {
                                                            CurrentHealthReal = Mathf.RoundToInt(currentHP_Ship * (PrefferedHealth + 0.11f));
                                                        }
                                                    }

                                                    if (T_Core.MyShip.FracIndex == shpID_2 || T_Core.MyShip.FracIndex == shpID_2 - 200)
                                                    {
                                                        if (spwBoxIT == 0)
                                                        {
                                                            CurrentHealthReal = Mathf.RoundToInt(currentHP_Ship * (PrefferedHealth + 0.11f));
                                                        }
                                                    }
                                                }

                                                // Same 90% cap on the first pick and the same
                                                // four-slot limit as the auto path.
                                                int CurrentHealth = Mathf.RoundToInt(CurrentHealthReal * 0.9f);

                                                bool stillnoenemy = true;
                                                for (int ef = 0; ef < 4; ef++)
                                                {
                                                    if (ef == 2 || ef == 3)
                                                    {
                                                        if (UnityEngine.Random.Range(0, 100) <= 70)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    int FracID = shpFRACid;



                                                    // The base angle is recomputed for each ship. Group
                                                    // 0 swings one way and group 1 the other, by 25 plus
                                                    // 5 per slot, so slots 0–3 sit at 25, 30, 35 and 40
                                                    // degrees.
                                                    float EnemyOX = T_Core.MyShip.transform.position.x;
                                                    float EnemyOZ = T_Core.MyShip.transform.position.z;
                                                    float SpounEnemyAngle = T_Core.MyShip.Ship_RotationCurr360 + 180;
                                                    if (MapOpenedPass)
                                                    {
                                                        SpounEnemyAngle = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90;
                                                    }

                                                    if (spwBoxIT == 0)
                                                    {
                                                        SpounEnemyAngle -= 25 + ef * 5;
                                                    }
                                                    else
                                                    {
                                                        SpounEnemyAngle += 25 + ef * 5;
                                                    }

                                                    // Same largest-fitting-ship search and
                                                    // first-of-faction fallback as the auto path.
                                                    ShipParams SpshPrmsThis = null;
                                                    int SpshPrmsThisCase_HP = 0;
                                                    for (int spsint = 0; spsint < ShipListLoader.SingletoneEnemy.transform.childCount; spsint++)
                                                    {
                                                        ShipParams shp = ShipListLoader.SingletoneEnemy.transform.GetChild(spsint).GetComponent<ShipParams>();
                                                        if (shp.Fraction == FracID || shp.Fraction == FracID - 100 || shp.Fraction == FracID - 200)
                                                        {
                                                            if (shp.Base_MaxHP_Case > SpshPrmsThisCase_HP && shp.Base_MaxHP_Case <= CurrentHealth * 0.9f)
                                                            {
                                                                SpshPrmsThisCase_HP = shp.Base_MaxHP_Case;
                                                                SpshPrmsThis = shp;
                                                                stillnoenemy = false;
                                                            }
                                                        }
                                                    }
                                                    if (SpshPrmsThis == null && stillnoenemy)
                                                    {
                                                        for (int spsint = 0; spsint < ShipListLoader.SingletoneEnemy.transform.childCount; spsint++)
                                                        {
                                                            ShipParams shp = ShipListLoader.SingletoneEnemy.transform.GetChild(spsint).GetComponent<ShipParams>();
                                                            if (shp.Fraction == FracID || shp.Fraction == FracID - 100 || shp.Fraction == FracID - 200)
                                                            {
                                                                    SpshPrmsThis = shp;
                                                                    stillnoenemy = false;
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    if (SpshPrmsThis == null)
                                                    {
                                                        break;
                                                    }

                                                    // Budget shrinks by the chosen hull, exactly as in
                                                    // the auto path.
                                                    CurrentHealthReal -= SpshPrmsThis.Base_MaxHP_Case;
                                                    CurrentHealth = CurrentHealthReal;

                                                    // Radius 20 from the map view, 26 otherwise.
                                                    float forWardAqdGarantee = 0f;
                                                    if (!MapOpenedPass) forWardAqdGarantee += 6f;

                                                    // Same land probe as the roster spawn, but with side
                                                    // points 13 degrees apart instead of 8.
                                                    int GarantiyItCounter = 0;
                                                    while (true)
                                                    {
                                                        GarantiyItCounter++;
                                                        Vector3 SpounPos = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle -13f) * (20f + forWardAqdGarantee), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle - 13f) * (20f + forWardAqdGarantee));
                                                        Vector3 SpounPos2 = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + forWardAqdGarantee), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + forWardAqdGarantee));
                                                        Vector3 SpounPos3 = new Vector3(EnemyOX + H_math.GRADsin(SpounEnemyAngle + 13f) * (20f + forWardAqdGarantee), 10f, EnemyOZ + H_math.GRADcos(SpounEnemyAngle + 13f) * (20f + forWardAqdGarantee));
                                                        if (Physics.Raycast(SpounPos2, Vector3.down, 12f) || Physics.Raycast(SpounPos, Vector3.down, 12f) || Physics.Raycast(SpounPos3, Vector3.down, 12f))
                                                        {
                                                            if (spwBoxIT == 0)
                                                            {
                                                                SpounEnemyAngle -= 7f;
                                                            }
                                                            else
                                                            {
                                                                SpounEnemyAngle += 7f;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                        if (GarantiyItCounter > 20)
                                                        {
                                                            break;
                                                        }
                                                    }

                                                    if (MapOpenedPass)
                                                    {
                                                        bool ILoq = false;
                                                        if (localEVE != null)
                                                        {
                                                            ILoq = (localEVE.HAVE_QWEST || localEVE.IS_LEGEND);
                                                        }
                                                        // Generated ships spawn with the bare code as given
                                                        // and with no loot argument, unlike roster ships.
                                                        T_Core.MySelf.InitShipAsPlayer(SpshPrmsThis, 0, FracID, EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + forWardAqdGarantee), EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + forWardAqdGarantee), SpounEnemyAngle + 20f, false, true, 0.7f, ILoq, false, null);
                                                        NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                                                        NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                                                        if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                                                        {
                                                            Journal.singletone.Close_Journal();
                                                        }
                                                        T_Core.LastSpounedShip.InitedFromHere = localEVE;
                                                    }
                                                    else
                                                    {
                                                        initEventThis = localEVE;
                                                        init_count++;
                                                        // Queued generated entries are marked with
                                                        // questChangeTeam true; their loot slot is not
                                                        // written.
                                                        init_as_questChangeTeam[init_count] = true;
                                                        if (initEventThis == null)
                                                        {
                                                            init_as_quest[init_count] = false;
                                                        }
                                                        else
                                                        {
                                                            init_as_quest[init_count] = (initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND);
                                                        }
                                                        init_frac[init_count] = FracID;
                                                        init_angle[init_count] = SpounEnemyAngle + 20f;
                                                        init_coord[init_count] = new Vector2(EnemyOX + H_math.GRADsin(SpounEnemyAngle) * (20f + forWardAqdGarantee), EnemyOZ + H_math.GRADcos(SpounEnemyAngle) * (20f + forWardAqdGarantee));
                                                        init_param[init_count] = SpshPrmsThis;
                                                    }
                                                }

                                            }
                                        }
                                    };






                                    // With the map view open, the fight is offered in a fight-bar
                                    // slot instead of starting. With it closed, the spawn closure
                                    // runs at once.
                                    if (NewGlobalMap.MapShowed)
                                    {

                                        //FightBAR wind BEGIN
                                        int EscapeListCurrent = 0;
                                        // Set to the first inactive slot once a new slot is to be
                                        // filled.
                                        int FindedFramExit = -1;
                                        if (FightBAR[0].activeSelf)
                                        {
                                            EscapeListCurrent += 1;
                                        }
                                        if (FightBAR[1].activeSelf)
                                        {
                                            EscapeListCurrent += 1;
                                        }
                                        if (FightBAR[2].activeSelf)
                                        {
                                            EscapeListCurrent += 1;
                                        }
                                        // A new slot is offered every time when none is showing,
                                        // on rolls 81–99 (19 in 100) when one is showing, and on
                                        // rolls 91–99 (9 in 100) when two or more are showing.
                                        if (EscapeListCurrent == 0 ||
                                            (EscapeListCurrent == 1 && (UnityEngine.Random.Range(0, 100) > 80)) ||
                                            (EscapeListCurrent >= 2 && UnityEngine.Random.Range(0, 100) > 90))
                                        {
                                            // Taken only when some slot is free; the first
                                            // inactive index is used.
                                            if (!FightBAR[0].activeSelf || !FightBAR[1].activeSelf || !FightBAR[2].activeSelf)
                                            {
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    if (!FightBAR[i].activeSelf)
                                                    {
                                                        FindedFramExit = i;
                                                        break;
                                                    }
                                                }

                                                // The slot's click action stops map time with the
                                                // spawn closure as continuation, and its auto action
                                                // runs the auto-resolve closure.
                                                FightBAR_Delegate[FindedFramExit] = null;
                                                FightBAR_DelegateAuto[FindedFramExit] = null;
                                                FightBAR_Delegate[FindedFramExit] = delegate ()
                                                {
                                                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(childDeleg);                                    
                                                };
                                                FightBAR_DelegateAuto[FindedFramExit] = delegate ()
                                                {
                                                    childDelegAuto();
                                                };

                                                // Faction codes for flags and colours, rewritten to
                                                // the bare player faction exactly as in the auto
                                                // path.
                                                int FracIndLocal = -1;
                                                int FracIndLocal_2 = -1;

                                                FracIndLocal = eve.SCR[ex].param_int[3];

                                                if (eve.SCR[ex].param_int.Length > 4)
                                                {
                                                    FracIndLocal_2 = eve.SCR[ex].param_int[4];
                                                    
                                                }
                                                if (FracIndLocal_2 != -1)
                                                {
                                                    if (FracIndLocal - 100 == T_Core.MyShip.FracIndex || FracIndLocal - 200 == T_Core.MyShip.FracIndex)
                                                    {
                                                        FracIndLocal = T_Core.MyShip.FracIndex;
                                                    }
                                                    if (FracIndLocal_2 - 100 == T_Core.MyShip.FracIndex || FracIndLocal_2 - 200 == T_Core.MyShip.FracIndex)
                                                    {
                                                        FracIndLocal_2 = T_Core.MyShip.FracIndex;
                                                    }
                                                }

                                                // Removes up to two hundreds to get a faction index
                                                // for the reputation lookup. Example: 205 becomes 5.
                                                int FracRealIND = FracIndLocal;
                                                if (FracRealIND >= 100)
                                                    FracRealIND -= 100;
                                                if (FracRealIND >= 100)
                                                    FracRealIND -= 100;
                                                // One faction: the ally tint is used only when it is
                                                // the player's own faction, reputation with it is
                                                // −250 or above, and the event is neither quest nor
                                                // legend. Two factions use the enemy tint.
                                                if (FracIndLocal_2 == -1)
                                                {
                                                    if (FracRealIND != T_Core.MyShip.FracIndex || Fractions.Frac2Player[FracRealIND].Get() < -250)
                                                    {
                                                        FightBAR_skip1[FindedFramExit].color = skipEnem1;
                                                        FightBAR_skip2[FindedFramExit].color = skipEnem3;
                                                        FightBAR_skip3[FindedFramExit].color = skipEnem2;
                                                    }
                                                    else
                                                    if (eve.HAVE_QWEST || eve.IS_LEGEND)
                                                    {
                                                        FightBAR_skip1[FindedFramExit].color = skipEnem1;
                                                        FightBAR_skip2[FindedFramExit].color = skipEnem3;
                                                        FightBAR_skip3[FindedFramExit].color = skipEnem2;
                                                    }
                                                    else
                                                    {
                                                        FightBAR_skip1[FindedFramExit].color = skipAllay1;
                                                        FightBAR_skip2[FindedFramExit].color = skipAllay3;
                                                        FightBAR_skip3[FindedFramExit].color = skipAllay2;
                                                    }
                                                }
                                                else
                                                {
                                                    FightBAR_skip1[FindedFramExit].color = skipEnem1;
                                                    FightBAR_skip2[FindedFramExit].color = skipEnem3;
                                                    FightBAR_skip3[FindedFramExit].color = skipEnem2;
                                                }
                                                // New slots start full, and Update eases the fill
                                                // toward the skipValue target.
                                                FightBAR_skip1[FindedFramExit].fillAmount = 1f;
                                                FightBAR_skip2[FindedFramExit].fillAmount = 1f;
                                                FightBAR_skip3[FindedFramExit].fillAmount = 1f;

                                                FightBAR_f1[FindedFramExit].gameObject.SetActive(true);
                                                // Flag sprite indexed by the code with its hundreds
                                                // removed. Codes of 300 or more leave the previous
                                                // sprite.
                                                if (FracIndLocal < 100)
                                                {
                                                    FightBAR_f1[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[FracIndLocal];
                                                }
                                                else
                                                if (FracIndLocal < 200)
                                                {
                                                    FightBAR_f1[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[(FracIndLocal - 100)];
                                                }
                                                else
                                                if (FracIndLocal < 300)
                                                {
                                                    FightBAR_f1[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[(FracIndLocal - 200)];
                                                }
                                                FightBAR_skipValue[FindedFramExit] = 1f;
                                                FightBar_event[FindedFramExit] = eve;
                                                // A positive param_int[1] gives a skip speed of
                                                // 1/param_int[1]. The auto button appears only with
                                                // that and for events that are neither legend nor
                                                // quest.
                                                if (eve.SCR[ex].param_int[1] > 0)
                                                {
                                                    FightBAR_skipSpeed[FindedFramExit] = 1 / (float)eve.SCR[ex].param_int[1];
                                                }
                                                else
                                                {
                                                    FightBAR_skipSpeed[FindedFramExit] = 0;
                                                }

                                                if (FightBAR_skipSpeed[FindedFramExit] > 0f && (!FightBar_event[FindedFramExit].IS_LEGEND && !FightBar_event[FindedFramExit].HAVE_QWEST))
                                                {
                                                    FightBAR_auto[FindedFramExit].SetActive(true);
                                                }
                                                else
                                                {
                                                    FightBAR_auto[FindedFramExit].SetActive(false);
                                                }

                                                // A second flag is shown only when the step has
                                                // exactly five int parameters.
                                                if (eve.SCR[ex].param_int.Length == 5)
                                                {
                                                    FightBAR_f2[FindedFramExit].gameObject.SetActive(true);
                                                    if (FracIndLocal_2 < 100)
                                                    {
                                                        FightBAR_f2[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[FracIndLocal_2];
                                                    }
                                                    else
                                                    if (FracIndLocal_2 < 200)
                                                    {
                                                        FightBAR_f2[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[(FracIndLocal_2 - 100)];
                                                    }
                                                    else
                                                    if (FracIndLocal_2 < 300)
                                                    {
                                                        FightBAR_f2[FindedFramExit].sprite = NewGlobalMap.singletone.FractionFlags[(FracIndLocal_2 - 200)];
                                                    }
                                                }
                                                else
                                                {
                                                    FightBAR_f2[FindedFramExit].gameObject.SetActive(false);
                                                }

                                                // Localized event name, with the raw name as
                                                // fallback.
                                                FightBAR_title[FindedFramExit].text = H_Localization.GetTextLang(eve.NAME, eve.NAME);
                                                FightBAR_icon[FindedFramExit].sprite = EventsIcons[UnityEngine.Random.Range(0, 7)];
                                                // The random icon is then overridden: 5 when either
                                                // code is faction 4 in any hundred band, 6 or 0 for
                                                // two-sided fights depending on ally tint, and for
                                                // one side 3 before hour 6 of DayProc and 4 from
                                                // hour 6.
                                                if (FracIndLocal == 4 || FracIndLocal_2 == 4 ||
                                                    FracIndLocal == 104 || FracIndLocal_2 == 104 ||
                                                    FracIndLocal == 204 || FracIndLocal_2 == 204)
                                                {
                                                    FightBAR_icon[FindedFramExit].sprite = EventsIcons[5];
                                                }
                                                else
                                                if (FracIndLocal_2 != -1)
                                                {
                                                    if (FightBAR_skip1[FindedFramExit].color == skipAllay1)
                                                    {
                                                        FightBAR_icon[FindedFramExit].sprite = EventsIcons[6];
                                                    }
                                                    else
                                                    {
                                                        FightBAR_icon[FindedFramExit].sprite = EventsIcons[0];
                                                    }
                                                }
                                                else
                                                if (FracIndLocal_2 == -1)
                                                {
                                                    if (NewGlobalMap.DayProc < 6f)
                                                    {
                                                        FightBAR_icon[FindedFramExit].sprite = EventsIcons[3];
                                                    }
                                                    else
                                                    {
                                                        FightBAR_icon[FindedFramExit].sprite = EventsIcons[4];
                                                    }
                                                }

                                                // The counter counts the slot about to appear, so it
                                                // becomes active slots plus one.
                                                int EscapeListDone = 0;
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    if (FightBAR[i].activeSelf)
                                                    {
                                                        EscapeListDone += 1;
                                                    }
                                                }
                                                FightBAR_cnt = EscapeListDone + 1;

                                                // Starts hidden at −145 and rises to 50 through
                                                // Update.
                                                FightBAR_appearCURR[FindedFramExit] = -145f;
                                                FightBAR_appearTARG[FindedFramExit] = 50f;

                                                // One slot sits at 0. A second appears at 103 and
                                                // shifts shown slots' targets by −103. A third
                                                // appears at 206 with the same shift, so 0 and 103
                                                // become −206 and 0.
                                                if (FightBAR_cnt == 1)
                                                {
                                                    FightBAR_slide_CURR[FindedFramExit] = 0f;
                                                    FightBAR_slide_TARG[FindedFramExit] = 0f;
                                                }
                                                else
                                                if (FightBAR_cnt == 2)
                                                {
                                                    for (int i = 0; i < 3; i++)
                                                    {
                                                        if (FightBAR[i].activeSelf)
                                                        {
                                                            FightBAR_slide_TARG[i] -= 103f;
                                                        }
                                                    }

                                                    FightBAR_slide_CURR[FindedFramExit] = 103f;
                                                    FightBAR_slide_TARG[FindedFramExit] = 103f;
                                                }
                                                else
                                                if (FightBAR_cnt == 3)
                                                {
                                                    for (int i = 0; i < 3; i++)
                                                    {
                                                        if (FightBAR[i].activeSelf)
                                                        {
                                                            FightBAR_slide_TARG[i] -= 103f;
                                                        }
                                                    }

                                                    FightBAR_slide_CURR[FindedFramExit] = 206f;
                                                    FightBAR_slide_TARG[FindedFramExit] = 206f;
                                                }
                                                // The start position is applied before activation;
                                                // Update then moves the rect only while the current
                                                // values differ from the targets.
                                                FightBAR_rect[FindedFramExit].anchoredPosition = new Vector2(FightBAR_slide_CURR[FindedFramExit], FightBAR_appearCURR[FindedFramExit]);


                                                // Activation and the interactable button come last,
                                                // so a click can only reach a slot whose delegates
                                                // were just assigned.
                                                FightBAR[FindedFramExit].SetActive(true);
                                                FightBAR_icon[FindedFramExit].GetComponent<Button>().interactable = true;
                                                //FightBAR wind END
                                            }
                                        }
                                    }
                                    else
                                    {
                                        childDeleg();
                                    }
                                }
                            }
                        }
                }
                break;



            // Text step. It shows the window only when the window is closed and no other text step
            // holds it. While shown, the walker still runs this event, because ShowText_Event
            // matches its focus.
            case 9:     //TEXT
                if (!M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    if (ShowText_Event == null)
                    {
                        ShowText_Event = eve;
                        ShowText_EXE = ex;
                        float TextOffset = 0f;
                        // In town with the map view closed, the window shifts by −164 and the NPC
                        // animation and camera are shown when present.
                        if (InTown)
                        {
                            if (!NewGlobalMap.MapShowed)
                            {
                                TextOffset = -164;
                                if (PirateAnimation.singletone != null)
                                {
                                    PirateAnimation.singletone.gameObject.SetActive(true);
                                    H_camera.ChangeCamera("CameraNPC");
                                }
                            }
                        }

                        // Allowdecline is passed through from the walker call.
                        M_Event_ResultWin.singletone.SHOW_TEXT_WIN(TextOffset, Allowdecline);

                        // Removes every AI ship that has a faction code of 100 or more and is
                        // neither a tower nor defeated.
                        foreach (GameObject go in Ship.ShipsArray)
                        {
                            Ship sh = go.GetComponent<Ship>();
                            if (sh.is_AI && sh.FracIndex >= 100 && !sh.IsTower && !sh.DEFEATED)
                            {
                                GameObject.Destroy(go);
                            }
                        }
                    }
                }
                break;


            // Marker-only step, handled like step 34 including the small-icon refresh.
            case 321:
                 if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        if (!eve.SCR[ex].visualComponent.activeSelf)
                        {
                            for (int tc_i = ex - 1; tc_i >= 0; tc_i--)
                            {
                                if (eve.SCR[tc_i].visualComponent != null)
                                {
                                    eve.SCR[tc_i].visualComponent.SetActive(false);
                                }
                            }
                            eve.SCR[ex].visualComponent.SetActive(true);
                            Refresh_small_icons(eve);                        }
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;


            // Marker-only step like step 34, but without the small-icon refresh.
            case 78:     //Waitting PointOnMap
                if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        if (!eve.SCR[ex].visualComponent.activeSelf)
                        {
                            for (int tc_i = ex - 1; tc_i >= 0; tc_i--)
                            {
                                if (eve.SCR[tc_i].visualComponent != null)
                                {
                                    eve.SCR[tc_i].visualComponent.SetActive(false);
                                }
                            }
                            eve.SCR[ex].visualComponent.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

        }
    }







        /// <summary>
        /// Evaluates an IF step. The result is stored in PassThisIF, which Refresh_small_icons
        /// reads, and unknown commands pass. Steps 41, 36 and 37 have side effects: a visit
        /// counter, and town mail buttons whose handlers re-enter the walker.
        /// </summary>
        public bool PassIF(NewEvent eve, int ex, int itcmd)
    {
        bool PASS = true;
        switch(itcmd)
        {
            // Counter gates fail while the saved counter is below the limit. Steps 1, 7 and 14 use
            // param_int[0]; steps 27, 29 and 30 use param_int[1]. Kills raise 29 and 7 and
            // boarding raises 27 and 14.
            case 1:
                    if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
                    {
                        PASS = false;
                    }
                break;

            case 7:
                //CompareToFight
                    if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
                {
                    PASS = false;
                }
                break;

            case 14:
                //CompareToBoarding

                UnityEngine.Debug.Log("Boarding=" + eve.SCR[ex].param_int_save.Get().ToString());
                if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
                {
                    PASS = false;
                }
                break;
                

            // Passes only while the referenced event is not in enabled state 1.
            case 20:
                if (eve.SCR[ex].param_event[0].ENABLE.Get() == 1)
                {
                    PASS = false;
                }
                break;


            // Hour window: DayProc rounded to the nearest hour must lie within param_int[0]..[1]
            // inclusive. Example: 17.6 rounds to 18, which passes a window of 8–18.
            case 3:
                    int curtrd = Mathf.RoundToInt(NewGlobalMap.DayProc);
                    if (curtrd < eve.SCR[ex].param_int[0] || curtrd > eve.SCR[ex].param_int[1])
                    {
                        PASS = false;
                    }
                    break;

            // Day within param_int[0]..[1], and month leaving remainder 1 when divided by 3, such
            // as months 1, 4, 7 and 10.
            case 21:
                int DayNum = NewGlobalMap.Day.Get();
                int MonthNum = NewGlobalMap.Month.Get();
                if (DayNum < eve.SCR[ex].param_int[0] || DayNum > eve.SCR[ex].param_int[1]|| MonthNum %3 != 1)
                {
                    PASS = false;
                }
                break;

            // Month within param_int[0]..[1] inclusive.
            case 22:
                int MonthNumMin = NewGlobalMap.Month.Get();
                if (MonthNumMin < eve.SCR[ex].param_int[0] || MonthNumMin > eve.SCR[ex].param_int[1])
                {
                    PASS = false;
                }
                break;

            // Reputation with faction param_int[0] must be within param_int[1]..[2] inclusive.
            case 23:

                    int Pl = Fractions.Frac2Player[eve.SCR[ex].param_int[0]].Get();
                    if (Pl < eve.SCR[ex].param_int[1] || Pl > eve.SCR[ex].param_int[2])
                    {
                        PASS = false;
                    }
                break;

            // Passes when some equipment slot holds the same Tovar object as param_tovar[0]. Slot
            // entries of −1 or a negative item index yield no Tovar for that slot.
            case 24:

                    bool hasTowar = false;
                    for (int sind = 0; sind < ConfigPanel.Singleton.AllSlots_eqindx.Length; sind++)
                    {
                        Tovar toVar = null;
                        int BriefCase = ConfigPanel.Singleton.AllSlots_eqindx[sind].Get();
                        if (BriefCase != -1)
                        {
                            if (ConfigPanel.Unvrs_item_Towar[BriefCase].Get() >= 0)
                            {
                                toVar = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[BriefCase].Get()).GetComponent<Tovar>();
                            }
                        }

                        if (eve.SCR[ex].param_tovar[0] == toVar)
                        {
                            hasTowar = true;
                            break;
                        }
                    }

                    if (!hasTowar)
                    {
                        PASS = false;
                    }

                break;


            case 27:
                if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
                {
                    PASS = false;
                }
                break;


            case 29:
                if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
                {
                    PASS = false;
                }


                break;

            case 30:
                if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
                {
                    PASS = false;
                }


                break;

            // Stock check: −2 tests piastres, −1 tests gold, and other values test an item count
            // at location 0. It fails below param_int[1]. Note that here −2 means piastres, while
            // in loot rows −2 means gold.
            case 19:
                int IDitoms = eve.SCR[ex].param_int[0];
                int CountToVarNeed = eve.SCR[ex].param_int[1];
                if (IDitoms == -2)
                {
                    if (ConfigPanel.Piastr.Get() < CountToVarNeed)
                    {
                        PASS = false;
                    }
                }
                else
                if (IDitoms == -1)
                {
                    if (ConfigPanel.Gold.Get() < CountToVarNeed)
                    {
                        PASS = false;
                    }
                }
                else
                if (ConfigPanel.GetTowarCountUNIVERSAL(IDitoms, 0) < CountToVarNeed)
                {
                    PASS = false;
                }
                
                break;

            // Item count at the storage location given by the referenced event's SaveIndex.
            case 35:
                    int NeedTowarINDEX = eve.SCR[ex].param_tovar[0]._SysIndex;
                    int NeedTowarCount = eve.SCR[ex].param_int[0];

                    if (ConfigPanel.GetTowarCountUNIVERSAL(NeedTowarINDEX, eve.SCR[ex].param_event[0].SaveIndex) < NeedTowarCount)
                    {
                        PASS = false;
                    }
                

                break;


            // On the step's map the marker is shown and the map marker's (x, z) is tested against
            // each param_vec3 circle, with x and y as the centre and z as the radius. Off that map
            // the marker hides and the step fails.
            case 41:    //if визуально город
                if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        eve.SCR[ex].visualComponent.SetActive(true);
                    }
                    bool foundPoint = false;
                    for (int i = 0; i < eve.SCR[ex].param_vec3.Length; i++)
                    {
                        Vector2 town = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);
                        if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), town) <= eve.SCR[ex].param_vec3[i].z)
                        {
                            foundPoint = true;
                            break;
                        }
                    }
                    // Inside a circle the counter rises and the step fails until it reaches
                    // param_int[1]; then the counter resets to 0 and the step passes. With the map
                    // view closed it rises by 2 per pass. Example: limit 3 on the map fails three
                    // times and passes on the fourth.
                    if (foundPoint)
                    {
                        if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
                        {
                            foundPoint = false;
                            eve.SCR[ex].param_int_save += 1;
                            if (!NewGlobalMap.MapShowed)
                            {
                                eve.SCR[ex].param_int_save += 1;
                            }
                        }
                        else
                        {
                            eve.SCR[ex].param_int_save.Set(0);
                        }
                    }

                    if (!foundPoint)
                    {
                        PASS = false;
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        eve.SCR[ex].visualComponent.SetActive(false);
                    }
                    PASS = false;
                }
                break;


            // Danger zone: fails while inside any circle on the step's map, and passes everywhere
            // else, including other maps.
            case 42:    //if визуально воен зона
                if (eve.SCR[ex].param_int[0] == NewGlobalMap.CurrentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        eve.SCR[ex].visualComponent.SetActive(true);
                    }
                    bool foundPoint = false;
                    for (int i = 0; i < eve.SCR[ex].param_vec3.Length; i++)
                    {
                        Vector2 town = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);
                        if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), town) <= eve.SCR[ex].param_vec3[i].z)
                        {
                            foundPoint = true;
                            break;
                        }
                    }
                    if (foundPoint)
                    {
                        PASS = false;
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        eve.SCR[ex].visualComponent.SetActive(false);
                    }
                }
                break;


            // Town mail. While the counter is 0 the step fails. If the player is in the referenced
            // town, a mail button is offered whose handler sets the counter to 1 and walks this
            // event again, so the step then passes.
            case 36:    //if сообщение городу
                    if (eve.SCR[ex].param_int_save.Get() == 0)
                    {
                        if (InTown && PASS && Town_Event == eve.SCR[ex].param_event[0])
                        {
                            ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
                            NewEvent passitEx = eve;
                            int passitExe = ex;
                            ConfigPanel.Twn_Btn_MAIL_delegate =
                                delegate ()
                                {
                                    passitEx.SCR[passitExe].param_int_save.Set(1);
                                    NEW_DisablingEnablingEventsPoint(passitEx, false, false);
                                };
                        }
                        PASS = false;
                    }
                    break;


            // Multi-town mail. It fails until the counter reaches param_int[0]. In a listed town
            // not yet visited, a visit button is offered. Its handler marks the visit, saves it
            // under the event ID, "tv", the step index and the town index, and counts it.
            case 37:    //find and fill Random MAIL 
                    if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
                    {
                        if (InTown && PASS)
                        {
                            int FindedTOWN = -1;
                            for (int i = 0; i < eve.SCR[ex].param_event.Length; i++)
                            {
                                if (Town_Event == eve.SCR[ex].param_event[i])
                                {
                                    FindedTOWN = i;
                                    break;
                                }
                            }
                            if (FindedTOWN != -1)
                            {
                                if (!eve.SCR[ex].param_bool[FindedTOWN])
                                {
                                    ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(true);
                                    NewEvent passitEx = eve;
                                    int passitExe = ex;
                                    int passitTindex = FindedTOWN;
                                    string Pass_title = eve.NAME;
                                    string Pass_text = eve.SCR[ex].param_str[FindedTOWN];
                                    // The last visit needed walks the event on at once. Earlier
                                    // visits open a text window with that town's message from
                                    // param_str.
                                    if (eve.SCR[ex].param_int_save.Get() == eve.SCR[ex].param_int[0] - 1)
                                    {
                                        ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate =
                                            delegate ()
                                            {
                                                passitEx.SCR[passitExe].param_bool[passitTindex] = true;
                                                H_Core.SAVE_bool(passitEx.ID + "tv" + passitExe.ToString() + passitTindex.ToString(), true);

                                                passitEx.SCR[passitExe].param_int_save += 1;
                                                NEW_DisablingEnablingEventsPoint(passitEx, false, false);
                                            };
                                    }
                                    else
                                    {
                                        ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate =
                                            delegate ()
                                            {
                                                passitEx.SCR[passitExe].param_bool[passitTindex] = true;
                                                H_Core.SAVE_bool(passitEx.ID + "tv" + passitExe.ToString() + passitTindex.ToString(), true);

                                                passitEx.SCR[passitExe].param_int_save += 1;
                                                M_Event_ResultWin.singletone.SYS_RUN_WIN_as_townVisit(Pass_title, Pass_text, -164f);
                                            };
                                    }
                                }
                            }
                        }
                        PASS = false;
                    }
          
                break;
        }
        // Stored for every step evaluated, so the icon refresh can tell which mail steps are
        // reachable.
        eve.SCR[ex].PassThisIF = PASS;

            

        return PASS;
    }

    /// <summary>
    /// Executes a DO step and tells the walker whether to advance. Every case shown returns true;
    /// an unknown command returns false, which stops the walker at that step.
    /// </summary>
    public bool Do_it(NewEvent eve, int ex, int itcmd)
    {
        bool success = false;

        switch(itcmd)
        {
            // Writes param_int[0] into the counter of the first step 34 of the referenced event.
            // Refresh_small_icons shows marker child 5 when that counter is above 100 and child 6
            // when it is below 100.
            case 40://add_boarding

                foreach (var me2 in eve.SCR[ex].param_event[0].SCR)
                {
                    if (me2.cmd == 34)
                    {
                        me2.param_int_save.Set(eve.SCR[ex].param_int[0]);
                        break;
                    }
                }

                success = true;
                break;
            


            // Changes reputation with faction param_int[0] by param_int[1].
            case 12:    //ADD2 Frac
                Fractions.ChangeFrac2Player(eve.SCR[ex].param_int[0], eve.SCR[ex].param_int[1]);
                success = true;
                break;

            // Enables the first event whose ID equals param_str[0]. It resets the cursor, sets
            // block days to param_int[0] if given or 0 otherwise, and hides all its markers. For
            // events with SaveIndex −1 it also clears every counter and mail visit flag.
            case 31:    //ENABLE
                foreach (NewEvent NE in Singletone.NewEventsList)
                {
                    if (NE.ID == eve.SCR[ex].param_str[0])
                    {
                        NE.ENABLE.Set(1);
                        NE.EXE.Set(0);
                        NE.debug_EXE = 0;
                        NE.DaysTo_Block.Set(0);
                        if (eve.SCR[ex].param_int.Length > 0)
                        {
                            NE.DaysTo_Block.Set(eve.SCR[ex].param_int[0]);
                        }
                        for (int tc_i = 0; tc_i < NE.SCR.Length; tc_i++)
                        {
                            if (NE.SCR[tc_i].visualComponent != null)
                            {
                                NE.SCR[tc_i].visualComponent.SetActive(false);
                            }
                        }
                        //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ
                        for (int ex_such = 0; ex_such < NE.SCR.Length; ex_such++)
                        {
                            if (NE.SaveIndex == -1)
                            {                               
                                if (NE.SCR[ex_such].param_int_save != null)
                                    NE.SCR[ex_such].param_int_save.Set(0);


                                if (NE.SCR[ex_such].cmd == 37)
                                {
                                    for (int ma = 0; ma < NE.SCR[ex_such].param_bool.Length; ma++)
                                    {
                                        NE.SCR[ex_such].param_bool[ma] = false;
                                        H_Core.SAVE_bool(NE.ID + "tv" + ex_such.ToString() + ma.ToString(), false);
                                    }
                                }
                            }
                        }
                        //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ
                        // Runs the enabled event at once, allowing fights only when no enemy is in
                        // aggro and the reward window is closed.
                        NEW_DisablingEnablingEventsPoint(NE, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf, false);

                        // A re-enabled event drops its new-quest flag, and the indicator buttons
                        // are recomputed.
                        if (NE.NewQwestInJournal)
                        {
                            NE.NewQwestInJournal = false;
                            H_Core.SAVE_bool(NE.ID + "nj", NE.NewQwestInJournal);
                            CheckNewJournalMessage();
                        }
                        break;
                    }
                }
                success = true;
                break;

            // Disables the first event whose ID equals param_str[0]. Legends go to state 2 and
            // others to 0, markers are hidden, and unblock days come from param_int[0] when given.
            // Its counters are left untouched.
            case 32:    //DISANABLE
                foreach (NewEvent NE in Singletone.NewEventsList)
                {
                    if (NE.ID == eve.SCR[ex].param_str[0])
                    {
                        if (NE.IS_LEGEND)
                        {
                            NE.ENABLE.Set(2);
                        }
                        else
                        {
                            NE.ENABLE.Set(0);
                        }
                   
                    
                        for (int tc_i = 0; tc_i < NE.SCR.Length; tc_i++)
                        {
                            if (NE.SCR[tc_i].visualComponent != null)
                            {
                                NE.SCR[tc_i].visualComponent.SetActive(false);
                            }
                        }
                        if (eve.SCR[ex].param_int.Length > 0)
                        {
                            NE.DaysTo_Unblock.Set(eve.SCR[ex].param_int[0]);
                        }
                        break;
                    }
                }
                success = true;
                break;



            // Map change to param_int[0]. The loader runs inside a black-screen transition when
            // the map view is open, or as the continuation of showing the map otherwise.
            case 33:
                int passLmapIndex = eve.SCR[ex].param_int[0];

                // Clears the track and saves revealed cells and ship coordinates for the current
                // map before loading the new one. It then restores HUD and title and walks all
                // events with fights disallowed.
                H_Core.H_delegate GOTOmap =
                    delegate ()
                    //GlobalMap
                    {
                       NewGlobalMap.ClearMapTrack();

                        NewGlobalMap.SAVE_reveal_map();

                        NewGlobalMap.singletone.ClearOpenWorld();
                        NewGlobalMap.singletone.SaveShipCoord(NewGlobalMap.CurrentMapNumber);
                        MapLoader.singletone.LOAD_MAP(passLmapIndex);

                        NEW_UI_aditional.singletne.UI_map.SetActive(true);
                        NEW_UI_aditional.singletne.UI_journBtn.SetActive(true);
                        NEW_UI_aditional.singletne.UI_base_down.SetActive(true);
                        NEW_UI_aditional.singletne.UI_base_MENU_HELP.SetActive(true);

                        NEW_UI_aditional.singletne.Map_title_text.text = H_Localization.GetTextLang("mapname_" + (passLmapIndex),"");
                        NEW_UI_aditional.singletne.Map_title.SetActive(true);
                        NEW_UI_aditional.singletne.Map_title_text.color = (Color32)new Color32(231, 222, 156, 255);
                        NEW_UI_aditional.singletne.Map_title_bg.color = (Color32)new Color32(0, 17, 24, 230);

                        NEW_DisablingEnablingEventsPoint(null, false);
                    };
                if (NewGlobalMap.MapShowed)
                {
                    H_blackScreen.CallBlackScreen(GOTOmap);
                }
                else
                {
                    NewGlobalMap.singletone.ShowMap(true, GOTOmap,true);
                }

                success = true;
                break;

            // Marks the event as a new journal entry, saves that under ID plus "nj", and lights
            // both indicator buttons.
            case 38:    //NewQweston
                if (!eve.NewQwestInJournal)
                {
                    Singletone.NewTask_journ_btn.SetActive(true);
                    Singletone.NewTask_main_btn.SetActive(true);
                    eve.NewQwestInJournal = true;
                    H_Core.SAVE_bool(eve.ID + "nj", eve.NewQwestInJournal);
                }
                success = true;
                break;


            // Clears the new-entry flag, saves it, and recomputes whether any indicator should
            // stay lit.
            case 301:    //NewQwestOff
                if (eve.NewQwestInJournal)
                {
                    eve.NewQwestInJournal = false;
                    H_Core.SAVE_bool(eve.ID + "nj", eve.NewQwestInJournal);
                    CheckNewJournalMessage();
                }
                success = true;
                break;


            // Restarts this event in place: markers hidden, counters cleared except on steps 34,
            // mail visits cleared, new flag dropped, cursor set to −1. Since this step reports
            // success, the walker advances the cursor to 0 and continues from the first step.
            case 303:
                for (int tc_i = 0; tc_i < eve.SCR.Length; tc_i++)
                {
                    if (eve.SCR[tc_i].visualComponent != null)
                    {
                        eve.SCR[tc_i].visualComponent.SetActive(false);
                    }
                }
                for (int ex_such = 0; ex_such < eve.SCR.Length; ex_such++)
                {
                        if (eve.SCR[ex_such].cmd != 34 && eve.SCR[ex_such].param_int_save != null)
                            eve.SCR[ex_such].param_int_save.Set(0);


                        if (eve.SCR[ex_such].cmd == 37)
                        {
                            for (int ma = 0; ma < eve.SCR[ex_such].param_bool.Length; ma++)
                            {
                                eve.SCR[ex_such].param_bool[ma] = false;
                                H_Core.SAVE_bool(eve.ID + "tv" + ex_such.ToString() + ma.ToString(), false);
                            }
                        }
                }

                    if (eve.NewQwestInJournal)
                    {
                        eve.NewQwestInJournal = false;
                        H_Core.SAVE_bool(eve.ID + "nj", eve.NewQwestInJournal);
                        CheckNewJournalMessage();
                    }

                eve.EXE.Set(-1);
                eve.debug_EXE = -1;

                success = true;
                break;


            // Give or take. It is skipped while WillReciveGlobal is set. When a choice is
            // required, only the entry whose param_int[2] matches SelectedTrophy applies. −2 means
            // piastres, −1 gold, otherwise an item at location 0; negative counts remove.
            case 11:    //GIVE 2 PLAYER
                if (!M_Event_ResultWin.WillReciveGlobal)
                {
                    if (!M_Event_ResultWin.RequireChoose || eve.SCR[ex].param_int[2] == M_Event_ResultWin.singletone.SelectedTrophy)
                    {
                        int GETid = eve.SCR[ex].param_int[0];
                        int GETcount = eve.SCR[ex].param_int[1];
                        if (GETid == -2)
                        {
                            ConfigPanel.ChangePiastr(GETcount);
                            if (GETcount > 0)
                            {
                                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, "+" + GETcount.ToString() + " ", false, false, true);
                            }
                            else
                            {
                                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, GETcount.ToString() + " ", false, true, false);
                            }
                        }
                        else if (GETid == -1)
                        {
                            ConfigPanel.ChangeGold(GETcount);
                            if (GETcount > 0)
                            {
                                H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, "+" + GETcount.ToString() + " ", false, false, true);
                            }
                            else
                            {
                                H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, GETcount.ToString() + " ", false, true, false);
                            }
                        }
                        else
                        {
                            Tovar GETtovar = ConfigPanel.Singleton.TowarsList.GetChild(GETid).GetComponent<Tovar>();
                            if (GETcount > 0)
                            {
                                ConfigPanel.AddTovarUNIVERSAL(GETid, GETcount, 0, false, false);
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(GETtovar), 5, false, "+" + GETcount.ToString() + " ", (GETtovar._Type == AWE_global.SlotType.Flag || GETtovar._Type == AWE_global.SlotType.Fraction), false, true);
                            }
                            else
                            {
                                ConfigPanel.DecTowarUNIVERSAL(GETid, -GETcount, 0);
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(GETtovar), 5, false, GETcount.ToString() + " ", (GETtovar._Type == AWE_global.SlotType.Flag || GETtovar._Type == AWE_global.SlotType.Fraction), true, false);
                            }
                        }

                    }
                }

                success = true;
                break;

            // Like the item part of step 11, but targeting the storage location given by the
            // referenced event's SaveIndex, with no notification and no WillReciveGlobal check.
            case 17: //ADD TO CartFirst
                if (!M_Event_ResultWin.RequireChoose || eve.SCR[ex].param_int[2] == M_Event_ResultWin.singletone.SelectedTrophy)
                {
                    int GETid = eve.SCR[ex].param_int[0];

                    int GETcount = eve.SCR[ex].param_int[1];

                            Tovar GetTowar = ConfigPanel.Singleton.TowarsList.GetChild(GETid).GetComponent<Tovar>();

                            int Find_Cart = eve.SCR[ex].param_event[0].SaveIndex;

                            if (GETcount > 0)
                            {
                                ConfigPanel.AddTovarUNIVERSAL(GETid, GETcount, Find_Cart, false, false);
                            }
                            else
                            {
                                ConfigPanel.DecTowarUNIVERSAL(GETid, -GETcount, Find_Cart);
                            }
            }

                success = true;
                break;
        }



        return success;
    }

    /// <summary>
    /// Updates the status icons on an event's current marker when its cursor sits on step 34, 77 or
    /// 78. Marker children are used by position: 2 marks step 77, 3 legendary availability, 4
    /// normal availability, and 5 and 6 the step-34 counter above or below 100.
    /// </summary>
    public void Refresh_small_icons(NewEvent concret_check = null)
    {
        foreach (NewEvent NE in Singletone.NewEventsList)
        {
            NewEvent NEIT = NE;
            // With an argument, the loop body handles only that event and the break below ends the
            // loop after one pass. Nothing happens when NewEventsList is empty.
            if (concret_check != null)
                NEIT = concret_check;
            if (NEIT.ENABLE.Get() == 1)
            {
                    if (NEIT.EXE.Get() < NEIT.SCR.Length)
                    {
                        if (NEIT.SCR[NEIT.EXE.Get()].cmd == 34 || NEIT.SCR[NEIT.EXE.Get()].cmd == 77 || NEIT.SCR[NEIT.EXE.Get()].cmd == 78)
                        {
                            bool Show_Available = false;
                            bool Show_Availabe_Legendary = false;

                                int curEXE = NEIT.EXE.Get();
                                if (NEIT.SCR[curEXE].visualComponent != null)
                                {
                                    if (NEIT.SCR[curEXE].cmd == 34)
                                    {
                                        int cvalue = NEIT.SCR[curEXE].param_int_save.Get();
                                        NEIT.SCR[curEXE].visualComponent.transform.GetChild(5).gameObject.SetActive(cvalue > 100);
                                        NEIT.SCR[curEXE].visualComponent.transform.GetChild(6).gameObject.SetActive(cvalue < 100);
                                    }

                                    if (NEIT.SCR[curEXE].cmd == 77)
                                    {
                                        NEIT.SCR[curEXE].visualComponent.transform.GetChild(2).gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        NEIT.SCR[curEXE].visualComponent.transform.GetChild(2).gameObject.SetActive(false);
                                    }

                                    // Availability is set directly when the step after the cursor
                                    // is a 78 and is not the event's last step.
                                    if (curEXE + 1 < NEIT.SCR.Length - 1)
                                    {
                                        if (NEIT.SCR[curEXE + 1].cmd == 78)
                                        {
                                            if (NEIT.IS_LEGEND)
                                            {
                                                Show_Availabe_Legendary = true;
                                            }
                                            else
                                            {
                                                Show_Available = true;
                                            }
                                        }
                                    }




                                    // Otherwise, availability comes from mail steps in enabled
                                    // events: a 36 naming this event, or a 37 listing it for a
                                    // town not yet visited. A step counts when it is at the cursor
                                    // or the step before it passed its last check. The scan ends
                                    // at the next WAIT or DO.
                                    if (!Show_Availabe_Legendary && !Show_Available)
                                    {
                                        foreach (NewEvent NE2 in Singletone.NewEventsList)
                                        {
                                            if (NE2.ENABLE.Get() == 1)
                                            {
                                                int Save_exe = NE2.EXE.Get();
                                                for (int ex_such = Save_exe; ex_such < NE2.SCR.Length; ex_such++)
                                                {
                                                    int cmdN = NE2.SCR[ex_such].cmd;

                                                    if (ex_such > Save_exe)
                                                    {
                                                        if (NE2.SCR[ex_such].WAIT || NE2.SCR[ex_such].DO)
                                                        {
                                                            break;
                                                        }
                                                    }

                                                    if (cmdN == 36)
                                                    {
                                                        if (NE2.SCR[ex_such].param_event[0] == NEIT)
                                                        {
                                                            if (ex_such == Save_exe || (ex_such > Save_exe && NE2.SCR[ex_such - 1].PassThisIF))
                                                            {
                                                                if (NE2.IS_LEGEND)
                                                                {
                                                                    Show_Availabe_Legendary = true;
                                                                }
                                                                else
                                                                {
                                                                    Show_Available = true;
                                                                }
                                                            }
                                                        }

                                                    }
                                                    else
                                                    if (cmdN == 37)
                                                    {
                                                        if (ex_such == Save_exe || (ex_such > Save_exe && NE2.SCR[ex_such - 1].PassThisIF))
                                                        {
                                                            for (int par_e = 0; par_e < NE2.SCR[ex_such].param_event.Length; par_e++)
                                                            {
                                                                if (NE2.SCR[ex_such].param_event[par_e] == NEIT && !NE2.SCR[ex_such].param_bool[par_e])
                                                                {
                                                                    if (NE2.IS_LEGEND)
                                                                    {
                                                                        Show_Availabe_Legendary = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        Show_Available = true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }

                                    // Legendary and normal availability are separate children, so
                                    // both can show at once.
                                    NEIT.SCR[curEXE].visualComponent.transform.GetChild(3).gameObject.SetActive(Show_Availabe_Legendary);
                                    NEIT.SCR[curEXE].visualComponent.transform.GetChild(4).gameObject.SetActive(Show_Available);
                                }

                        }
                    }
            }
            if (concret_check != null)
                break;
        }
    }

    /// <summary>
    /// Rewinds to the earliest IF in the unbroken run of IF steps just before EXE, clearing the
    /// counters of step-1 IFs on the way, and shows that step's marker. Returns false when the step
    /// before EXE is not an IF. Example: IF steps 3 and 4 with EXE 5 set the cursor to 3.
    /// </summary>
    public bool Back_TO_First_IF(NewEvent eve, int EXE)
    {
        int FirstFindedIndex = -1;
        //Go back
        for (int ix = EXE - 1; ix >= 0; ix--)
        {
            if (eve.SCR[ix].IF)
            {
                FirstFindedIndex = ix;
                if (eve.SCR[ix].cmd == 1)//fight with yourself
                {
                    eve.SCR[ix].param_int_save.Set(0);
                }
            }
            else
            {
                break;
            }
        }
        if (FirstFindedIndex != -1)
        {
            if (FirstFindedIndex != EXE)
            {
                eve.EXE.Set(FirstFindedIndex);
                eve.debug_EXE = FirstFindedIndex;
                if (eve.SCR[FirstFindedIndex].visualComponent != null)
                {
                    eve.SCR[FirstFindedIndex].visualComponent.SetActive(true);
                }
                return true;
            }
        }
        return false;
    }
    


    /// <summary>
    /// The event walker. For the focused event, or every event when Focus is null, it loops on the
    /// step under EXE until something stops it. Completion sets legends to 2 and others to 0, hides
    /// markers, clears counters and mail visits, and drops the new flag. Nothing runs while the
    /// player's ship is defeated.
    /// </summary>
    public void NEW_DisablingEnablingEventsPoint(NewEvent Focus = null, bool CanExecuteFight = true, bool AllowDecline = false)
    {
        if (!T_Core.MyShip.DEFEATED)
        {
            // In town in the local view, fights are allowed only after the town has been clicked.
            if (InTown)
            {
                if (!NewGlobalMap.MapShowed)
                {
                    if (!PointOnMap.ClickedTown)
                    {
                        CanExecuteFight = false;
                    }
                }
            }

            // A recent fight in the open world blocks new ones until Update fades the lock away.
            if (LockFightInOpenWorld > 0.1f)
            {
                CanExecuteFight = false;
            }
            UnityEngine.Debug.Log("MAIN_EVE fight = " + CanExecuteFight.ToString());
            // Cleared here, so each pass can prepare at most one fight.
            DoneOneFightPerCheck = false;
            // While the result window is open, only the event owning the shown text is walked.
            if (!M_Event_ResultWin.singletone.MySelf.activeSelf || ShowText_Event == Focus)
            {
                foreach (NewEvent NE in NewEventsList)
                {
                    if ((Focus == null) || (NE == Focus))
                    {
                        if (NE.ENABLE.Get() == 1)
                        {
                            // In developer mode a pending SET_EXE jumps the cursor once and is
                            // then cleared.
                            if (H_Core.DEV_MODE && NE.SET_EXE != -1)
                            {
                                NE.EXE.Set(NE.SET_EXE);
                                NE.debug_EXE = NE.SET_EXE;
                                NE.SET_EXE = -1;
                            }

                            // Loop guard: after 1001 iterations a message names the event and the
                            // walk of that event stops.
                            int erit = 0;
                            while (true)
                            {
                                int Save_exe = NE.EXE.Get();
                                // A cursor at or past the end stops the walk for this event.
                                if (Save_exe >= NE.SCR.Length)
                                    break;
                                int cmd = NE.SCR[Save_exe].cmd;
                                if (NE.SCR[Save_exe].WAIT)
                                {
                                    // An answered WAIT hides this marker and all earlier ones,
                                    // then advances. On the last step the event completes instead.
                                    if (NE.Answer_FORVARD)
                                    {
                                        NE.Answer_FORVARD = false;
                                        NE.Answer_BACK = false;
                                        if (NE.SCR[Save_exe].visualComponent != null)
                                        {
                                            NE.SCR[Save_exe].visualComponent.SetActive(false);
                                        }
                                        for (int rt_ex = Save_exe - 1; rt_ex >= 0; rt_ex--)
                                        {
                                            if (NE.SCR[rt_ex].visualComponent != null)
                                            {
                                                NE.SCR[rt_ex].visualComponent.SetActive(false);
                                            }
                                        }
                                        if (NE.EXE.Get() < NE.SCR.Length - 1)
                                        {
                                            NE.EXE += 1;
                                            NE.debug_EXE += 1;
                                        }
                                        else
                                        {
                                            if (NE.IS_LEGEND)
                                            {
                                                NE.ENABLE.Set(2);
                                                Journal.Stat_Done_Legends += 1;
                                            }
                                            else
                                            {
                                                NE.ENABLE.Set(0);
                                                if (NE.HAVE_QWEST)
                                                {
                                                    Journal.Stat_Done_Qwests += 1;
                                                }
                                            }

                                            // On completion every marker is hidden and all
                                            // counters and mail visits are cleared, so re-enabling
                                            // starts fresh.
                                            for (int rt_ex = 0; rt_ex < NE.SCR.Length; rt_ex++)
                                            {
                                                if (NE.SCR[rt_ex].visualComponent != null)
                                                {
                                                    NE.SCR[rt_ex].visualComponent.SetActive(false);
                                                }
                                            }
                                            //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ
                                            for (int ex_such = 0; ex_such < NE.SCR.Length; ex_such++)
                                            {
                                                    if (NE.SCR[ex_such].param_int_save != null)
                                                        NE.SCR[ex_such].param_int_save.Set(0);


                                                    if (NE.SCR[ex_such].cmd == 37)
                                                    {
                                                        for (int ma = 0; ma < NE.SCR[ex_such].param_bool.Length; ma++)
                                                        {
                                                            NE.SCR[ex_such].param_bool[ma] = false;
                                                            H_Core.SAVE_bool(NE.ID + "tv" + ex_such.ToString() + ma.ToString(), false);
                                                        }
                                                    }
                                            }

                                            {
                                                if (NE.NewQwestInJournal)
                                                {
                                                    NE.NewQwestInJournal = false;
                                                    H_Core.SAVE_bool(NE.ID + "nj", NE.NewQwestInJournal);
                                                    CheckNewJournalMessage();
                                                }
                                            }

                                            break;
                                        }
                                    }
                                    else
                                    if (NE.Answer_BACK)
                                    {
                                        // A back answer hides the marker and rewinds to the first
                                        // IF before this WAIT, or else one step back. The cursor
                                        // is clamped at 0.
                                        NE.Answer_FORVARD = false;
                                        NE.Answer_BACK = false;
                                        if (NE.SCR[Save_exe].visualComponent != null)
                                        {
                                            NE.SCR[Save_exe].visualComponent.SetActive(false);
                                        }
                                        if (!Back_TO_First_IF(NE, Save_exe))
                                        {
                                            NE.EXE -= 1;
                                            NE.debug_EXE -= 1;
                                        }
                                        if (NE.EXE.Get() < 0)
                                        {
                                            NE.EXE.Set(0);
                                            NE.debug_EXE = 0;
                                        }
                                    }
                                    else
                                    {
                                        // No answer yet: CheckWait keeps the marker or fight point
                                        // current and the walk stops here.
                                        CheckWait(NE, Save_exe, cmd, CanExecuteFight, AllowDecline);
                                        break;
                                    }
                                }
                                else
                                if (NE.SCR[Save_exe].IF || (NE.SCR[Save_exe].IF && NE.SCR[Save_exe].WAIT))
                                {
                                    // A passing IF advances, or completes the event on the last
                                    // step. A failing IF at step 0 just stops. Elsewhere the
                                    // cursor rewinds to the first IF of its run, so the earlier
                                    // conditions are checked again next time.
                                    if (PassIF(NE, Save_exe, cmd))
                                    {
                                        if (NE.EXE.Get() < NE.SCR.Length - 1)
                                        {
                                            NE.EXE += 1;
                                            NE.debug_EXE += 1;
                                        }
                                        else
                                        {
                                            if (NE.IS_LEGEND)
                                            {
                                                NE.ENABLE.Set(2);
                                                Journal.Stat_Done_Legends += 1;
                                            }
                                            else
                                            {
                                                NE.ENABLE.Set(0);
                                                if (NE.HAVE_QWEST)
                                                {
                                                    Journal.Stat_Done_Qwests += 1;
                                                }
                                            }

                                            for (int rt_ex = 0; rt_ex < NE.SCR.Length; rt_ex++)
                                            {
                                                if (NE.SCR[rt_ex].visualComponent != null)
                                                {
                                                    NE.SCR[rt_ex].visualComponent.SetActive(false);
                                                }
                                            }
                                            //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ
                                            for (int ex_such = 0; ex_such < NE.SCR.Length; ex_such++)
                                            {
                                                if (NE.SCR[ex_such].param_int_save != null)
                                                    NE.SCR[ex_such].param_int_save.Set(0);


                                                if (NE.SCR[ex_such].cmd == 37)
                                                {
                                                    for (int ma = 0; ma < NE.SCR[ex_such].param_bool.Length; ma++)
                                                    {
                                                        NE.SCR[ex_such].param_bool[ma] = false;
                                                        H_Core.SAVE_bool(NE.ID + "tv" + ex_such.ToString() + ma.ToString(), false);
                                                    }
                                                }

                                            }

                                            {
                                                if (NE.NewQwestInJournal)
                                                {
                                                    NE.NewQwestInJournal = false;
                                                    H_Core.SAVE_bool(NE.ID + "nj", NE.NewQwestInJournal);
                                                    CheckNewJournalMessage();
                                                }
                                            }

                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (Save_exe == 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            Back_TO_First_IF(NE, Save_exe);
                                            break;
                                        }
                                    }
                                }
                                else
                                if (NE.SCR[Save_exe].DO)
                                {
                                    // A DO advances on success, or completes the event on the last
                                    // step. Do_it may itself move EXE, as step 303 does.
                                    if (Do_it(NE, Save_exe, cmd))
                                    {
                                        if (NE.EXE.Get() < NE.SCR.Length - 1)
                                        {
                                            NE.EXE += 1;
                                            NE.debug_EXE += 1;
                                        }
                                        else
                                        {
                                            if (NE.IS_LEGEND)
                                            {
                                                NE.ENABLE.Set(2);
                                                Journal.Stat_Done_Legends += 1;
                                            }
                                            else
                                            {
                                                NE.ENABLE.Set(0);
                                                if (NE.HAVE_QWEST)
                                                {
                                                    Journal.Stat_Done_Qwests += 1;
                                                }
                                            }


                                            for (int rt_ex = 0; rt_ex < NE.SCR.Length; rt_ex++)
                                            {
                                                if (NE.SCR[rt_ex].visualComponent != null)
                                                {
                                                    NE.SCR[rt_ex].visualComponent.SetActive(false);
                                                }
                                            }
                                            //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ
                                            for (int ex_such = 0; ex_such < NE.SCR.Length; ex_such++)
                                            {
                                                if (NE.SCR[ex_such].param_int_save != null)
                                                    NE.SCR[ex_such].param_int_save.Set(0);


                                                if (NE.SCR[ex_such].cmd == 37)
                                                {
                                                    for (int ma = 0; ma < NE.SCR[ex_such].param_bool.Length; ma++)
                                                    {
                                                        NE.SCR[ex_such].param_bool[ma] = false;
                                                        H_Core.SAVE_bool(NE.ID + "tv" + ex_such.ToString() + ma.ToString(), false);
                                                    }
                                                }
                                            }
                                            //СБРОСТЬ ЗНАЧЕНИЕ В НОЛЬ

                                            {
                                                if (NE.NewQwestInJournal)
                                                {
                                                    NE.NewQwestInJournal = false;
                                                    H_Core.SAVE_bool(NE.ID + "nj", NE.NewQwestInJournal);
                                                    CheckNewJournalMessage();
                                                }
                                            }


                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // A DO that reports failure halts the walk at the same
                                        // step.
                                        break;
                                    }
                                }
                                erit++;
                                if (erit > 1000)
                                {
                                    H_Message.ShowMessage("INFINITY BREAKED in" + NE.NAME, "OK",null);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }




    /// <summary>
    /// Static weather and lighting update, called in Start and reached through Singletone. Each
    /// call fades water, rain, wind and fog, places the sun or moon, mixes the hourly palettes, and
    /// tints haze, stars and skybox. With hourpass it also re-rolls rain, wind, fog target and high
    /// water.
    /// </summary>
    public static void SetWeather(bool hourpass = false)
	{
        // A pending high-water change fades WaterChanger down to 0.05, switches, and then fades it
        // back to 1 through the else branch.
        if (HighWATER != TargHightWATER)
        {
            H_math.Fade(ref WaterChanger, 0.05f, 0.05f);
            if (WaterChanger == 0.05f)
            {
                HighWATER = TargHightWATER;
                SeaWaterAnim.singletone.SetHighWater(HighWATER);
            }
        }
        else
        {
            H_math.Fade(ref WaterChanger, 1f, 0.05f);
        }



        if (hourpass)
		{
            bool PWIND = WIND;
            bool PRAIN = RAIN;

            // Target high water is the water-grid cell under the ship's scaled x and z.
            TargHightWATER = NewGlobalMap.waterIndex[NewGlobalMap.WrldToGridX(T_Core.MyShip.transform.position.x / NewGlobalMap.SCALE_COORD), NewGlobalMap.WrldToGridY(T_Core.MyShip.transform.position.z / NewGlobalMap.SCALE_COORD)];

            // In a network room with the map view closed, rain comes on 59 times in 100 and is
            // sent to others. Otherwise it comes on 49 times in 100.
            if (PhotonNetwork.inRoom && (!NewGlobalMap.MapShowed))
            {
                RAIN = UnityEngine.Random.Range(0, 100) > 40;

                H_Network.SendRain();//rain comand 
            }
            else
            {
                RAIN = UnityEngine.Random.Range(0, 100) > 50;
            }
            // Wind 59 times in 100, and always on during high water.
            WIND = UnityEngine.Random.Range(0, 100) > 40 || HighWATER;
			// A new skybox index 0–3 is chosen only when rain starts on this hour.
			if (!PRAIN && RAIN)
			{
				TargetSkyBox = UnityEngine.Random.Range(0, 4);
			}

			// Only when a flag changed: wind sound plays or pauses, and the camera's first two
			// children, when present, emit rain and wind particles.
			if (PWIND != WIND || PRAIN != RAIN)
			{
				if (WIND)
				{
					SeaWaterAnim.singletone.MyWind.Play();
				}
				else
				{
					SeaWaterAnim.singletone.MyWind.Pause();
				}
				if ((H_camera.CurCamera.transform.childCount != 0) && (H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null))
				{
					H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = RAIN;
					H_camera.CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WIND;
				}
			}
			// Fog target is a random 0.03–0.045, plus 0.01 with wind and 0.015 with rain. Between
			// hours 5 and 7 it adds 0.05, another 0.05 on half the rolls, and 0.07 on 30 in 100
			// between 5.5 and 6.5. Example: 0.04 + 0.015 + 0.05 + 0.05 + 0.07 = 0.225.
			FogPowerTarg = UnityEngine.Random.Range(0.03f, 0.045f);
			if (WIND)
            {
                FogPowerTarg += 0.01f;
            }
           if (RAIN)
			{
				FogPowerTarg += 0.015f;
			}
			if (NewGlobalMap.DayProc >= 5f && NewGlobalMap.DayProc <= 7f)
			{
				FogPowerTarg += 0.05f;
				if (UnityEngine.Random.Range(0, 100) < 50)
				{
					FogPowerTarg += 0.05f;
				}
				if (NewGlobalMap.DayProc >= 5.5f && NewGlobalMap.DayProc <= 6.5f && UnityEngine.Random.Range(0, 100) < 30)
				{
					FogPowerTarg += 0.07f;
				}
			}

            // Rain cuts WEA_FireTime from 6 to 3. WEA_PrecissinOffset starts at 1 and drops 0.05
            // with wind and 0.15 with rain.
            WeatherController.WEA_FireTime = 6f;
            WeatherController.WEA_PrecissinOffset = 1f;
            if (WIND)
            {
                WeatherController.WEA_PrecissinOffset -= 0.05f;
            }
            if (RAIN)
            {
                WeatherController.WEA_PrecissinOffset -= 0.15f;
            }
            if (RAIN)
            {
                WeatherController.WEA_FireTime = 3f;
            }
        }

        // Rain and wind strengths move toward 0 or 1 by 0.1 per call, so changes blend over
        // several calls.
        if (RAIN)
		{
			H_math.Fade(ref RainPower, 1f, 0.1f);
        }
		else
		{
			H_math.Fade(ref RainPower, 0f, 0.1f);
        }
		if (WIND)
		{
			H_math.Fade(ref WindPower, 1f, 0.1f);
        }
		else
		{
			H_math.Fade(ref WindPower, 0f, 0.1f);
        }

        H_math.Fade(ref FogPower, FogPowerTarg, 0.007f);
        RenderSettings.fogDensity = FogPower;

        // Water speed is 0.8 plus (wind × 0.4 + rain × 0.2, plus 0.8 in high water) ×
        // WaterChanger. Example: full wind and no rain in normal water gives 1.2.
        if (HighWATER)
        {
            SeaWaterAnim.waterSpeed = 0.8f + ((WindPower * 0.4f + RainPower * 0.2f + 0.8f) * WaterChanger);
        }
        else
        {
            SeaWaterAnim.waterSpeed = 0.8f + ((WindPower * 0.4f + RainPower * 0.2f) * WaterChanger);
        }
        SeaWaterAnim.singletone.ofs2Speed = -SeaWaterAnim.waterSpeed * 0.1f;

        // Wave height is (11 + wind × 3.5 + rain × 2.6) × WaterChanger, and 0.7 of that in high
        // water.
        if (HighWATER)
        {
            SeaWaterAnim.singletone.transform.localScale=  new Vector3(10f, (11f + (WindPower * 3.5f + RainPower * 2.6f)) * WaterChanger * 0.7f, 10f);
        }
        else
        {
            SeaWaterAnim.singletone.transform.localScale = new Vector3(10f, (11f + (WindPower * 3.5f + RainPower * 2.6f)) * WaterChanger, 10f);
        }
        // Light angle is −(DayProc − 1.5) / 12 × H_math.PI, and Result2 is an elevation term from
        // its sine. The map view uses a fixed angle, as if DayProc were 14.
        float Result = -(NewGlobalMap.DayProc - 1.5f) / 12 * H_math.PI;
        float Result2 = -Mathf.Sin(Result + H_math.PI05) * 0.3f + 0.05f;
        if (NewGlobalMap.MapShowed)
        {
            Result = -(10 + 2.5f) / 12 * H_math.PI;
            Result2 = -Mathf.Sin(Result + H_math.PI05) * 0.3f + 0.05f;

            WeatherController.SetLightPos(Result, Result2);
        }

        // Sun between hours 4 and 23 exclusive. Otherwise the light angle turns by H_math.PI with
        // 0.7 of the negated elevation. A half moon shows on days 19 and later or 11 and earlier,
        // and a full moon on days 12–18.
        if (NewGlobalMap.DayProc > 4f && NewGlobalMap.DayProc < 23f)
        {
            if (!NewGlobalMap.MapShowed)
            {
                WeatherController.SetLightPos(Result, Result2);
            }

            Singletone.Sun.gameObject.SetActive(true);
            Singletone.MoonHalf.gameObject.SetActive(false);
            Singletone.Moon.gameObject.SetActive(false);
        }
        else
        {
            Singletone.Sun.gameObject.SetActive(false);

            if (!NewGlobalMap.MapShowed)
            {
                WeatherController.SetLightPos(Result + H_math.PI, -Result2 * 0.7f);
            }

            int DT = NewGlobalMap.Day.Get();
            if (DT >= 19 || DT <= 11)
            {
                Singletone.MoonHalf.gameObject.SetActive(true);
                Singletone.Moon.gameObject.SetActive(false);
            }
            else
            {
                Singletone.MoonHalf.gameObject.SetActive(false);
                Singletone.Moon.gameObject.SetActive(true);
            }
        }
		// Palette mix between the previous hour and the current hour, weighted by 1 − fraction and
		// fraction. Example: 14.25 mixes hour 13 at 0.75 with hour 14 at 0.25, and hour 0 pairs
		// with 23. The map view uses hour 17 alone.
		int Hour = (int)NewGlobalMap.DayProc;
		if (Hour > 23)
		{
			Hour -= 24;
		}
		int hourTarg = Hour - 1;
		if (hourTarg == -1)
		{
			hourTarg = 23;
		}
		float pr = NewGlobalMap.DayProc - (int)NewGlobalMap.DayProc;
        if (NewGlobalMap.MapShowed)
        {
            hourTarg = 17;
            Hour = 18;
            pr = 0;
        }

        Color Light = Singletone.HoursColor_Light[hourTarg] * (1f - pr) + Singletone.HoursColor_Light[Hour] * pr;
		Color HAZE = Singletone.HoursColor_HAZE[hourTarg] * (1f - pr) + Singletone.HoursColor_HAZE[Hour] * pr;
		Color Fog = Singletone.HoursColor_Fog[hourTarg] * (1f - pr) + Singletone.HoursColor_Fog[Hour] * pr;
		Color Shadow = Singletone.HoursColor_Shadow[hourTarg] * (1f - pr) + Singletone.HoursColor_Shadow[Hour] * pr;

        // Haze alpha is kept from the palette, so the rain darkening below leaves it unchanged.
        float wasStarsAlpha = HAZE.a;
		// Rain keeps 1 − 0.6 × RainPower of each colour and adds (grey + black) × 0.3 × RainPower.
		if (RainPower > 0)
		{
			Light = (Light * (1f - RainPower * 0.6f)) + ((Color.grey + Color.black) * (RainPower * 0.3f));
			HAZE = (HAZE * (1f - RainPower * 0.6f)) + ((Color.grey + Color.black) * (RainPower * 0.3f));
			Fog = (Fog * (1f - RainPower * 0.6f)) + ((Color.grey + Color.black) * (RainPower * 0.3f));
			Shadow = (Shadow * (1f - RainPower * 0.6f)) + ((Color.grey + Color.black) * (RainPower * 0.3f));
		}

		HAZE.a = wasStarsAlpha;
		// Star alpha rises as the elevation term falls, and rain lowers it.
		Singletone.StarsMtrl.SetColor("_Tint", new Color(0.0f, 0.0f, 0.0f, -Result2 * 5 - RainPower*0.6f));
		Singletone.MoonHalf.color = Singletone.Moon.color = new Color(0.6f, 0.6f, 0.6f, HAZE.a);
        // Sun shafts, when present on the camera, take the haze colour, with intensity 0.6 × haze
        // alpha + 1.5 × fog density.
        if (H_camera.CurCamera.GetComponent<SunShafts>() != null)
        {
            H_camera.CurCamera.GetComponent<SunShafts>().sunColor = HAZE;
            H_camera.CurCamera.GetComponent<SunShafts>().sunShaftIntensity = (HAZE.a * 0.6f + FogPower * 1.5f);
        }
        Singletone.Sun.color = HAZE;
        // Haze sprites get 80% and then 56% of the sun's alpha.
        HAZE.a *= 0.8f;
        Singletone.Haze1.color = HAZE;
        HAZE.a *= 0.7f;
        Singletone.Haze2.color = HAZE;
        WeatherController.dirmain.color = Light;
		RenderSettings.fogColor = Fog;

		// While a new skybox is pending, the switch fades to 1 and the material is swapped once it
		// reaches 1. The fade back to 0 follows once current and target match.
		if (TargetSkyBox != CurrentSkyBox)
		{
			H_math.Fade(ref SwitchSkyProc, 1f, 0.07f);
			if (SwitchSkyProc == 1f)
			{
				CurrentSkyBox = TargetSkyBox;
				WeatherController.Singletoon.CurrentSkyBoxMaterial = WeatherController.Singletoon.SkyBoxMaterialTextures[TargetSkyBox];
                SkyBoxAlign.MyRneder.material = WeatherController.Singletoon.CurrentSkyBoxMaterial;
            }
		}
		else
		{
			H_math.Fade(ref SwitchSkyProc, 0f, 0.07f);
		}
		// The skybox tint alpha carries the switch progress.
		Fog.a = SwitchSkyProc;

		WeatherController.Singletoon.CurrentSkyBoxMaterial.SetColor("_Tint", Fog);
        RenderSettings.ambientLight = Shadow;

        WeatherController.Was_LightGamma = Light;
        WeatherController.Was_FogGamma = Fog;
        WeatherController.Was_ShadowsGamma = Shadow;



        // While raining, lightning fires each time the countdown runs out.
        if (RAIN)
		{
			Flash -= Time.deltaTime;
			if (Flash < 0f)
			{
				WeatherController.FlashLight(0.3f, 1.2f);
				Flash = (float)UnityEngine.Random.Range(2, 5);
			}
		}

        WeatherController.Was_LightGamma = Light;
        WeatherController.Was_FogGamma = Fog;
        WeatherController.Was_ShadowsGamma = Shadow;
		
	}

	/// <summary>
	/// Hides both new-task indicators, then shows them again if any enabled event has
	/// NewQwestInJournal set.
	/// </summary>
	public void CheckNewJournalMessage()
	{
		NewTask_journ_btn.SetActive(false);
		NewTask_main_btn.SetActive(false);
		foreach (NewEvent NE in NewEventsList)
		{
			if (NE.ENABLE.Get() == 1)
			{
				if (NE.NewQwestInJournal)
				{
					NewTask_journ_btn.SetActive(true);
					NewTask_main_btn.SetActive(true);
					break;
				}
			}
		}
	}

    /// <summary>
    /// Runs after every Awake, so Singletone is set when SetWeather reads it.
    /// </summary>
    void Start()
    {
        CheckNewJournalMessage();
        SetWeather();
    }

    /// <summary>
    /// Per frame: on the map it animates the fight bar and its backdrop. Off the map it fades the
    /// fight lock, rotates the sky and, every half second, advances the escape state and the
    /// victory and pickup buttons.
    /// </summary>
    void Update()
    {
        if (NewGlobalMap.MapShowed)
        {
            if (FightBAR_cnt > 0)
            {
                // Backdrop fades toward 0.7 while slots are shown.
                H_math.Fade(ref FightBAR_shadowAlpha, 0.7f, 0.5f);
                FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
                if (!FightBAR_shadow.gameObject.activeSelf)
                {
                    FightBAR_shadow.gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (FightBAR[i].activeSelf)
                {
                    // Fill eased toward 0.14 + 0.7 × skipValue. With skipValue 1 the target is
                    // 0.84.
                    float targSpd = FightBAR_skip2[i].fillAmount;
                    H_math.Flow(ref targSpd, 0.14f + FightBAR_skipValue[i] * 0.7f, 3, 4);
                    FightBAR_skip1[i].fillAmount = targSpd;
                    FightBAR_skip2[i].fillAmount = targSpd;
                    FightBAR_skip3[i].fillAmount = targSpd;


                    bool needRebuild = false;
                    // Vertical easing. A slot heading down is deactivated once below −143, and the
                    // counter is lowered.
                    if (FightBAR_appearCURR[i] != FightBAR_appearTARG[i])
                    {
                        needRebuild = true;

                        H_math.Fade(ref FightBAR_appearCURR[i], FightBAR_appearTARG[i], 4f);
                        H_math.Flow(ref FightBAR_appearCURR[i], FightBAR_appearTARG[i], 1, 2);

                        if (FightBAR_appearTARG[i] < 0f && FightBAR_appearCURR[i] < -(145f - 2f))
                        {
                            FightBAR_cnt--;
                            if (FightBAR_cnt < 0)
                            {
                                FightBAR_cnt = 0;
                            }

                            FightBAR[i].SetActive(false);
                            //Check is left only
                            bool FoundRight = false;
                            bool FoundLeft = false;
                            // Remaining slots are recentred: a shown slot left of −50 moves right
                            // by 103 and one right of 50 moves left. Any other slot moves right if
                            // a left slot exists, otherwise left if a right slot exists.
                            for (int scfor = 0; scfor < 3; scfor++)
                            {
                                if (Singletone.FightBAR[scfor].activeSelf && (Singletone.FightBAR_slide_TARG[scfor] <= -50f))
                                {
                                    FoundLeft = true;
                                    break;
                                }
                            }
                            for (int scfor = 0; scfor < 3; scfor++)
                            {
                                if (Singletone.FightBAR[scfor].activeSelf && (Singletone.FightBAR_slide_TARG[scfor] >= 50f))
                                {
                                    FoundRight = true;
                                    break;
                                }
                            }
                            //Move left if left only
                            for (int scfor = 0; scfor < 3; scfor++)
                            {
                                if (Singletone.FightBAR[scfor].activeSelf && (Singletone.FightBAR_slide_TARG[scfor] <= -50f))
                                {
                                    Singletone.FightBAR_slide_TARG[scfor] += 103f;
                                }
                                else if (Singletone.FightBAR[scfor].activeSelf && (Singletone.FightBAR_slide_TARG[scfor] >= 50f))
                                {
                                    Singletone.FightBAR_slide_TARG[scfor] -= 103f;
                                }
                                else if (FoundLeft)
                                {
                                    Singletone.FightBAR_slide_TARG[scfor] += 103f;
                                }
                                else if (FoundRight)
                                {
                                    Singletone.FightBAR_slide_TARG[scfor] -= 103f;
                                }
                            }
                        }
                    }

                    // Horizontal easing toward the layout target.
                    if (FightBAR_slide_CURR[i] != FightBAR_slide_TARG[i])
                    {
                        needRebuild = true;

                        H_math.Fade(ref FightBAR_slide_CURR[i], FightBAR_slide_TARG[i], 4f);
                        H_math.Flow(ref FightBAR_slide_CURR[i], FightBAR_slide_TARG[i], 1, 2);
                    }

                    // The rect is rewritten only while either axis is still moving.
                    if (needRebuild)
                    {

                        FightBAR_rect[i].anchoredPosition = new Vector2(FightBAR_slide_CURR[i], FightBAR_appearCURR[i]);
                    }
                }
            }
        }
        else
        {
            // The fight lock fades to 0 over time once neither the fight UI nor the boarding
            // result is open.
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf)
            {
                H_math.Fade(ref LockFightInOpenWorld, 0f, 1f);
            }
        }

        // Backdrop fades out when no slots are counted, the map view is closed, or every slot is
        // below 40 on screen.
        if (FightBAR_cnt == 0 || !NewGlobalMap.MapShowed || (FightBAR_appearCURR[0] < 40f && FightBAR_appearCURR[1] < 40f && FightBAR_appearCURR[2] < 40f))
        {
            if (FightBAR_shadow.gameObject.activeSelf)
            {
                H_math.Fade(ref FightBAR_shadowAlpha, 0f, 0.6f);
                FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
                if (FightBAR_shadowAlpha == 0f)
                {
                    FightBAR_shadow.gameObject.SetActive(false);
                }
            }
        }

        if (!NewGlobalMap.MapShowed)
        {
            if (H_Core.Main_Gameplay)
            {
                // Skybox, its first child and the stars rotate slowly while in main gameplay off
                // the map.
                SkyBoxTranform.Rotate(0f, 0f, -Time.deltaTime * 0.5f);
                SkyBoxTranform.GetChild(0).Rotate(0f, Time.deltaTime * 0.5f, 0f);
                StarsTransfor.Rotate(0f, 0f, Time.deltaTime * 0.5f);
                // The accumulator resets after 0.5 s, and the checks below run only on that frame.
                Freq_halfsec += Time.deltaTime;

                if (Freq_halfsec > 0.5)
                {
                    Freq_halfsec = 0;
                }

                // Skipped while a map view is requested, so the escape logic runs only in the open
                // world.
                if (Freq_halfsec == 0 && !NewGlobalMap.MapTargetShowed)
                {
                    // The escape state advances to 2 once the spawned fight has an aggro target.
                    if (RequestEscape == 1 && NewControlling.EnemyInAGR != null)
                    {
                        RequestEscape = 2;
                    }
                    else if (RequestEscape == 2 && NewControlling.EnemyInAGR == null)
                    {
                        // Counts an escape when some undefeated hostile AI ship (code 100 or more,
                        // not a tower) has ESC_SURREND clear.
                        bool FindAgrOne = false;
                        if (!T_Core.MyShip.DEFEATED)
                        {
                            foreach (GameObject go in Ship.ShipsArray)
                            {
                                Ship sh = go.GetComponent<Ship>();
                                if (!sh.is_Me && !sh.IsTower && sh.is_AI && sh.FracIndex >= 100 && !sh.DEFEATED)
                                {
                                    if (!sh.ESC_SURREND)
                                    {
                                        Journal.Stat_Escape += 1;
                                        FindAgrOne = true;
                                        UnityEngine.Debug.Log("------------++++ ESCAPE");

                                        break;
                                    }

                                }
                            }
                        }

                        // With no colossus attack, the fight's event gets Answer_FORVARD and is
                        // walked with fights allowed. Otherwise all events are walked without
                        // fights.
                        if (ColossusAttack.AttackCount == 0)
                        {

                            if (FightBarEventCurrent != null)
                            {
                                FightBarEventCurrent.Answer_FORVARD = true;
                                NEW_DisablingEnablingEventsPoint(FightBarEventCurrent, true);
                                FightBarEventCurrent = null;
                            }
                            else
                            {
                                NEW_DisablingEnablingEventsPoint(null, false);
                            }
                        }


                        // The current fight is forgotten once nothing is in aggro or vision.
                        if (FightBarEventCurrent != null)
                        {
                            if (NewControlling.EnemyInAGR == null && NewControlling.EnemyInVISION == null)
                            {
                                FightBarEventCurrent = null;
                            }
                        }

                        // Reputation is recalculated and the escape state returns to 0.
                        Journal.singletone.Recalc_Reputation();
                        RequestEscape = 0;
                    }

                    // The victory speed-up button shows only when not zoomed, with no aggro
                    // target, no colossus attack and not in town. Slow motion above 1 is reset
                    // once those conditions stop holding.
                    bool fight_canrunFightSlomo = !NewControlling.zoom && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount == 0 && (!InTown);
                    NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive((H_Core.SystemSlowMo <= 1f) && fight_canrunFightSlomo);
                    if (!fight_canrunFightSlomo && H_Core.SystemSlowMo > 1f)
                    {
                        H_Core.SetSlowMo(1f);
                    }
                    // The pickup button shows when loot is nearby, the view is not zoomed and no
                    // enemy is in aggro.
                    NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(NewControlling.AnyLootAround && (!NewControlling.zoom) && NewControlling.EnemyInAGR == null);

                }
            }
        }
    }



}
