/*
 * Drives the player's ship each frame: it reads keyboard and touch input for steering, sail speed,
 * cannon elevation, firing, ammunition cycling, zoom and artefacts, and it steers an autopilot
 * toward a clicked point. Every half second it collects nearby loot, refreshes the nearest-enemy
 * references, removes distant AI ships and checks whether two ships are close enough to start
 * boarding. After a boarding, UI buttons call one of three reward methods that all read
 * WasUnderBoarding and close BoardingResult. Many fields are static so other classes can read
 * them. Awake must set singletone before other classes use it, and Start resets the zoom camera
 * and spawns the player ship. In the open world, Update also drops waypoints on the global map and
 * advances the day.
 */
using UnityEngine;
using UnityEngine.UI;
public class NewControlling : MonoBehaviour
{
    /// <summary>
    /// Grid cell from the last open-world check. -7777 marks "not yet recorded": the first check
    /// stores the current cell, so OpenWorld is not called on the very first frame.
    /// </summary>
    private int PrevOWcrdX = -7777, PrevOWcrdY = -7777;
    /// <summary>
    /// Counts down in every Update and is reset to exactly 0.5f. The event-spawn check compares it
    /// with 0.5f, so it runs only on the frame the countdown wraps, about twice a second.
    /// </summary>
    private float OncePerHalSec = 0.5f;

    public GameObject ArefactBlock;

    public GameObject BoardingResult, BRcannotRepair, BRcannotTrophy, BRcannotDobor;
    public Image TrophyShipProgress, TrophyShipIcon;
    public Text TrophyShipTextCount;
    /// <summary>
    /// Ship just beaten in boarding; the reward methods read it. AditionalRevard, AfterBoardRepair
    /// and AfterBoardTeam check it for null before use.
    /// </summary>
    public Ship WasUnderBoarding;
    /// <summary>
    /// Seconds of fixed-step time with stereo 3D on; FixedUpdate sets it back to 0 when stereo is
    /// off or after its reminder message.
    /// </summary>
    public float timer3D = 0;
    public Text CountToTrophy;
    public GameObject Abordage_FlyBtn, Abordage_Hint; public Text Abordage_FlyCnt;
    /// <summary>
    /// Grants the bonus that every boarding reward method adds. Random.Range with ints excludes the
    /// upper bound, so the player gets 100–299 Piastr and, when the beaten ship is known, 30–39 and
    /// 20–29 of the items linked by its ParamsLink.Amunition_case and Amunition_paru. Each grant
    /// gets its own notification.
    /// </summary>
    public void AditionalRevard()
    {
        int revard = UnityEngine.Random.Range(100, 300);
        ConfigPanel.ChangePiastr(revard);
        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, "+" + revard.ToString() + " ");
        if (WasUnderBoarding != null)
        {
            revard = UnityEngine.Random.Range(30, 40);
            ConfigPanel.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_case._SysIndex, revard);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_case), 3, false, "+" + revard.ToString() + " ");
            revard = UnityEngine.Random.Range(20, 30);
            // Unlike the Amunition_case grant above, this call passes the extra arguments 0,
            // false, true to AddTovarUNIVERSAL.
            ConfigPanel.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_paru._SysIndex, revard, 0, false, true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_paru), 3, false, "+" + revard.ToString() + " ");
        }
    }
    /// <summary>
    /// "Repair" reward. It does nothing while BRcannotRepair is shown. Otherwise it adds 300–499 to
    /// both HP pools and clamps each to its maximum: case_HP 900 with max 1000 plus 400 gives 1300,
    /// which is clamped to 1000.
    /// </summary>
    public void AfterBoardRepair()
    {
        if (!BRcannotRepair.activeSelf)
        {
            T_Core.MyShip.case_HP += UnityEngine.Random.Range(300, 500);
            T_Core.MyShip.parus_HP += UnityEngine.Random.Range(300, 500);
            if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get()) { T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get()); }
            if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get()) { T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get()); }
            // Called only after both pools are clamped, so HEAL_SHIP sees values no higher than
            // the maxima.
            T_Core.HEAL_SHIP(true);
            if (WasUnderBoarding != null)
            {
                // Sets the beaten ship back to not defeated with team_HP 1 and case_HP 0, then
                // sends those values through ShpFrmClnt so other clients get the same state.
                WasUnderBoarding.DEFEATED = false;
                WasUnderBoarding.team_HP.Set(1);
                WasUnderBoarding.case_HP.Set(0);
                H_Network.singletone.ShpFrmClnt(WasUnderBoarding.UniqueID, 0, 1, false);
            }
            // The bonus comes before the panel is hidden, so its notifications appear with the
            // reward.
            AditionalRevard();
            BoardingResult.SetActive(false);
        }
    }
    /// <summary>
    /// "Crew" reward. It does nothing while BRcannotDobor is shown. Otherwise it fills the crew up
    /// to ConfigPanel.__TeamMAX with random recruits and then sends out the same beaten-ship update
    /// and bonus as AfterBoardRepair.
    /// </summary>
    public void AfterBoardTeam()
    {
        if (!BRcannotDobor.activeSelf)
        {
            // Current crew is the sum of the four team slot types. If that sum already reaches
            // __TeamMAX, the loop below runs zero times.
            int now = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
            now += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
            now += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
            now += ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);
            for (int a = 0; a < ConfigPanel.__TeamMAX - now; a++)
            {
                Tovar TovarTeam = null;
                // Random.Range(0, 90) gives 0–89, so each of the nine ranks below gets an equal
                // band of ten values. For example, 47 falls in the 40–49 band and adds
                // TEAM_rank_C3. The final "<= 100" branch catches 80–89.
                int Val = UnityEngine.Random.Range(0, 90);
                if (Val < 10) { TovarTeam = TowarListLoad.TEAM_rank_A2; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 20) { TovarTeam = TowarListLoad.TEAM_rank_A3; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 30) { TovarTeam = TowarListLoad.TEAM_rank_A4; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 40) { TovarTeam = TowarListLoad.TEAM_rank_C2; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 50) { TovarTeam = TowarListLoad.TEAM_rank_C3; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 60) { TovarTeam = TowarListLoad.TEAM_rank_C4; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 70) { TovarTeam = TowarListLoad.TEAM_rank_P2; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val < 80) { TovarTeam = TowarListLoad.TEAM_rank_P3; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                else if (Val <= 100) { TovarTeam = TowarListLoad.TEAM_rank_P4; ConfigPanel.AddTovarUNIVERSAL(TovarTeam._SysIndex, 1, 0, false, true); }
                // TovarTeam stays null only if no branch matched, which cannot happen for 0–89, so
                // each recruit gets a "+1" notification.
                if (TovarTeam != null)
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(TovarTeam), 3, false, "+1"); 
            }
            // Rebuilds the team panel after the inventory changes so that it shows the new
            // recruits.
            Team_managment_new.singletone.Refresh();
            if (WasUnderBoarding != null)
            {
                WasUnderBoarding.DEFEATED = false;
                WasUnderBoarding.team_HP.Set(1);
                WasUnderBoarding.case_HP.Set(0);
                H_Network.singletone.ShpFrmClnt(WasUnderBoarding.UniqueID, 0, 1, false);
            }
            AditionalRevard();
            BoardingResult.SetActive(false);
        }
    }
    /// <summary>
    /// "Trophy ship" reward. It does nothing while BRcannotTrophy is shown. It finds the SHIP goods
    /// entry matching the beaten ship's CaseIndex, marks the beaten ship as crewless, and counts
    /// trophies for that ship type. The ship itself is awarded only when the count reaches a
    /// threshold.
    /// </summary>
    public void AfterBoarTrophyShip()
    {
        if (!BRcannotTrophy.activeSelf)
        {
            int shiptoSpawn = -1;
            Tovar ShipTovar = null;
            // Linear scan of every TowarsList child. The first SHIP entry whose _UnvrsalSysIndex
            // equals CaseIndex wins, and shiptoSpawn becomes that index plus one.
            for (int a = 0; a < ConfigPanel.Singleton.TowarsList.childCount; a++)
            {
                Tovar TT = ConfigPanel.Singleton.TowarsList.GetChild(a).GetComponent<Tovar>();
                if (TT._Type == AWE_global.SlotType.SHIP && TT._UnvrsalSysIndex == WasUnderBoarding.ParamsLink.CaseIndex)
                {
                    ShipTovar = TT; shiptoSpawn = TT._UnvrsalSysIndex + 1; break;
                }
            }
            if (WasUnderBoarding != null)
            {
                // Unlike the other two rewards, this keeps the beaten ship's current case_HP, sets
                // team_HP to 0, and sends those values through ShpFrmClnt.
                WasUnderBoarding.DEFEATED = false;
                WasUnderBoarding.team_HP.Set(0);
                H_Network.singletone.ShpFrmClnt(WasUnderBoarding.UniqueID, WasUnderBoarding.case_HP.Get(), 0, false);
            }
            if (ShipTovar != null)
            {
                // Required count grows with the type number. For shiptoSpawn 1, 1 × 1.3 + 2 = 3.3
                // rounds to 3, so the third trophy of that type awards the ship.
                int mustkill = Mathf.RoundToInt((shiptoSpawn * 1.3f) + 2);
                int WasTroph = 0;
                // The counter is stored per ship type under "recTroph" plus the type number, so it
                // persists across sessions through H_Core.
                H_Core.LOAD_Zerg_int("recTroph" + shiptoSpawn, ref WasTroph, 0);
                H_Core.SAVE_Zerg_int("recTroph" + shiptoSpawn, WasTroph + 1);
                // Exact equality: the ship is granted only on the capture that reaches mustkill.
                // Later captures keep raising the counter without another grant.
                if ((WasTroph + 1) == mustkill)
                {
                    ConfigPanel.AddTovarUNIVERSAL(ShipTovar._SysIndex);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(ShipTovar), 5, false, "+1");
                }
            }
            BoardingResult.SetActive(false);
        }
    }
    /// <summary>
    /// Sends one crew party across during boarding. It needs at least one party left
    /// (CanFlyTeamPart) and a true result from FlyHere on the ship being boarded. Only then does it
    /// notify the network, spend the party, update the counter text and hide the button once none
    /// remain.
    /// </summary>
    public void AbordFlyBTN_ACT()
    {
        if (T_Core.MyShip.BoardingMAIN.CanFlyTeamPart.Get() > 0)
        {
            if (T_Core.MyShip.UnderAbordage.BoardingMAIN.FlyHere(true))
            {
                H_Network.singletone.BoardingFly(T_Core.MyShip.UnderAbordage);
                T_Core.MyShip.BoardingMAIN.CanFlyTeamPart -= 1;
                Abordage_FlyCnt.text = T_Core.MyShip.BoardingMAIN.CanFlyTeamPart.Get().ToString();
                if (T_Core.MyShip.BoardingMAIN.CanFlyTeamPart.Get() <= 0) { Abordage_FlyBtn.SetActive(false); }
            }
        }
    }

#region   CONTROL
    #region ZOOM
    /// <summary>
    /// Length of a cinematic camera shot; Manual_Shoot passes it to SetRakurs, and Update compares
    /// the cinematic timer against it.
    /// </summary>
    public const float CinematicSeconds = 3;
    /// <summary>
    /// Chance out of 100 that a successful shot triggers a cinematic shot; 50 means Random.Range(0,
    /// 100) &lt; 50, which is half of all shots.
    /// </summary>
    public static int CinematicPercent = 50;
    /// <summary>
    /// Width passed to both telegraph lines whenever their parameters are set.
    /// </summary>
    public static float WIDE = 29;
    /// <summary>
    /// Aim time for full precision. SetPrecission recomputes it, and it is the divisor in the
    /// 0.3–1.0 precision multiplier.
    /// </summary>
    public static float PrecissionShootTime = 2.3f;
    /// <summary>
    /// Value the cinematic cooldown is reset to after a cinematic shot. At 0, the cooldown does not
    /// delay the next cinematic shot.
    /// </summary>
    public const float cinematic_culldown_set = 0;
    private static Vector3 startInters;


    public GameObject settingsWindows;

    /// <summary>
    /// Both are refreshed every half second by FindNearesShip with radii 400 and 1800. A null
    /// EnemyInVISION lets day time run through DayProcAdd.
    /// </summary>
    public static Ship EnemyInAGR, EnemyInVISION;
    public ParticleSystem TrackHlight;
    /// <summary>
    /// Autopilot target. x is world x and y is the negated world z, so code converts back with
    /// -Patch.y.
    /// </summary>
    public static Vector2 Patch;
    /// <summary>
    /// True while the autopilot steers toward Patch. It is cleared on arrival, on boarding, and on
    /// any manual steering or speed key.
    /// </summary>
    public static bool PointTarget;
    public static float Player_Wind_Affect_keeper;
    /// <summary>
    /// Cooldown in seconds for the sail sound and crew shout in SetParusSpeed; Update counts it
    /// down.
    /// </summary>
    private static float SoundScreamBlock = 0;

    /// <summary>
    /// cinematic is the time left in the current cinematic shot and cinematic_culldown is the
    /// cooldown before the next one; Update counts both down.
    /// </summary>
    public static float cinematic_culldown, cinematic;
    public static Transform ShootedEnemy, RakursEnemy;
    public static bool ShowSecondaryRakurs = false;

    public static NewControlling singletone;
    /// <summary>
    /// Countdown to the next loot scan; a scan runs when it drops below 0 and resets it to 0.5.
    /// PickUP sets it to -1 to force a scan on the next frame.
    /// </summary>
    float CheckPickUp = 0;
    public static bool AnyLootAround;
    /// <summary>
    /// Bulk-pickup mode for one scan: loot is taken at 70% from any distance if it qualifies. The
    /// scan clears this flag when it ends.
    /// </summary>
    bool PickUpAllWithPercent = false;
    /// <summary>
    /// Half-second timer for the enemy refresh. It is reset to exactly 0, and the boarding check
    /// tests timer05 == 0 to run on the same frame.
    /// </summary>
    static float timer05 = 0;

    public static bool zoom = false;
    /// <summary>
    /// Set to 10 when the zoom button turns zoom on and lowered by one each Update. It keeps the
    /// same click or key press from turning zoom off again within those frames.
    /// </summary>
    private static int BlockUnzoomOneFrame = 0;
    /// <summary>
    /// wasCameraZoom marks that the camera zoom changed during the current touch. The release of
    /// that touch then does not count as a click-to-sail tap.
    /// </summary>
    private bool wasCameraZoom;
    private float ZoomAwait;
    private float wasZoom_targ;
    public Image ICON_ZOOM;
    public GameObject BTTN_ZOOM; 
    /// <summary>
    /// Latches so each steering sound plays once per turn in a direction and not every frame while
    /// the rudder is held.
    /// </summary>
    bool RightSound, LeftSound;
    public AudioClip ManeurLeft, ManeurRight;
    /// <summary>
    /// Switches between the zoom camera and the main camera, only during main gameplay. The yaw
    /// (Rot_Z) is read before ChangeCamera because CurCamera changes with the switch, and it is
    /// written to the new camera so the view direction does not jump. Zooming in also sets Rot_X
    /// and its target to 720 and uses ship view -1. Zooming out uses view 1 in first person and 0
    /// otherwise.
    /// </summary>
    public static void SetZoom(bool IsZoom)
    {
        if (H_Core.Main_Gameplay)
        {
            zoom = IsZoom;
            if (IsZoom)
            {
                float RotZ = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Zoom");
                H_camera.CurCamera.Rot_X = 720;
                H_camera.CurCamera.Rot_Z = RotZ;
                H_camera.CurCamera.Targ_Rot_X = 720;
                H_camera.CurCamera.Targ_Rot_Z = RotZ;
                T_Core.MyShip.SetShipView(-1);
            }
            else
            {
                float RotZ = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Main");
                H_camera.CurCamera.Rot_Z = RotZ;
                H_camera.CurCamera.Targ_Rot_Z = RotZ;

                if (Auto_camera.FirstPerson)
                    T_Core.MyShip.SetShipView(1);
                else
                    T_Core.MyShip.SetShipView(0);
            }
        }
    }
    #endregion
    public Text Precis_Text, Precis_Text_PERCENTS;
    /// <summary>
    /// Refreshes the HUD from the inventory: precision time and percentage, the cannon and zoom
    /// button icons, and the selected ammunition icon and count. SetAmunition calls it after each
    /// change.
    /// </summary>
    public void UpdatemainPanel()
    {
        {
            // Shown aim time is __ShootZone_PrecisTime × 0.1 divided by (0.1 + Efective_Case ×
            // 0.9), the same formula as PrecissionShootTime. With PrecisTime 20, Efective_Case 1
            // gives 2.0 s and Efective_Case 0 gives 20.0 s.
            Precis_Text.text = (((float)((float)ConfigPanel.__ShootZone_PrecisTime * 0.1f) / (0.1f + ConfigPanel.Efective_Case * 0.9f))).ToString("0.0") + " " + H_Localization.GetTextLang("sec");
            Precis_Text_PERCENTS.text = ConfigPanel.__ShootZone_Precis.ToString() + "%";
        }
        {
            // Equipment slot 36 holds an inventory index, or a negative value when empty. The
            // index goes through Unvrs_item_Towar to a TowarsList child whose icon is shown on
            // both cannon buttons; with no item, DefaultCanon is shown.
            if (ConfigPanel.Singleton.AllSlots_eqindx[36].Get() >= 0)
            {
                Tovar NewSelection = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[36].Get()].Get()).GetComponent<Tovar>();
                CANON_SHOOT_BUTTON_ICON.sprite = CANON_SHOOT_BUTTON_ICON_2.sprite = ConfigPanel.GetIconTovar(NewSelection);
            }
            else { CANON_SHOOT_BUTTON_ICON.sprite = CANON_SHOOT_BUTTON_ICON_2.sprite = DefaultCanon; }
        }
        // Slot 9 works the same way for the zoom icon. A null ICON_ZOOM.sprite later stops the
        // zoom key from zooming in.
        if (ConfigPanel.Singleton.AllSlots_eqindx[9].Get() >= 0)
        {
            Tovar NewSelection = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[ConfigPanel.Singleton.AllSlots_eqindx[9].Get()].Get()).GetComponent<Tovar>();
            ICON_ZOOM.sprite = ConfigPanel.GetIconTovar(NewSelection);
        }
        else
            ICON_ZOOM.sprite = null;

        // Clears the selection when its stack has run out, so the icon below is hidden. Without
        // this, a count of 0 would still be shown.
        if (SelectedAmunition_index != -1 && ConfigPanel.Unvrs_item_Count[SelectedAmunition_index].Get() == 0)
        {
            SelectedAmunition = null;
            SelectedAmunition_index = -1;
        }
        if (SelectedAmunition != null)
        {
            SelectedAmunIcon.gameObject.SetActive(true);
            SelectedAmunIcon.sprite = ConfigPanel.GetIconTovar(SelectedAmunition);
            SelectedAmunText.text = ConfigPanel.Unvrs_item_Count[SelectedAmunition_index].Get().ToString();
        }
        else
        {
            SelectedAmunIcon.gameObject.SetActive(false);
            SelectedAmunText.text = " ";
        }
    }
    /// <summary>
    /// slot is a row of the popup list; Potencial_Amun_Index, filled by OpenList, turns it into the
    /// inventory index. The list is then closed.
    /// </summary>
    public void SelectAmunitionSlot(int slot)
    {
        SetAmunition(Potencial_Amun_Index[slot], false);
        AmunList_group.SetActive(false);
    }
    /// <summary>
    /// Fires whichever broadside is ready, left first and then right, each in its own block with
    /// its own targets and timers. Both sides can fire on the same call.
    /// </summary>
    public void Manual_Shoot()
    {
        {
            // Precision multiplier from 0.3 with no aim time up to 1.0 when aim time equals
            // PrecissionShootTime. With PrecissionShootTime 2 and 1 s aimed, 0.3 + 0.35 = 0.65.
            float donner_rl = 0.3f + (0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT);
            int SHOOT = 0;
            // The reload timer must pass the scaled reload time __ReloadSpeed / (0.1 +
            // Efective_Case × 0.9), and the telegraph must have a first target. For example, 10
            // with Efective_Case 0.5 needs about 18.2 s.
            if (T_Core.MyShip.AUTO_reload_left > (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) && T_Core.MyShip.Telegraph_LEFT.MyTargets[0] != null)
            {
                // The shot needs a selected stack with a positive count. SHOOT stays 0 otherwise,
                // so nothing below runs.
                if (SelectedAmunition_index >= 0 && ConfigPanel.Unvrs_item_Count[SelectedAmunition_index].Get() > 0)
                {
                    SHOOT = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, true, false, donner_rl);
                    if (T_Core.MyShip.TargetLeft != null) { ShootedEnemy = T_Core.MyShip.TargetLeft.transform; }
                }
                if (SHOOT != 0)
                {
                    // A cinematic shot needs the random roll, an expired cooldown and no touch
                    // held on pointers 0 or 1, so the camera is not taken over during a drag.
                    if (UnityEngine.Random.Range(0, 100) < CinematicPercent && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    {
                        if (T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null)
                        {
                            // Random.Range(0, 4) picks one of the left-side damage cameras 0–3. It
                            // aims at the target's CameraOffsetGO when the target has one.
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds, T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform);
                        }
                        else
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], CinematicSeconds, null);
                        }
                        cinematic_culldown = cinematic_culldown_set;
                    }
                    // After a shot, aim time and reload start over. With the debuff, the reload
                    // timer starts at -5, which adds five seconds.
                    T_Core.MyShip.PrecissionTime_LEFT = 0.0f;
                    if (T_Core.MyShip.debuf_C_reload)
                        T_Core.MyShip.AUTO_reload_left = -5; // -5sec
                    else
                        T_Core.MyShip.AUTO_reload_left = 0.0f;
                    T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                }
            }
        }
        {
            // Mirror of the left block using the RIGHT fields, TargetRight and damage cameras 4–7.
            float donner_rl = 0.3f + (0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT);
            int SHOOT = 0;
            if (T_Core.MyShip.AUTO_reload_right > (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) && T_Core.MyShip.Telegraph_RIGHT.MyTargets[0] != null)
            {

                if (SelectedAmunition_index >= 0 && ConfigPanel.Unvrs_item_Count[SelectedAmunition_index].Get() > 0)
                {
                    SHOOT = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, false, true, donner_rl);
                    if (T_Core.MyShip.TargetRight != null) { ShootedEnemy = T_Core.MyShip.TargetRight.transform; }
                }
                if (SHOOT != 0)
                {
                    if (UnityEngine.Random.Range(0, 100) < CinematicPercent && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    {
                        if (T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null)
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds, T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform);
                        }
                        else
                        {
                            Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], CinematicSeconds, null);
                        }
                        cinematic_culldown = cinematic_culldown_set;
                    }
                    T_Core.MyShip.PrecissionTime_RIGHT = 0.0f;
                    if (T_Core.MyShip.debuf_C_reload)
                        T_Core.MyShip.AUTO_reload_right = -5; // -5sec
                    else
                        T_Core.MyShip.AUTO_reload_right = 0.0f;
                    T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                }
            }
        }
    }

    #region MANAGE

    public Text Speed_Percent_text;
    public Text CanonRotation_text;
    public Image SpeedToggle_Icon;
    public Sprite ParusIcon_0, ParusIcon_50, ParusIcon_100;
    /// <summary>
    /// Sail button: dismisses the fight tutorial hint if shown, then cycles target speed 0 → 0.5 →
    /// 1 → 0. Any other value, such as 0.65 set by the autopilot, goes to 0.
    /// </summary>
    public void Toggle_Speed()
    {
        Tutorial.singletone.tut_fgh_ctrl = -600;
        if (Tutorial.singletone.Fight_patch.activeSelf)
        {
            Tutorial.singletone.Fight_patch.SetActive(false);
            Tutorial.singletone.ANY_TUT_SHOWED = false;
        }
        if (T_Core.MyShip.Ship_TargetSpeed == 0) { SetParusSpeed(0.5f); Set_spd_Icon(50); }
        else if (T_Core.MyShip.Ship_TargetSpeed == 0.5f) { SetParusSpeed(1.0f); Set_spd_Icon(100); }
        else { SetParusSpeed(0.0f); Set_spd_Icon(0); }
    }
    #region Routiling
    public Transform shturwal;
    public Image shturwal_img;
    bool SpriteBlured = false;
    public Sprite whell_normal, whell_blured;
    /// <summary>
    /// Steering-wheel angle in degrees, kept in 0–360. It turns the UI wheel and, in first person,
    /// the ship's 3D wheel.
    /// </summary>
    public float Roter = 0;
    /// <summary>
    /// Held-state flags set by the touch arrows through setLeft_touch and setRight_touch; Update
    /// reads them as steering input.
    /// </summary>
    public static bool Pressed_Left = false, Pressed_Right = false;
    public Image Arrow1, Arrow2;
    public GameObject Arrow1_area, Arrow2_area;
    public Color StartArrowColor;
    float WasShip_Rot = 0;
    public void setLeft_touch(bool set) { Pressed_Left = set; }
    public void setRight_touch(bool set) { Pressed_Right = set; }
    /// <summary>
    /// Arrow opacity. Holding a turn fades it from the 0.8 reset value down to 0.4 at 0.07 per
    /// second, about 5.7 s of steering.
    /// </summary>
    public float AlphaArrows = 1;
    /// <summary>
    /// Moves the rudder value Ship_RotationChange toward -1 through H_math.Fade and dims the
    /// arrows. Multiplying StartArrowColor by AlphaArrows scales every colour channel, alpha
    /// included.
    /// </summary>
    public void Rot_LEFT()
    {
        // Speed
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2);
        if (AlphaArrows > 0.4f)
        {
            AlphaArrows -= 0.07f * Time.deltaTime;
            if (AlphaArrows < 0.4f) { AlphaArrows = 0.4f; }
            Arrow1.color = StartArrowColor * AlphaArrows;
            Arrow2.color = StartArrowColor * AlphaArrows;
        }
    }
    /// <summary>
    /// Same as Rot_LEFT but fades the rudder toward +1.
    /// </summary>
    public void Rot_RIGHT()
    {
        // Speed
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2);
        if (AlphaArrows > 0.4f)
        {
            AlphaArrows -= 0.07f * Time.deltaTime;
            if (AlphaArrows < 0.4f) { AlphaArrows = 0.4f; }
            Arrow1.color = StartArrowColor * AlphaArrows;
            Arrow2.color = StartArrowColor * AlphaArrows;
        }
    }
    public void Reset_Arrows_Vis()
    {
        AlphaArrows = 0.8f;
        Arrow1.color = StartArrowColor * AlphaArrows;
        Arrow2.color = StartArrowColor * AlphaArrows;
    }
    /// <summary>
    /// Fades the rudder back toward 0; Update calls it when no steering input is held or when a
    /// blocking window is open.
    /// </summary>
    public void Rot_STOP()
    {
        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2);
    }
    /// <summary>
    /// Ignored during boarding or while the boarding result panel is shown. Any value other than 0
    /// or 50 shows the full-sail icon.
    /// </summary>
    public void Set_spd_Icon(int parus)
    {
        if (T_Core.MyShip.UnderAbordage == null && !BoardingResult.activeSelf)
        {
            if (parus == 0)
                SpeedToggle_Icon.sprite = ParusIcon_0;
            else if (parus == 50)
                SpeedToggle_Icon.sprite = ParusIcon_50;
            else
                SpeedToggle_Icon.sprite = ParusIcon_100;
        }
    }
    #endregion
    #region Amunition And Fireing
    public GameObject AmunList_group;
    public GameObject[] AmunList;
    public Image[] AmunList_icon;
    public Text[] AmunList_text;
    /// <summary>
    /// Row-to-inventory map for the ammunition popup; OpenList fills it and SelectAmunitionSlot
    /// reads it.
    /// </summary>
    int[] Potencial_Amun_Index = new int[10];

    public Image CANON_SHOOT_BUTTON_ICON, CANON_SHOOT_BUTTON_ICON_2;
    public Sprite DefaultCanon;
    /// <summary>
    /// Toggles the ammunition popup. When opening, it hides every row, then fills rows in inventory
    /// order with cannonball stacks that have a positive count, Where == 0 and a valid goods index.
    /// The current selection is left out, and filling stops when the rows run out.
    /// </summary>
    public void OpenList()
    {
        if (AmunList_group.activeSelf)
        {
            AmunList_group.SetActive(false);
        }
        else
        {
            for (int a = 0; a < AmunList.Length; a++)
            {
                AmunList[a].SetActive(false);
            }
            int List_item = 0;
            for (int a = 0; a < ConfigPanel.Unvrs_item_Count.Length; a++)
            {
                if (ConfigPanel.Unvrs_item_Count[a].Get() > 0 && ConfigPanel.Unvrs_item_Where[a].Get() == 0 && ConfigPanel.Unvrs_item_Towar[a].Get() >= 0)
                {
                    Tovar SLOT = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[a].Get()).GetComponent<Tovar>();
                    if (SLOT._Type == AWE_global.SlotType.Canonballs && SLOT != SelectedAmunition)
                    {
                        Potencial_Amun_Index[List_item] = a;
                        AmunList[List_item].SetActive(true);
                        AmunList_icon[List_item].sprite = ConfigPanel.GetIconTovar(SLOT);
                        AmunList_text[List_item].text = ConfigPanel.Unvrs_item_Count[a].Get().ToString();
                        List_item += 1;
                        if (List_item == AmunList.Length) { break; }
                    }
                }
            }
            AmunList_group.SetActive(true);
        }
    }
    /// <summary>
    /// Auto-selects the first usable cannonball stack, but only when nothing is selected.
    /// </summary>
    public void SetAmunitionIfEmpty()
    {
        if (SelectedAmunition == null)
        { SetAmunition(0, true); }
    }
    #endregion
            #region to use
    /// <summary>
    /// Shared with other code and read during firing; SelectedAmunition_index is the inventory
    /// index of the chosen stack, or -1 for none.
    /// </summary>
    public static Tovar SelectedAmunition;
    public Image SelectedAmunIcon;
    public Text SelectedAmunText;
    public static int SelectedAmunition_index = -1;
    public static int SelectedAmunition_indexDEC = -1;
    /// <summary>
    /// While true, choosing ammunition does not restart the reload or hide the telegraphs.
    /// </summary>
    public static bool NoShootsYet = true;
            

    /// <summary>
    /// Chooses the ammunition in priority order: the saved "amu_last" index when prev is set and it
    /// still points to cannonballs, then the first usable stack when Auto, otherwise the given
    /// index as it stands. It then restarts the reload unless NoShootsYet, sets the firing range,
    /// and refreshes precision and the HUD.
    /// </summary>
    public void SetAmunition(int Int_Slot_link, bool Auto, bool prev = false)
    {
        bool GoodPrev = false;
        if (prev)
        {
            int NumPrev = -1;
            H_Core.LOAD_int("amu_last", ref NumPrev, -1);
            if (NumPrev != -1)
            {
                // A negative Unvrs_item_Towar means the inventory index has no goods entry, so the
                // saved index is skipped.
                if (ConfigPanel.Unvrs_item_Towar[NumPrev].Get() >= 0)
                {
                    Tovar SLOT = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[NumPrev].Get()).GetComponent<Tovar>();
                    if (SLOT._Type == AWE_global.SlotType.Canonballs)
                    {
                        SelectedAmunition = SLOT;
                        SelectedAmunition_index = NumPrev;
                        GoodPrev = true;
                    }
                }
            }
        }
        if (!GoodPrev)
        {
            if (Auto)
            {
                for (int a = 0; a < ConfigPanel.Unvrs_item_Count.Length; a++)
                {
                    if (ConfigPanel.Unvrs_item_Count[a].Get() > 0 && ConfigPanel.Unvrs_item_Where[a].Get() == 0 && ConfigPanel.Unvrs_item_Towar[a].Get() >= 0)
                    {
                        Tovar SLOT = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[a].Get()).GetComponent<Tovar>();
                        if (SLOT._Type == AWE_global.SlotType.Canonballs)
                        {
                            SelectedAmunition = SLOT;
                            SelectedAmunition_index = a;
                            break;
                        }
                    }
                }
            }
            else
            {
                // The manual path does not apply the count, Where or type filter; callers pass
                // indices that already passed it (OpenList rows and the cycling key).
                SelectedAmunition = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[Int_Slot_link].Get()).GetComponent<Tovar>();
                SelectedAmunition_index = Int_Slot_link;
            }
        }
        if (SelectedAmunition != null)
        {
            if (!NoShootsYet)
            {
                // Switching ammunition costs a full reload, with the same -5 s debuff start as
                // after a shot.
                if (T_Core.MyShip.debuf_C_reload)
                {
                    T_Core.MyShip.AUTO_reload_left = -5; // -5sec
                    T_Core.MyShip.AUTO_reload_right = -5; // -5sec
                }
                else
                {
                    T_Core.MyShip.AUTO_reload_left = 0.0f;
                    T_Core.MyShip.AUTO_reload_right = 0.0f;
                }
            }
            // Range is (__distance_addon + _distance) × DistanceEtalon. With addon 2, distance 8
            // and etalon 10, each telegraph gets radius 100.
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);
            if (!NoShootsYet)
            {
                T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
            }
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }

        // Called after the range is set, so SetPrecission's re-apply uses the new Radius.
        SetPrecission();

        UpdatemainPanel();
    }
    #endregion
    private void Awake()
    {
        // Set in Awake so the static reference exists before other objects' Start methods run.
        singletone = this;
    }
    /// <summary>
    /// Sets the sail target, ignored during boarding or while the result panel is shown. The sound
    /// block is restarted at 10 s on any call after it expires, even for a small change, but the
    /// sail sound and crew shout play only when the change exceeds 0.2 (0.5 → 1.0 plays, 1.0 → 0.9
    /// does not).
    /// </summary>
    public void SetParusSpeed(float speedSet01)
    {
        if (T_Core.MyShip.UnderAbordage == null && !BoardingResult.activeSelf)
        {
            if (SoundScreamBlock <= 0)
            {
                SoundScreamBlock = 10;
                if (Mathf.Abs(speedSet01 - T_Core.MyShip.Ship_TargetSpeed) > 0.2)
                {
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.DeployingSails[0], T_Core.MyShip.transform.position, 1, 1, 11);
                    T_Core.MySelf.PutTeamScreem(T_Core.MyShip.transform.position);
                }
            }
            T_Core.MyShip.Ship_TargetSpeed = speedSet01;
        }
    }
    #region Canon Rot
    /// <summary>
    /// Cannon elevation per broadside in degrees; Update clamps each to ±__Rotate_limit.
    /// </summary>
    public static float ShootRotationL, ShootRotationR;
    /// <summary>
    /// Touch flags persist until the UI calls again, while the _keyb pair is rebuilt from held keys
    /// each frame.
    /// </summary>
    public static bool PressedINC = false, PressedDEC = false;
    public static bool PressedINC_keyb = false, PressedDEC_keyb = false;
    /// <summary>
    /// The increase button drives PressedDEC, and Update adds to the elevation when PressedDEC is
    /// set; the decrease button drives PressedINC, which subtracts.
    /// </summary>
    public void RotateTelegraph_INCREASE(bool increase)
    {
        PressedDEC = increase;
    }
    public void RotateTelegraph_DECREASE(bool increase)
    {
        PressedINC = increase;
    }
    #endregion
    /// <summary>
    /// Resets both sides' aim time and recomputes PrecissionShootTime with the same formula as the
    /// HUD. With ammunition it re-applies the telegraph lines at their current Radius and WIDE;
    /// without it, both are hidden.
    /// </summary>
    public void SetPrecission()
    {
        T_Core.MyShip.PrecissionTime_LEFT = 0;
        T_Core.MyShip.PrecissionTime_RIGHT = 0;
        PrecissionShootTime = ((float)((float)ConfigPanel.__ShootZone_PrecisTime * 0.1f) / ((0.1f + ConfigPanel.Efective_Case * 0.9f)));
        if (SelectedAmunition != null)
        {
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(T_Core.MyShip.Telegraph_LEFT.Radius, WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(T_Core.MyShip.Telegraph_RIGHT.Radius, WIDE);
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
    }
    #endregion
    #region To Revise
    public Slider[] ArtefactPowerAll;
    public Text[] Artefact_reload_culldown;
    public Button[] Artefact_ICON;
    public Image[] Atefact_BG;
    /// <summary>
    /// Runs the artefact in slot loc. Each FindNearesShip call overwrites NearestEnemyShip, so the
    /// result is read right after every call and the order matters. The last call restores
    /// EnemyInAGR and leaves NearestEnemyShip as the 400-radius result.
    /// </summary>
    public void DownArtefacet(int loc)
    {
        bool EnemyNear = false;
        // EnemyNear is true when the first 400-radius query finds any ship.
        T_Core.MyShip.FindNearesShip(false, 400, true, true); if (T_Core.MyShip.NearestEnemyShip != null) { EnemyNear = true; }
        T_Core.MyShip.FindNearesShip(false, 210, true, true); Ship main_r = T_Core.MyShip.NearestEnemyShip;
        T_Core.MyShip.FindNearesShip(true, 210, false, true); Ship main_e = T_Core.MyShip.NearestEnemyShip;
        T_Core.MyShip.FindNearesShip(true, 2.5f, false, false); Ship main_E = T_Core.MyShip.NearestEnemyShip;
        T_Core.MyShip.RunArtefact(loc, 1f, main_r, main_e, main_E, EnemyNear, true);
        T_Core.MyShip.FindNearesShip(true, 400, false, true); EnemyInAGR = T_Core.MyShip.NearestEnemyShip;

    }
    /// <summary>
    /// Forces a loot scan on the next frame in bulk mode. AnyLootAround is cleared at once and the
    /// scan sets it again if loot remains.
    /// </summary>
    public void PickUP()
    {
        PickUpAllWithPercent = true;
        CheckPickUp = -1;
        AnyLootAround = false;
    }
    /// <summary>
    /// Zooms in only when not zoomed and not boarding or showing the result panel. The ten-frame
    /// block keeps the same input from also zooming out later in this frame.
    /// </summary>
    public void Zoom_Btn_Act()
    {
        if (!zoom && !BoardingResult.activeSelf && T_Core.MyShip.UnderAbordage == null)
        {
            SetZoom(true);
            BlockUnzoomOneFrame = 10;
        }
    }
    /// <summary>
    /// An artefact button is usable when current energy covers its cost plus the perk cost for that
    /// slot and its activation timer has run out. Empty slots are left unchanged.
    /// </summary>
    public void CheckArtefactEnabing()
    {
        for (int a = 0; a < T_Core.MyShip.ArtefactsLimit; a++)
            if (T_Core.MyShip.ArtefactTovar[a] != null)
                singletone.Artefact_ICON[a].interactable = (ConfigPanel.__ArtefMagicCUR >= T_Core.MyShip.ArtefactTovar[a]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[a] && ConfigPanel.ArtefactACTIVATION[a] <= 0);
    }
    #endregion
#endregion
    #region PhisicControll

    #region UnityJob
    /// <summary>
    /// Starts on the main camera and spawns the player ship. The second argument is a negative
    /// random value from -49999998 to -1, and the last angle argument is 180.
    /// </summary>
    void Start()
    {
        SetZoom(false);
        T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0, 0, 0 + 180, true);
    }
    #endregion
    
    void FixedUpdate()
    {
       
        // Counts stereo-3D time. After 3600 s, and only while the global map is shown, it shows a
        // reminder whose "off" choice turns the TV3D toggle off. The counter is reset either way.
        if (H_camera.Stereo3D)
        {
            timer3D += Time.fixedDeltaTime;
            if (timer3D > 3600 && NewGlobalMap.MapShowed)
            {
                timer3D = 0;

                H_Core.H_delegate hd = delegate { H_Settings.singletone.TV3D_render.isOn = false; };
                H_Core.H_delegate hd1 = delegate { };
                H_Message.ShowMessage("TooLong3D", "close", "off", hd1, hd);
            }
        }
        else if (timer3D != 0)
        {
            timer3D = 0;
        }
    }
    #region Buttons_Control
    #region Physic
    /// <summary>
    /// Per-frame control loop. The first block handles view, elevation and shortcuts when no menu
    /// is open. The second handles the ship, loot, input, HUD and boarding while the ship is alive
    /// and the map hidden. The last part spawns queued event ships and keeps the navigator up to
    /// date.
    /// </summary>
    void Update()
    {
        #region OneMatrix
        if (H_Core.Main_Gameplay && !H_Menu.singletone.Menu.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Message.singletone.MsgWin.activeSelf)
        {
            // Camera yaw relative to the heading, wrapped into 0–360 with up to three corrections
            // each way. For camera 30 and heading 300, -270 + 360 = 90. Values under 180 show and
            // adjust the L elevation; other values use R.
            float offset = H_camera.CurCamera.Rot_Z - T_Core.MyShip.Ship_RotationCurr360; if (offset < 0) { offset += 360; } if (offset < 0) { offset += 360; } if (offset < 0) { offset += 360; } if (offset >= 360) { offset -= 360; } if (offset >= 360) { offset -= 360; } if (offset >= 360) { offset -= 360; }
            if (offset < 180) { CanonRotation_text.text = ShootRotationL.ToString("0.0") + "°"; } else { CanonRotation_text.text = ShootRotationR.ToString("0.0") + "°"; }


            if (Auto_camera.FirstPerson)
            {
                float WasShowHide_F = T_Core.MyShip.ShowHide;
                // In first person, the map is raised only while the relative angle is between 123
                // and 167. The map point is then placed at world x, z × 1.15e-05 and turned
                // opposite to the heading.
                if (offset > 123 && offset < 167)
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0088f, 1, 2);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0088f, 0.003f);
                    T_Core.MyShip.MapPointFP.transform.localPosition = new Vector3(T_Core.MyShip.transform.position.x * 1.15e-05f, T_Core.MyShip.transform.position.z * 1.15e-05f, -0.00024f);
                    T_Core.MyShip.MapPointFP.transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 180f);
                }
                else
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0166f, 9, 10);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0166f, 0.001f);
                }
                // The map is moved only when ShowHide actually changed, so transforms are not
                // written every frame.
                if (WasShowHide_F != T_Core.MyShip.ShowHide)
                    T_Core.MyShip.MapFP.transform.localPosition = new Vector3(-0.0122f, T_Core.MyShip.ShowHide, 0.01651f);
            }


           
            if (PressedINC || PressedINC_keyb)
            {
                if (offset < 180)
                {
                    // Elevation changes at __Rotate_speed × 0.1 degrees per second; a speed of 50
                    // gives 5°/s before clamping.
                    ShootRotationL -= ConfigPanel.__Rotate_speed * 0.1f * Time.deltaTime;
                    if (ShootRotationL < -ConfigPanel.__Rotate_limit) { ShootRotationL = -ConfigPanel.__Rotate_limit; }
                }
                else
                {
                    ShootRotationR -= ConfigPanel.__Rotate_speed * 0.1f * Time.deltaTime;
                    if (ShootRotationR < -ConfigPanel.__Rotate_limit) { ShootRotationR = -ConfigPanel.__Rotate_limit; }
                }
            }
            if (PressedDEC || PressedDEC_keyb)
            {
                if (offset < 180)
                {
                    ShootRotationL += ConfigPanel.__Rotate_speed * 0.1f * Time.deltaTime;
                    if (ShootRotationL > ConfigPanel.__Rotate_limit) { ShootRotationL = ConfigPanel.__Rotate_limit; }
                }
                else
                {
                    ShootRotationR += ConfigPanel.__Rotate_speed * 0.1f * Time.deltaTime;
                    if (ShootRotationR > ConfigPanel.__Rotate_limit) { ShootRotationR = ConfigPanel.__Rotate_limit; }
                }
            }
            // Shortcuts are skipped while the network list or the chat input is open, so typing
            // does not trigger them. Each action checks two KeysArray entries.
            if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
            {
                
                if (Input.GetKeyDown(H_Settings.singletone.KeysArray[8 ]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[18]))
                {
                    if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf)
                        NEW_UI_aditional.singletne.Call_Journal();
                }
                if (Input.GetKeyDown(H_Settings.singletone.KeysArray[9]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[19]))
                {
                    if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                    {
                        // Contextual key: picks up loot if that button is shown. A map transition
                        // still in progress (MapShowed differs from MapTargetShowed) ignores the
                        // key. Otherwise it runs the map time control when the map is shown, or
                        // Call_Exit when it is not.
                        if (NEW_UI_aditional.singletne.UI_SwitchToMap.activeSelf ||
                                NEW_UI_aditional.singletne.UI_map.activeSelf || NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf)
                        {
                            if (NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf)
                            {
                                singletone.PickUP();
                                NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
                            }
                            else if (NewGlobalMap.MapShowed != NewGlobalMap.MapTargetShowed)
                            {
                                // Skip function
                            }
                            else
                            {
                                if (NewGlobalMap.MapShowed) { NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat(); }
                                else { ConfigPanel.Singleton.Call_Exit(); }
                            }
                        }
                    }
                }
            }
        }
        // Everything below needs a live, undefeated player ship in main gameplay with the global
        // map hidden.
        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay && !NewGlobalMap.MapShowed)
        { 
            Speed_Percent_text.text = Mathf.RoundToInt((Player_Wind_Affect_keeper * 100f)).ToString() + "%";
            if (H_input.CameraFallow && Auto_camera.singletone.MainCamera.enabled)
            {
                // Heading change since the last frame, wrapped to -180–180. Going from 359 to 1
                // gives 358 → -2, so Rot_Z rises by 1.5 and the camera follows 75% of the turn.
                // WasShip_Rot is updated even while the black screen blocks the camera, so no jump
                // follows.
                float wd = WasShip_Rot - T_Core.MyShip.Ship_RotationCurr360;
                WasShip_Rot = T_Core.MyShip.Ship_RotationCurr360;
                if (wd > 180) { wd -= 360; } if (wd > 180) { wd -= 360; } if (wd < -180) { wd += 360; } if (wd < -180) { wd += 360; }
                if (!H_blackScreen.singletone.gameObject.activeSelf)
                    H_camera.CurCamera.Rot_Z -= wd * 0.75f;
            }
            if (SoundScreamBlock > 0) { SoundScreamBlock -= Time.deltaTime; }
            CheckPickUp -= Time.deltaTime;
            // Loot scan every half second, or at once after PickUP.
            if (CheckPickUp < 0)
            {
                CheckPickUp = 0.5f;
                AnyLootAround = false;
                Vector3 SPos = T_Core.MyShip.transform.position;
                int _Piastr = 0;
                int _Gold = 0;
                float D;
                GameObject[] loot = GameObject.FindGameObjectsWithTag("PickUp");
                foreach (GameObject pUp in loot)
                {
                    D = H_math.FindDistance3D_opt(pUp.transform.position, SPos);
                    // Loot beyond 12000 units is destroyed after a one-second delay.
                    if (D > 12000)
                        Destroy(pUp, 1f);
                    // Normal pickup within 2.2 units. In bulk mode, loot is also taken from any
                    // distance when it has at least three children or its MeshRenderer is
                    // disabled.
                    if (D < 2.2f || (PickUpAllWithPercent && (pUp.transform.childCount >= 3 || !pUp.GetComponent<MeshRenderer>().enabled)))
                    {
                        PickUp loot_content = pUp.GetComponent<PickUp>();
                        int got = loot_content.Count;
                        int TYPE = loot_content.Type;
                        if (PickUpAllWithPercent)
                            got = Mathf.RoundToInt(got * 0.7f);
                        if (got != 0)// PickUp
                        {
                            if (PickUpAllWithPercent)
                            {
                                // Type -2 is gold and -1 is Piastr; other values index TowarsList.
                                // With gold disabled, gold is paid as 13 Piastr each, so 7 gold
                                // gives 91.
                                if (TYPE == -2)//Gold
                                {
                                    if (H_Core.ENABLED_GOLD)
                                        _Gold += got;
                                    else
                                        _Piastr += got * 13;
                                }
                                else if (TYPE == -1)//Piastr
                                {
                                    _Piastr += got;
                                }
                                else
                                {
                                    // Goods are added one stack at a time and announced only when
                                    // AddTovarUNIVERSAL returns true. The last notify argument is
                                    // true for Flag and Fraction goods.
                                    Tovar Gettovar = ConfigPanel.Singleton.TowarsList.GetChild(TYPE).GetComponent<Tovar>();
                                    if (ConfigPanel.AddTovarUNIVERSAL(TYPE, got, 0, false, true))
                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(Gettovar), 5, false, "+" + got.ToString() + " ", (Gettovar._Type == AWE_global.SlotType.Flag || Gettovar._Type == AWE_global.SlotType.Fraction));
                                }
                            }
                            else
                            {
                                // Normal pickup pays and notifies at once for each object, while
                                // bulk mode adds money to _Gold and _Piastr for one notification
                                // after the loop.
                                if (TYPE == -2)//Gold
                                {
                                    if (H_Core.ENABLED_GOLD)
                                    {
                                        ConfigPanel.ChangeGold(got);
                                        H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, "+" + got.ToString() + " ");
                                    }
                                    else
                                    {
                                        ConfigPanel.ChangePiastr(got * 13);
                                        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, "+" + (got * 13).ToString() + " ");
                                    }
                                }
                                else if (TYPE == -1)//Piastr
                                {
                                    ConfigPanel.ChangePiastr(got);
                                    H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, "+" + got.ToString() + " ");
                                }
                                else
                                {
                                    Tovar Gettovar = ConfigPanel.Singleton.TowarsList.GetChild(TYPE).GetComponent<Tovar>();
                                    if (ConfigPanel.AddTovarUNIVERSAL(TYPE, got, 0, false, true))
                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(Gettovar), 5, false, "+" + got.ToString() + " ", (Gettovar._Type == AWE_global.SlotType.Flag || Gettovar._Type == AWE_global.SlotType.Fraction));
                                }
                            }
                        }
                        // The object is removed whatever its count, including a rounded count of
                        // 0, and the tutorial is told that something was picked up.
                        DestroyImmediate(pUp);
                        Tutorial.singletone.Fight_PickedUpSomething = true;
                    }
                    else if (pUp.transform.childCount >= 3)
                    {
                        AnyLootAround = true;
                    }
                }
                // Pays the bulk totals once and turns bulk mode off so the next scans are normal.
                if (PickUpAllWithPercent)
                {
                    if (_Gold > 0)
                    {
                        ConfigPanel.ChangeGold(_Gold);
                        H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, "+" + _Gold.ToString() + " ");
                        _Gold = 0;
                    }
                    if (_Piastr > 0)
                    {
                        ConfigPanel.ChangePiastr(_Piastr);
                        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5, false, "+" + _Piastr.ToString() + " ");
                        _Piastr = 0;
                    }
                    PickUpAllWithPercent = false;
                }
            }
            T_Core.MyShip.ShootPrecission_z = ConfigPanel.__ShootZone_Precis;


            if (ZoomAwait > 0) { ZoomAwait -= Time.deltaTime; }
            // Touch-gesture tracking. A press records the camera zoom; if the zoom changes while
            // the pointer is held, wasCameraZoom is set so the release is not taken as a
            // click-to-sail tap. Releasing every pointer clears it.
            if (H_input.Down[0]) { wasCameraZoom = false; ZoomAwait = 0.2f; wasZoom_targ = H_camera.CurCamera.Zoom; }
            if (H_input.Downed[0] && !wasCameraZoom && wasZoom_targ != H_camera.CurCamera.Zoom) { wasCameraZoom = true; }
            if (H_input.Down[0]) { startInters = H_input.PlaneIntersect[0]; }
            if (!H_input.Downed[0] && !H_input.Downed[1]) { wasCameraZoom = false; ZoomAwait = -0.1f; }
          
            if (!H_Menu.singletone.Menu.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf)
            {

                // Click-to-sail needs the option on, no boarding, a click not over the GUI, no
                // zoom, no camera-zoom gesture, and not being in town.
                if (H_input.ClickToSwimTarget && T_Core.MyShip.UnderAbordage == null && H_input.Click[0] && !H_input.OnGui && !zoom && !wasCameraZoom && !H_input.OverGui && !Events.InTown)
                {
                    Vector3 HitPos = new Vector3(H_input.PlaneIntersect[0].x, 6, H_input.PlaneIntersect[0].z);
                    // Casts 12 units down from height 6 above the clicked point. A target is set
                    // only where nothing is hit, so points on colliders are refused.
                    if (!Physics.Raycast(HitPos, Vector3.down, 12))
                    {
                        PointTarget = true;
                        Set_spd_Icon(100);
                        Patch.x = H_input.PlaneIntersect[0].x;
                        Patch.y = -H_input.PlaneIntersect[0].z;
                        TrackHlight.transform.position = new Vector3(Patch.x, 0, -Patch.y);
                        TrackHlight.enableEmission = true;
                    }
                }
                // Boarding, touch steering, or pressing any steering or speed key cancels the
                // autopilot and clears the track effect.
                bool stop_points = false;
                if (T_Core.MyShip.UnderAbordage != null) { stop_points = true; }
                if (Input.GetKeyDown(H_Settings.singletone.KeysArray[2 ]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[12]) || Pressed_Left) { stop_points = true; }
                else if (Input.GetKeyDown(H_Settings.singletone.KeysArray[3]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[13]) || Pressed_Right) { stop_points = true; }
                if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {

                    if (Input.GetKeyDown(H_Settings.singletone.KeysArray[1 ]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[11]))
                    { stop_points = true; }
                    if (Input.GetKeyDown(H_Settings.singletone.KeysArray[0]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[10]))
                    { stop_points = true; }
                }
                if (stop_points)
                {
                    PointTarget = false;
                    TrackHlight.enableEmission = false;
                    TrackHlight.Clear();
                }
               
                
                if (PointTarget)
                {
                    const float Rot_speed = 0.035f;
                    const float Rot_speed_pursuit = 0.015f;

                    // Turn rates scale with maneuverability as (__Maneur × 0.5 + 5). __Maneur 10
                    // gives 0.35 and 0.15; the FORTURN rates add 0.05 to each, giving 0.40 and
                    // 0.20.
                    float Rot_speed_RnM = Rot_speed * ((ConfigPanel.__Maneur * 0.5f) + 5);
                    float Rot_speed_pursuit_RnM = Rot_speed_pursuit * ((ConfigPanel.__Maneur * 0.5f) + 5);

                    float Rot_speed_RnM_FORTURN = Rot_speed_RnM + 0.05f;
                    float Rot_speed_pursuit_RnM_FORTURN = Rot_speed_pursuit_RnM + 0.05f;
                
                    float CorrectionAngle = H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, Patch.x, -Patch.y);

                    float OrientSw = T_Core.MyShip.Ship_RotationCurr;

                    // Three probes toward the target bearing at 80%, 40% and 20% of the FORTURN
                    // rate. The first one whose result passes the same fraction of Rot_speed_RnM
                    // sets the rudder to ±1, ±0.5 or ±0.2; if none passes, the rudder fades to 0.
                    float interpolRot_speed_RnM_FORTURN = H_math.AngularInterpol_RAD_noTimeFactor(OrientSw, CorrectionAngle, Rot_speed_RnM_FORTURN * 0.8f);
                    float interpolRot_speed_RnM_FORTURN_H = H_math.AngularInterpol_RAD_noTimeFactor(OrientSw, CorrectionAngle, Rot_speed_RnM_FORTURN * 0.4f);
                    float interpolRot_speed_RnM_FORTURN_Q = H_math.AngularInterpol_RAD_noTimeFactor(OrientSw, CorrectionAngle, Rot_speed_RnM_FORTURN * 0.2f);

                    bool ZeroThis = false;
                    if (interpolRot_speed_RnM_FORTURN > Rot_speed_RnM * 0.8f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2); ZeroThis = true; }
                    else if (interpolRot_speed_RnM_FORTURN < -Rot_speed_RnM * 0.8f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2); ZeroThis = true; }
                    if (!ZeroThis)
                    {
                        if (interpolRot_speed_RnM_FORTURN_H > Rot_speed_RnM * 0.4f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.5f, 2); ZeroThis = true; }
                        else if (interpolRot_speed_RnM_FORTURN_H < -Rot_speed_RnM * 0.4f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.5f, 2); ZeroThis = true; }
                        if (!ZeroThis)
                        {
                            if (interpolRot_speed_RnM_FORTURN_Q > Rot_speed_RnM * 0.2f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.2f, 2); ZeroThis = true; }
                            else if (interpolRot_speed_RnM_FORTURN_Q < -Rot_speed_RnM * 0.2f) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.2f, 2); ZeroThis = true; }
                        }
                    }
                    if (!ZeroThis) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2); }

                 

                    float Sld = H_math.FindDistance3D_opt(T_Core.MyShip.transform.position, new Vector3(Patch.x, 0, -Patch.y));
                    // Each of two probes that passes its threshold adds one, and each one cuts
                    // sail by 0.35, so sail speed is 1.0, 0.65 or 0.3 depending on how far off
                    // course the ship is.
                    int Mdfctr = 0;
                    float interpolRot_speed_RnM_FORTURN_StoppingOnPointTarget = (H_math.AngularInterpol_RAD_noTimeFactor(OrientSw, CorrectionAngle, Rot_speed_pursuit_RnM_FORTURN));
                    if (Mathf.Abs(interpolRot_speed_RnM_FORTURN_StoppingOnPointTarget) > Rot_speed_pursuit_RnM) { Mdfctr += 1; };
                    float interpolRot_speed_RnM_FORTURN_StoppingOnPointTarget2 = (H_math.AngularInterpol_RAD_noTimeFactor(OrientSw, CorrectionAngle, Rot_speed_RnM_FORTURN));
                    if (Mathf.Abs(interpolRot_speed_RnM_FORTURN_StoppingOnPointTarget2) > Rot_speed_RnM) { Mdfctr += 1; };
                    float tocurved = (1 - Mdfctr * 0.35f);
                    if (tocurved < 0.2f)
                        tocurved = 0.2f;
                    // Called every frame while the autopilot is on; the sound block in
                    // SetParusSpeed keeps the sail sound from repeating.
                    SetParusSpeed(tocurved);

                    // Arrival within 1.8 units stops the sails, clears the rudder and ends the
                    // autopilot.
                    if (Sld < 1.8f)
                    {
                        PointTarget = false;
                        TrackHlight.enableEmission = false;
                        TrackHlight.Clear();
                        SetParusSpeed(0.0f);
                        Set_spd_Icon(0);
                        T_Core.MyShip.Ship_RotationChange = 0.0f;
                    }
                }
                else
                {
                    // Manual steering from held keys or touch; left wins when both are held, and
                    // no input fades the rudder to 0.
                    if (Input.GetKey(H_Settings.singletone.KeysArray[2]) || Input.GetKey(H_Settings.singletone.KeysArray[12]) || Pressed_Left) { Rot_LEFT(); }
                    else if (Input.GetKey(H_Settings.singletone.KeysArray[3]) || Input.GetKey(H_Settings.singletone.KeysArray[13]) || Pressed_Right) { Rot_RIGHT(); }
                    else { Rot_STOP(); }
                    if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                    {
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[1 ]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[11]))
                        {
                            // Speed down steps 1.0 → 0.5 → 0, and anything at or below 0.9 goes
                            // straight to 0, so 0.65 left by the autopilot becomes 0.
                            if (T_Core.MyShip.Ship_TargetSpeed > 0.9f) { SetParusSpeed(0.5f); Set_spd_Icon(50); }
                            else { SetParusSpeed(0.0f); Set_spd_Icon(0); }
                        }
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[0 ]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[10]))
                        {
                            // Speed up steps 0 → 0.5 → 1.0, and anything above 0.1 goes straight
                            // to full.
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f) { SetParusSpeed(0.5f); Set_spd_Icon(50); }
                            else { SetParusSpeed(1.0f); Set_spd_Icon(100); }
                        }
                    }
                    
                    // The wheel sprite is blurred above 0.9 rudder. The two checks share the 0.9
                    // limit, so the sprite changes as soon as the rudder crosses it.
                    if (!SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) > 0.9f) { SpriteBlured = true; shturwal_img.sprite = whell_blured; }
                    if (SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) <= 0.9f) { SpriteBlured = false; shturwal_img.sprite = whell_normal; }
                    // At full rudder the wheel turns 380° per second. A single wrap step keeps it
                    // in 0–360 for normal frame times.
                    Roter -= T_Core.MyShip.Ship_RotationChange * 380f * Time.deltaTime;
                    if (Roter > 360) { Roter -= 360; } else if (Roter < 0) { Roter += 360; }
                    shturwal.rotation = Quaternion.Euler(0, 0, Roter);
                }
                // Keyboard elevation flags are rebuilt each frame from held keys, so they never
                // stay set after release.
                PressedINC_keyb = false;
                PressedDEC_keyb = false;
                if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {
                    if (Input.GetKey(H_Settings.singletone.KeysArray[7]) || Input.GetKey(H_Settings.singletone.KeysArray[17])) { PressedINC_keyb = true; }
                    if (Input.GetKey(H_Settings.singletone.KeysArray[6]) || Input.GetKey(H_Settings.singletone.KeysArray[16])) { PressedDEC_keyb = true; }
                    // The fire key shoots normally but sends a crew party when boarding.
                    if (Input.GetKeyDown(H_Settings.singletone.KeysArray[4]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[14]))
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            Manual_Shoot();
                        }
                        else
                        {
                            AbordFlyBTN_ACT();
                        }
                    }
                    if (Input.GetKeyDown(H_Settings.singletone.KeysArray[20]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[21]))
                    {
                        // Toggles zoom. Zooming in needs a zoom item, shown by a non-null
                        // ICON_ZOOM.sprite.
                        if (zoom) { SetZoom(false); }else if (ICON_ZOOM.sprite != null) { Zoom_Btn_Act(); }
                    }
                    if (Input.GetKeyDown(H_Settings.singletone.KeysArray[5]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[15]))
                    {
                        // Ammunition cycling. The first pass finds the current stack and picks the
                        // next usable cannonball stack after it. If there is none, the second pass
                        // wraps to the first usable stack that differs from the current one. With
                        // only one kind of cannonball, nothing changes.
                        bool GetCurrentFirst = false;
                        bool Changed = false;
                        for (int a = 0; a < ConfigPanel.Unvrs_item_Count.Length; a++)
                        {
                            if (ConfigPanel.Unvrs_item_Count[a].Get() > 0 && ConfigPanel.Unvrs_item_Where[a].Get() == 0  && ConfigPanel.Unvrs_item_Towar[a].Get() >= 0)
                            {
                                Tovar SLOT = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[a].Get()).GetComponent<Tovar>();
                                if (SLOT._Type == AWE_global.SlotType.Canonballs)
                                {
                                    if (SLOT == SelectedAmunition) { GetCurrentFirst = true; }
                                    else
                                    {
                                        if (SLOT != SelectedAmunition && GetCurrentFirst)
                                        {
                                            Changed = true; SetAmunition(a, false); break;
                                        }
                                    }
                                }
                            }
                        }
                        if (!Changed)
                        {
                            for (int a = 0; a < ConfigPanel.Unvrs_item_Count.Length; a++)
                            {
                                if (ConfigPanel.Unvrs_item_Count[a].Get() > 0 && ConfigPanel.Unvrs_item_Where[a].Get() == 0 && ConfigPanel.Unvrs_item_Towar[a].Get() >= 0)
                                {
                                    Tovar SLOT = ConfigPanel.Singleton.TowarsList.GetChild(ConfigPanel.Unvrs_item_Towar[a].Get()).GetComponent<Tovar>();
                                    if (SLOT._Type == AWE_global.SlotType.Canonballs)
                                    {
                                        if (SLOT != SelectedAmunition)
                                        {
                                            SetAmunition(a, false); break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (T_Core.MyShip.UnderAbordage == null) // FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE
                    {// FOR ARTEF PROTOTYPE
                        // Artefact slots 0–3 use key pairs 30/31, 32/33, 34/35 and 36/37. A slot
                        // fires only when its button is active and interactable, and never while
                        // boarding.
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[30]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[31]))
                        {// FOR ARTEF PROTOTYPE
                            if (Artefact_ICON[0].gameObject.activeSelf && Artefact_ICON[0].interactable) { DownArtefacet(0); }
                        }// FOR ARTEF PROTOTYPE
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[32]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[33]))
                        {// FOR ARTEF PROTOTYPE
                            if (Artefact_ICON[1].gameObject.activeSelf && Artefact_ICON[1].interactable) { DownArtefacet(1); }
                        }// FOR ARTEF PROTOTYPE
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[34]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[35]))
                        {// FOR ARTEF PROTOTYPE
                            if (Artefact_ICON[2].gameObject.activeSelf && Artefact_ICON[2].interactable) { DownArtefacet(2); }
                        }// FOR ARTEF PROTOTYPE
                        if (Input.GetKeyDown(H_Settings.singletone.KeysArray[36]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[37]))
                        {// FOR ARTEF PROTOTYPE
                            if (Artefact_ICON[3].gameObject.activeSelf && Artefact_ICON[3].interactable) { DownArtefacet(3); }
                        }// FOR ARTEF PROTOTYPE
                    }// FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE // FOR ARTEF PROTOTYPE
                }
            }
            else
            {
                // With a menu, reward or message window open, no steering is read, so the rudder
                // is faded to 0.
                Rot_STOP();
            }
            if (Auto_camera.FirstPerson)
            {
                T_Core.MyShip.Wheel.localRotation = Quaternion.Euler(Roter, -90, -90);
            }
            // Each steering sound plays once when the rudder passes ±0.95; the opposite latch is
            // cleared so the next turn the other way plays its sound.
            if (T_Core.MyShip.Ship_RotationChange > 0.95f && !RightSound)
            {
                RightSound = true;
                LeftSound = false;
                H_Sound_Music.PlayClipAt(ManeurRight, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);
            }
            if (T_Core.MyShip.Ship_RotationChange < -0.95f && !LeftSound)
            {
                LeftSound = true;
                RightSound = false;
                H_Sound_Music.PlayClipAt(ManeurLeft, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);
            }
            if (zoom)
            {
                if (H_input.Click[0] || Input.GetKeyDown(H_Settings.singletone.KeysArray[20]) || Input.GetKeyDown(H_Settings.singletone.KeysArray[21]))
                {
                    // The zoom key was already handled above in this frame. If that handling
                    // zoomed in, BlockUnzoomOneFrame is now non-zero and stops this check from
                    // undoing it.
                    if (BlockUnzoomOneFrame == 0 && !H_Network.singletone.MAIN_List.activeInHierarchy 
                            && !H_Network.singletone.NewChatInput.gameObject.activeSelf && !H_Menu.singletone.Menu.activeSelf && !settingsWindows.activeSelf)
                    { SetZoom(false); }
                }
            }
            if (BlockUnzoomOneFrame > 0) { BlockUnzoomOneFrame -= 1; }

            // Energy bar fraction for the active artefact set; skipped when the maximum is 0 or no
            // set is active, so no division by zero occurs.
            if (ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
                ArtefactPowerAll[ConfigPanel.ActiveArtefacts].value = (float)ConfigPanel.__ArtefMagicCUR / (float)ConfigPanel.__ArtefMagicMax;
            // Reload time left for each side, clamped to 0–100.
            float ReloadTimeL = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_left, 0, 100);
            float ReloadTimeR = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_right, 0, 100);
            // When reloaded, the label shows the current precision, Zprec × (0.3 + 0.7 /
            // PrecissionShootTime × aim time), but only while aiming. For 80%, 2 s and 1 s aimed,
            // that is 80 × 0.65 = 52%. With no ammunition it shows "!" and an empty ring.
            if (ReloadTimeL == 0 || SelectedAmunition == null)
            {
                if (SelectedAmunition == null)
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = "!";
                    NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0;
                }
                else
                {
                    float Zprec_L = T_Core.MyShip.ShootPrecission_z;
                    float L_precission = Zprec_L * (0.3f + (0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT));
                    if (T_Core.MyShip.PrecissionTime_LEFT > 0)
                        NEW_UI_aditional.singletne.ReloadTimeL.text = Mathf.RoundToInt(L_precission).ToString() + "%";
                    else
                        NEW_UI_aditional.singletne.ReloadTimeL.text = string.Empty;
                    NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f;
                }

            }
            else
            {
                // Below one second the time left gets one decimal place. The ring fills from 0 to
                // 0.5 as reloading goes on: 4 s left of 10 gives 0.5 - 0.2 = 0.3.
                if (ReloadTimeL <= 1) { NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadTimeL.ToString("0.0") + " " + H_Localization.GetTextLang("sec"); }
                else { NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadTimeL.ToString("0") + " " + H_Localization.GetTextLang("sec"); }
                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f - (1.0f / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadTimeL) * 0.5f;
            }

            if (ReloadTimeR == 0 || SelectedAmunition == null)
            {
                if (SelectedAmunition == null)
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = "!";
                    NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0;
                }
                else
                {
                    float Zprec_R = T_Core.MyShip.ShootPrecission_z;
                    float R_precission = (Zprec_R * (0.3f + (0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT)));

                    if (T_Core.MyShip.PrecissionTime_RIGHT > 0)
                        NEW_UI_aditional.singletne.ReloadTimeR.text = Mathf.RoundToInt(R_precission).ToString() + "%";
                    else
                        NEW_UI_aditional.singletne.ReloadTimeR.text = string.Empty;
                    NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f;
                }
            }
            else
            {
                if (ReloadTimeR <= 1)
                { NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadTimeR.ToString("0.0") + " " + H_Localization.GetTextLang("sec"); }
                else { NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadTimeR.ToString("0") + " " + H_Localization.GetTextLang("sec"); }
                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f - (1.0f / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadTimeR) * 0.5f;
            }
            #region Cinematic
            if (cinematic_culldown > 0)
            {
                cinematic_culldown -= Time.deltaTime;
            }
            if (cinematic > 0)
            {
                cinematic -= Time.deltaTime;
                // The camera starts rotating with the followed object 1.05 s into a shot, once
                // cinematic drops below 1.95 for a 3 s shot, and only if an object is set. The
                // shot angle is switched off when the timer ends.
                H_camera.CurCamera.Rot_As_Fallow_Active = cinematic < (CinematicSeconds - 1.05f) && H_camera.CurCamera.Rot_As_Fallow_object != null;
                if (cinematic <= 0)
                {
                    Auto_camera.OffRakurs();
                }
            }
            #endregion
            timer05 += Time.deltaTime;
            if (timer05 > 0.5f)
            {
                timer05 = 0;

                // Half-second refresh. An enemy within 400 closes the journal, the 1800 query sets
                // EnemyInVISION, and the final 400 query leaves NearestEnemyShip set for the
                // boarding check below.
                T_Core.MyShip.FindNearesShip(true, 400, false, true); EnemyInAGR = T_Core.MyShip.NearestEnemyShip; if (EnemyInAGR != null && NEW_UI_aditional.singletne.UI_Journal.activeSelf) { Journal.singletone.Close_Journal(); }
                T_Core.MyShip.FindNearesShip(false, 1800, false, true); EnemyInVISION = T_Core.MyShip.NearestEnemyShip;
                T_Core.MyShip.FindNearesShip(false, 400, false, true);

                // An AI ship found by FindFarShip(1900) is destroyed when no map ship, with its
                // position scaled by SCALE_COORD into world units, is within 1800 of it.
                GameObject Farship = T_Core.MyShip.FindFarShip(1900);
                if (Farship != null && Farship.GetComponent<Ship>().is_AI)
                {
                    bool any = false;
                    for (int aa = 0; aa < Ship.MapShipsArray.Length; aa++)
                    {
                        if (H_math.FindDistance2D_opt(new Vector2(Ship.MapShipsArray[aa].transform.position.x * NewGlobalMap.SCALE_COORD, Ship.MapShipsArray[aa].transform.position.z * NewGlobalMap.SCALE_COORD), new Vector2(Farship.transform.position.x, Farship.transform.position.z)) < 1800)
                        { any = true; }
                    }
                    if (!any)
                        Destroy(Farship);
                }
            }
            // Runs on the same frame as the refresh above, since timer05 is exactly 0 only then,
            // and only when not already boarding.
            if (timer05 == 0 && T_Core.MyShip.UnderAbordage == null)
            {
                float SHdistP = 10000;
                float SHdistP2 = 10000;
                if (T_Core.MyShip.NearestEnemyShip != null && !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null)
                {
                    // Distance from the enemy to this ship's boarding areas, used while those
                    // areas are active and neither ship is defeated. The 10000 sentinel means no
                    // candidate.
                    if (T_Core.MyShip.BoardingArea1.activeSelf || T_Core.MyShip.BoardingArea2.activeSelf)
                    {
                        SHdistP = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea1.transform.position).sqrMagnitude;
                        SHdistP2 = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea2.transform.position).sqrMagnitude;
                    }
                }
                if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.team_HP.Get() > 0 && !T_Core.MyShip.NearestEnemyShip.DEFEATED && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null)
                {
                    // Distance from this ship to the enemy's boarding areas, which needs crew on
                    // board. When both cases apply, this one replaces the values above.
                    if (T_Core.MyShip.NearestEnemyShip.BoardingArea1.activeSelf || T_Core.MyShip.NearestEnemyShip.BoardingArea2.activeSelf)
                    {
                        SHdistP = (T_Core.MyShip.NearestEnemyShip.BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                        SHdistP2 = (T_Core.MyShip.NearestEnemyShip.BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                    }
                }
                // Squared distance below 0.3 means closer than about 0.55 units. Boarding then
                // links the two ships to each other, leaves first person, hides both ships'
                // telegraphs and boarding areas, and sets both to view 2.
                if (SHdistP < 0.3f || SHdistP2 < 0.3f)
                {
                    if (Auto_camera.FirstPerson) { H_camera.CurCamera.Exit_firstPerson(); }
                    T_Core.MyShip.UnderAbordage = T_Core.MyShip.NearestEnemyShip;
                    T_Core.MyShip.NearestEnemyShip.UnderAbordage = T_Core.MyShip;
                    T_Core.MyShip.UnderAbordage.lastHitedBy = T_Core.MyShip;
                    T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                    T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                    T_Core.MyShip.UnderAbordage.Telegraph_LEFT.SetVisible(false);
                    T_Core.MyShip.UnderAbordage.Telegraph_RIGHT.SetVisible(false);
                    T_Core.MyShip.BoardingArea1.SetActive(false);
                    T_Core.MyShip.BoardingArea2.SetActive(false);
                    T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
                    T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
                    T_Core.MyShip.SetShipView(2);
                    T_Core.MyShip.UnderAbordage.SetShipView(2);
                }
            }
        }
        #endregion
        // Runs every frame, outside the gameplay checks.
        OncePerHalSec -= Time.deltaTime;
        if (OncePerHalSec < 0)
        {
            OncePerHalSec = 0.5f;
        }
        // Spawns one queued event ship per half second, from init_count down to 0; -1 means the
        // queue is empty. Each ship records the event that spawned it.
        if (Events.init_count != -1 && OncePerHalSec == 0.5f)
        {
            T_Core.MySelf.InitShipAsPlayer(Events.Singletone.init_param[Events.init_count], 0, Events.Singletone.init_frac[Events.init_count], Events.Singletone.init_coord[Events.init_count].x, Events.Singletone.init_coord[Events.init_count].y, Events.Singletone.init_angle[Events.init_count], false, true, 0.7f, Events.Singletone.init_as_quest[Events.init_count], Events.Singletone.init_as_questChangeTeam[Events.init_count], Events.Singletone.init_loot[Events.init_count]);
            T_Core.LastSpounedShip.InitedFromHere = Events.Singletone.initEventThis;
            Events.init_count--;
        }
        if (!NewGlobalMap.MapShowed)
        { 
            #region Ship_Navigator

            // Open-world grid cell from world position divided by SCALE_COORD. Moving into another
            // cell calls OpenWorld.
            int CalcX = NewGlobalMap.WrldToGridX(T_Core.MyShip.transform.position.x / NewGlobalMap.SCALE_COORD);
            int CalcY = NewGlobalMap.WrldToGridY(T_Core.MyShip.transform.position.z / NewGlobalMap.SCALE_COORD);
            if (PrevOWcrdX == -7777) { PrevOWcrdX = CalcX; }
            if (PrevOWcrdY == -7777) { PrevOWcrdY = CalcY; }
            if (PrevOWcrdX != CalcX || PrevOWcrdY != CalcY)
            {
                PrevOWcrdX = CalcX;
                PrevOWcrdY = CalcY;
                NewGlobalMap.singletone.OpenWorld(false, true);
            }
           

            // Day time goes up by 0.027 per second of gameplay; the second argument is true when
            // no enemy is in sight.
            if (H_Core.Main_Gameplay) { NewGlobalMap.DayProcAdd(0.027f * Time.deltaTime, EnemyInVISION == null); }
            // The waypoint index moves forward every frame and wraps from Length - 1 to 0 and then
            // straight to 1, so this code never writes WayPoints[0].
            if (NewGlobalMap.WriteFromOpenWorld >= NewGlobalMap.singletone.WayPoints.Length - 1)
                NewGlobalMap.WriteFromOpenWorld = 0;
            if (NewGlobalMap.WriteFromOpenWorld < NewGlobalMap.singletone.WayPoints.Length - 1)
            {
                NewGlobalMap.WriteFromOpenWorld++;
                // A waypoint is dropped only after moving more than about 9.75 units (squared 95)
                // from the last recorded point. It updates the map marker, distance stat, active
                // fog-of-war layers and saved coordinates.
                if ((T_Core.MyShip.transform.position - NewGlobalMap.OpenWrldLastCrd).sqrMagnitude > 95f)
                {
                    Vector3 tempshpsc = NewGlobalMap.singletone.ShipPoint.position; tempshpsc = T_Core.MyShip.transform.position / NewGlobalMap.SCALE_COORD; tempshpsc.y = 0;
                    NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = tempshpsc;

                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].gameObject.SetActive(true);
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].sprite = NewGlobalMap.singletone.PassedPointWay;
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 + 90);
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.position = new Vector3(T_Core.MyShip.transform.position.x / NewGlobalMap.SCALE_COORD, 0, T_Core.MyShip.transform.position.z / NewGlobalMap.SCALE_COORD);
                    Journal.Stat_Distance_Passed += 1;
                    for (int aa = 0; aa < NewGlobalMap.FogOfWar_mh.Length; aa++)
                    {
                        if (NewGlobalMap.FogOfWar[aa].gameObject.activeSelf)
                        { NewGlobalMap.FogOfWar_mh[aa].ManualUpdate(T_Core.MyShip.transform.position / NewGlobalMap.SCALE_COORD); }
                    }
                    NewGlobalMap.OpenWrldLastCrd = T_Core.MyShip.transform.position;
                    NewGlobalMap.singletone.SaveShipCoord(NewGlobalMap.CurrentMapNumber);
                }
            }
            #endregion
        }
    }
    #endregion
    #endregion
    #endregion
}
