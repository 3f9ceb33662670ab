using UnityEngine;

/// <summary>
/// Loads a world map: its number (NewGlobalMap.CurrentMapNumber, saved), the 140x70 cell data
/// NewGlobalMap reads (open sea: no blocked cells, scenery or cell locations; the towns and other
/// locations come from the events), the start point, then the marker position and fog saved for that map.
/// </summary>
public class MapLoader : MonoBehaviour
{
	public static MapLoader singletone;
	public static float Ship_StartX, Ship_StartY;

	void Awake()
	{
		singletone = this;
	}

	void Start()
	{
		int map = 0;
		H_Core.LOAD_int("mapCurN", ref map, 0);
		LOAD_MAP(map);
	}

	public void LOAD_MAP(int mapIndex)
	{
		NewGlobalMap.CurrentMapNumber = mapIndex;
		H_Core.SAVE_int("mapCurN", mapIndex);

		for (int x = 0; x < 140; x++)
			for (int y = 0; y < 70; y++)
			{
				if (NewGlobalMap.prefGO[x, y] != null) DestroyImmediate(NewGlobalMap.prefGO[x, y]);
				NewGlobalMap.grid[x, y] = 0;
				NewGlobalMap.waterIndex[x, y] = false;
				NewGlobalMap.prefIndex[x, y] = 0;
				NewGlobalMap.prefRotate[x, y] = 0;
				NewGlobalMap.prefScale[x, y] = 1f;
				NewGlobalMap.prefOffsetX[x, y] = 0f;
				NewGlobalMap.prefOffsetY[x, y] = 0f;
				NewGlobalMap.prefCollider[x, y] = false;
				NewGlobalMap.prefQ_UP[x, y] = NewGlobalMap.prefQ_LEFT[x, y] = NewGlobalMap.prefQ_DOWN[x, y] = NewGlobalMap.prefQ_RGHT[x, y] = false;
				NewGlobalMap.prefLocation[x, y] = string.Empty;
			}
		Ship_StartX = 0f;
		Ship_StartY = 0f;

		if (NewGlobalMap.singletone != null)
		{
			NewGlobalMap.singletone.LoadShipCoord(mapIndex);
			NewGlobalMap.LOAD_reveal_map(true);
		}
	}
}
