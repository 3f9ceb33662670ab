// The host's part of the scene: the world map, events, locations, sea and weather objects and their prefabs.
using UnityEngine;

public static class MapScene
{
	public static void Build(NewGlobalMap map, Events events, New_Event_Loader eventLoader, Location_Load location, SeaHeightGrid sea, SeaWaterAnim water, WeatherController weather)
	{
	}
}
