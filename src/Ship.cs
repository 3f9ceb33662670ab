/*
 * Switches a ship's scene objects, the player's controls and the camera between view modes, and
 * turns artefact particle effects on and off. SetShipView takes a mode code and, for each optional
 * object reference that is assigned, shows or hides ropes, first-person and third-person models,
 * decorations and the boarding group. Modes 1, 2 and 3 put the boarding object back under
 * BOARD_parent at BOARD_LocalPos and BOARD_LocalRot. Modes -1 and 0 move it under the ship's own
 * parent. SetArtefactPFX_ON records each slot it lights in Artefact_ON_pfx, and SetArtefactPFX_OFF
 * only switches off slots that carry that record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour {
    public TextMesh[] Compass;
    public Transform MapFP;
    public float ShowHide;
    public Transform MapPointFP;
    private float smoothMID;
    public GameObject Ropes;
    public GameObject RopesAditional;
    public GameObject CanonsCuted;
    public GameObject RopesBoarding;
    public Boarding BoardingMAIN;
    public GameObject WaterSplashBlock;
    public GameObject BoardingArea1;
    public GameObject BoardingArea2;
    /// <summary>
    /// Local pose and parent that modes 1, 2 and 3 read to put BoardingMAIN back in place after
    /// modes -1 and 0 have moved it under the ship's parent.
    /// </summary>
    private Vector3 BOARD_LocalPos;
    private Quaternion BOARD_LocalRot;
    private Transform BOARD_parent;
    public bool IsQwest;
    public GameObject FirstPerson;
    public GameObject NotFirstPerson;
    public GameObject PirateOnShip;
    public Transform[] Canons;
    public Transform[] ShootPoint;
    public Transform FirstPersonCampos;
    public Transform Wheel;
    public bool[] LootSolver;
    public Camera[] LeftRightDamageCamera;
    public bool Spoted_weak_areas;
    public NewEvent InitedFromHere;
    public GameObject[] Decor_NOSE;
    public GameObject[] Decor_BORT;
    public GameObject[] Decor_AURA;
    public GameObject[] Decor_WATR;
    public GameObject[] Decor_PTCH;
    public bool debuf_C_reload;
    public bool debuf_P_slow;
    public bool debuf_P_freez;
    public ShipParams ParamsLink;
    public float ZoomInfoRevelation;
    public Telegraph Telegraph_LEFT;
    public Telegraph Telegraph_RIGHT;
    public float PrecissionTime_LEFT;
    public float PrecissionTime_RIGHT;
    public bool ESC_SURREND;
    public GameObject CameraOffsetGO;
    public GameObject MyMarker;
    private float MarkerOffset;
    public Text MyMarkerLabel;
    private bool shown_main;
    private bool shown_left;
    private bool shown_right;
    private float AutoScanTimer;
    private float AlarmSygnal_L_2sec;
    private float AlarmSygnal_R_2sec;
    public Ship lastHitedBy;
    private float mypositionAround;
    public Loot LootLink;
    public Ship NearestEnemyShip;
    public float NearestEnemyShip_dst;
    private float ArtefUseTimer;
    private int ArtefUse;
    private int Artef_Wait;
    public int ArtefactsLimit;
    public int[] ArtefactOnBoard;
    public Tovar[] ArtefactTovar;
    private float Artef_01_period;
    public float Artef_Shld;
    public float Artef_Heal;
    public float Artef_Reload;
    public float Artef_Octo;
    public float Artef_OctoKraken;
    public float Artef_Meteor;
    public float Artef_Flash;
    public float Artef_speedUP;
    public float Artef_Flamethrow;
    public float Artef_magnetto;
    public float Artef_Rotor;
    public float Artef_Freez;
    public float Artef_Poison;
    public Transform MagnCache;
    public Ship FlameThisShip;
    public Transform FlameCache;
    public H_AnimRotation PropellerCache;
    private FxTexTrans MyHealer;
    private FxTexTrans MyReload;
    private AudioSource MyHealerSFX;
    public Octopus OctoOnMe;
    private bool OneByOne;
    public GameObject[] ArtefactGO;
    private float WavesRotationY;
    private bool AlreadyLooted;
    private Transform MyTransform;
    public Transform MyVisualTransform;
    public Transform MyNewVisualTransform;
    private AudioSource MyFireSound;
    public bool IsTower;
    public bool AutoSyncHPwhenStaticObject;
    public Mesh Damaged_Tower;
    private float Waves;
    private float WavesSpeedIndivid;
    public bool FireOnShip;
    private bool IsFireOnShip;
    private float WindFreq;
    public int UnfireInt;
    public float UnfireAuto;
    public Material[] ParusesDamage;
    private int NewTexPrs1;
    private int NewTexCase;
    public bool is_Me;
    public bool is_AI;
    public float RadialTarget;
    public int UniqueID;
    public float SyncTime;
    public Vector3 PrevMustBeHere;
    public float PrevMustBeRotation;
    public Vector3 MustBeHere;
    public Vector3 MustBeHereSmooth;
    public float MustBeRotation;
    public int AI_AmunitionDst;
    public Tovar AI_AmunitionDmg;
    public float Ship_CurrentSpeed;
    public float Ship_TargetSpeed;
    private float RotationAngular;
    public float Ship_RotationChange;
    public float Ship_RotationCurr;
    public float Ship_RotationCurr360;
    private float NearestLeft;
    private float NearestRight;
    public int ZalpLeft;
    public int ZalpRight;
    public int ZalpLeftMAX;
    public int ZalpRightMAX;
    public Tovar ZalpLeft_CANON_TOVAR;
    public Tovar ZalpRight_CANON_TOVAR;
    public float ZalpLeft_Precission;
    public float ZalpRight_Precission;
    public GameObject TargetLeft;
    public GameObject TargetRight;
    private float ReloadBetweenSame_Left;
    private float ReloadBetweenSame_Right;
    public int_z case_HP;
    public int_z parus_HP;
    public int_z team_HP;
    public int_z Max_HP_case;
    public int_z Max_HP_parus;
    public int_z Max_HP_team;
    public bool DEFEATED;
    public float sinkin;
    public Ship UnderAbordage;
    public GameObject Shoot;
    public GameObject CanonBall_pref;
    public int DamageType;
    public int DamageValue;
    public int MyShootPointCount;
    public float PoisonTimer;
    public float BlindTimer;
    public int FlagIndex;
    public int HerbIndex;
    public int CaseColor;
    public H_Flag[] FlagsArray;
    public ParticleSystem MyFirePFX;
    public ParticleSystem MySmokePFX;
    public PFX_Officers Officers1;
    public Renderer ParusesModel;
    public Renderer ParusesModelCloth;
    public Transform MyShootTargets;
    public Transform MyShootPoints;
    public ParticleSystem MyBlindness;
    public ParticleSystem MyPoison;
    public GameObject[] Damages;
    public Light MyNightLight;
    public ParticleSystem MyNightLightsPFX;
    public ParticleSystem DecorativeMagicTowerFX1;
    public ParticleSystem DecorativeMagicTowerFX2;
    public ParticleSystem DecorativeMagicTowerFX3;
    public Transform DestructibleHolder;
    public Transform ArtefactPlacingGO;
    public float telegrCulldownL;
    public float telegrCulldownR;
    /// <summary>
    /// Static, so one delegate slot is shared by every Ship instance.
    /// </summary>
    private static H_Core.H_delegate bu;

    /// <summary>
    /// Set true by modes -1 and 0 and false by modes 1, 2 and 3, and only when BoardingMAIN is
    /// assigned.
    /// </summary>
    private bool AllowOffixerSprite = true;
    private float[] Otbros = new float[4];
    public string Sys_config = string.Empty;
    public float AI_surrender_value = 0.35f;
    public float AI_surrender_value_team = 0.35f;
    private float MarkerFactor = 1f;
    /// <summary>
    /// Fixed at four entries, the same size as Artefact_ON_pfx.
    /// </summary>
    private int[] WasArtefactOnBoard = new int[4];
    private float WavesRotationX = 90f;
    /// <summary>
    /// bounce and height both have nine entries, so code that pairs them by index stays in range.
    /// </summary>
    public Vector2[] bounce = new Vector2[9];
    private float[] height = new float[9];
    private float FireFreq = 1f;
    private int CurTexPrs1 = -1;
    private int CurTexTeam = -1;
    private int NewTexTeam = 3;
    private int CurTexCase = -1;
    public float AUTO_reload_left = 5f;
    public float AUTO_reload_right = 5f;
    public string MultiplayerName = string.Empty;
    public int AI_Amunition = -1;
    private float SinkinLeft = 1.5f;
    private float SinkinRotation = -0.5f;
    private float SinkinFront = 1f;
    public int FracIndex = -1;
    /// <summary>
    /// A value of -2 is negative, so the `&gt;= 0` check in ClearPatchPFX treats a ship with the
    /// default index as having no path effect.
    /// </summary>
    public int DecoInx_Aura = -2;
    public int DecoInx_Path = -2;
    public int DecoInx_Watr = -2;
    public int DecoInx_Bort = -2;
    public int DecoInx_Nose = -2;
    public int DefenceCase = 2;
    public int DefenceTeam = 2;
    public int DefenceParus = 2;
    public int ZalpCnt = 10;
    public float ShootPrecission_z = 60f;

    /// <summary>
    /// These static fields are shared by all ships. The arrays start empty rather than null, so
    /// loops over them run zero times before anything fills them.
    /// </summary>
    private static float positionAround = 0f;
    private static int Num = 0;
    public static GameObject[] MapShipsArray = new GameObject[0];
    public static GameObject[] ShipsArray = new GameObject[0];

    //-------------
    public void SetShipView(int CMD = 0) {
        //-------------
        // CMD =  0 - нормальон  
        //        1 - наведение на корабль
        //        2 - абардаж
        // -1 - hide ALL
        //-------------
        if (CMD == -1) {
            // Mode -1 hides boarding, first-person and artefact objects but leaves ropes, cannons
            // and the third-person model as they are.
            if (RopesBoarding != null) { RopesBoarding.SetActive(false); }
            // Deactivating the boarding object and moving it under the ship's parent detaches it
            // from this ship's hierarchy. Modes 1, 2 and 3 reattach it using the stored BOARD_
            // pose.
            if (BoardingMAIN != null) { BoardingMAIN.gameObject.SetActive(false); BoardingMAIN.transform.parent = transform.parent; }

            if (FirstPerson != null) { FirstPerson.SetActive(false); }
            if (PirateOnShip != null) { PirateOnShip.SetActive(false); }


            // The flag changes only when a boarding object exists. Ships without one keep whatever
            // value they had before.
            if (BoardingMAIN != null) { AllowOffixerSprite = true; }


            for (int i = 0; i < ArtefactGO.Length; i++) {
                if (ArtefactGO[i] != null) { ArtefactGO[i].SetActive(false); }
            }
        }
        //-------------
        // CMD =  0 - нормальон  
        //        1 - наведение на корабль
        //        2 - абардаж
        //-------------
        else if (CMD == 0) {
            // Mode 0 is the normal sailing view. It shows ropes and cannons, hides the boarding
            // group and first-person model, and shows the third-person model.
            if (Ropes != null) { Ropes.SetActive(true); }
            if (RopesAditional != null) { RopesAditional.SetActive(true); }
            if (CanonsCuted != null) { CanonsCuted.SetActive(true); }
            if (RopesBoarding != null) { RopesBoarding.SetActive(false); }
            // The boarding component is disabled as well as deactivated, so it stays inert if the
            // object is reactivated later without going through mode 2.
            if (BoardingMAIN != null) { BoardingMAIN.gameObject.SetActive(false); BoardingMAIN.enabled = false; BoardingMAIN.transform.parent = transform.parent; }
            if (NotFirstPerson != null) { NotFirstPerson.SetActive(true); }
            if (FirstPerson != null) { FirstPerson.SetActive(false); }
            // For the player's ship, the steering-wheel control follows the Wheel toggle in the
            // settings instead of being forced on.
            if (is_Me) { NewControlling.singletone.shturwal.gameObject.SetActive(H_Settings.singletone.Wheel.isOn); }
            if (PirateOnShip != null) { PirateOnShip.SetActive(false); }
            if (BoardingMAIN != null) { AllowOffixerSprite = true; }

            // смена всяких вещей
            if (is_Me) {
                // The camera zoom is set to 2.2 only when a boarding target is still recorded,
                // which pulls the view back out after the close zoom that mode 2 uses.
                if (UnderAbordage != null) { H_camera.CurCamera.Zoom_targ = H_camera.CurCamera.Zoom = 2.2f; }
                // Clears every positional, random and rotational camera offset so that the normal
                // view starts centred, with no leftover shake or pan from an earlier mode.
                H_camera.CurCamera.TARGposOfsX = 0;
                H_camera.CurCamera.TARGposOfsY = 0;
                H_camera.CurCamera.TARGposOfsZ = 0;
                H_camera.CurCamera.randYkeep = 0;
                H_camera.CurCamera.randXkeep = 0;
                H_camera.CurCamera.randZkeep = 0;
                H_camera.CurCamera.YrotOfs = 0;
                H_camera.CurCamera.XrotOfs = 0;
                H_camera.CurCamera.ZrotOfs = 0;
                H_camera.CurCamera.Rot_Y = H_camera.CurCamera.Targ_Rot_Y = 0;

                NewControlling.singletone.ArefactBlock.SetActive(true);
                // Decorations are turned back on only for the player's ship. AI ships that modes 1
                // or 2 hid stay hidden after a return to mode 0.
                for (int i = 0; i < Decor_BORT.Length; i++) {
                    if (Decor_BORT[i] != null) { Decor_BORT[i].GetComponent<Renderer>().enabled = true; }
                }
                for (int i = 0; i < Decor_AURA.Length; i++) {
                    if (Decor_AURA[i] != null) { Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = true; }
                }
            }

            // Artefact objects are reactivated for every ship, not only for the player's ship.
            for (int i = 0; i < ArtefactGO.Length; i++) {
                if (ArtefactGO[i] != null) { ArtefactGO[i].SetActive(true); }
            }
        }
        //-------------
        // CMD =  0 - нормальон  
        //        1 - наведение на корабль
        //        2 - абардаж

        //-------------
        else if (CMD == 1) {
            // Mode 1 is the first-person aiming view. The third-person model, extra ropes, cut
            // cannons and the officer display are hidden, and the map and first-person model are
            // shown.
            if (RopesAditional != null) { RopesAditional.SetActive(false); }
            if (Ropes != null) { Ropes.SetActive(true); }
            if (MapFP != null) { MapFP.gameObject.SetActive(true); }
            if (CanonsCuted != null) { CanonsCuted.SetActive(false); }
            if (RopesBoarding != null) { RopesBoarding.SetActive(false); }
            if (NotFirstPerson != null) { NotFirstPerson.SetActive(false); }
            if (FirstPerson != null) { FirstPerson.SetActive(true); }
            // The steering-wheel control is hidden whether or not this is the player's ship. That
            // differs from mode 0, which touches it only when is_Me is true.
            NewControlling.singletone.shturwal.gameObject.SetActive(false);
            if (PirateOnShip != null) { PirateOnShip.SetActive(false); }
            // Officers1 is used without a null check, so it must be assigned before modes 1, 2 or
            // 3 are requested.
            Officers1.gameObject.SetActive(false);
            if (BoardingMAIN != null) {
                AllowOffixerSprite = false;
                // The boarding crew is made visible with its component disabled and set to idle,
                // so it stands on deck without starting a fight.
                BoardingMAIN.gameObject.SetActive(true); BoardingMAIN.enabled = false;
                BoardingMAIN.SetupIdleTeam();
                // The parent is set before the local position and rotation. Those values are
                // relative to the parent, so assigning them first would place the object wrongly.
                BoardingMAIN.transform.parent = BOARD_parent;
                BoardingMAIN.transform.localPosition = BOARD_LocalPos;
                BoardingMAIN.transform.localRotation = BOARD_LocalRot;
            }
            for (int i = 0; i < ArtefactGO.Length; i++) {
                if (ArtefactGO[i] != null) { ArtefactGO[i].SetActive(true); }
            }
            // Side decorations and aura emission are switched off so they do not clutter the
            // first-person view.
            for (int i = 0; i < Decor_BORT.Length; i++) {
                if (Decor_BORT[i] != null) { Decor_BORT[i].GetComponent<Renderer>().enabled = false; }
            }
            for (int i = 0; i < Decor_AURA.Length; i++) {
                if (Decor_AURA[i] != null) { Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false; }
            }
            if (is_Me) {
                NewControlling.singletone.ArefactBlock.SetActive(true);
            }
        }
        //-------------
        else if (CMD == 2) {
            // Mode 2 starts a boarding fight. Ropes and cut cannons are hidden, the boarding ropes
            // are shown, and the boarding component is enabled before BeginBattle runs further
            // down.
            if (RopesAditional != null) { RopesAditional.SetActive(false); }
            if (Ropes != null) { Ropes.SetActive(false); }
            if (CanonsCuted != null) { CanonsCuted.SetActive(false); }
            if (RopesBoarding != null) { RopesBoarding.SetActive(true); }
            if (BoardingMAIN != null) {
                BoardingMAIN.gameObject.SetActive(true); BoardingMAIN.enabled = true;
                BoardingMAIN.transform.parent = BOARD_parent;
                BoardingMAIN.transform.localPosition = BOARD_LocalPos;
                BoardingMAIN.transform.localRotation = BOARD_LocalRot;
            }
            if (NotFirstPerson != null) { NotFirstPerson.SetActive(true); }
            if (FirstPerson != null) { FirstPerson.SetActive(false); }
            if (is_Me) { NewControlling.singletone.shturwal.gameObject.SetActive(false); }
            if (PirateOnShip != null) { PirateOnShip.SetActive(false); }
            Officers1.gameObject.SetActive(false);
            if (BoardingMAIN != null) { AllowOffixerSprite = false; }



            // BeginBattle is called only after the object is active, enabled and placed under
            // BOARD_parent, so the battle starts at the stored pose.
            if (BoardingMAIN != null) { BoardingMAIN.BeginBattle(is_Me); }
            for (int i = 0; i < Decor_BORT.Length; i++) {
                if (Decor_BORT[i] != null) { Decor_BORT[i].GetComponent<Renderer>().enabled = false; }
            }
            for (int i = 0; i < Decor_AURA.Length; i++) {
                if (Decor_AURA[i] != null) { Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false; }
            }

            // Artefact objects are hidden during boarding.
            for (int i = 0; i < ArtefactGO.Length; i++) {
                if (ArtefactGO[i] != null) { ArtefactGO[i].SetActive(false); }
            }
            // Both current and target speed are zeroed so the ship does not drift during boarding.
            Ship_CurrentSpeed = Ship_TargetSpeed = 0;
            if (is_Me) {

                // For the player, the artefact panel is hidden and both the sail-speed setting and
                // the speed icon are reset to 0, so the UI matches the stopped ship.
                NewControlling.singletone.ArefactBlock.SetActive(false);
                NewControlling.singletone.SetParusSpeed(0);
                NewControlling.singletone.Set_spd_Icon(0);

                // Automatic camera control is turned off, and the main camera is switched in if it
                // is not already enabled.
                Auto_camera.singletone.enabled = false;
                if (!Auto_camera.singletone.MainCamera.enabled) { H_camera.ChangeCamera("H_Camera_Main"); }
                // BoardingMAIN is dereferenced here without a check, so the player's ship needs a
                // boarding object whenever mode 2 is used.
                H_camera.CurCamera.Pan_As_Align_To_Object = BoardingMAIN.CameraCentrate;
                // The zoom is limited to the range 0.27 to 0.5 and starts at 0.37, so the player
                // can zoom only slightly around the boarding area.
                H_camera.CurCamera.Zoom_min = 0.27f;
                H_camera.CurCamera.Zoom = 0.37f;
                H_camera.CurCamera.Zoom_max = 0.5f;
                H_camera.CurCamera.Zoom_speed = 1.0f;
                H_camera.CurCamera.Pan_align_offset = new Vector3(0, 0.09f, 0);
                H_camera.CurCamera.transform.localPosition = Vector3.zero;
                H_camera.CurCamera.posOfsX = 0;
                H_camera.CurCamera.posOfsY = 0;
                H_camera.CurCamera.posOfsZ = 0;
                H_camera.CurCamera.ShakingAmplitude = 1;
                H_camera.CurCamera.TARGposOfsX = 0;
                H_camera.CurCamera.TARGposOfsY = 0;
                H_camera.CurCamera.TARGposOfsZ = 0;
                H_camera.CurCamera.randYkeep = 0;
                H_camera.CurCamera.randXkeep = 0;
                H_camera.CurCamera.randZkeep = 0;
                H_camera.CurCamera.YrotOfs = 0;
                H_camera.CurCamera.XrotOfs = 0;
                H_camera.CurCamera.ZrotOfs = 0;
                // Field of view is fixed at 42, and the X rotation is limited by these two values
                // while boarding.
                H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 42;
                H_camera.CurCamera.Rot_Limit_X_direction = 30;
                H_camera.CurCamera.Rot_Limit_X_value = 20;
            }
        }
        //-----------------
        else if (CMD == 3) {
            // Mode 3 is like mode 1, a first-person view with an idle boarding crew. It also hides
            // the map, shows the pirate model and keeps side decorations visible while aura
            // emission stays off.
            if (MapFP != null) { MapFP.gameObject.SetActive(false); }
            if (RopesAditional != null) { RopesAditional.SetActive(false); }
            if (Ropes != null) { Ropes.SetActive(true); }
            if (CanonsCuted != null) { CanonsCuted.SetActive(false); }
            if (RopesBoarding != null) { RopesBoarding.SetActive(false); }
            // The first block sets up the idle crew, and the next line reparents it and restores
            // its stored pose, following the same order as mode 1.
            if (BoardingMAIN != null) { AllowOffixerSprite = false; BoardingMAIN.gameObject.SetActive(true); BoardingMAIN.enabled = false; BoardingMAIN.SetupIdleTeam(); }
            if (BoardingMAIN != null) { BoardingMAIN.gameObject.SetActive(true); BoardingMAIN.enabled = false; BoardingMAIN.transform.parent = BOARD_parent; BoardingMAIN.transform.localPosition = BOARD_LocalPos; BoardingMAIN.transform.localRotation = BOARD_LocalRot; }
            if (NotFirstPerson != null) { NotFirstPerson.SetActive(false); }
            if (FirstPerson != null) { FirstPerson.SetActive(true); }
            NewControlling.singletone.shturwal.gameObject.SetActive(false);
            // Mode 3 is the only mode that shows PirateOnShip. Every other mode hides it.
            if (PirateOnShip != null) { PirateOnShip.SetActive(true); }
            Officers1.gameObject.SetActive(false);
            if (is_Me) { NewControlling.singletone.ArefactBlock.SetActive(true); }
            for (int i = 0; i < Decor_BORT.Length; i++) {
                if (Decor_BORT[i] != null) { Decor_BORT[i].GetComponent<Renderer>().enabled = true; }
            }
            for (int i = 0; i < Decor_AURA.Length; i++) {
                if (Decor_AURA[i] != null) { Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false; }
            }
            for (int i = 0; i < ArtefactGO.Length; i++) {
                if (ArtefactGO[i] != null) { ArtefactGO[i].SetActive(true); }
            }
        }
        // Runs after every mode, including codes outside -1 to 3 that change nothing else, so the
        // player's camera always ends up with its 3D settings applied.
        if (is_Me) { H_camera.CurCamera.Set3Dsettings(); }
    }
    //==============================
    IEnumerator ClearPatchPFX() {
        // Waits 0.1 seconds before clearing, so particles emitted in the meantime are also
        // removed.
        yield return new WaitForSeconds(0.1f);
        // The index comes from T_Core.MyShip, not from this ship. A negative index skips the
        // clear, and a non-negative one must be within Decor_PTCH.
        if (T_Core.MyShip.DecoInx_Path >= 0 && Decor_PTCH[T_Core.MyShip.DecoInx_Path] != null) {
            Decor_PTCH[T_Core.MyShip.DecoInx_Path].GetComponent<ParticleSystem>().Clear();
        }
    }
    public void ClearPFX_caller() {
        // The coroutine is started by its name as a string, so renaming ClearPatchPFX without
        // changing this string means the coroutine no longer starts.
        StartCoroutine("ClearPatchPFX");
    }

    /// <summary>
    /// One flag per artefact slot, fixed at four. Any index passed to SetArtefactPFX_ON, and
    /// ArtefactsLimit in SetArtefactPFX_OFF, must stay below 4.
    /// </summary>
    private bool[] Artefact_ON_pfx = new bool[4];

    //================================================
    public void SetArtefactPFX_ON(int indx) {
        // The slot is marked as lit only when its object exists. SetArtefactPFX_OFF later relies
        // on this flag to decide which slots to switch off.
        if (ArtefactGO[indx] != null) {
            Artefact_ON_pfx[indx] = true;
            var transf = ArtefactGO[indx].transform;
            // Only direct children are searched. A particle system on the root object or on a
            // grandchild is not turned on.
            for (int i = 0; i < transf.childCount; i++) {
                if (transf.GetChild(i).GetComponent<ParticleSystem>() != null) {
                    transf.GetChild(i).GetComponent<ParticleSystem>().enableEmission = true;
                }
            }
        }
    }
    //================================================
    public void SetArtefactPFX_OFF(int TYPE) {
        // Every slot up to ArtefactsLimit whose artefact type equals TYPE and that is currently
        // lit is switched off. For example, if slots 0 and 2 hold the same type and both are lit,
        // both go dark.
        for (int i = 0; i < ArtefactsLimit; i++) {
            if (ArtefactTovar[i] != null && ArtefactTovar[i]._UnvrsalSysIndex == TYPE && Artefact_ON_pfx[i]) {
                if (ArtefactGO != null) {
                    // ArtefactGO[i] itself is dereferenced here, so a lit slot must still have its
                    // object when this runs.
                    for (int k = 0; k < ArtefactGO[i].transform.childCount; k++) {
                        if (ArtefactGO[i].transform.GetChild(k).GetComponent<ParticleSystem>() != null) {
                            ArtefactGO[i].transform.GetChild(k).GetComponent<ParticleSystem>().enableEmission = false;
                        }
                    }
                }
                // The flag is cleared even if the array check above skipped the particle loop, so
                // a later call with the same TYPE leaves this slot alone until SetArtefactPFX_ON
                // lights it again.
                Artefact_ON_pfx[i] = false;
            }
        }
    }
}
