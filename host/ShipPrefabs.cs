// The host's part of the scene: the ship prefab and the prefabs that ships and fights instantiate.
using UnityEngine;

public static class ShipPrefabs
{
	public static void Build(T_Core core)
	{
	}
}
