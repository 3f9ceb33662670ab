using UnityEngine;

/// <summary>
/// Shared goods categories and the hull chosen from the store list.
/// Order matters: 0-7 are the eight hold tabs (Trum_managment_new), ordinary goods lie below
/// plant_Sunflower, the decor kinds run from decor_nose to decor_patch, and the misc range runs
/// from MusicDisk_new to RedO. Parus, Case and Canons are the sail, hull and cannon slot kinds.
/// </summary>
public static class AWE_global
{
	public enum SlotType
	{
		Parus, Case, Canons, Canonballs, Guns, Zoom, Artefact, NONE,
		Bullets, Officer_Parus, Officer_Canon, Officer_Abordage,
		Team_Parus, Team_Canon, Team_Abordage, Team_wunded, XP_poin,
		plant_Sunflower, SHIP, Fraction, Flag, Herb, Case_color,
		decor_nose, decor_bort, decor_aura, decor_water, decor_patch,
		MusicDisk_new, RedO,
		ALL, ALL_decor
	}

	public static int_z ShipFromStoreList;
}
