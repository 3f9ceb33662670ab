/*
 * Runs a strategy-style world map and links it to the 3D open world. Awake builds a 16 by 32 grid
 * of fog tiles and registers the single instance. ShowMap swaps between map and world behind a
 * black screen. While the map is up, Update turns a mouse drag into a chain of path points and
 * moves the ship marker along them, calling DayProcAdd to advance the hour and day clock. On
 * return, ShowMap scales the marker position by SCALE_COORD into world units and calls OpenWorld,
 * which streams grid prefabs and event locations around the ship. Most state is static and shared
 * through singletone.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One instance is expected; Awake stores it in singletone, and the static methods below use it for
/// the timer text, marker and waypoints.
/// </summary>
public class NewGlobalMap : MonoBehaviour
{
    /// <summary>
    /// Set when the marker walks into a blocked grid cell. While it is set, movement in Update
    /// stops; the block at the end of Update clears it once path building has finished.
    /// </summary>
    bool wasBreakWhileDrag;
    /// <summary>
    /// Factor between map and world coordinates: ShowMap multiplies the map marker position by it,
    /// and OpenWorld divides world positions by it before converting to grid cells; a map x of 0.5
    /// becomes world x 160.
    /// </summary>
    public static float SCALE_COORD = 320;         
    /// <summary>
    /// True once the marker has moved, or on the first map opening, or after a cheat jump; when the
    /// map closes it decides whether the ship is moved to the marker and OpenWorld repositions it.
    /// </summary>
    public static bool AnyMapMovement=false;


    /// <summary>
    /// Quest popup placed above MySelection when the mouse is released; QwestListText collects
    /// names of events near the selection.
    /// </summary>
    public Transform QwestList;
    public Transform QwestListShadow;
    public Vector3 offset1;
    public Vector3 offset2;
    public Text QwestListText;

    public static int WriteFromOpenWorld;

    /// <summary>
    /// Last world position given to the ship when the map closed after marker movement.
    /// </summary>
    public static Vector3 OpenWrldLastCrd;

    /// <summary>
    /// Map input in Update is processed only while this group is interactable.
    /// </summary>
    public CanvasGroup MainUIenablCheck;

    /// <summary>
    /// 512 fog tiles made by MakeFog in row-major order, 16 rows of 32, so tile (row x, column y)
    /// sits at index x * 32 + y.
    /// </summary>
    public static SpriteRenderer[] FogOfWar = new SpriteRenderer[512];
    /// <summary>
    /// MapHider components of the same tiles, with the same indexes as FogOfWar.
    /// </summary>
    public static MapHider[] FogOfWar_mh = new MapHider[512];
    public GameObject[] MapSignatures;
    /// <summary>
    /// Selects which events belong to the current map (param_int[0]) and is part of the save keys
    /// for fog and ship coordinates.
    /// </summary>
    public static int CurrentMapNumber = 0;
    /// <summary>
    /// MapTargetShowed changes as soon as ShowMap is called, while MapShowed changes only inside
    /// the black-screen callback, so MapTargetShowed means requested and MapShowed means finished.
    /// </summary>
    public static bool MapShowed = false;
    public static bool MapTargetShowed = false;

    public GameObject MapHider;
    /// <summary>
    /// One sprite per fog tile, read by the same index, so it needs at least 512 entries.
    /// </summary>
    public Sprite[] AllMapSliced;

    /// <summary>
    /// FirstRunEvent comes from the saved "revelsad" flag; FirstRun limits the fog load in ShowMap
    /// to the first opening in this session.
    /// </summary>
    bool FirstRunEvent;
    bool FirstRun = true;
    float wasAlpha = -0.123f;

    /// <summary>
    /// Set in Awake; the static methods dereference it, so they need Awake to have run.
    /// </summary>
    public static NewGlobalMap singletone;
    /// <summary>
    /// Map point the camera jumps to once when ShowPoint is set while following.
    /// </summary>
    public static Vector2 PointToShow;
    /// <summary>
    /// While true and the map is shown, the camera pans to the midpoint of the ship marker and the
    /// selection; any mouse press outside the GUI clears it.
    /// </summary>
    public static bool FallowShip = false;
    public static bool ShowPoint = false;
    /// <summary>
    /// True while the player is dragging a new destination; path walking waits until it is false.
    /// </summary>
    public static bool DraggingFlag = false;

    public AudioClip MapSound;

    public Sprite[] FractionFlags;



    int LastFraction = -1;

    /// <summary>
    /// Destination marker on the map; its position is also used for quest proximity tests.
    /// </summary>
    public Transform MySelection;

    /// <summary>
    /// Drag_curr is the point the path builder walks from, starting at the ship's logical position;
    /// Drag_targ is the clamped cursor position it walks toward.
    /// </summary>
    public Vector2 Drag_curr;
    public Vector2 Drag_targ;

    /// <summary>
    /// ShipPoint is the drawn marker; ShipPointVirtual is its exact logical position, and Update
    /// eases ShipPoint toward it each frame.
    /// </summary>
    public Transform ShipPoint;
    public Vector3 ShipPointVirtual;

    /// <summary>
    /// Update indexes this with the same index as MyWay, up to 269, so it needs at least as many
    /// entries.
    /// </summary>
    public SpriteRenderer[] WayPoints;
    public Sprite NewPointWay;
    public Sprite PassedPointWay;
    /// <summary>
    /// Path points of the current route: x and z are map coordinates and y holds the waypoint
    /// sprite angle in degrees.
    /// </summary>
    static Vector3[] MyWay = new Vector3[270];
    /// <summary>
    /// Number of path points written so far; ClearMapTrack resets it to 0.
    /// </summary>
    public static int lastPointWrite = 0;

    /// <summary>
    /// Set when path building has reached Drag_targ after the drag ended; it stops further point
    /// generation until ClearMapTrack.
    /// </summary>
    public static bool GainEnding = false;

    /// <summary>
    /// Index of the path point the marker is heading to; movement runs only while it is below
    /// lastPointWrite.
    /// </summary>
    public static int SwimTo = 0;


    /// <summary>
    /// Hour of day as a float, where the integer part is the hour; DayProcAdd wraps it past 24 and
    /// LoadShipCoord defaults it to 7.
    /// </summary>
    public static float DayProc = 7f;
    public Text DateOutput;
    public Text Timer;

    /// <summary>
    /// Calendar parts, read and written through Get and Set; NextDay uses 30-day months and 12
    /// months per year.
    /// </summary>
    public static int_z Year;
    public static int_z Month;
    public static int_z Day;

    /// <summary>
    /// Prefabs chosen by prefIndex values 33, 44, 52, 63, 73 and 95 in OpenWorld.
    /// </summary>
    public GameObject CONT_33;
    public GameObject CONT_44;
    public GameObject CONT_52;
    public GameObject CONT_63;
    public GameObject CONT_73;
    public GameObject CONT_95;

    /// <summary>
    /// Lets the automatic crew heal in DayProcAdd happen once per day after hour 5; hours 0 to 5
    /// reset it.
    /// </summary>
    public static bool healToday;


    /// <summary>
    /// Map of 140 by 70 cells addressed through WrldToGridX and WrldToGridY; a non-zero cell stops
    /// the marker in Update.
    /// </summary>
    public static int[,] grid = new int[140, 70];
    /// <summary>
    /// Location name per cell, loaded by Location_Load in OpenWorld when the cell has no prefIndex
    /// and the name is longer than one character.
    /// </summary>
    public static string[,] prefLocation = new string[140, 70];
    /// <summary>
    /// Objects currently spawned per cell; OpenWorld keeps only those inside a 7 by 7 window around
    /// the ship.
    /// </summary>
    public static GameObject[,] prefGO = new GameObject[140, 70];
    /// <summary>
    /// Prefab selector per cell; values above zero pick one of the CONT_ prefabs.
    /// </summary>
    public static int[,] prefIndex = new int[140, 70];
    public static int[,] prefRotate = new int[140, 70];
    public static bool[,] waterIndex = new bool[140, 70];
    /// <summary>
    /// prefScale multiplies the spawned prefab's local scale; prefOffsetX and prefOffsetY are used
    /// directly as its x and z position.
    /// </summary>
    public static float[,] prefScale = new float[140, 70];
    public static float[,] prefOffsetX = new float[140, 70];
    public static float[,] prefOffsetY = new float[140, 70];
    /// <summary>
    /// When false, OpenWorld removes the spawned prefab's Collider.
    /// </summary>
    public static bool[,] prefCollider = new bool[140, 70];

    /// <summary>
    /// When one of these is false, OpenWorld destroys the matching child of the spawned prefab: UP
    /// is child 0, LEFT 1, DOWN 2, RGHT 3.
    /// </summary>
    public static bool[,] prefQ_DOWN = new bool[140, 70];
    public static bool[,] prefQ_UP = new bool[140, 70];
    public static bool[,] prefQ_LEFT = new bool[140, 70];
    public static bool[,] prefQ_RGHT = new bool[140, 70];


    /// <summary>
    /// Removes everything OpenWorld has spawned: grid objects right away with DestroyImmediate,
    /// event locations and micro locations through Destroy at the end of the frame.
    /// </summary>
    public void ClearOpenWorld()
    {
        for (int x = 0; x < 140; x++)
            for (int y = 0; y < 70; y++)
               if (prefGO[x, y]!=null)
            {
                DestroyImmediate(prefGO[x, y]);
             }

        foreach (NewEvent evn in Events.Singletone.NewEventsList)
        {
            if (evn.loadedLocation != null) Destroy(evn.loadedLocation);
            for (int i = 0; i < evn.SCR.Length; i++)
            {
                if (evn.SCR[i].microLocation != null) Destroy(evn.SCR[i].microLocation);
            }
        }
    }

    /// <summary>
    /// wasCameraZoom is set when the zoom changes during a press, so that press is not taken as a
    /// drag; ZoomAwait is the 0.2 s delay before a held press starts a drag; wasZoom_targ is the
    /// zoom at press start.
    /// </summary>
    private bool wasCameraZoom;
    private float ZoomAwait;
    private float wasZoom_targ;

    /// <summary>
    /// Streams world content around the ship in three passes: main event locations within 4 cells,
    /// grid prefabs within 3 cells, then micro locations for command 78 within 4 cells. Anything
    /// outside its window is destroyed. If a highlighted town was loaded while the map is shown,
    /// the ship is put on one of that location's spawn points; otherwise, when RepositionOfPlayer
    /// is set, it is pushed forward out of obstacles.
    /// </summary>
    public void OpenWorld(bool RepositionOfPlayer = false, bool allowSpoun = true)
    {
        int cellNowX;       
        int cellNowY;

        // The event pass measures cells from the map marker position, not from the ship's world
        // position.
        Vector3 myCrd = ShipPoint.position;
        cellNowX = WrldToGridX(myCrd.x);
        myCrd = ShipPoint.position;
        cellNowY = WrldToGridY(myCrd.z);


        bool isTown = false;
        bool Point_clicked=false;

        foreach (NewEvent evn in Events.Singletone.NewEventsList)
        {
            // Only events with ENABLE equal to 1 keep a loaded location; any other state destroys
            // it.
            if (evn.ENABLE.Get() == 1)
            {
                // The event's first command carries its map marker (visualComponent) and its map
                // number in param_int[0].
                if (evn.SCR[0].visualComponent != null && evn.SCR[0].param_int[0] == CurrentMapNumber)
                {
                    int EvCrdX;
                    int EvCrdY;

                    Vector3 EvCrd = evn.SCR[0].visualComponent.transform.position;
                    EvCrdX = WrldToGridX(EvCrd.x);
                    EvCrd = evn.SCR[0].visualComponent.transform.position;
                    EvCrdY = WrldToGridY(EvCrd.z);

                    // Window of 9 by 9 cells around the marker; events outside it lose their
                    // location.
                    if (EvCrdX >= cellNowX - 4 && EvCrdX <= cellNowX + 4 &&
                        EvCrdY >= cellNowY - 4 && EvCrdY <= cellNowY + 4)
                        {
                            if (Mathf.Abs(EvCrdY) != 4 || Mathf.Abs(EvCrdX) != 4)
                            {
                                // param_strLOC names the location to load; an event without it
                                // gets no location from this pass.
                                if (evn.SCR[0].param_strLOC != null)
                                {
                                    bool targeted = false;

                                    // Command 34 is handled as a town: its location loads
                                    // highlighted if the player clicked its map point, and one
                                    // highlighted town makes Point_clicked true for the spawn step
                                    // below.
                                    if (evn.SCR[0].cmd == 34)
                                    {
                                        targeted = evn.SCR[0].visualComponent.GetComponent<PointOnMap>().ClickHighlight.activeSelf;
                                        if (!Point_clicked) Point_clicked = targeted;
                                    }

                                    // A location is loaded only once and kept while the event
                                    // stays in range.
                                    if (evn.loadedLocation == null)
                                    {
                                        // The faction from param_int[1] is stored before LOAD, so
                                        // the location is built with it already set.
                                        Events.InTownFortFraction = evn.SCR[0].param_int[1];
                                        string strWard = evn.SCR[0].param_strLOC;
                                        evn.loadedLocation = Location_Load.singletone.LOAD(strWard, evn.SCR[0].visualComponent.transform.position, evn.SCR[0].param_flo[2], targeted, false);
                                    }
                                }


                                // Towns get one TownDetector, set up with timer 100 and linked to
                                // this event at command index 0; the null check stops a second one
                                // on later calls.
                                if (evn.SCR[0].cmd == 34)
                                {
                                    isTown = true;
                                    if (evn.loadedLocation.GetComponent<TownDetector>() == null)
                                    {
                                        evn.loadedLocation.AddComponent<TownDetector>();
                                        TownDetector td = evn.loadedLocation.GetComponent<TownDetector>();
                                        td.timer = 100;
                                        td.eventLink = evn;
                                        td.eventLinkEXE = 0;
                                    }
                                }

                                // Command 321 gets one FortDetector carrying the faction from
                                // param_int[1].
                                if (evn.SCR[0].cmd == 321)
                                {
                                    // EVENT FORT LOAD
                                    if (evn.loadedLocation.GetComponent<FortDetector>() == null)
                                    {
                                        evn.loadedLocation.AddComponent<FortDetector>();
                                        FortDetector td = evn.loadedLocation.GetComponent<FortDetector>();
                                        td.timer = 100;
                                        td.Fraction = evn.SCR[0].param_int[1];
                                    }
                                }
                            }
                            else
                                if (evn.loadedLocation != null) Destroy(evn.loadedLocation);
                        }
                        else
                            if (evn.loadedLocation != null) Destroy(evn.loadedLocation);
                }
            }
            else
                if (evn.loadedLocation != null) Destroy(evn.loadedLocation);
        }

        // Spawning needs a clicked town, a shown map and allowSpoun; ShowMap(false) passes
        // allowSpoun false when the marker never moved.
        if (Point_clicked)
        {
            if (MapShowed) if (allowSpoun)
                {
                    // Integer Random.Range excludes its upper bound, so this picks spawn 0 to 6,
                    // and PlayerSpoun needs at least 7 entries.
                    int shpNum = UnityEngine.Random.Range(0, 7);
                    Debug.Log("SPOUN_WORK");

                    T_Core.MyShip.transform.position = Location_Load.singletone.PlayerSpoun[shpNum].position;
                    T_Core.MyShip.transform.rotation = Quaternion.Euler(0, Location_Load.singletone.PlayerSpoun[shpNum].rotation.eulerAngles.y, 0);
                    // Every camera rotation value is set to the spawn yaw minus 120, so the camera
                    // starts behind the ship without turning.
                    Auto_camera.TargRot = Auto_camera.CurRot = Auto_camera.singletone.Rot_wasZ = H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = Location_Load.singletone.PlayerSpoun[shpNum].rotation.eulerAngles.y - 120;

                    // In a town the ship starts stopped and on layer 11; elsewhere it starts
                    // moving at 0.6 toward a target speed of 1.
                    if (isTown)
                    {
                        NewControlling.singletone.Set_spd_Icon(0);
                        T_Core.MyShip.Ship_CurrentSpeed = 0f;
                        T_Core.MyShip.Ship_TargetSpeed = 0f;
                        T_Core.MyShip.gameObject.layer = 11;
                        Debug.Log("LAYER 11 for players ship SETTED!");
                    }
                    else
                    {
                        NewControlling.singletone.Set_spd_Icon(100);
                        T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                        T_Core.MyShip.Ship_TargetSpeed = 1f;
                    }
                }

        }

        // From here cells come from the ship's world position scaled into map coordinates, so a
        // ship just moved to a spawn point is used.
        cellNowX = WrldToGridX(T_Core.MyShip.transform.position.x / SCALE_COORD);
        cellNowY = WrldToGridY(T_Core.MyShip.transform.position.z / SCALE_COORD);

        // Objects outside the 7 by 7 window are removed first, so the filling loop below only adds
        // objects.
        for (int x = 0; x < 140; x++)
        {
          
            for (int y = 0; y < 70; y++)
            {
                if (x < cellNowX - 3 || x > cellNowX + 3 || y < cellNowY - 3 || y > cellNowY + 3)
                {
                    if (prefGO[x, y] != null)
                    {
                        DestroyImmediate(prefGO[x, y]);
                    }
                }
            }
        }

        // Fills the 7 by 7 window, skipping cells outside the 140 by 70 grid when the ship is near
        // an edge.
        for (int x = cellNowX - 3; x <= cellNowX + 3; x++)
        {
            if (x >= 0 && x < 140)
            {
                for (int y = cellNowY - 3; y <= cellNowY + 3; y++)
                {
                    if (y >= 0 && y < 70)
                    {
                        if (Mathf.Abs(x) != 3 || Mathf.Abs(y) != 3)
                        {
                            if (prefIndex[x, y] > 0)
                            {
                                // A cell that already has its object is not spawned twice.
                                if (prefGO[x, y] == null)
                                {
                                    if (prefIndex[x, y] == 33) prefGO[x, y] = Instantiate(CONT_33, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;
                                    if (prefIndex[x, y] == 44) prefGO[x, y] = Instantiate(CONT_44, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;
                                    if (prefIndex[x, y] == 52) prefGO[x, y] = Instantiate(CONT_52, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;
                                    if (prefIndex[x, y] == 63) prefGO[x, y] = Instantiate(CONT_63, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;
                                    if (prefIndex[x, y] == 73) prefGO[x, y] = Instantiate(CONT_73, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;
                                    if (prefIndex[x, y] == 95) prefGO[x, y] = Instantiate(CONT_95, new Vector3(prefOffsetX[x, y], 0, prefOffsetY[x, y]), Quaternion.Euler(0, prefRotate[x, y], 0)) as GameObject;


                                    // The child indexes stay valid across these calls because
                                    // Destroy takes effect at the end of the frame, so children
                                    // are not removed while the next index is read.
                                    if (!prefQ_RGHT[x, y]) { Destroy(prefGO[x, y].transform.GetChild(3).gameObject); }
                                    if (!prefQ_DOWN[x, y]) { Destroy(prefGO[x, y].transform.GetChild(2).gameObject); }
                                    if (!prefQ_LEFT[x, y]) { Destroy(prefGO[x, y].transform.GetChild(1).gameObject); }
                                    if (!prefQ_UP[x, y]) { Destroy(prefGO[x, y].transform.GetChild(0).gameObject); }

                                    if (!prefCollider[x, y]) { Destroy(prefGO[x, y].GetComponent<Collider>()); }

                                    prefGO[x, y].transform.localScale *= prefScale[x, y];
                                }
                            }
                            else
                              if (prefLocation[x, y].Length > 1)
                            {
                                // Named locations are placed at the cell position from GridToWrldX
                                // and GridToWrldY, with prefRotate as the LOAD angle.
                                if (prefGO[x, y] == null)
                                {
                                    prefGO[x, y] = Location_Load.singletone.LOAD(prefLocation[x, y], new Vector3(GridToWrldX(x), 0, GridToWrldY(y)), prefRotate[x, y], false, false);
                                }
                            }
                        }
                    }
                }
            }
        }


        // СОБЫТИЯ НА КАРТЕ


        foreach (NewEvent evn in Events.Singletone.NewEventsList)
        {
            // Every command 78 of every event, enabled or not, is checked against the current map
            // number.
            for (int i = 0; i < evn.SCR.Length; i++)
            {
                if (evn.SCR[i].cmd == 78)
                {
                    if (evn.SCR[i].param_int[0] == CurrentMapNumber)
                    {
                        // Command 78 stores its position in param_flo[0] and param_flo[1] in world
                        // units; they are divided by SCALE_COORD to get map coordinates before the
                        // grid lookup.
                        int EvCrdX = WrldToGridX(evn.SCR[i].param_flo[0] / SCALE_COORD);
                        int EvCrdY = WrldToGridY(evn.SCR[i].param_flo[1] / SCALE_COORD);

                        if (EvCrdX >= cellNowX - 4 && EvCrdX <= cellNowX + 4 &&
                            EvCrdY >= cellNowY - 4 && EvCrdY <= cellNowY + 4)
                            {
                                if (Mathf.Abs(EvCrdY) != 4 || Mathf.Abs(EvCrdX) != 4)
                                {
                                    // The Unity object test is false both for null and for a
                                    // destroyed object, so a micro location destroyed earlier is
                                    // loaded again.
                                    if (!evn.SCR[i].microLocation)
                                    {
                                        string strWard = evn.SCR[i].param_str[0];
                                        Vector3 vrn = new Vector3(evn.SCR[i].param_flo[0] / SCALE_COORD, 0, evn.SCR[i].param_flo[1] / SCALE_COORD);
                                        // The MicroEvent added here points back to the event and
                                        // command index, so the loaded location can find the
                                        // command that made it.
                                        evn.SCR[i].microLocation = Location_Load.singletone.LOAD(strWard, vrn, evn.SCR[i].param_flo[2], false, true);
                                        evn.SCR[i].microLocation.AddComponent<MicroEvent>();
                                        MicroEvent me = evn.SCR[i].microLocation.GetComponent<MicroEvent>();
                                        me.MyEvent = evn;
                                        me.MyCMDindex = i;
                                    }
                                }
                                else
                                    if (evn.SCR[i].microLocation) Destroy(evn.SCR[i].microLocation);
                            }
                            else
                                if (evn.SCR[i].microLocation) Destroy(evn.SCR[i].microLocation);
                    }
                }
            }
        }


        // When the ship was just put on a town spawn point, the push-out step below is skipped.
        if (Point_clicked && MapShowed)
        {}
        else
        if (RepositionOfPlayer == true)
        {
            // Moves the ship 7 units along its visual forward while a downward ray from height 6
            // (12 long) or a backward ray near the water (15 long) hits a collider; at most 21
            // moves happen before genCounter passes 20.
            int genCounter = 0;
            while (true)
            {
                genCounter++;

                Vector3 vrn = new Vector3(T_Core.MyShip.transform.position.x, 6, T_Core.MyShip.transform.position.z);
                Vector3 checker = T_Core.MyShip.transform.position;
                checker.y = 0.02f;

                if (Physics.Raycast(vrn, Vector3.down, 12) || Physics.Raycast(checker, -T_Core.MyShip.MyNewVisualTransform.forward, 15))
                {
                    T_Core.MyShip.transform.position += T_Core.MyShip.MyNewVisualTransform.forward * 7;
                }
                else
                    break;

                if (genCounter > 20) break;
            }
        }
    }


    /// <summary>
    /// Advances the clock by time hours. When the integer hour changes it heals the ship, may turn
    /// a wounded crew item into a healed one, refills artefact magic, ticks fight bars and waiting
    /// events, and updates the timer. Afterwards it wraps DayProc past 24 with NextDay. Example:
    /// 23.7 + 0.5 gives 24.2, hour 24 is shown as 0, then the loop calls NextDay and leaves 0.2.
    /// </summary>
    public static void DayProcAdd(float time, bool CheckEvents)
    {
        int wasDay = (int)DayProc;
        // Rounded hour, used below to save at most once per even rounded hour change.
        int wasDay_sec = Mathf.RoundToInt(DayProc);

        DayProc += time;
        int newDay = (int)DayProc;
        int newMinute = (int)(DayProc * 100) - newDay * 100;
        newMinute = (int)(newMinute * 0.01f * 59);

        // Hour 24 shows as 0; DayProc itself is wrapped only by the loop at the end.
        if (newDay == 24) newDay = 0;

        // Weather gets true only when the integer hour has changed.
        Events.SetWeather(!(wasDay == newDay));

        // wasDay and newDay hold hours, so this block runs once per hour boundary.
        if (wasDay != newDay)
        {
            if (!T_Core.MyShip.DEFEATED) T_Core.HEAL_SHIP(false);
            if (newDay <= 5) healToday = false;

            // Auto-heal runs at most once per day after hour 5, outside fights and colossus
            // attacks, with a chance of HealAuto * 20 percent; HealAuto 3 gives Random.Range(0,
            // 100) < 60, so 60 percent.
            if (newDay > 5 && !healToday && !NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
            {
                healToday = true;
                if (Skills.HealAuto.Get() > 0)
                    if (UnityEngine.Random.Range(0, 100) < Skills.HealAuto.Get() * 20)
                    {
                        // Tries wounded ranks 1 to 5 in order; the first rank that has stock and
                        // yields a heal item is converted, then the loop breaks.
                        for (int i = 1; i <= 5; i++)
                        {
                            long canHeal = 0;
                            int towerIDX = -1;
                            if (i == 1) towerIDX = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                            if (i == 2) towerIDX = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                            if (i == 3) towerIDX = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                            if (i == 4) towerIDX = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                            if (i == 5) towerIDX = TowarListLoad.TEAM_rank_Wund5._SysIndex;

                            if (towerIDX != -1) canHeal = ConfigPanel.GetTowarCountUNIVERSAL(towerIDX);
                            if (canHeal != 0)
                            {
                                Tovar heal = null;
                                bool WhichHeal_A = false;
                                bool WhichHeal_C = true;
                                bool WhichHeal_P = false;

                                // curHealth starts at 1000 and takes the lower of sail and hull
                                // efficiency when above 0.01, but becomes 70 when the boarding
                                // team count is 1 to 4. Example: sail 0.4, hull 0.7, count 0 gives
                                // 0.4 and the P items; with count 3 it gives 70 and the A items.
                                // When nothing matches, the C items stay chosen.
                                float curHealth = 1000f;

                                int gain_param_count = ConfigPanel.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);

                                if (ConfigPanel.Efective_Parus < curHealth)
                                    if (ConfigPanel.Efective_Parus >= 0.01f) curHealth = ConfigPanel.Efective_Parus;

                                if (ConfigPanel.Efective_Case < curHealth)
                                    if (ConfigPanel.Efective_Case >= 0.01f) curHealth = ConfigPanel.Efective_Case;

                                if (gain_param_count < 5)
                                    if (gain_param_count >= 1) curHealth = 70f;

                                if (ConfigPanel.Efective_Parus == curHealth)
                                {
                                    WhichHeal_A = false;
                                    WhichHeal_C = false;
                                    WhichHeal_P = true;
                                }
                                else
                                    if (ConfigPanel.Efective_Case == curHealth)
                                {
                                    WhichHeal_A = false;
                                    WhichHeal_C = true;
                                    WhichHeal_P = false;
                                }
                                else
                                    if (curHealth == 70f)
                                {
                                    WhichHeal_A = true;
                                    WhichHeal_C = false;
                                    WhichHeal_P = false;
                                }

                                if (WhichHeal_A)
                                {
                                    if (i == 1) heal = TowarListLoad.TEAM_rank_A1;
                                    if (i == 2) heal = TowarListLoad.TEAM_rank_A2;
                                    if (i == 3) heal = TowarListLoad.TEAM_rank_A3;
                                    if (i == 4) heal = TowarListLoad.TEAM_rank_A4;
                                    if (i == 5) heal = TowarListLoad.TEAM_rank_A5;
                                }
                                else
                                    if (WhichHeal_P)
                                {
                                    if (i == 1) heal = TowarListLoad.TEAM_rank_P1;
                                    if (i == 2) heal = TowarListLoad.TEAM_rank_P2;
                                    if (i == 3) heal = TowarListLoad.TEAM_rank_P3;
                                    if (i == 4) heal = TowarListLoad.TEAM_rank_P4;
                                    if (i == 5) heal = TowarListLoad.TEAM_rank_P5;
                                }
                                else
                                    if (WhichHeal_C)
                                {
                                    if (i == 1) heal = TowarListLoad.TEAM_rank_C1;
                                    if (i == 2) heal = TowarListLoad.TEAM_rank_C2;
                                    if (i == 3) heal = TowarListLoad.TEAM_rank_C3;
                                    if (i == 4) heal = TowarListLoad.TEAM_rank_C4;
                                    if (i == 5) heal = TowarListLoad.TEAM_rank_C5;
                                }


                                if (heal != null)
                                {
                                    // One healed item is added and one wounded item of the same
                                    // rank removed, with a "+1" notice.
                                    ConfigPanel.AddTovarUNIVERSAL(heal._SysIndex, 1);
                                    ConfigPanel.DecTowarUNIVERSAL(towerIDX, 1);
                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(heal), 3.0f, false, "+1", false, false, true);
                                    break;
                                }
                            }
                        }
                    }
            }
        

            // Each hour adds 5 artefact magic, or 10 when the map is hidden, capped at the
            // maximum, then saves it and rechecks artefact buttons.
            if (CheckEvents)
            {
                ConfigPanel.__ArtefMagicCUR += 5;
                if (!MapShowed) ConfigPanel.__ArtefMagicCUR += 5;
                if (ConfigPanel.__ArtefMagicCUR > ConfigPanel.__ArtefMagicMax) ConfigPanel.__ArtefMagicCUR = ConfigPanel.__ArtefMagicMax;


                H_Core.SAVE_int("G95nhd4", ConfigPanel.__ArtefMagicCUR);
                NewControlling.singletone.CheckArtefactEnabing();
            }


            // While the map is shown, each active fight bar with a skip speed loses that much skip
            // value per hour; at zero its button is disabled and, once only, it is sent to -145
            // and its event answers back.
            if (Events.FightBAR_cnt > 0 && MapShowed) for (int i = 0; i < 3; i++)
                    if (Events.Singletone.FightBAR[i].activeSelf && Events.Singletone.FightBAR_skipSpeed[i] > 0)
                    {
                        Events.Singletone.FightBAR_skipValue[i] -= Events.Singletone.FightBAR_skipSpeed[i];
                        if (Events.Singletone.FightBAR_skipValue[i] <= 0f)
                        {
                            Events.Singletone.FightBAR_icon[i].GetComponent<Button>().interactable = false;
                            if (Events.Singletone.FightBAR_appearTARG[i] != -(145f))
                            {
                                Events.Singletone.FightBAR_appearTARG[i] = -(145f);
                                Events.Singletone.FightBar_event[i].Answer_BACK = true;
                            }
                        }
                    }


            // DOABLE EVENTS
            foreach (NewEvent evn in Events.Singletone.NewEventsList)
            {
                // For each enabled event whose current command (EXE) is command 1, the counter
                // goes up once per hour, or twice when the map is hidden.
                if (evn.ENABLE.Get() == 1)
                {
                    int exe = evn.EXE.Get();
                    if (exe < evn.SCR.Length)
                        if (evn.SCR[exe].cmd == 1)
                        {
                            evn.SCR[exe].param_int_save.Set(evn.SCR[exe].param_int_save.Get() + 1); // Дней

                            if (!MapShowed) evn.SCR[exe].param_int_save.Set(evn.SCR[exe].param_int_save.Get() + 1); // Дней

                            // A waiting command fires once the counter exceeds param_int[0];
                            // setting CheckEvents to false lets only one event fire per call and
                            // skips the refresh below.
                            if (evn.SCR[exe].WAIT == true)
                                if (evn.SCR[exe].param_int_save.Get() > evn.SCR[exe].param_int[0])
                                {
                                    if (CheckEvents)
                                    {
                                        evn.Answer_FORVARD = true;
                                        Events.Singletone.NEW_DisablingEnablingEventsPoint(evn, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !MicroEvent.ANY_MICRO_EVENT);
                                        CheckEvents = false;
                                        Events.Singletone.Refresh_small_icons(null);
                                    }
                                }
                        }
                }
            }


            // When no event fired, event points are refreshed, unless a colossus attack is
            // running.
            if (CheckEvents) if (ColossusAttack.AttackCount == 0) Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || MapShowed));

            // The timer shows only the hour, as in "14:00".
            singletone.Timer.text = newDay.ToString("0") + ":00";
        }


        // Wraps DayProc, calling NextDay once per 24 hours, at most 20 times per call; exactly
        // 24.0 is not wrapped because the test is strict.
        for (int i = 0; i < 20; i++)
        {
            if (DayProc > 24f)
            {
                singletone.NextDay();
                DayProc -= 24f;
            }
            else
                break;
        }

        // Saves time and ship position when the rounded hour changes to an even value; 9.4 to 9.6
        // rounds from 9 to 10 and saves.
        int newDay_sec = Mathf.RoundToInt(DayProc);
        if (wasDay_sec != newDay_sec)
            if (newDay_sec % 2 == 0)
            {
                H_Core.SAVE_float("DayProc", DayProc);
                singletone.SaveShipCoord(CurrentMapNumber);
            }
    }

    /// <summary>
    /// Map x to grid column, rounded and clamped to 0..139; x 0 gives 2.21 / 0.0318, about 69.5 but
    /// just under, so column 69, and x -2.21 gives 0.
    /// </summary>
    public static int WrldToGridX(float wrldX)
    {
        int X = Mathf.RoundToInt((wrldX + 2.21f) / 0.0318f);
        if (X < 0) X = 0;
        else
            if (X > 139) X = 139;

        return X;
    }

    /// <summary>
    /// Map z to grid row, clamped to 0..69; z 0 gives 1.07 / 0.031, about 34.5 but just over, so
    /// row 35.
    /// </summary>
    public static int WrldToGridY(float wrldY)
    {
        int X = Mathf.RoundToInt((wrldY + 1.07f) / 0.031f);
        if (X < 0) X = 0;
        else
            if (X > 69) X = 69;

        return X;
    }

    /// <summary>
    /// Inverse of WrldToGridX without clamping; column 139 maps to about 2.2102.
    /// </summary>
    public static float GridToWrldX(float grid)
    {
        return grid * 0.0318f - 2.21f;
    }

    /// <summary>
    /// Inverse of WrldToGridY; row 69 maps to about 1.069.
    /// </summary>
    public static float GridToWrldY(float grid)
    {
        return grid * 0.031f - 1.07f;
    }

    /// <summary>
    /// Makes the fog tiles, so the fog can load before the map is first shown, then deactivates
    /// the map right after registering the instance; ShowMap turns it on again.
    /// </summary>
    void Awake()
    {
        singletone = this;
        MakeFog();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only a change of requested state does anything, so repeated calls during a transition are
    /// ignored. Most of the switch runs in the CallBlackScreen delegate, and MapAditionalFunc is
    /// called inside it after the map or world has been set up.
    /// </summary>
    public void ShowMap(bool Show, H_Core.H_delegate MapAditionalFunc = null, bool ItsMapChanging = false)
    {
        if (Show != MapTargetShowed)
        {
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

            // Stops wheel turning so the ship does not keep rotating across the switch.
            T_Core.MyShip.Ship_RotationChange = 0;  // WHEEL_CONTROL

            MapTargetShowed = Show;
            if (Show == true)
            {
                Events.LockFightInOpenWorld = 0f;

                PointOnMap.ClickedTown = false;
                // On the first opening the marker counts as moved, so the first close places the
                // ship at the marker position.
                if (FirstRun) AnyMapMovement = true;

               
                // Mouse-look is turned off on both cameras and the cursor shown, confined to the
                // window when that setting is on.
                if (H_input.MouseMoveCam_ON)
                {
                    H_input.MouseMoveCam_ON = false;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                    H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
                    H_input.Show_Cursor();
                    if (H_Settings.singletone.LockCursorInWindow.isOn) Cursor.lockState = CursorLockMode.Confined; else Cursor.lockState = CursorLockMode.None;
                }


                // Opening the map leaves any town, so every town service flag is reset.
                Events.InTown = false;
                Events.InTown_serv_repair = false;
                Events.InTown_serv_reconfig = false;
                Events.InTown_serv_storage = false;
                Events.InTown_serv_market = false;
                Events.InTown_serv_OFFER = 1f;
                Events.InTown_SAVEINDEX = -1;
                Events.InTown_serv_tabern = false;


                // Crew HP is restored to its maximum on each map opening.
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());

                H_Core.SetSlowMo(1f);

                H_Core.SAVE_int("amu_last", NewControlling.SelectedAmunition_index);
                // A disconnected session with no reconnect attempts gets one scheduled.
                if (PhotonNetwork.connectionState == ConnectionState.Disconnected && H_Network.Reconnect_Probes == 0) H_Network.Reconnect_Probes = 1;


                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 3f, 25f);
                H_Sound_Music.playTrack(-1);

                H_blackScreen.CallBlackScreen(delegate
                {
                    NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

                    NewControlling.SetZoom(false);
                    H_camera.ChangeCamera("H_Camera_Map");

                    MapShowed = true;

                    // Random.Range(0, 100) > 45 holds for 46 to 99, so track 2 plays 54 percent of
                    // the time and track 11 otherwise.
                    if (UnityEngine.Random.Range(0, 100) > 45) H_Sound_Music.playTrack(2); else H_Sound_Music.playTrack(11);


                    // The ship is taken out of physics while the map is up; the hide branch turns
                    // collider and rigidbody back on.
                    T_Core.MyShip.GetComponent<Collider>().enabled = false;
                    T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;


                    this.gameObject.SetActive(true);


                    Events.SetWeather(false);


                    RefreshDate();

                    // All ships except the player's and towers are destroyed when the map opens.
                    foreach (GameObject aggr in Ship.ShipsArray)
                        if (aggr != T_Core.MyShip.gameObject)
                            if (!aggr.GetComponent<Ship>().IsTower) Destroy(aggr);


                    if (T_Core.MyShip.DEFEATED) // LOSE => ON RESPOUN
                    {
                        T_Core.HEAL_SHIP(false);
                    }


                    if (MapAditionalFunc != null) MapAditionalFunc();

                    // Unless maps are changing, the marker is moved to the ship's world position
                    // scaled down to map units, except when it already sits at the respawn
                    // coordinates; ShipPointVirtual follows it so the marker does not ease away.
                    if (!ItsMapChanging) if (this.ShipPoint.position != new Vector3(AdvCnfg.Respoun_X, 0, AdvCnfg.Respoun_Y))
                        {
                            ShipPoint.position = T_Core.MyShip.transform.position/SCALE_COORD; ShipPoint.position = new Vector3(ShipPoint.position.x, 0f, ShipPoint.position.z); ShipPointVirtual = ShipPoint.position;
                        }

                    // Marker rotation is -(ship heading) - 90; the hide branch inverts this with
                    // -z - 90.
                    ShipPoint.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 90);
                    FallowShip = true;

                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false);
                    Events.Singletone.Refresh_small_icons();


                    // The saved flag defaults to true and is then saved as false, so the first-run
                    // fog reveal and its save happen once per save state.
                    H_Core.LOAD_bool("revelsad", ref FirstRunEvent,true);
                    if (FirstRun)
                    {
                        LOAD_reveal_map(FirstRunEvent);
                        FirstRun = false;
                        if (FirstRunEvent) SAVE_reveal_map();
                    }
                    FirstRunEvent = false;
                    H_Core.SAVE_bool("revelsad", false);

                    H_InterfacePresetup.singletone.All_Tutorial_Block.SetActive(H_input.TutorON);

                    ConfigPanel.Singleton.AvailableQwestsCounter.SetActive(false);
                    ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
                });
            }
            else
            {
                // Hiding the map: plays the sound, then rebuilds the world view inside the
                // black-screen callback.
                H_Sound_Music.playTrack(-1);

                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 3f, 25f);

                H_blackScreen.CallBlackScreen(delegate
                {
                    NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

                    AccumDmgRefresh.Play_Discover_Music();
                    T_Core.LAST_VALUE = ConfigPanel.Singleton.AllSlots_eqindx[0].Get();

                    H_camera.ChangeCamera("H_Camera_Main");

                    // If the marker moved, the ship is placed at the marker times SCALE_COORD with
                    // the inverse rotation and pushed clear of obstacles; otherwise the world is
                    // only streamed, with no spawn placement.
                    if (AnyMapMovement)
                    {
                        Vector3 wrld = ShipPoint.position * SCALE_COORD;
                        T_Core.MyShip.transform.position = wrld;
                        OpenWrldLastCrd = wrld;
                        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -ShipPoint.localRotation.eulerAngles.z - 90f, 0);
                        OpenWorld(true);
                    }
                    else
                    {
                        OpenWorld(false, false);
                    }
                        AnyMapMovement = false;

                    MapShowed = false;

                    if (MapAditionalFunc != null) MapAditionalFunc();

                    // Camera position and pan targets are snapped to the ship so the view does not
                    // glide from the old spot.
                    Auto_camera.singletone.transform.position = T_Core.MyShip.transform.position;
                    Auto_camera.MidPointSmooth = T_Core.MyShip.transform.position;
                    H_camera.CurCamera.PaningX = T_Core.MyShip.transform.position.x;
                    H_camera.CurCamera.PaningZ = T_Core.MyShip.transform.position.z;
                    H_camera.CurCamera.PaningX_targ = T_Core.MyShip.transform.position.x;
                    H_camera.CurCamera.PaningZ_targ = T_Core.MyShip.transform.position.z;
                    T_Core.MyShip.ClearPFX_caller();

                    ConfigPanel.CalculateShipParametrs(false);
                    NewControlling.singletone.SetAmunition(0, true, true);

                    // Both broadside reloads start at 85 percent of the reload speed value.
                    T_Core.MyShip.AUTO_reload_left = ConfigPanel.__ReloadSpeed * 0.85f;
                    T_Core.MyShip.AUTO_reload_right = ConfigPanel.__ReloadSpeed * 0.85f;
                    NewControlling.WIDE = ConfigPanel.__ShootZone_Wide * 0.1f;
                    NewControlling.singletone.SetPrecission();
                    T_Core.MyShip.sinkin = 0;


                    T_Core.MyShip.GetComponent<Collider>().enabled = true;
                    T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;


                    this.gameObject.SetActive(false);



                    H_InterfacePresetup.singletone.All_Tutorial_Block.SetActive(H_input.TutorON);


                    // Artefact bars show current over maximum magic; 30 of 100 fills each to 0.3.
                    for (int i = 0; i < 4; i++)
                        NewControlling.singletone.ArtefactPowerAll[i].value = (float)ConfigPanel.__ArtefMagicCUR / (float)ConfigPanel.__ArtefMagicMax;

                    NewControlling.singletone.CheckArtefactEnabing();

                    // Fog state is saved on every map close, as well as on quit and destroy.
                    SAVE_reveal_map();
                });
        }
        }
    }

    /// <summary>
    /// Stores DayProc and the logical marker position under keys with the map number appended, so
    /// each map keeps its own ship position.
    /// </summary>
    public void SaveShipCoord(int mapNumber) // SAVE_LAST_CRD
    {
        H_Core.SAVE_float("DayProc", DayProc);
        H_Core.SAVE_float("shpcrdXX" + mapNumber.ToString(), ShipPointVirtual.x);
        H_Core.SAVE_float("shpcrdYY" + mapNumber.ToString(), ShipPointVirtual.z);
    }

    /// <summary>
    /// Loads the time (default 7) and the map's ship position, defaulting to MapLoader start
    /// coordinates; marker, logical position and selection are all set to the same point.
    /// </summary>
    public void LoadShipCoord(int mapNumber)
    {
        H_Core.LOAD_float("DayProc", ref DayProc, 7);
        int newDay = (int)DayProc;
        int newMinute = (int)(DayProc * 100) - newDay * 100;
        newMinute = (int)(newMinute * 0.01f * 59);
        Timer.text = newDay.ToString("0") + ":00";

        float shpcrdXX = 0;
        float shpcrdYY = 0;


        H_Core.LOAD_float("shpcrdXX" + mapNumber.ToString(), ref shpcrdXX, MapLoader.Ship_StartX);
        H_Core.LOAD_float("shpcrdYY" + mapNumber.ToString(), ref shpcrdYY, MapLoader.Ship_StartY);

        ShipPointVirtual = new Vector3(shpcrdXX, 0, shpcrdYY);

        ShipPoint.position = new Vector3(shpcrdXX, 0, shpcrdYY);
        MySelection.position = new Vector3(shpcrdXX, 0, shpcrdYY);
    }

    /// <summary>
    /// Counts down each event's block and unblock days. When blocking reaches zero a legend event
    /// gets ENABLE 2; any other event gets 0 with its visuals hidden. An unblock that reaches zero
    /// sets 1, and since it runs after the block check it wins when both end on the same day. Then
    /// the calendar advances.
    /// </summary>
    public void NextDay()
    {
        foreach (NewEvent evn in Events.Singletone.NewEventsList)
        {
            if (evn.DaysTo_Block.Get() > 0)
            {
                evn.DaysTo_Block.Set(evn.DaysTo_Block.Get() - 1);

                if (evn.DaysTo_Block.Get() == 0)
                {
                    if (evn.IS_LEGEND) evn.ENABLE.Set(2);
                    else
                    {
                        evn.ENABLE.Set(0);
                        for (int i = 0; i < evn.SCR.Length; i++)
                        {
                            if (evn.SCR[i].visualComponent != null)
                                evn.SCR[i].visualComponent.SetActive(false);
                        }
                    }
                }
            }

            if (evn.DaysTo_Unblock.Get() > 0)
            {
                evn.DaysTo_Unblock.Set(evn.DaysTo_Unblock.Get() - 1);

                if (evn.DaysTo_Unblock.Get() == 0) evn.ENABLE.Set(1);
            }
        }


        Day.Set(Day.Get() + 1);
        // Day 31 becomes day 1 of the next month; month 13 becomes month 1 of the next year, so
        // day 30 of month 12 rolls to 1/1 of the following year.
        if (Day.Get() == 31)
        {
            Day.Set(1);
            Month.Set(Month.Get() + 1);

            if (Month.Get() == 13)
            {
                Month.Set(1);
                Year.Set(Year.Get() + 1);
            }
        }

        // On days 1, 8, 16 and 23 the deposit grows by twice one percent (at least 1 each), capped
        // at 15000; 5000 becomes 5100 and 150 becomes 152, while 0 and exactly 15000 are skipped.
        int dayi = Day.Get(); if (dayi == 1 || dayi == 8 || dayi == 16 || dayi == 23)
        {
            int depos = ConfigPanel.Deposite.Get();
            if (depos != 0 && depos != 15000)
            {
                int percent = depos / 100;
                if (percent < 1) percent = 1;

                ConfigPanel.Deposite.Set(ConfigPanel.Deposite.Get() + percent * 2);
                if (ConfigPanel.Deposite.Get() > 15000) ConfigPanel.Deposite.Set(15000);
            }
        }
        RefreshDate();
    }

    /// <summary>
    /// Builds "day month year" with the month name looked up by key "month" plus its number.
    /// </summary>
    void RefreshDate()
    {
        string date = Day.Get().ToString() + " ";
        date += H_Localization.GetTextLang("month" + Month.Get().ToString());
        date += " " + Year.Get().ToString();
        DateOutput.text = date;
    }

    /// <summary>
    /// Does nothing until MakeFog has run. Even columns load their saved alpha (default 1, or 0
    /// when OPEN_MAP), and each odd column then takes the average color of its left and right
    /// neighbours. Tiles with alpha 0 are hidden.
    /// </summary>
    public static void LOAD_reveal_map(bool startReveal=false)
    {
        Debug.Log("load_Reveal");
        if (FogOfWar[0] != null)
        {

            string mapKey = "mrN" + CurrentMapNumber.ToString() + "_";
            int wrldKey = 0;
            for (int x = 0; x < 16; x++)
                for (int y = 0; y < 32; y++)
                {
                    if (y % 2 == 0)
                    {
                        float a = 1f;
                        if (!H_Core.OPEN_MAP) H_Core.LOAD_float(mapKey + wrldKey.ToString(), ref a, 1f);
                        else
                            a = 0f;
                        FogOfWar[wrldKey].color = new Color(0.882f, 0.862f, 0.862f, a);
                        FogOfWar[wrldKey].gameObject.SetActive(FogOfWar[wrldKey].color.a > 0f ? true : false);
                    }
                    wrldKey++;
                }

            wrldKey = 0;
            for (int x = 0; x < 16; x++)
                for (int y = 0; y < 32; y++)
                {
                    if (y % 2 != 0)
                    {
                        // For y 31 the right neighbour index is the next row's first tile; index
                        // 511 is skipped because it has no index after it.
                        if (wrldKey != 511)
                        {
                            FogOfWar[wrldKey].color = (FogOfWar[wrldKey - 1].color + FogOfWar[wrldKey + 1].color) * 0.5f;
                            FogOfWar[wrldKey].gameObject.SetActive(FogOfWar[wrldKey].color.a > 0f ? true : false);
                        }
                    }
                    wrldKey++;
                }



            // On a first-run reveal each visible tile gets three MapHider updates at the marker
            // position.
            if (startReveal)
            {
                for (int i = 0; i < FogOfWar_mh.Length; i++)
                    if (FogOfWar[i].gameObject.activeSelf)
                    {
                        FogOfWar_mh[i].ManualUpdate(singletone.ShipPoint.position);
                        FogOfWar_mh[i].ManualUpdate(singletone.ShipPoint.position);
                        FogOfWar_mh[i].ManualUpdate(singletone.ShipPoint.position);
                    }
            }

        }
    }
    /// <summary>
    /// Saves alpha only for even columns, the ones LOAD_reveal_map reads back, under the same key
    /// scheme; nothing is saved with OPEN_MAP or outside main gameplay.
    /// </summary>
    public static void SAVE_reveal_map()
    {
        if (!H_Core.OPEN_MAP) if (H_Core.Main_Gameplay)
            {
                Debug.Log("saveReveal");
                string mapKey = "mrN" + CurrentMapNumber.ToString() + "_";
                int wrldKey = 0;
                if (FogOfWar[0] != null)
                    for (int x = 0; x < 16; x++)
                        for (int y = 0; y < 32; y++)
                        {
                            if (y % 2 == 0)
                            {
                                H_Core.SAVE_float(mapKey + wrldKey.ToString(), FogOfWar[wrldKey].color.a);
                            }
                            wrldKey++;
                        }
            }
    }




    /// <summary>
    /// Quit and destroy share the static ExitSaved, so fog is saved once even when both run.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (singletone != null) 
            if (!ExitSaved)
        {
                ExitSaved = true;
                SAVE_reveal_map();
        }
    }


    private static bool ExitSaved = false;
    private void OnDestroy()
    {
        if (!ExitSaved)
        {
            SAVE_reveal_map();
            ExitSaved = true;
        }
    }




    /// <summary>
    /// Creates 512 fog tiles from the MapHider template, 0.1422222 units apart and centred on this
    /// object: column y goes to x = (y - 15.5) * 0.1422, and row x goes to y = -(x - 7.5) * 0.1422.
    /// Tile 0 sits at about (-2.2044, 1.0667). The template is destroyed once the copies exist.
    /// </summary>
    void MakeFog()
    {
        int w1 = 0;
        for (int x = 0; x < 16; x++)
            for (int y = 0; y < 32; y++)
            {
                GameObject newHider = Instantiate(MapHider) as GameObject;
                newHider.transform.parent = this.transform;
                newHider.transform.localPosition = new Vector3((y - (31 * 0.5f)) * 0.1422222f, -(x - (15f * 0.5f)) * 0.1422222f, 0);
                newHider.transform.localRotation = Quaternion.Euler(0, 0, 0);
                FogOfWar[w1] = newHider.GetComponent<SpriteRenderer>();
                FogOfWar[w1].sprite = AllMapSliced[w1];
                FogOfWar_mh[w1] = newHider.GetComponent<MapHider>();
                w1++;
            }
        Destroy(MapHider);
    }

    /// <summary>
    /// Hides every waypoint, resets path counters and flags, and hides the selection marker.
    /// </summary>
    public static void ClearMapTrack()
    {
        for (int i = 0; i < singletone.WayPoints.Length; i++) singletone.WayPoints[i].gameObject.SetActive(false);
        lastPointWrite = 0;
        SwimTo = 0;
        GainEnding = false;
        singletone.MySelection.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Handles map input, path building, marker movement, camera follow and the cheat jump, in that
    /// order, each frame.
    /// </summary>
    void Update()
    {
        #region // map

        if (H_input.Down[0] || H_input.Down[1])
            if (!H_input.OnGui)
            {
                FallowShip = false;
            }

        if (ZoomAwait > 0f) ZoomAwait -= Time.deltaTime;

        // A new press records the zoom and starts the 0.2 s wait before a held press counts as a
        // drag.
        if (H_input.Down[0]) {
            wasCameraZoom = false;
            ZoomAwait = 0.2f;
            wasZoom_targ = H_camera.CurCamera.Zoom;
        }


        // A zoom change during the press (for example a pinch) marks it as a zoom, which blocks
        // dragging until release.
        if (H_input.Downed[0])
            if (!wasCameraZoom)
                if (wasZoom_targ != H_camera.CurCamera.Zoom)
                {
                    wasCameraZoom = true;
                }

        // Map input is read only with the map UI active and interactable, no reward window or
        // journal open, and the black screen hidden or peeking.
        if (NEW_UI_aditional.singletne.UI_map.activeSelf)
            if (MainUIenablCheck.interactable)
            {
                if (!NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf)
                    if ((!(H_blackScreen.singletone.gameObject.activeSelf)||H_blackScreen.ShowingPeek))
                        if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                        {

                            if (!DraggingFlag)
                            {
                                // A drag starts on a held press after the delay, a release, a
                                // click or a move, each outside the GUI and not a zoom, and never
                                // while the second button is down. Starting clears the old route
                                // and begins the new one from the ship's logical position.
                                if (H_input.Downed[0] && !wasCameraZoom && ZoomAwait <= 0f && !H_input.OnGui || !wasCameraZoom && H_input.Up[0] && !H_input.OnGui || !wasCameraZoom && H_input.Click[0] || !wasCameraZoom && H_input.Moving[0] && !H_input.OnGui)
                                    if (!H_input.OnGui || H_input.Moving[0])
                                        if (!H_input.Down[1] && !H_input.Downed[1])
                                        {
                                            ClearMapTrack();
                                            DraggingFlag = true;
                                            Drag_targ = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
                                            // Clamp bounds match the outer fog tile centres from
                                            // MakeFog, keeping the target on the map.
                                            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
                                            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);
                                            MySelection.position = new Vector3(Drag_targ.x, 0, Drag_targ.y);
                                            MySelection.GetComponent<Renderer>().enabled = true;
                                            Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);
                                        }
                            }

                            if (H_input.Downed[0]) if (DraggingFlag || (H_input.Up[0] && !wasCameraZoom)) if (!H_input.Downed[1])
                                    {
                                        Drag_targ = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
                                        Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
                                        Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);
                                        MySelection.position = new Vector3(Drag_targ.x, 0, Drag_targ.y);
                                    }

                            // On release the drag ends and the popup lists events whose current
                            // conditions point near the selection. For each enabled event it scans
                            // from EXE over IF and WAIT commands until a DO command, testing each
                            // kind's points with sqrMagnitude below 0.01, so within 0.1 map units.
                            if (H_input.Up[0]) if (!wasCameraZoom)
                                {
                                    if (DraggingFlag) FallowShip = true;
                                    DraggingFlag = false;
                                        QwestListText.text = "\n\n";
                                        QwestList.position = MySelection.position + new Vector3(0.0f, 0.12f, 0.08f);
                                        QwestListShadow.position = MySelection.position + new Vector3(0.0f, 0, 0.18f);
                                        foreach (NewEvent evn in Events.Singletone.NewEventsList)
                                        {
                                            if (evn.ENABLE.Get() == 1)
                                            {
                                                int commandExe = evn.EXE.Get();

                                                for (int commands = commandExe; commands < evn.SCR.Length; commands++)
                                                {
                                                    if (evn.SCR[commands].DO == true) break;

                                                    if (evn.SCR[commands].IF == true || evn.SCR[commands].WAIT == true)
                                                    {
                                                    int cmd = evn.SCR[commands].cmd;

                                                    if (cmd == 36)
                                                        {
                                                            // TALK EVENT

                                                            if (evn.SCR[commands].param_event[0].SCR[0].visualComponent.activeSelf)
                                                                if ((evn.SCR[commands].param_event[0].SCR[0].visualComponent.transform.position - MySelection.position).sqrMagnitude < 0.01)
                                                                    QwestListText.text += H_Localization.GetTextLang(evn.NAME) + "\n\n";
                                                        }
                                                        else
                                                            if (cmd == 77)
                                                        {
                                                            if (evn.SCR[commands].visualComponent != null)
                                                                if (evn.SCR[commands].visualComponent.activeSelf)
                                                            {
                                                                    if ((evn.SCR[commands].visualComponent.transform.position - MySelection.position).sqrMagnitude < 0.01)
                                                                    {
                                                                        QwestListText.text += H_Localization.GetTextLang(evn.NAME) + "\n\n";
                                                            }
                                                                    }
                                                        }
                                                        else
                                                            if (cmd == 78)
                                                            {

                                                                if (evn.SCR[commands].visualComponent.activeSelf)
                                                                    if ((evn.SCR[commands].visualComponent.transform.position - MySelection.position).sqrMagnitude < 0.01)
                                                                        QwestListText.text += H_Localization.GetTextLang(evn.NAME) + "\n\n";
                                                            }
                                                        else
                                                            if (cmd == 37)
                                                        {
                                                            // Command 37 counts only linked events whose flag in
                                                            // param_bool is false; on a match the text is
                                                            // replaced rather than appended.
                                                            bool isProical = false;
                                                            for (int i = 0; i < evn.SCR[commands].param_event.Length; i++)
                                                            {
                                                                if (evn.SCR[commands].param_event[i].SCR[0].visualComponent.activeSelf)
                                                                    if (!evn.SCR[commands].param_bool[i])
                                                                        if ((evn.SCR[commands].param_event[i].SCR[0].visualComponent.transform.position - MySelection.position).sqrMagnitude < 0.01)
                                                                            isProical = true;
                                                            }

                                                            if (isProical)
                                                                QwestListText.text = H_Localization.GetTextLang(evn.NAME) + "\n\n";
                                                        }
                                                        else
                                                            if (cmd == 41)
                                                        {
                                                            if (evn.SCR[commands].visualComponent != null)
                                                                if (evn.SCR[commands].visualComponent.activeSelf)
                                                                {
                                                                    bool isProical = false;
                                                                    // Command 41 holds circles in param_vec3: x and y
                                                                    // are the centre and z the radius; a selection
                                                                    // within any circle replaces the text.
                                                                    for (int i = 0; i < evn.SCR[commands].param_vec3.Length; i++)
                                                                    {
                                                                        Vector2 foldVec2 = new Vector2(evn.SCR[commands].param_vec3[i].x, evn.SCR[commands].param_vec3[i].y);
                                                                        float distFood = H_math.FindDistance2D(new Vector2(MySelection.position.x, MySelection.position.z), foldVec2);

                                                                        if (distFood <= evn.SCR[commands].param_vec3[i].z)
                                                                        {
                                                                            isProical = true;
                                                                            break;
                                                                        }
                                                                    }

                                                                    if (isProical) QwestListText.text = H_Localization.GetTextLang(evn.NAME) + "\n\n";
                                                                }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Turning the popup off then on reruns its enable logic
                                        // even when it was already shown.
                                        if (QwestListText.text != "\n\n")
                                        {
                                            QwestList.gameObject.SetActive(false);
                                            QwestList.gameObject.SetActive(true);
                                            QwestListShadow.gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            QwestList.gameObject.SetActive(false);
                                            QwestListShadow.gameObject.SetActive(false);
                                        }
                                    }


                            // Up to three path points per frame, each 0.044 units from Drag_curr
                            // toward Drag_targ with up to 0.1 rad of random wobble. The y slot
                            // stores the sprite angle, -(degrees) + 90 plus an integer jitter of
                            // -10 to 9. When the 270-point buffer fills, the drag stops.
                            if (!GainEnding)
                                for (int i = 0; i < 3; i++)
                                {
                                    if (H_math.FindDistance2D(Drag_curr, Drag_targ) > 0.044f)
                                    {
                                        float AngleRAD = H_math.GetAngle2D(Drag_curr.x, Drag_curr.y, Drag_targ.x, Drag_targ.y) + UnityEngine.Random.Range(-0.1f, 0.1f);
                                        Vector2 MoveIt = new Vector2(H_math.RADsin(AngleRAD), H_math.RADcos(AngleRAD)) * 0.044f;
                                        Drag_curr -= MoveIt;
                                        MyWay[lastPointWrite] = new Vector3(Drag_curr.x, -(AngleRAD * 57.29578f) + 90 + UnityEngine.Random.Range(-10, 10), Drag_curr.y);
                                        WayPoints[lastPointWrite].transform.position = new Vector3(MyWay[lastPointWrite].x, 0, MyWay[lastPointWrite].z);
                                        WayPoints[lastPointWrite].transform.localRotation = Quaternion.Euler(0, 0, MyWay[lastPointWrite].y);
                                        WayPoints[lastPointWrite].gameObject.SetActive(true);
                                        WayPoints[lastPointWrite].sprite = NewPointWay;
                                        if (lastPointWrite < MyWay.Length - 1) lastPointWrite++; else { DraggingFlag = false; break; }
                                    }
                                    else
                                        if (!DraggingFlag) { MySelection.position = new Vector3(Drag_curr.x, 0, Drag_curr.y); GainEnding = true; }
                                }
                        }




                        // The marker walks the route only after the drag ends and while no blocked
                        // cell has stopped it.
                        if (SwimTo < lastPointWrite && !DraggingFlag && !wasBreakWhileDrag)
                        {
                            AnyMapMovement = true;

                            // Each active fight bar slows map travel by 20 percent and time by 13
                            // percent; two bars give 0.6 and 0.74 times.
                            float time_speed = AdvCnfg.MapSpeed_K * (H_Settings.MapSpeed+0.5f);
                            float ellegance_speed = (0.35f) * (H_Settings.MapSpeed + 0.5f);

                          
                            ellegance_speed *= 1f - Events.FightBAR_cnt * 0.2f;

                            time_speed *= 1f - Events.FightBAR_cnt * 0.13f;

                            DayProcAdd(AdvCnfg.Time_Speed * time_speed * Time.deltaTime, true);

                            Vector3 moveVec = new Vector3(ShipPointVirtual.x, 0, ShipPointVirtual.z);

                            Vector3 SliderVec = moveVec;
                            // Unit vector from the next path point to the marker; its components
                            // set the per-axis step sizes below.
                            SliderVec.x -= MyWay[SwimTo].x; SliderVec.z -= MyWay[SwimTo].z; SliderVec.y = 0; SliderVec.Normalize();

                            float FRMAngle = ShipPoint.localRotation.eulerAngles.z;
                            float ToAngle = -(H_math.GetAngle2D(0, 0, SliderVec.x, SliderVec.z) * 57.29578f) + 90;
                            H_math.AngularFlow_GRAD(ref FRMAngle, ToAngle);
                            ShipPoint.localRotation = Quaternion.Euler(0, 0, FRMAngle);


                            // A normalized vector has |x| + |z| of at least 1 unless Normalize
                            // returned zero, so this catches the marker already on the point and
                            // gives it a random direction so the step is not zero.
                            if (Mathf.Abs(SliderVec.x) + Mathf.Abs(SliderVec.z) < 0.2f)
                            {
                                SliderVec.x= UnityEngine.Random.Range(-0.5f, 0.5f);
                                SliderVec.z = UnityEngine.Random.Range(-0.5f, 0.5f);

                                SliderVec.Normalize();
                                Debug.Log("Antibag");
                            }



                            if (T_Core.MyShip != null)
                            {
                                // Base speed is sail HP ratio * 0.012 + 0.0035, so 0.0155 at full
                                // sails, then scaled by ship speed, travel speed, cargo factor and
                                // 0.2 + 0.8 * sail efficiency.
                                float speedK = ((float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get()) * 0.012f + 0.0035f;
                                speedK *= ConfigPanel.__Speed * ellegance_speed * ConfigPanel.GRUZOPODJOMmul * (0.2f+ConfigPanel.Efective_Parus*0.8f);
                                if (ConfigPanel.GRUZOPODJOMmul <= 0f) H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true, "notf_overload");
                                SliderVec *= speedK;


                                // Finds the nearest of every third fog tile to the next point; a
                                // visible tile slows travel by 1 - alpha * 0.75, so full fog gives
                                // 0.25.
                                float tileDist = 10000;
                                SpriteRenderer clearFog = null;
                                Vector3 ptM = MyWay[SwimTo];
                                for (int i = 0; i < FogOfWar.Length; i += 3)
                                {
                                    float thisDist = H_math.FindDistance3D(ptM, FogOfWar[i].transform.position);
                                    if (thisDist < tileDist)
                                    {
                                        tileDist = thisDist;
                                        clearFog = FogOfWar[i];
                                    }
                                }
                                float fogDown = 1;

                                if (clearFog.gameObject.activeSelf) fogDown = 1 - clearFog.color.a * 0.75f;

                                // The sum of the marker's world x and z is used as an angle; dxp
                                // runs from 0 to 1, so ds runs from 1.1 down to 0.6.
                                float posx = ShipPoint.transform.position.x * SCALE_COORD + ShipPoint.transform.position.z * SCALE_COORD;


                                float ds = 0;
                                float dxp = 1f - Mathf.Abs(Mathf.DeltaAngle(-ShipPoint.localRotation.eulerAngles.z - 90, posx)) / 180;
                                ds = 1f - dxp * 0.5f + 0.1f;

                                fogDown *= ds;

                                // A blocked cell on the next point clears the route and sets
                                // wasBreakWhileDrag instead of moving.
                                if (grid[WrldToGridX(MyWay[SwimTo].x), WrldToGridY(MyWay[SwimTo].z)] == 0)
                                {
                                    H_math.Fade(ref moveVec.x, MyWay[SwimTo].x, Mathf.Abs(SliderVec.x) * fogDown);
                                    H_math.Fade(ref moveVec.z, MyWay[SwimTo].z, Mathf.Abs(SliderVec.z) * fogDown);
                                }
                                else
                                {
                                    ClearMapTrack();
                                    wasBreakWhileDrag = true;
                                }
                            }



                            moveVec.y = 0;
                            ShipPointVirtual = moveVec;
                            // Two passes of (4 * p + v) / 5 move the drawn marker 36 percent of
                            // the remaining gap toward the logical position each frame.
                            Vector3 movePoint = ShipPoint.position;
                            movePoint = (movePoint * 4 + ShipPointVirtual) * 0.2f;
                            movePoint = (movePoint * 4 + ShipPointVirtual) * 0.2f;
                            ShipPoint.position = movePoint;


                            // A point counts as reached only when both coordinates equal it
                            // exactly; it is then marked passed and aligned with its neighbours,
                            // distance is counted, and reaching the last point saves the ship
                            // position.
                            if (moveVec.x == MyWay[SwimTo].x && moveVec.z == MyWay[SwimTo].z)
                            {
                                WayPoints[SwimTo].sprite = PassedPointWay;

                                if (SwimTo > 0 && SwimTo < lastPointWrite - 1)
                                {
                                    float RoAn = H_math.GetAngle2D(MyWay[SwimTo - 1].x, MyWay[SwimTo - 1].z, MyWay[SwimTo + 1].x, MyWay[SwimTo + 1].z) * 57.29578f;
                                    WayPoints[SwimTo].transform.localRotation = Quaternion.Euler(0, 0, -RoAn + 90);
                                }

                                Journal.Stat_Distance_Passed++;
                                SwimTo++;
                                if (SwimTo >= lastPointWrite)
                                {
                                    SaveShipCoord(CurrentMapNumber);
                                }
                            }
                        }


                    // After a block, once path building has finished, the route is cleared and
                    // SwimTo is set past lastPointWrite so no movement runs until a new drag
                    // resets it.
                    if (wasBreakWhileDrag && !DraggingFlag && GainEnding )
                    {
                        ClearMapTrack();
                        wasBreakWhileDrag = false;
                        SwimTo = lastPointWrite + 1;
                    }

            }




        if (FallowShip && MapShowed )
        {
            // The camera centres between the marker and the selection; ShowPoint overrides this
            // once and turns following off.
            H_camera.CurCamera.PaningX = (ShipPointVirtual.x + MySelection.transform.position.x) * 0.5f;
            H_camera.CurCamera.PaningZ = (ShipPointVirtual.z + MySelection.transform.position.z) * 0.5f;

            if (ShowPoint)
            {
                FallowShip = false;
                ShowPoint = false;
                H_camera.CurCamera.PaningX = PointToShow.x;
                H_camera.CurCamera.PaningZ = PointToShow.y - 0.045f;
            }
        }


            // With no button held, the zoom flag and delay are reset for the next press.
            if (!H_input.Downed[0] && !H_input.Downed[1])
            {
                wasCameraZoom = false;
                ZoomAwait = -0.1f;
            }



        // Cheat mode: holding LeftShift shows the cursor's map position in the date text;
        // releasing it moves the marker there and, in DEV_MODE, copies the map number and
        // coordinates to the clipboard.
        if (MapShowed)
            if (H_Core.CHEATS)
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.LeftShift))
                {
                    AnyMapMovement = true;
                    Vector3 zero = Vector3.zero;
                    float distanceGround = 0f;
                    Plane plane = new Plane(Vector3.up, new Vector3(0f, 0.01f, 0f));
                    Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                    if (plane.Raycast(ray, out distanceGround)) zero = ray.GetPoint(distanceGround);


                    DateOutput.text = "map=" + CurrentMapNumber.ToString() + "  " + zero.x.ToString("0.00") + "  " + zero.z.ToString("0.00");



                    if (Input.GetKeyUp(KeyCode.LeftShift))
                    {
                        if (H_Core.DEV_MODE) GUIUtility.systemCopyBuffer = CurrentMapNumber.ToString() + " " + zero.x.ToString("0.00") + " " + zero.z.ToString("0.00");

                        ShipPoint.position = new Vector3(zero.x, 0, zero.z);
                        ShipPointVirtual = new Vector3(zero.x, 0, zero.z);
                    }
                }
        #endregion
    }
}
