/*
 * Builds the global map's scripted events from a whitespace-separated text script. The script is
 * read from a file in dev mode or from a Resources text asset otherwise. A single pass over the
 * tokens creates one NewEvent per NEW_EVNT keyword and appends it to
 * Events.Singletone.NewEventsList. Each later keyword either appends a CMD to that event's SCR
 * array or, as a modifier, adds parameters to the command most recently appended. Some commands
 * also spawn hidden map markers under NewGlobalMap.singletone. A final pass resolves IF_DISABLE
 * targets by event ID across the whole list, so those targets may be declared later in the file.
 */
using UnityEngine;
using System;
using System.IO;


/// <summary>
/// Acts as the loader component. It runs once from Start, then turns its own GameObject off. The
/// prefabs, sprite arrays and lookup lists assigned to its fields in the scene supply everything
/// the parser instantiates or searches.
/// </summary>
public class New_Event_Loader : MonoBehaviour {


    /// <summary>
    /// Assigned in Start before the file is parsed. Other code can reach the loader, and its
    /// lastCreated event, through this field.
    /// </summary>
    public static New_Event_Loader singletone = null;


    /// <summary>
    /// The parser searches the children of this transform for a Tovar component whose _ID matches a
    /// script word. Depending on the keyword, it stores either the child's index, in the reward and
    /// gather commands, or the Tovar itself, in IF_EQUIPED, SALE and IF_GEATHER_PORT. Reordering
    /// these children changes the meaning of stored indices.
    /// </summary>
    public Transform TovarList;
    /// <summary>
    /// The prefab cloned once per NEW_EVNT. It must carry a NewEvent component, because the clone
    /// is read through GetComponent and used immediately.
    /// </summary>
    public GameObject Event_HOLDER;

    /// <summary>
    /// The marker prefab for point commands. The code reads a PointOnMap and a SpriteRenderer from
    /// it. It also indexes up to child 2, so the prefab needs at least three children for
    /// WAIT_RUN_FORT.
    /// </summary>
    public GameObject Event_Point_Prefab;
	/// <summary>
	/// Cloned for visible IF_VISIT_AREA and IF_LEAVE_AREA circles. Its SpriteRenderer colour is
	/// changed for leave areas.
	/// </summary>
	public GameObject Event_Radial_Prefab; //globus radial
    /// <summary>
    /// Indexed by literal positions 0 to 10, chosen from marker words such as _ship (6) or _map
    /// (10). The array must hold at least 11 sprites, or a matching marker throws.
    /// </summary>
    public Sprite[] Points_View_List;  
    public Sprite[] Points_View_Small; 

    /// <summary>
    /// The parser searches the children of this transform for a Loot component whose ID equals the
    /// word after "loot:" in a TEAM_* modifier.
    /// </summary>
    public Transform LootList;
    public Transform ShipEnemyList;

    /// <summary>
    /// This is static, so it keeps counting across every LoadEventFile call and every loader
    /// instance. It is used here only to give each spawned event holder a distinct GameObject name.
    /// </summary>
    public static int EveIDFill = 0;

    /// <summary>
    /// Points to the event whose NEW_EVNT was read most recently. Every other keyword writes into
    /// this event, so a keyword appearing before the first NEW_EVNT dereferences null.
    /// </summary>
    public NewEvent lastCreated = null;

    /// <summary>
    /// Holds the Resources asset in non-dev mode. It stays null in dev mode, where alltext is used
    /// instead.
    /// </summary>
    private TextAsset asset = null;
    private string alltext = null;
    
    /// <summary>
    /// Setting the singleton before parsing means the loader is reachable while events are built.
    /// The object is deactivated only after loading finishes, so its Start body runs once.
    /// NewGlobalMap.singletone, Events.Singletone and ShipListLoader.SingletoneEnemy must already
    /// be assigned, since the parser uses all three.
    /// </summary>
    private void Start()
    {
        singletone = this;
        LoadEventFile("Events_NEW");
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Parses one script file named without extension and appends its events to the global list. It
    /// does not clear the list first, so calling it again adds further events beside the existing
    /// ones.
    /// </summary>
    public void LoadEventFile(string Filename)
    {
        // Both sources are cleared first, so the check below sees only what this call loaded.
        alltext = null;
        asset = null;

        if (H_Core.DEV_MODE)
        {
            // Dev mode reads a .txt file by relative path from the working directory, for example
            // BalancingDevMode/Events_NEW.txt for the name used by Start.
            alltext = System.IO.File.ReadAllText("BalancingDevMode/" + Filename + ".txt");
            if (alltext == null)
            {
                Debug.Log("no such balancing file");
            }
        }
        else
        {
            // Non-dev mode loads a TextAsset by resource name without extension. A missing
            // resource or a wrong type yields null through the "as" cast.
            asset = Resources.Load(Filename) as TextAsset;
            if (asset == null)
            {
                Debug.Log("no such file");
            }
        }

        Debug.Log("parse");
        // Stops parsing when neither source produced text. Nothing is created or changed on this
        // path.
        if (alltext == null & asset == null)
            return;
        // These locals carry state across iterations. paramCountInt is the index in
        // lastCreated.SCR of the command just created, which modifier keywords such as TEAM_ENEMY,
        // LOCATION or SALE write into. paramCountStr is only a scratch length for appending to one
        // parameter array.
        string[] words = null;
        
        int paramCountInt = 0;
        int paramCountStr = 0;

        NewEvent tempEV = null;

        // Selects what a reward or gather command refers to. The value -100 means nothing was
        // found, -2 stands for the word piastr, -1 for gold, and 0 or more is a child index in
        // TovarList.
        int SELL_WHAT = -100;

        bool STOPWORD_clear_load = false;

        // Numbers the DO_REVARD commands that follow a WAIT_ACCEPT, which resets it to 0. For
        // example, WAIT_ACCEPT followed by three DO_REVARD lines stores reward indices 0, 1 and 2.
        int index_of_revard = 0;
        if (H_Core.DEV_MODE)
        {
            // Windows line ends are normalised, then the text is split on space, tab and newline.
            // Repeated separators produce empty tokens, which match no case and are passed over.
            words = alltext.Replace("\r\n", "\n").Split(new char[] { ' ', '\t', '\n' });
        }
        else
        {
            words = asset.text.Replace("\r\n", "\n").Split(new char[] { ' ', '\t', '\n' });
        }
        // The loop advances one token at a time. Argument tokens read at i+1, i+2 and so on are
        // not skipped, so each argument is visited next and falls through the switch unless it
        // happens to equal a keyword. Reading past the end of a truncated last line throws
        // IndexOutOfRangeException.
        for (int i = 0; i < words.Length; i++)
        {
            switch (words[i])
            {
                case "NEW_EVNT":
                    GameObject emptyE = Instantiate(Event_HOLDER) as GameObject;
                    // The name is "NE", the running counter, "=" and the event ID. For example,
                    // with EveIDFill at 3 and ID abc the name becomes NE3=abc.
                    emptyE.name = "NE" + EveIDFill.ToString() + "=" + words[i + 1];
                    // Events are parented under the global map transform, then placed at a fixed
                    // local offset along z.
                    emptyE.transform.parent = NewGlobalMap.singletone.transform;
                    emptyE.transform.localPosition = new Vector3(0, 0, 3.743271f);

                    EveIDFill++;

                    lastCreated = emptyE.GetComponent<NewEvent>();
                    
                    // The word after NEW_EVNT is the event ID. NAME defaults to it until a
                    // CUSTOM_NAME keyword overrides it.
                    lastCreated.ID = words[i + 1];
                    lastCreated.IS_LEGEND = false;
                    lastCreated.NAME = lastCreated.ID;

                    // EXE is built with an initial value of 0 and a key formed from the ID plus a
                    // suffix. debug_EXE copies its value at load time.
                    lastCreated.EXE = new int_z(0,lastCreated.ID+"x");
                    lastCreated.debug_EXE = lastCreated.EXE.Get();

                    // Starts with no commands. Each command keyword grows SCR by one element, so
                    // commands run in the order they appear in the file.
                    lastCreated.SCR = new CMD[0];

                    // Fills NewQwestInJournal through LOAD_bool with a key built from the event
                    // ID, passing false as the last argument.
                    H_Core.LOAD_bool(lastCreated.ID + "nj", ref lastCreated.NewQwestInJournal, false);

                    // Two more per-event int_z values are built with initial value 0 and ID-based
                    // keys. Because every key is derived from the ID, two events sharing an ID
                    // share these keys.
                    lastCreated.DaysTo_Block = new int_z(0, lastCreated.ID + "dtb");
                    lastCreated.DaysTo_Unblock = new int_z(0, lastCreated.ID + "dtu");


                    // Here paramCountInt briefly holds the global list length, for use as an
                    // append index. The next command keyword overwrites it with an index into this
                    // event's SCR.
                    paramCountInt = Events.Singletone.NewEventsList.Length;
                    Array.Resize(ref Events.Singletone.NewEventsList, paramCountInt + 1);
                    // The event joins the global list as soon as its NEW_EVNT is read. Lookups by
                    // event ID inside the loop therefore find only events declared earlier in the
                    // file, or loaded by earlier calls.
                    Events.Singletone.NewEventsList[paramCountInt] = lastCreated;
                    break;
                case "enabled": 
                    // ENABLE uses the bare event ID as its key, starting at 1 here and at 0 for
                    // "disabled".
                    lastCreated.ENABLE = new int_z(1, lastCreated.ID);
                    break;
                case "disabled":
                    lastCreated.ENABLE = new int_z(0, lastCreated.ID);
                    break;
                // This reads ENABLE, so "enabled" or "disabled" must come before isLegend in the
                // event. Otherwise ENABLE is still unset when the cheat check runs.
                case "isLegend":
                    lastCreated.IS_LEGEND = true;
                    if (H_Core.CHEATS && lastCreated.ENABLE.Get() == 0)
                    {
                        lastCreated.ENABLE.Set(1);
                    }
                    break;
                case "isQuest":
                    lastCreated.HAVE_QWEST = true;
                    break;
                case "CUSTOM_NAME":
                    lastCreated.NAME = words[i + 1];
                    break;
                // A WAIT is command code 1 with the WAIT flag and a single int. For example, WAIT
                // 30 stores [30], which becomes [12] when H_Core.CHEATS caps values above 12.
                case "WAIT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 1;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    // A freshly constructed CMD must expose empty, non-null parameter arrays.
                    // Every append reads their Length directly before resizing.
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 12)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 12;
                    }
                    // The key combines the event ID, this command's index in SCR and a suffix.
                    // Inserting or removing an earlier command in the script shifts the key of
                    // every later command.
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0, lastCreated.ID + paramCountInt.ToString()+"w");
                    break;
                
                // IF_WAIT parses exactly like WAIT and uses the same code 1. It differs only in
                // setting the IF flag instead of WAIT, and its save key uses the same suffix.
                case "IF_WAIT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 1;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 12)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 12;
                    }
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0, lastCreated.ID + paramCountInt.ToString() + "w");
                    break;

                // Code 77 carries both WAIT and IF. Four ints are read from the following words,
                // the fourth stored plus 100, and an optional fifth int is stored plus 200.
                case "WAITIF_NEW_FIGHT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 77;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 3]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    // The offsets keep the values apart in one int array. For example,
                    // WAITIF_NEW_FIGHT 1 2 3 4 5 _ship 10 20 stores [1,2,3,104,205].
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 4])+100;

                    // NEED_ADD is the offset of the marker word. It is 5 when only four ints are
                    // given and moves to 6 when the word at i+5 parses as an int.
                    int NEED_ADD = 5;
                    int tempint = -1;
                    if (int.TryParse(words[i + 5], out tempint))
                    {
                        NEED_ADD = 6;
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = tempint+200;
                    }

                    // A marker word is optional. Without one of these four words, no map point is
                    // created and the two coordinate words are not read.
                    if (words[i + NEED_ADD] == "_ship" | words[i + NEED_ADD] == "_monstr" | words[i + NEED_ADD] == "_skull" | words[i+NEED_ADD] == "_chest")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                        // Each coordinate string has H_Core.rep_it replaced by H_Core.rep_on
                        // before parsing. The result becomes param_flo[0] and param_flo[1], the x
                        // and z of the point.
                        lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + NEED_ADD+1].Replace(H_Core.rep_it,H_Core.rep_on));
                        paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + NEED_ADD+2].Replace(H_Core.rep_it,H_Core.rep_on));

                        GameObject gOP = null;

                        gOP = Instantiate(Event_Point_Prefab) as GameObject;

                        lastCreated.SCR[paramCountInt].visualComponent = gOP;
                        gOP.transform.parent = NewGlobalMap.singletone.transform;

                        // These coordinates are used as world position directly. WAIT_VISIT_CIRCLE
                        // divides by NewGlobalMap.SCALE_COORD instead.
                        gOP.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_flo[0], 0, lastCreated.SCR[paramCountInt].param_flo[1]);

                        // The 90 degree x rotation lays the sprite flat on the map plane.
                        gOP.transform.rotation = Quaternion.Euler(90f, 0f, 0f);


                        // Markers start hidden, and their children are switched off below.
                        // Whatever shows them later finds the event and command through the
                        // PointOnMap links set next.
                        gOP.SetActive(false);

                        // These back-links let the marker identify its event and the command index
                        // within SCR. mypos repeats the placement x and z.
                        gOP.GetComponent<PointOnMap>().MyEvent = lastCreated;
                        gOP.GetComponent<PointOnMap>().MyCMDindex = paramCountInt;
                        gOP.GetComponent<PointOnMap>().mypos = new Vector2(lastCreated.SCR[paramCountInt].param_flo[0], lastCreated.SCR[paramCountInt].param_flo[1]);

                        for (int k = 0; k < gOP.transform.childCount; k++)
                        {
                            gOP.transform.GetChild(k).gameObject.SetActive(false);
                        }

                        // Picks the marker sprite by word: _ship uses element 6, _monstr 7, _skull
                        // 8 and _chest 9 of Points_View_List.
                        if (words[i + NEED_ADD] == "_ship")
                        {
                            gOP.GetComponent<SpriteRenderer>().sprite = Points_View_List[6];
                        }
                        else if (words[i + NEED_ADD] == "_monstr")
                        {
                            gOP.GetComponent<SpriteRenderer>().sprite = Points_View_List[7];
                        }
                        else if (words[i + NEED_ADD] == "_skull")
                        {
                            gOP.GetComponent<SpriteRenderer>().sprite = Points_View_List[8];
                        }
                        else if (words[i + NEED_ADD] == "_chest")
                        {
                            gOP.GetComponent<SpriteRenderer>().sprite = Points_View_List[9];
                        }
                    }
                    break;
                // TEAM_ENEMY is a modifier. It appends to the command at paramCountInt, so it must
                // follow the command it belongs to, such as a WAITIF_NEW_FIGHT. Team value 1 is
                // stored, and the ship is looked up by ID among the children of
                // ShipListLoader.SingletoneEnemy.
                case "TEAM_ENEMY":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_ship_team.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship_team,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_ship_team[paramCountStr] = 1;
                    for (int j = 0; j < ShipListLoader.SingletoneEnemy.transform.childCount; j++)
                    {
                        // Only the first child whose ShipParams.ID matches is taken. When no child
                        // matches, param_ship gets no entry for this line.
                        if (ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>().ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_ship.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_ship[paramCountStr] = ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>();
                            break;
                        }
                    }
                    // A loot slot is always appended, null by default. When the next two words are
                    // "loot:" and an ID found in LootList, the slot holds that Loot. For example,
                    // TEAM_ENEMY brig loot: box1 adds one team entry, one ship if brig exists, and
                    // one loot slot.
                    paramCountStr = lastCreated.SCR[paramCountInt].param_loot.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_loot,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = null;
                    if (words[i + 2] == "loot:")
                    {
                        for (int j = 0; j < LootList.childCount; j++)
                        {
                            if (LootList.GetChild(j).GetComponent<Loot>().ID == words[i + 3])
                            {
                                lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = LootList.GetChild(j).GetComponent<Loot>();
                                break;
                            }
                        }
                    }

                    break;
                // This works like TEAM_ENEMY but stores team value 2. The ship is also searched in
                // the SingletoneEnemy list.
                case "TEAM_ENEMY_OF_ENEMY":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_ship_team.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship_team,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_ship_team[paramCountStr] = 2;
                    for (int j = 0; j < ShipListLoader.SingletoneEnemy.transform.childCount; j++)
                    {
                        if (ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>().ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_ship.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_ship[paramCountStr] = ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>();
                            break;
                        }
                    }
                    paramCountStr = lastCreated.SCR[paramCountInt].param_loot.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_loot,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = null;
                    if (words[i + 2] == "loot:")
                    {
                        for (int j = 0; j < LootList.childCount; j++)
                        {
                            if (LootList.GetChild(j).GetComponent<Loot>().ID == words[i + 3])
                            {
                                lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = LootList.GetChild(j).GetComponent<Loot>();
                                break;
                            }
                        }
                    }

                    break;
                // This stores team value 0. The ship ID is still resolved against the
                // SingletoneEnemy children, the same list the other TEAM keywords use.
                case "TEAM_ALLAY":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_ship_team.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship_team,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_ship_team[paramCountStr] = 0;
                    for (int j = 0; j < ShipListLoader.SingletoneEnemy.transform.childCount; j++)
                    {
                        if (ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>().ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_ship.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_ship,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_ship[paramCountStr] = ShipListLoader.SingletoneEnemy.transform.GetChild(j).GetComponent<ShipParams>();
                            break;
                        }
                    }
                    paramCountStr = lastCreated.SCR[paramCountInt].param_loot.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_loot,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = null;
                    if (words[i + 2] == "loot:")
                    {
                        for (int j = 0; j < LootList.childCount; j++)
                        {
                            if (LootList.GetChild(j).GetComponent<Loot>().ID == words[i + 3])
                            {
                                lastCreated.SCR[paramCountInt].param_loot[paramCountStr] = LootList.GetChild(j).GetComponent<Loot>();
                                break;
                            }
                        }
                    }

                    break;

                // Code 7 is an IF with one int, capped at 2 under H_Core.CHEATS. Its int_z is
                // keyed by ID, command index and suffix.
                case "IF_KILL_HERE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 7;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "wtb");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 2)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 2;
                    }
                    break;
                // Code 14 is an IF with one int, given no cheat cap, and its own save key suffix.
                case "IF_ABRD_HERE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 14;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0, lastCreated.ID + paramCountInt.ToString() + "abh");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    break;
                // Code 9 is a WAIT. Resetting index_of_revard here numbers the DO_REVARD commands
                // that follow from 0. The word after the keyword goes to param_str, and param_bool
                // starts with a single false.
                case "WAIT_ACCEPT":
                    index_of_revard = 0;
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 9;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_bool.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_bool,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_bool[paramCountStr] = false;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 1];

                    // The words at i+2 and i+3 are checked independently, and each match appends a
                    // mode. For example, WAIT_ACCEPT q1 will_recive select_revard gives param_int
                    // [1,2], while WAIT_ACCEPT q1 with neither word gives an empty array.
                    if (words[i + 2] == "will_recive")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 1;
                    }
                    if (words[i + 3] == "will_recive")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 1;
                    }

                    if (words[i + 2] == "select_revard")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 2;
                    }
                    if (words[i + 3] == "select_revard")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 2;
                    }

                    // Only events already flagged by isLegend get this int_z. isLegend must
                    // therefore come before WAIT_ACCEPT in the event, or param_journ_save stays
                    // unset.
                    if (lastCreated.IS_LEGEND)
                    {
                        lastCreated.SCR[paramCountInt].param_journ_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "jl");
                    }
                    break;
                // Code 78 is a WAIT. param_int is [n,-1], where the -1 is a slot a later
                // "fraction" word may replace. param_str holds the word at i+2, and three floats
                // follow.
                case "WAIT_VISIT_CIRCLE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 78;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = -1;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 2];
                   
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on));
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on));
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo, paramCountStr + 1);
                    // param_flo ends with three values, of which only the first two are used here,
                    // as x and z.
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 5].Replace(H_Core.rep_it,H_Core.rep_on));

                    GameObject CircleP = null;

                    CircleP = Instantiate(Event_Point_Prefab) as GameObject;

                    lastCreated.SCR[paramCountInt].visualComponent = CircleP;
                    CircleP.transform.parent = NewGlobalMap.singletone.transform;

                    // Unlike other point commands, this divides by NewGlobalMap.SCALE_COORD. If
                    // SCALE_COORD were 10, for example, script coordinates 500 and 300 would place
                    // the marker at world x 50, z 30.
                    CircleP.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_flo[0] / NewGlobalMap.SCALE_COORD, 0, lastCreated.SCR[paramCountInt].param_flo[1] / NewGlobalMap.SCALE_COORD);

                    CircleP.transform.rotation = Quaternion.Euler(90f, 0f, 0f);


                    CircleP.SetActive(false);

                    CircleP.GetComponent<PointOnMap>().MyEvent = lastCreated;
                    CircleP.GetComponent<PointOnMap>().MyCMDindex = paramCountInt;
                    CircleP.GetComponent<PointOnMap>().mypos = new Vector2(lastCreated.SCR[paramCountInt].param_flo[0] / NewGlobalMap.SCALE_COORD, lastCreated.SCR[paramCountInt].param_flo[1] / NewGlobalMap.SCALE_COORD);

                    for (int j = 0; j < CircleP.transform.childCount; j++)
                    {
                        CircleP.transform.GetChild(j).gameObject.SetActive(false);
                    }

                    // The marker word is fixed at i+6: _fort uses element 4, _ship 6, _monstr 7,
                    // _skull 8, _chest 9 and _map 10. Any other word leaves the prefab's own
                    // sprite.
                    if (words[i + 6] == "_fort")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[4];
                    }
                   
                    else
                    if (words[i + 6] == "_ship")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[6];
                    }
                    else if(words[i+6] == "_monstr")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[7];
                    }
                    else if(words[i+6] == "_skull")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[8];
                    }
                    else if(words[i+6] == "_chest")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[9];
                    }
                    else if(words[i+6] == "_map")
                    {
                        CircleP.GetComponent<SpriteRenderer>().sprite = Points_View_List[10];
                    }


                    // When the word at i+7 is "fraction", the next int replaces the -1 in
                    // param_int[1]. Child 0 then shows NewGlobalMap.singletone.FractionFlags at
                    // that index, shrunk to 0.8 of its scale and moved 0.15 left in local x.
                    if (words[i + 7] == "fraction")
                    {
                        int indexFrac = int.Parse(words[i + 8]);
                        lastCreated.SCR[paramCountInt].param_int[1] = indexFrac;
                        CircleP.transform.GetChild(0).gameObject.SetActive(true);
                        CircleP.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[indexFrac];
                        CircleP.transform.GetChild(0).transform.localScale *= 0.8f;
                        CircleP.transform.GetChild(0).transform.localPosition -= new Vector3(0.15f,0,0);
                    }
                    break;

                // Each branch here depends on H_Core.ENABLED_GOLD. When it is on, every line
                // becomes its own code 11 DO command holding [what, amount, reward index].
                case "DO_REVARD":
                    if (H_Core.ENABLED_GOLD)
                    {
                        paramCountInt = lastCreated.SCR.Length;
                        Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                        lastCreated.SCR[paramCountInt] = new CMD();
                        lastCreated.SCR[paramCountInt].cmd = 11;
                        lastCreated.SCR[paramCountInt].DO = true;
                        SELL_WHAT = -100;
                        if (words[i + 1] == "piastr")
                        {
                            SELL_WHAT = -2;
                        }
                        else if (words[i + 1] == "gold")
                        {
                            SELL_WHAT = -1;
                        }
                        else
                            for (int ii = 0; ii < TovarList.childCount; ii++)
                            {
                                if (TovarList.GetChild(ii).GetComponent<Tovar>()._ID == words[i + 1])
                                {
                                    SELL_WHAT = ii;
                                    break;
                                }
                            }

                        // An unknown item word shows a message and still leaves the new command in
                        // SCR, with an empty param_int.
                        if (SELL_WHAT != -100)
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_int[paramCountStr] = SELL_WHAT;

                            paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                            paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_int[paramCountStr] = index_of_revard;
                            index_of_revard++;
                        }
                        else
                        {
                            H_Message.ShowMessage(words[i + 1] + " not found", "ok", null);
                        }
                    }
                    else
                        if (words[i + 1] == "gold")
                        {
                            lastCreated.SCR[paramCountInt].param_int[1] += int.Parse(words[i + 2])*80;
                        }
                        else
                        {
                            // The remaining words repeat the gold-enabled parsing. The gold test
                            // in this copy cannot match, because gold lines were taken by the
                            // branch above.
                            paramCountInt = lastCreated.SCR.Length;
                            Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                            lastCreated.SCR[paramCountInt] = new CMD();
                            lastCreated.SCR[paramCountInt].cmd = 11;
                            lastCreated.SCR[paramCountInt].DO = true;
                            SELL_WHAT = -100;
                            if (words[i + 1] == "piastr")
                            {
                                SELL_WHAT = -2;
                            }
                            else if (words[i + 1] == "gold")
                            {
                                SELL_WHAT = -1;
                            }
                            else
                                for (int ii = 0; ii < TovarList.childCount; ii++)
                                {
                                    if (TovarList.GetChild(ii).GetComponent<Tovar>()._ID == words[i + 1])
                                    {
                                        SELL_WHAT = ii;
                                        break;
                                    }
                                }

                            if (SELL_WHAT != -100)
                            {
                                paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                                Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                                lastCreated.SCR[paramCountInt].param_int[paramCountStr] = SELL_WHAT;

                                paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                                Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                                lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                                paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                                Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                                lastCreated.SCR[paramCountInt].param_int[paramCountStr] = index_of_revard;
                                index_of_revard++;
                            }
                            else
                            {
                                H_Message.ShowMessage(words[i + 1] + " not found", "ok", null);
                            }
                        }

                    break;

                // Code 17 accepts only item IDs, with no piastr or gold. It stores [item index,
                // amount] and then a reference to the event named at i+3.
                case "DO_REVARD_PORT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 17;
                    lastCreated.SCR[paramCountInt].DO = true;
                    SELL_WHAT = -100;

                    for (int ii = 0; ii < TovarList.childCount; ii++)
                    {
                        if (TovarList.GetChild(ii).GetComponent<Tovar>()._ID == words[i + 1])
                        {
                            SELL_WHAT = ii;
                            break;
                        }
                    }


                    if (SELL_WHAT != -100)
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = SELL_WHAT;

                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                        // The event ID is matched against the global list as it stands at this
                        // token. An event declared later in the file is not found, and param_event
                        // then stays empty.
                        foreach (NewEvent en in Events.Singletone.NewEventsList)
                        {
                            if (en.ID == words[i + 3])
                            {
                                paramCountStr = lastCreated.SCR[paramCountInt].param_event.Length;
                                Array.Resize(ref lastCreated.SCR[paramCountInt].param_event,paramCountStr+1);
                                lastCreated.SCR[paramCountInt].param_event[paramCountStr] = en;
                                break;
                            }
                        }


                    }
                    else
                    {
                        H_Message.ShowMessage(words[i + 1] + " not found", "ok", null);
                    }

                    break;

                // Code 12 is a DO with two ints copied verbatim from the next two words.
                case "DO_FRAC_RATE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 12;
                    lastCreated.SCR[paramCountInt].DO = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    break;

                // Code 20 stores only the target ID string. The loop after parsing turns it into
                // an event reference, so the target may appear anywhere in the file.
                case "IF_DISABLE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 20;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 1];

                    break;

                // The day, hour and month range checks each store two ints from the following
                // words. Day uses code 21, hour code 3 and month code 22.
                case "IF_DAY_FROM_TO":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 21;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    break;

                case "IF_HOUR_FROM_TO":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 3;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    break;
                case "IF_MONTH_FROM_TO":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 22;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    break;



                // Code 23 stores three ints from the following three words.
                case "IF_FRAC_RATE_FROM_TO":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 23;
                    lastCreated.SCR[paramCountInt].IF = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 3]);

                    break;
                // Code 24 stores the matching Tovar component itself rather than its index. An
                // unknown ID leaves param_tovar empty.
                case "IF_EQUIPED":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 24;
                    lastCreated.SCR[paramCountInt].IF = true;


                    SELL_WHAT = -100;

                    for (int ii = 0; ii < TovarList.childCount; ii++)
                    {
                        if (TovarList.GetChild(ii).GetComponent<Tovar>()._ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_tovar.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_tovar,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_tovar[paramCountStr] = TovarList.GetChild(ii).GetComponent<Tovar>();
                            break;
                        }
                    }

                    break;
                // Code 27 has two ints, the second capped at 1 under H_Core.CHEATS, and an int_z
                // keyed by ID, command index and suffix.
                case "IF_ABRD_GLOB":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 27;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "ag");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 1)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 1;
                    }
                    break;

                // Code 29 has the same layout as IF_ABRD_GLOB, but its second int is capped at 2
                // under cheats and its key suffix differs.
                case "IF_KILL_GLOB":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 29;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0, lastCreated.ID + paramCountInt.ToString() + "kf");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 2)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 2;
                    }
                    break;

                // Code 30 has the same layout again, with its second int capped at 1 under cheats.
                case "IF_KILL_FORT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 30;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0, lastCreated.ID + paramCountInt.ToString() + "fk");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);
                    if (H_Core.CHEATS && lastCreated.SCR[paramCountInt].param_int[paramCountStr] > 1)
                    {
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = 1;
                    }
                    break;

                // Code 31 stores the target event ID as a string. When the next word is ON_DAYS,
                // the following int is appended to param_int, which otherwise stays empty.
                case "DO_ENABLE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 31;
                    lastCreated.SCR[paramCountInt].DO = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 1];
                    if (words[i + 2] == "ON_DAYS")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 3]);
                    }
                    break;

                // Code 32 mirrors DO_ENABLE, with the same optional ON_DAYS int.
                case "DO_DISABLE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 32;
                    lastCreated.SCR[paramCountInt].DO = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 1];
                    if (words[i + 2] == "ON_DAYS")
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 3]);
                    }
                    break;

                // Code 33 carries a single int.
                case "DO_LOAD_MAP":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 33;
                    lastCreated.SCR[paramCountInt].DO = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    break;

                // Code 34 reads a marker word at i+1, an int at i+2 and raw x and z at i+3 and
                // i+4. Unlike WAIT_VISIT_CIRCLE, the coordinates are not divided by SCALE_COORD.
                case "WAIT_RUN_TOWN":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 34;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on));
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on));

                    GameObject gOP2 = null;

                    gOP2 = Instantiate(Event_Point_Prefab) as GameObject;

                    lastCreated.SCR[paramCountInt].visualComponent = gOP2;
                    gOP2.transform.parent = NewGlobalMap.singletone.transform;

                    gOP2.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_flo[0], 0, lastCreated.SCR[paramCountInt].param_flo[1]);

                    gOP2.transform.rotation = Quaternion.Euler(90f, 0f, 0f);


                    gOP2.SetActive(false);

                    gOP2.GetComponent<PointOnMap>().MyEvent = lastCreated;
                    gOP2.GetComponent<PointOnMap>().MyCMDindex = paramCountInt;
                    gOP2.GetComponent<PointOnMap>().mypos = new Vector2(lastCreated.SCR[paramCountInt].param_flo[0], lastCreated.SCR[paramCountInt].param_flo[1]);

                    for (int k = 0; k < gOP2.transform.childCount; k++)
                    {
                        gOP2.transform.GetChild(k).gameObject.SetActive(false);
                    }

                    // Town markers map to elements 0 to 3 by star count, from _town*** to _town,
                    // and _monstr maps to 7. These comparisons are exact string matches on the
                    // whole token.
                    if (words[i + 1] == "_town***")
                    {
                        gOP2.GetComponent<SpriteRenderer>().sprite = Points_View_List[0];
                    }
                    else
                    if (words[i + 1] == "_town**")
                    {
                        gOP2.GetComponent<SpriteRenderer>().sprite = Points_View_List[1];
                    }
                    else
                    if (words[i + 1] == "_town*")
                    {
                        gOP2.GetComponent<SpriteRenderer>().sprite = Points_View_List[2];
                    }
                    else
                    if (words[i + 1] == "_town")
                    {
                        gOP2.GetComponent<SpriteRenderer>().sprite = Points_View_List[3];
                    }
                    else
                    if (words[i + 1] == "_monstr")
                    {
                        gOP2.GetComponent<SpriteRenderer>().sprite = Points_View_List[7];
                    }


                    // The -1 appended here becomes param_int[1] and is kept unless "fraction"
                    // follows the coordinates. In that case the flag on child 0 is shown at its
                    // original scale and position.
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = -1;
                    if (words[i + 5] == "fraction")
                    {
                        int indexFrac = int.Parse(words[i + 6]);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = indexFrac;
                        gOP2.transform.GetChild(0).gameObject.SetActive(true);
                        gOP2.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[indexFrac];
                    }
                    break;


                // LOCATION is a modifier on the current command. It sets param_strLOC and always
                // appends one float. A word that fails TryParse appends 0, because TryParse sets
                // its out value to 0 on failure.
                case "LOCATION":
                    lastCreated.SCR[paramCountInt].param_strLOC = words[i + 1];
                    float flresult = 0f;
                    if (float.TryParse(words[i + 2], out flresult))
                    {

                    }
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = flresult;
                    break;

                // This is stored on the event itself, not on any command.
                case "SAVE_INDEX":
                    lastCreated.SaveIndex = int.Parse(words[i + 1]);
                    break;

                // PRICE replaces param_int_save on the current command with an int_z whose initial
                // value is the price. The key uses the event ID plus a suffix and no command
                // index, so every PRICE in one event shares a key.
                case "PRICE":
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(int.Parse(words[i + 1]),lastCreated.ID + "pr");
                    break;
                // Each SERV_* modifier appends a service code string to the current command's
                // param_str: repair "1", equip "2", storage "4", market "5" and tabern "6".
                case "SERV_REPAIR":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = "1";
                    break;
                case "SERV_EQUIP":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = "2";
                    break;
                case "SERV_STORAGE":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = "4";
                    break;
                case "SERV_MARKET":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = "5";
                    break;
                case "SERV_TABERN":
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = "6";
                    break;

                // SALE appends the matching Tovar to the current command's param_tovar. An unknown
                // ID adds nothing and shows no message.
                case "SALE":
                    SELL_WHAT = -100;
                    for (int j = 0; j < TovarList.childCount; j++)
                    {
                        if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_tovar.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_tovar,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_tovar[paramCountStr] = TovarList.GetChild(j).GetComponent<Tovar>();
                            break;
                        }
                    }
                    break;

                // Code 19 stores [what, amount], using the same piastr, gold and item encoding as
                // DO_REVARD. Unlike DO_REVARD, an unknown word is stored as -100 without a
                // message.
                case "IF_GEATHER":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 19;
                    lastCreated.SCR[paramCountInt].IF = true;

                    SELL_WHAT = -100;
                    if (words[i + 1] == "piastr")
                    {
                        SELL_WHAT = -2;
                    }
                    else if (words[i + 1] == "gold")
                    {
                        SELL_WHAT = -1;
                    }
                    else
                        for (int j = 0; j < TovarList.childCount; j++)
                        {
                            if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == words[i + 1])
                            {
                                SELL_WHAT = j;
                                break;
                            }
                        }
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = SELL_WHAT;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);
                    break;

                // Code 35 fills its parameters only inside the item match: the Tovar, the amount
                // and the event named at i+3. An unknown item leaves the command with all arrays
                // empty.
                case "IF_GEATHER_PORT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 35;
                    lastCreated.SCR[paramCountInt].IF = true;
                    for (int j = 0; j < TovarList.childCount; j++)
                    {
                        if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_tovar.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_tovar,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_tovar[paramCountStr] = TovarList.GetChild(j).GetComponent<Tovar>();
                            SELL_WHAT = j;

                            paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                            // Like the other event lookups inside the loop, this sees only events
                            // already in the global list at this point.
                            foreach (NewEvent en in Events.Singletone.NewEventsList)
                            {
                                if (en.ID == words[i + 3])
                                {
                                    paramCountStr = lastCreated.SCR[paramCountInt].param_event.Length;
                                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_event,paramCountStr+1);
                                    lastCreated.SCR[paramCountInt].param_event[paramCountStr] = en;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                    break;
                // Code 36 gets both its event reference and its save int_z only when the event ID
                // at i+1 is found. Otherwise param_int_save stays unset.
                case "IF_VISIT_NPC":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 36;
                    lastCreated.SCR[paramCountInt].IF = true;
                    foreach (NewEvent en in Events.Singletone.NewEventsList)
                    {
                        if (en.ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_event.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_event,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_event[paramCountStr] = en;
                            lastCreated.SCR[paramCountInt].param_int_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "ma");
                            break;
                        }
                    }
                    break;

                // Code 37 holds one int and an int_z keyed by ID, command index and suffix.
                case "IF_VISIT_TOWNS":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 37;
                    lastCreated.SCR[paramCountInt].IF = true;
                    lastCreated.SCR[paramCountInt].param_int_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "mt");
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    break;

                // TOWN is a modifier. Each matching line appends an event reference, the word at
                // i+2 and one bool. The bool's key includes the command index and the current bool
                // count, so for event e and command 4 the third TOWN uses e, tv, 4 and 2 joined.
                case "TOWN":
                    foreach (NewEvent en in Events.Singletone.NewEventsList)
                    {
                        if (en.ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_event.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_event,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_event[paramCountStr] = en;

                            paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 2];

                            bool tempBOOL = false;

                            H_Core.LOAD_bool(lastCreated.ID + "tv" + paramCountInt.ToString() + lastCreated.SCR[paramCountInt].param_bool.Length.ToString(), ref tempBOOL, false);

                            paramCountStr = lastCreated.SCR[paramCountInt].param_bool.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_bool,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_bool[paramCountStr] = tempBOOL;
                            break;
                        }
                    }
                    break;

                // Code 38 also marks the event as having a quest, the same flag isQuest sets, and
                // stores the word after it.
                case "DO_WRITE_QUEST_TASK":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 38;
                    lastCreated.SCR[paramCountInt].DO = true;
                    lastCreated.HAVE_QWEST = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_str.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_str,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_str[paramCountStr] = words[i + 1];

                    break;
                // Code 301 is a DO with no parameters.
                case "DO_WRITE_QUEST_TASK_EMPTY":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 301;
                    lastCreated.SCR[paramCountInt].DO = true;

                    break;
                // Code 40 stores an event reference and an int, and both are added only when the
                // event ID at i+1 is already loaded.
                case "DO_SET_PRICE":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 40;
                    lastCreated.SCR[paramCountInt].DO = true;
                    foreach (NewEvent en in Events.Singletone.NewEventsList)
                    {
                        if (en.ID == words[i + 1])
                        {
                            paramCountStr = lastCreated.SCR[paramCountInt].param_event.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_event,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_event[paramCountStr] = en;

                            paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                            Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                            lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 2]);

                            break;
                        }
                    }
                    break;
                // Consecutive IF_VISIT_AREA lines merge. When the current command is already code
                // 41, this line adds another x, y, radius triple to it rather than creating a new
                // command. The first int at i+1 of such a continuation line is not read.
                case "IF_VISIT_AREA":
                    if (lastCreated.SCR.Length > 0 && lastCreated.SCR[paramCountInt].cmd == 41)
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_vec3.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_vec3,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_vec3[paramCountStr] = new Vector3(float.Parse(words[i + 2].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on)));


                        // Extra circles follow the first line's visibility. If that line was not
                        // invisible, a radial is created as an active child of the first circle,
                        // so it appears whenever that circle does.
                        if (lastCreated.SCR[paramCountInt].param_bool[0])
                        {
                            GameObject GR_G = Instantiate(Event_Radial_Prefab) as GameObject;
                            float testf = lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].z;
                            // The third vector component is the radius, and the sprite scale is
                            // the radius times 0.81. A radius of 5 gives a scale of 4.05.
                            testf *= 0.81f;
                            GR_G.transform.localScale = new Vector3(testf, testf, testf);
                            GR_G.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].x, 0, lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].y);

                            GR_G.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
                            GR_G.transform.parent = lastCreated.SCR[paramCountInt].visualComponent.transform;
                            
                            GR_G.SetActive(true);
                        }
                    }
                    else
                    {
                        // A new code 41 command stores param_int [a,b] from i+1 and i+5, the area
                        // from i+2 to i+4 as a Vector3, and an int_z keyed by ID, index and
                        // suffix.
                        paramCountInt = lastCreated.SCR.Length;
                        Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                        lastCreated.SCR[paramCountInt] = new CMD();
                        lastCreated.SCR[paramCountInt].cmd = 41;
                        lastCreated.SCR[paramCountInt].IF = true;
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                        paramCountStr = lastCreated.SCR[paramCountInt].param_vec3.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_vec3,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_vec3[paramCountStr] = new Vector3(float.Parse(words[i + 2].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on)));
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        // For example, IF_VISIT_AREA 1 10 20 5 2 stores param_int [1,2] and area
                        // (10,20,5), and places a circle at world x 10, z 20 with scale 4.05.
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 5]);
                        lastCreated.SCR[paramCountInt].param_int_save = new int_z(0,lastCreated.ID + paramCountInt.ToString() + "vex");
                        paramCountStr = lastCreated.SCR[paramCountInt].param_bool.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_bool,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_bool[paramCountStr] = true;
                        // The word "invisible" at i+6 clears param_bool[0], so no radial is
                        // spawned for this command or for merged lines after it.
                        if (words[i + 6] == "invisible")
                        {
                            lastCreated.SCR[paramCountInt].param_bool[0] = false;
                        }
                        if (lastCreated.SCR[paramCountInt].param_bool[paramCountStr])
                        {
                            GameObject GR_G = Instantiate(Event_Radial_Prefab) as GameObject;
                            lastCreated.SCR[paramCountInt].visualComponent = GR_G;
                            GR_G.transform.parent = NewGlobalMap.singletone.transform;
                            GR_G.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_vec3[0].x, 0, lastCreated.SCR[paramCountInt].param_vec3[0].y);
                            float testf = lastCreated.SCR[paramCountInt].param_vec3[0].z;
                            testf *= 0.81f;
                            GR_G.transform.localScale = new Vector3(testf, testf, testf);
                            GR_G.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

                            // The first radial becomes the command's visualComponent and starts
                            // hidden.
                            GR_G.SetActive(false);
                        }
                    }
                    break;
                // Code 42 follows the same merge rule as IF_VISIT_AREA but holds only one int. The
                // "invisible" word is checked at i+5, and no save int_z is created.
                case "IF_LEAVE_AREA":
                    if (lastCreated.SCR.Length > 0 && lastCreated.SCR[paramCountInt].cmd == 42)
                    {
                        paramCountStr = lastCreated.SCR[paramCountInt].param_vec3.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_vec3,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_vec3[paramCountStr] = new Vector3(float.Parse(words[i + 2].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on)));


                        if (lastCreated.SCR[paramCountInt].param_bool[0])
                        {
                            GameObject GR_G = Instantiate(Event_Radial_Prefab) as GameObject;
                            float testf = lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].z;
                            testf *= 0.81f;
                            GR_G.transform.localScale = new Vector3(testf, testf, testf);
                            GR_G.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].x, 0, lastCreated.SCR[paramCountInt].param_vec3[paramCountStr].y);
                            GR_G.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
                            // Leave areas are tinted with this fixed colour, which sets them apart
                            // from visit areas drawn with the prefab's own colour.
                            GR_G.GetComponent<SpriteRenderer>().color = new Color32(94, 29, 0, 255);
                            GR_G.transform.parent = lastCreated.SCR[paramCountInt].visualComponent.transform;

                            GR_G.SetActive(true);
                        }
                    }
                    else
                    {
                        paramCountInt = lastCreated.SCR.Length;
                        Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                        lastCreated.SCR[paramCountInt] = new CMD();
                        lastCreated.SCR[paramCountInt].cmd = 42;
                        lastCreated.SCR[paramCountInt].IF = true;
                        paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                        paramCountStr = lastCreated.SCR[paramCountInt].param_vec3.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_vec3,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_vec3[paramCountStr] = new Vector3(float.Parse(words[i + 2].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(words[i + 4].Replace(H_Core.rep_it,H_Core.rep_on)));

                        paramCountStr = lastCreated.SCR[paramCountInt].param_bool.Length;
                        Array.Resize(ref lastCreated.SCR[paramCountInt].param_bool,paramCountStr+1);
                        lastCreated.SCR[paramCountInt].param_bool[paramCountStr] = true;
                        if (words[i + 5] == "invisible")
                        {
                            lastCreated.SCR[paramCountInt].param_bool[0] = false;
                        }
                        if (lastCreated.SCR[paramCountInt].param_bool[paramCountStr])
                        {
                            GameObject GR_G = Instantiate(Event_Radial_Prefab) as GameObject;
                            lastCreated.SCR[paramCountInt].visualComponent = GR_G;

                            GR_G.transform.parent = NewGlobalMap.singletone.transform;
                            GR_G.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_vec3[0].x, 0, lastCreated.SCR[paramCountInt].param_vec3[0].y);
                            float testf = lastCreated.SCR[paramCountInt].param_vec3[0].z;
                            testf *= 0.81f;
                            GR_G.transform.localScale = new Vector3(testf, testf, testf);
                            GR_G.GetComponent<SpriteRenderer>().color = new Color32(94, 29, 0, 255);
                            GR_G.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

                            GR_G.SetActive(false);
                        }
                    }
                    break;

                // Code 303 is a DO with no parameters.
                case "___LOOP___":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 303;
                    lastCreated.SCR[paramCountInt].DO = true;
                    break;

                // Code 321 reads an int, then raw x and z. It always uses sprite element 4 and
                // disables the renderer on child 2. The optional fraction at i+4 and i+5 replaces
                // param_int[1] and shrinks and shifts the flag as WAIT_VISIT_CIRCLE does.
                case "WAIT_RUN_FORT":
                    paramCountInt = lastCreated.SCR.Length;
                    Array.Resize(ref lastCreated.SCR, paramCountInt + 1);
                    lastCreated.SCR[paramCountInt] = new CMD();
                    lastCreated.SCR[paramCountInt].cmd = 321;
                    lastCreated.SCR[paramCountInt].WAIT = true;
                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = int.Parse(words[i + 1]);
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 2].Replace(H_Core.rep_it,H_Core.rep_on));
                    paramCountStr = lastCreated.SCR[paramCountInt].param_flo.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_flo, paramCountStr + 1);
                    lastCreated.SCR[paramCountInt].param_flo[paramCountStr] = float.Parse(words[i + 3].Replace(H_Core.rep_it,H_Core.rep_on));

                    GameObject gOP4 = null;

                    gOP4 = Instantiate(Event_Point_Prefab) as GameObject;

                    lastCreated.SCR[paramCountInt].visualComponent = gOP4;
                    gOP4.transform.parent = NewGlobalMap.singletone.transform;

                    gOP4.transform.position = new Vector3(lastCreated.SCR[paramCountInt].param_flo[0], 0, lastCreated.SCR[paramCountInt].param_flo[1]);

                    gOP4.transform.rotation = Quaternion.Euler(90f, 0f, 0f);


                    gOP4.SetActive(false);

                    gOP4.GetComponent<PointOnMap>().MyEvent = lastCreated;
                    gOP4.GetComponent<PointOnMap>().MyCMDindex = paramCountInt;
                    gOP4.GetComponent<PointOnMap>().mypos = new Vector2(lastCreated.SCR[paramCountInt].param_flo[0], lastCreated.SCR[paramCountInt].param_flo[1]);

                    for (int k = 0; k < gOP4.transform.childCount; k++)
                    {
                        gOP4.transform.GetChild(k).gameObject.SetActive(false);
                    }

                    gOP4.GetComponent<SpriteRenderer>().sprite = Points_View_List[4];
                    // Child 2 is switched off by the loop above, and its renderer is also disabled
                    // here. It stays invisible even if the child is reactivated later.
                    gOP4.transform.GetChild(2).GetComponent<SpriteRenderer>().enabled = false;

                    paramCountStr = lastCreated.SCR[paramCountInt].param_int.Length;
                    Array.Resize(ref lastCreated.SCR[paramCountInt].param_int,paramCountStr+1);
                    lastCreated.SCR[paramCountInt].param_int[paramCountStr] = -1;
                    if (words[i + 4] == "fraction")
                    {
                        int indexFrac = int.Parse(words[i + 5]);
                        lastCreated.SCR[paramCountInt].param_int[paramCountStr] = indexFrac;
                        gOP4.transform.GetChild(0).gameObject.SetActive(true);
                        gOP4.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[indexFrac];
                        gOP4.transform.GetChild(0).transform.localScale *= 0.8f;
                        gOP4.transform.GetChild(0).transform.localPosition -= new Vector3(0.15f, 0, 0);
                    }
                    break;

                // Everything after this stop word is ignored. Events and commands read before it
                // stay loaded.
                case "END_______________LOADING":
                    STOPWORD_clear_load = true;
                    break;
            }

            // The break inside the switch only leaves the switch. This check leaves the token loop
            // once the stop word has been seen.
            if (STOPWORD_clear_load)
            {
                break;
            }
        }

        // Resolves every code 20 command by comparing param_str[0] with each event ID, now that
        // all events exist. It walks the whole global list, so a second LoadEventFile call also
        // re-resolves commands from earlier calls and appends another entry to their param_event.
        foreach (NewEvent en in Events.Singletone.NewEventsList)
        {
            for (int j = 0; j<en.SCR.Length; j++)
            {
                if (en.SCR[j].cmd == 20) //if disable
                {
                    foreach (NewEvent en2 in Events.Singletone.NewEventsList)
                    {
                        // The first event with a matching ID is taken. An ID that matches no event
                        // leaves param_event empty.
                        if (en2.ID == en.SCR[j].param_str[0])
                        {
                            paramCountStr = en.SCR[j].param_event.Length;
                            Array.Resize(ref en.SCR[j].param_event, paramCountStr+1);
                            en.SCR[j].param_event[paramCountStr] = en2;
                            break;
                        }
                    }
                }
            }
            
        }



    }
}
