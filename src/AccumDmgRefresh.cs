using UnityEngine;

/// <summary>
/// Sea music: Play_Discover_Music picks one of the open-sea tracks (the ones the map, 2 and 11,
/// and the towns, 3 and 6..10, leave free) when the ship goes back out to sail.
/// </summary>
public class AccumDmgRefresh : MonoBehaviour
{
	private static readonly int[] DiscoverTracks = { 0, 1, 4, 5 };

	public static void Play_Discover_Music()
	{
		H_Sound_Music.playTrack(DiscoverTracks[Random.Range(0, DiscoverTracks.Length)]);
	}
}
