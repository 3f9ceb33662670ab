/// <summary>
/// Holds the data for one command entry: an integer code in cmd, four flags, and parameter arrays
/// typed by kind. Each array field starts as an empty array rather than null, so code can check
/// Length directly. The int_z and GameObject fields start unset.
/// </summary>
public class CMD
{
    public bool IF;
    public bool WAIT;
    public bool PassThisIF;
    public bool DO;
    public int cmd;
    public string[] param_str = new string[0];
    public string param_strLOC;
    public float[] param_flo = new float[0];
    public UnityEngine.Vector3[] param_vec3 = new UnityEngine.Vector3[0];
    public bool[] param_bool = new bool[0];
    public int[] param_int = new int[0];
    public ShipParams[] param_ship = new ShipParams[0];    //параметры корабля
    public int[] param_ship_team = new int[0];
    public Loot[] param_loot = new Loot[0];
    public int_z param_int_save;
    public int_z param_journ_save;
    public Tovar[] param_tovar = new Tovar[0];
    public NewEvent[] param_event = new NewEvent[0];
    public UnityEngine.GameObject visualComponent;
    public UnityEngine.GameObject microLocation;
}
