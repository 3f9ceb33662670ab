using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A crew icon the player drags in the tavern. While a drag runs GlobalDrag is set, which stops
/// the panels' swipe detection. The distance dragged picks how many men of sys_MyTovar go (one
/// more each ManDistance pixels, up to those on the icon's side: the town's for the tavern's icons,
/// else the ship's), shown on the drag pricer. Dropping them on a drop_area moves them from the
/// icon's side: a ship's icon to the town or retrained to the same rank of another role, a tavern's
/// icon to the ship; any other drop moves nobody.
/// </summary>
public class Dragable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static bool GlobalDrag;
	public const float ManDistance = 40f;
	public Tovar sys_MyTovar;
	int count;

	public void OnBeginDrag(PointerEventData eventData)
	{
		GlobalDrag = true;
		count = 0;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (sys_MyTovar == null) return;
		Team_managment_new team = Team_managment_new.singletone;
		int where = InTavern ? Events.InTown_SAVEINDEX : 0;
		int have = ConfigPanel.GetTowarCountUNIVERSAL(sys_MyTovar._SysIndex, where);
		Vector2 moved = eventData.position - eventData.pressPosition;
		float countFloat = Mathf.Min(moved.magnitude / ManDistance, have);
		count = Mathf.CeilToInt(countFloat);
		team.ShowDragPricer(countFloat, count, sys_MyTovar, GetComponent<Image>().sprite, have, moved.x >= 0);
	}

	bool InTavern { get { return System.Array.IndexOf(Team_managment_new.singletone.team_rest, GetComponent<Image>()) >= 0; } }

	public void OnEndDrag(PointerEventData eventData)
	{
		GameObject over = eventData.pointerCurrentRaycast.gameObject;
		EndDrag(over != null ? over.GetComponent<drop_area>() : null, count);
	}

	public void EndDrag(drop_area area, int count)
	{
		GlobalDrag = false;
		Team_managment_new.singletone.HideDraggingPricer();
		if (area == null || sys_MyTovar == null || count < 1) return;
		int from = sys_MyTovar._SysIndex;
		int town = Events.InTown ? Events.InTown_SAVEINDEX : -1;
		bool tavern = InTavern;
		if (area.Drop_to_Town && town > 0 && !tavern)
		{
			if (ConfigPanel.DecTowarUNIVERSAL(from, count, 0)) ConfigPanel.AddTovarUNIVERSAL(from, count, town, false, false);
		}
		else if (area.Drop_to_My_Ship && town > 0 && tavern)
		{
			if (ConfigPanel.DecTowarUNIVERSAL(from, count, town)) ConfigPanel.AddTovarUNIVERSAL(from, count, 0, false, false);
		}
		else if ((area.ConvertTo_abord || area.ConvertTo_canon || area.ConvertTo_parus) && !tavern)
		{
			Tovar[] A = { TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5 };
			Tovar[] C = { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5 };
			Tovar[] P = { TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5 };
			Tovar[] to = area.ConvertTo_abord ? A : area.ConvertTo_canon ? C : P;
			for (int r = 0; r < 5; r++)
			{
				if ((sys_MyTovar == A[r] || sys_MyTovar == C[r] || sys_MyTovar == P[r]) && to[r] != sys_MyTovar)
				{
					if (ConfigPanel.DecTowarUNIVERSAL(from, count, 0)) ConfigPanel.AddTovarUNIVERSAL(to[r]._SysIndex, count, 0, false, false);
					break;
				}
			}
		}
		Team_managment_new.singletone.Refresh();
		Team_managment_new.singletone.RefreshTabern();
	}
}
