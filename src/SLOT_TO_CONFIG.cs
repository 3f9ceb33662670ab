using UnityEngine;

/// <summary>
/// Slot-to-config markers: dont_show is the "no list item" index.
/// </summary>
public static class SLOT_TO_CONFIG
{
	public const int dont_show = -1;
}
