using UnityEngine;

/// <summary>
/// Loads a world map: its number (NewGlobalMap.CurrentMapNumber, saved), the 140x70 cell data
/// NewGlobalMap reads (grid blocks the route, waterIndex high water, pref* scenery and locations),
/// the map's start point, then the marker position and fog saved for that map.
/// Map data is the TextAsset "Maps/Map{n}", one record a line, blank tokens not allowed:
///   start x y            (map units; default 0 0)
///   cell x y grid water prefIndex rotate scale offX offY collider qUp qLeft qDown qRight location
/// (booleans 0/1, location "-" for none). Cells not listed are open sea.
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

		TextAsset txt = Resources.Load("Maps/Map" + mapIndex.ToString()) as TextAsset;
		if (txt != null)
			foreach (string line in txt.text.Split('\n'))
			{
				string[] t = line.Trim().Split(' ');
				if (t[0] == "start" && t.Length >= 3)
				{
					Ship_StartX = Flo(t[1]);
					Ship_StartY = Flo(t[2]);
				}
				else if (t[0] == "cell" && t.Length >= 16)
				{
					int x = Mathf.Clamp(int.Parse(t[1]), 0, 139);
					int y = Mathf.Clamp(int.Parse(t[2]), 0, 69);
					NewGlobalMap.grid[x, y] = int.Parse(t[3]);
					NewGlobalMap.waterIndex[x, y] = t[4] == "1";
					NewGlobalMap.prefIndex[x, y] = int.Parse(t[5]);
					NewGlobalMap.prefRotate[x, y] = int.Parse(t[6]);
					NewGlobalMap.prefScale[x, y] = Flo(t[7]);
					NewGlobalMap.prefOffsetX[x, y] = Flo(t[8]);
					NewGlobalMap.prefOffsetY[x, y] = Flo(t[9]);
					NewGlobalMap.prefCollider[x, y] = t[10] == "1";
					NewGlobalMap.prefQ_UP[x, y] = t[11] == "1";
					NewGlobalMap.prefQ_LEFT[x, y] = t[12] == "1";
					NewGlobalMap.prefQ_DOWN[x, y] = t[13] == "1";
					NewGlobalMap.prefQ_RGHT[x, y] = t[14] == "1";
					NewGlobalMap.prefLocation[x, y] = t[15] == "-" ? string.Empty : t[15];
				}
			}

		if (NewGlobalMap.singletone != null)
		{
			NewGlobalMap.singletone.LoadShipCoord(mapIndex);
			NewGlobalMap.LOAD_reveal_map(true);
		}
	}

	static float Flo(string s)
	{
		return float.Parse(s.Replace(H_Core.rep_it, H_Core.rep_on));
	}
}
