/*
 * Makes an event marker on the global map clickable only while the player's ship sits on it.
 * FixedUpdate turns on the collider and click highlight when the ship is within 0.1 of mypos. Init
 * sets a click handler on the H_UI_button once. The handler reads the command at MyCMDindex in
 * MyEvent and, for a few commands, resets high water, settles the fight bar and calls
 * Ship_Map_TimeGoStop.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointOnMap : MonoBehaviour
{
	private void Start()
	{
		this.Init();
	}

	public void Init()
	{
		// Inited lets Init run from elsewhere before Start without setting the delegate a second
		// time.
		if (!this.Inited)
		{
			this.Inited = true;
			base.GetComponent<H_UI_button>().DelegateAction = delegate()
			{
				// A click is ignored unless the ship is on the point and no result window,
				// message, menu or pause is active.
				if (this.ClickHighlight.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !H_Menu.singletone.Menu.activeSelf && !H_Core.Pause)
				{
					int cmd = this.MyEvent.SCR[this.MyCMDindex].cmd;
					// Only commands 77, 78, 34 and 321 react; any other command does nothing.
					if (cmd == 77 || cmd == 78 || cmd == 34 || cmd == 321)
					{
						if (cmd == 34 || cmd == 321)
						{
							this.MyEvent.Answer_FORVARD = true;
							SeaWaterAnim.singletone.SetHighWater(false);
							Events.HighWATER = false;
							Events.TargHightWATER = false;
							Events.WaterChanger = 0.9f;
						}
						if (cmd == 34)
						{
							PointOnMap.ClickedTown = true;
						}
						bool state = false;
						// Command 77 clears the three fight bar slots if any are counted, then
						// passes Ship_Map_TimeGoStop a callback that re-enables MyEvent's point.
						if (cmd == 77)
						{
							if (Events.FightBAR_cnt != 0)
							{
								Events.FightBAR_cnt = 0;
								Events.Singletone.FightBAR_icon[0].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[0].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[0] = -145f;
								Events.Singletone.FightBAR_icon[1].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[1].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[1] = -145f;
								Events.Singletone.FightBAR_icon[2].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[2].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[2] = -145f;
							}
							H_Core.H_delegate action = delegate()
							{
								Events.Singletone.NEW_DisablingEnablingEventsPoint(this.MyEvent, true, false);
							};
							NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(action);
						}
						else
						{
							if (cmd != 34)
							{
								// Triggers the first visible fight bar whose skip colour differs
								// from skipAllay1 and stops there. Command 34 skips this step, so
								// state stays false and the bars are always cleared.
								for (int i = 0; i < 3; i++)
								{
									if (Events.Singletone.FightBAR[i].activeSelf && Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
									{
										state = true;
										Events.Singletone.FightBarAct(i);
										break;
									}
								}
							}
							// For example, command 321 with FightBAR_cnt at 2 and bar 1 triggered
							// leaves the bars alone and skips the time call.
							if (Events.FightBAR_cnt == 0 || !state)
							{
								Events.FightBAR_cnt = 0;
								Events.Singletone.FightBAR_icon[0].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[0].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[0] = -145f;
								Events.Singletone.FightBAR_icon[1].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[1].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[1] = -145f;
								Events.Singletone.FightBAR_icon[2].GetComponent<Button>().interactable = false;
								Events.Singletone.FightBAR_auto[2].SetActive(false);
								Events.Singletone.FightBAR_appearTARG[2] = -145f;
								if (cmd == 77)
								{
									H_Core.H_delegate action2 = delegate()
									{
										Events.Singletone.NEW_DisablingEnablingEventsPoint(this.MyEvent, true, false);
									};
									NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(action2);
								}
								else
								{
									NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(null);
								}
							}
						}
					}
				}
			};
		}
	}

	private void OnEnable()
	{
		this.ClickHighlight.SetActive(false);
		this.MapHighlight.SetActive(false);
	}

	private void FixedUpdate()
	{
		float num = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), this.mypos);
		// The collider and click highlight switch together, so the point can be clicked only
		// within 0.1 of the ship.
		this.MyCollision.enabled = (num < 0.1f);
		this.ClickHighlight.SetActive(num < 0.1f);
	}

	public bool Inited;

	public NewEvent MyEvent;

	public GameObject ClickHighlight;

	public GameObject MapHighlight;

	public Collider MyCollision;

	public Vector2 mypos;

	public static bool ClickedTown = false;

	public int MyCMDindex = -1;
}
