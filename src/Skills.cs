/*
 * Twelve static skill values, each created when the class is first used, from a start value of 0
 * and its own key string.
 */
using UnityEngine;

/// <summary>
/// Captain's skill levels, each a saved protected int (0 on a fresh profile).
/// </summary>
public static class Skills
{
	/// <summary>
	/// All twelve key strings differ from one another, so no two skills share a key.
	/// </summary>
	public static int_z SailSpeed = new int_z(0, "sklSpd");
	public static int_z SailManeur = new int_z(0, "sklMan");
	public static int_z ArtefEnerg = new int_z(0, "sklAEn");
	public static int_z ArtefPower = new int_z(0, "sklAPw");
	public static int_z AbordDef = new int_z(0, "sklADf");
	public static int_z AbordDmg = new int_z(0, "sklADm");
	public static int_z ShootDstn = new int_z(0, "sklDst");
	public static int_z ShootPrec = new int_z(0, "sklPrc");
	public static int_z HealAuto = new int_z(0, "sklHAu");
	public static int_z HealChnc = new int_z(0, "sklHCh");
	public static int_z RepairLim = new int_z(0, "sklRLm");
	public static int_z RepairVal = new int_z(0, "sklRVl");
}
