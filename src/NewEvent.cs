/*
 * A Unity component that only stores data for one event: its identifiers, flags, int_z counters
 * and its commands in SCR.
 */
using UnityEngine;

public class NewEvent : MonoBehaviour
{

    public string ID;
    public string NAME;
    public int_z ENABLE;
    public bool IS_LEGEND;
    public bool HAVE_QWEST;
    public int_z DaysTo_Block;
    public int_z DaysTo_Unblock;
    public int SaveIndex = -1;

    public int SET_EXE = -1;

    public bool NewQwestInJournal;


    public int_z EXE;
    public int debug_EXE;

    public bool Answer_FORVARD;
    public bool Answer_BACK;

    /// <summary>
    /// Has no initializer, so SCR stays null until it is assigned, unlike the empty parameter
    /// arrays inside each CMD.
    /// </summary>
    public CMD[] SCR;

    public GameObject loadedLocation;
}
