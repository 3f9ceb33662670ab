using UnityEngine;

/// <summary>
/// One loot table: parallel arrays of goods index (-1 piastres, -2 gold, else a TowarsList child),
/// amount range and chance in percent. Filled by TowarLootLoad.
/// </summary>
public class Loot : MonoBehaviour
{
	public string ID;
	public int[] TowarIndex = new int[0];
	public int[] TowarMin = new int[0];
	public int[] TowarMax = new int[0];
	public int[] TowarChance = new int[0];
}
