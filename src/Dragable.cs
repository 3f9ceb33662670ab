using UnityEngine;

/// <summary>
/// A crew icon the player drags in the tavern. While a drag runs GlobalDrag is set, which stops
/// the panels' swipe detection. Dropping one man (sys_MyTovar) on a drop_area moves him between
/// the ship's hold and the town, or retrains him to the same rank of another role.
/// </summary>
public class Dragable : MonoBehaviour
{
	public static bool GlobalDrag;
	public Tovar sys_MyTovar;

	public void BeginDrag()
	{
		GlobalDrag = true;
	}

	public void EndDrag(drop_area area)
	{
		GlobalDrag = false;
		if (area == null || sys_MyTovar == null) return;
		int from = sys_MyTovar._SysIndex;
		int town = Events.InTown ? Events.InTown_SAVEINDEX : -1;
		if (area.Drop_to_Town && town > 0)
		{
			if (ConfigPanel.DecTowarUNIVERSAL(from, 1, 0)) ConfigPanel.AddTovarUNIVERSAL(from, 1, town, false, false);
		}
		else if (area.Drop_to_My_Ship && town > 0)
		{
			if (ConfigPanel.DecTowarUNIVERSAL(from, 1, town)) ConfigPanel.AddTovarUNIVERSAL(from, 1, 0, false, false);
		}
		else if (area.ConvertTo_abord || area.ConvertTo_canon || area.ConvertTo_parus)
		{
			Tovar[] A = { TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5 };
			Tovar[] C = { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5 };
			Tovar[] P = { TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5 };
			Tovar[] to = area.ConvertTo_abord ? A : area.ConvertTo_canon ? C : P;
			for (int r = 0; r < 5; r++)
			{
				if ((sys_MyTovar == A[r] || sys_MyTovar == C[r] || sys_MyTovar == P[r]) && to[r] != sys_MyTovar)
				{
					if (ConfigPanel.DecTowarUNIVERSAL(from, 1, 0)) ConfigPanel.AddTovarUNIVERSAL(to[r]._SysIndex, 1, 0, false, false);
					break;
				}
			}
		}
		if (Team_managment_new.singletone != null) Team_managment_new.singletone.Refresh();
	}
}
