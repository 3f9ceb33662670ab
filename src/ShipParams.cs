/*
 * Holds one ship configuration as plain fields that ShipListLoader fills from the balancing file.
 * The defaults below remain for any field an entry does not set.
 */
using UnityEngine;

public class ShipParams : MonoBehaviour {
    public int MyArrayNumber;

    public string ID;
    public string NameLang;
    public int XP_and_POP;
    public int CaseIndex;

    public int CaseDecor;
    public int CaseColor;
    /// <summary>
    /// -1 stays in place when an entry sets no such decoration.
    /// </summary>
    public int dcr_nose=-1, dcr_bort=-1, dcr_watr=-1, dcr_aura=-1, dcr_ptch=-1;

    public int _PrecissionOnUs = 100;
    public int Fraction = -1;
    public int Herb;
    public Loot ShipLoot;

    public int Base_Speed, Base_Parus_Open;
    public int Base_Maneur;
    public int Base_Reload;
    public int Base_Precission;
    public int Base_Width;
    public int Base_Shoot_count;
    public int Base_Abord_min;
    public int Base_Abord_max;
    public int Base_Abord_rel;

    public int Base_Range;

    public int Base_DefCase;
    public int Base_DefTeam;
    public int Base_DefParu;
    
    public int Base_MaxHP_Case=10;
    public int Base_MaxHP_Paru=10;
    public int Base_MaxHP_Team=10;

    /// <summary>
    /// Four fixed slots filled in file order by the loader; slots it does not fill stay null.
    /// </summary>
    public Tovar [] ArtefactOnBoard=new Tovar[4];

    public Tovar Amunition_case;
    public Tovar Amunition_paru;
    public Tovar Amunition_team;
}
