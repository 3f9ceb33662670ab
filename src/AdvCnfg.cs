/*
 * Holds the game's balance numbers and a few shared static values, and reads the respawn point
 * from saved data through H_Core when the class is first used.
 */
using UnityEngine;

/// <summary>
/// Balance constants, the respawn point (last tavern town, loaded from its saves) and the last
/// visited town.
/// </summary>
public static class AdvCnfg
{
	public const int Starter_GOL = 10;
	public const int Starter_PIA = 500;
	public const int Starter_YEAR = 1650;
	public const int Starter_MNTH = 5;
	public const int Starter_DAY = 1;

	public static int OpenSlotPrc1 = 300;
	public static int OpenSlotPrc2 = 1500;
	public static int OpenSlotPrc3 = 5;
	public static float MulPriceRepair = 0.5f;
	public static float MulPriceRepairPremium = 0.01f;
	public static int PortEnterPrice = 200;
	public static int_z Frac_town_acces = new int_z(-250);

	public static int frac_points = 20;
	public static int frac_points_allay = 10;
	public static int PercentKill = 30;
	public static float LosePiaPerc = 20f;
	public static float DistanceEtalon = 4f;
	public static float MapSpeed_K = 1f;
	public static float Time_Speed = 1f;

	/// <summary>
	/// These initializers run once, in textual order, on first use of the class; saves written
	/// later reach these fields only if other code assigns them.
	/// </summary>
	public static float Respoun_X = Load("nrespCrdX");
	public static float Respoun_Y = Load("nrespCrdY");
	public static int Respoun_Map = LoadMap();
	public static bool RequirePortEnter;
	public static string LastVisitedTown = "-";

	/// <summary>
	/// v starts at the same value passed as the default, so the result equals that default whether
	/// or not the loader writes v.
	/// </summary>
	static float Load(string key) { float v = 0f; H_Core.LOAD_float(key, ref v, 0f); return v; }
	static int LoadMap() { int v = -1; H_Core.LOAD_int("nrespMpn", ref v, -1); return v; }
}
