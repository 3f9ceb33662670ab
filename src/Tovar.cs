/*
 * Holds one kind of goods as plain public fields that TowarListLoad fills by reflection: each
 * name=value pair of a list line sets the field of exactly that name, so renaming a field breaks
 * every line using it.
 */
using UnityEngine;

/// <summary>
/// One kind of goods, on a child of ConfigPanel.TowarsList; _SysIndex is its child index.
/// _Mass is in hundredths of a hold unit; _ArtefCulldown and _ShootZone_PrecisTime in 0.1 s.
/// Built by TowarListLoad from Resources/TowarList.
/// </summary>
public class Tovar : MonoBehaviour
{
	/// <summary>
	/// Goods refer to each other by this value; if two lines share an _ID, the later line wins the
	/// lookup.
	/// </summary>
	public string _ID = "";
	public string _Desc = "";
	public AWE_global.SlotType _Type = AWE_global.SlotType.NONE;
	/// <summary>
	/// Set from the parent's child count right after parenting, so on an empty list the first line
	/// gets 0.
	/// </summary>
	public int _SysIndex;
	public int _UnvrsalSysIndex;
	public int _PerkSlotCategory;
	public bool _CantThrowAway;
	public bool _LostOnDefeat;
	public int _IconID = -1;
	public Sprite spriteIcon;
	public Tovar GetIconHere;

	public int_z _Price = new int_z(0);
	public int_z _Price_Premium = new int_z(0);
	public int_z _Price_SELL = new int_z(0);
	/// <summary>
	/// Listed as comma-separated _ID values, which may name goods on later lines, since all IDs are
	/// gathered first.
	/// </summary>
	public Tovar[] _Price_TOW = new Tovar[0];
	public int_z[] _Price_TOW_cnt = new int_z[0];

	public int _Mass;
	public int _TrumExtension;
	public int _TeamMAX;
	public int _PrecissionOnUs;
	public int _LootSearching;
	public int _Speed;
	public int _Maneur;
	public int _ParusOpening;
	public int _ArtefMagicMax;
	public int _ReqEffect_pars;
	public int _ReqEffect_case;
	public int _Def_pars;
	public int _Def_team;
	public int _Def_case;
	public int _RepairCase;
	public int _RepairPars;
	public int _CaseHP;
	public int _ParuHP;
	public int _TeamHP;
	public int _AbordReload;
	public int _AbordDamage_min;
	public int _AbordDamage_max;
	public int _CanonsShootCount;
	public int _Precision;
	public int _ShootZone_PrecisTime;
	public int _ShootZone_Wide;
	public int _TeamXP;
	public int _distance;
	public int _ReloadSpeed;
	public int _Rotate_speed;
	public int _Rotate_limit;
	public int _ScanSpeed;
	public string _ScanPARAMS = "";
	public int _ArtefEnergyCost;
	public int _ArtefMagicPow;
	public int _ArtefCulldown;
	public int _damage_case;
	public int _damage_parus;
	public int _damage_team;
	public int _damage_TYPE;
	public int _Zoom;
	public int _SlotParus;
	public int _SlotCase;
	public int _SlotCanon;
}
