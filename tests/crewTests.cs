using System.Linq;
using Xunit;

// J18 crew, J19 faction window and J32 crew drag, in the free town (faction 4, tavern) beside the ship's start.
public class CrewTests
{
	// Into town_free: its map marker lies 0.05 east of the ship's start, a fifth of a pixel right of the screen centre.
	const string InTown = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;mouse 960.2 540 down;mouse 960.2 540 up;wait 5;";
	// Quest 2 of the Traders hands over a wounded castaway and 6 experience points when accepted.
	const string Castaways = "call QWEST_window.CallWindow;wait 1;call QWEST_window.Run_QWEST 1;wait 1;call M_Event_ResultWin.AcceptBtnAct;wait 1;call ConfigPanel.Call_BACK;";

	// Screen i: what was printed before its InfoBar label (the panels asserted here all come before it).
	static string[] Screens(string output) => output.Split("UI_InfoBar/label");
	static string Text(string screen, string path) => screen.Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "))?.Substring(path.Length + 2);

	[Fact]
	public void CrewIsHealedRankedAndHiredUpToTheShipsLimit()
	{
		using var game = new GameRun();
		string[] s = Screens(game.Play(InTown + Castaways + "call ConfigPanel.Call_TeamWindow;wait 1;screen;"
			+ "call Team_managment_new.HealIt 1;call Team_managment_new.GradeIt 0;wait 1;screen;"
			+ "call Team_managment_new.HIRE_SALAG;call ConfigPanel.Click_HIRE_BTN 2;wait 1;screen"));
		Assert.Contains("Enter town WoRK", s[0]);
		// 10 sails, 8 boarding, 10 cannon crew and the wounded castaway of the sloop's 30.
		Assert.Equal("29/30", Text(s[0], "UI_conf_team/___info_team_all_count"));
		Assert.Equal("1", Text(s[0], "UI_conf_team/count_wund0"));
		Assert.Equal("Experience points | 6", Text(s[0], "UI_conf_team/___info_team_xp_have"));
		Assert.Equal("Medicine | 5", Text(s[0], "UI_conf_team/___info_team_medicine"));
		Assert.Equal("100%", Text(s[0], "UI_conf_team/___info_team_effect_1"));
		// Healed with one medicine into the sails (a tie of efficiencies), then one sailor raised to rank 2 for 1 point.
		Assert.Null(Text(s[1], "UI_conf_team/count_wund0"));
		Assert.Equal("Medicine | 4", Text(s[1], "UI_conf_team/___info_team_medicine"));
		Assert.Equal("Experience points | 5", Text(s[1], "UI_conf_team/___info_team_xp_have"));
		Assert.Equal("10", Text(s[1], "UI_conf_team/count_paru0"));
		Assert.Equal("1", Text(s[1], "UI_conf_team/count_paru1"));
		Assert.Equal("115%", Text(s[1], "UI_conf_team/___info_team_effect_1"));
		Assert.Equal("115 / 100", Text(s[1], "UI_conf_team/Effect_det_parus"));
		// The one free place goes to a boarder; the tavern's hire slots show the town's P2..P4 prices, but the crew is full.
		Assert.Equal("30/30", Text(s[2], "UI_conf_team/___info_team_all_count"));
		Assert.Equal("9", Text(s[2], "UI_conf_team/count_abor0"));
		Assert.Equal("5", Text(s[2], "UI_conf_team/___info_team_Boec"));
		Assert.Equal("80", Text(s[2], "UI_conf_team/price_hire0"));
		Assert.Equal("220", Text(s[2], "UI_conf_team/price_hire2"));
		Assert.Equal("The crew is full: no room for more sailors.", Text(s[2], "H_Message/MsgWin/MessageText"));
	}

	[Fact]
	public void CrewIsDraggedBetweenShipAndTavernAndRetrained()
	{
		// Three sailors made boarders of rank 2, dragged (five steps, but three is all there are) to the town's side,
		// two of them back from the tavern, a ship's icon dropped on the ship's own side, one sails hand retrained
		// to the guns, and one dropped on the panel itself.
		using var game = new GameRun();
		string output = game.Play(InTown + Castaways + "call ConfigPanel.Call_TeamWindow;wait 1;"
			+ "call Team_managment_new.GradeIt 4;call Team_managment_new.GradeIt 4;call Team_managment_new.GradeIt 4;"
			+ "drag Dragable[10] drop_area[1] 5;wait 1;screen;drag Dragable[0] drop_area[0] 2;wait 1;screen;drag Dragable[10] drop_area[0] 1;wait 1;screen;"
			+ "drag Dragable[4] drop_area[4];wait 1;screen;drag Dragable[4] Team_managment_new 2;wait 1;screen");
		string[] s = Screens(output);
		// The pricer shows the count as the drag grows and is gone from each screen after the drop.
		Assert.Equal(new[] { "1", "2", "3", "1", "2", "1", "1", "1", "2" },
			output.Split('\n').Where(l => l.StartsWith("UI_conf_team/DraggerPricer/Drag_Count: ")).Select(l => l.Split(": ")[1]));
		Assert.Null(Text(s[0], "UI_conf_team/count_abor1"));
		Assert.Equal("3", Text(s[0], "UI_conf_team/count_rest0"));
		Assert.Equal("26/30", Text(s[0], "UI_conf_team/___info_team_all_count"));
		Assert.Equal("2", Text(s[1], "UI_conf_team/count_abor1"));
		Assert.Equal("1", Text(s[1], "UI_conf_team/count_rest0"));
		// The ship's own men stay where they are: none come from the tavern.
		Assert.Equal("2", Text(s[2], "UI_conf_team/count_abor1"));
		Assert.Equal("1", Text(s[2], "UI_conf_team/count_rest0"));
		Assert.Equal("28/30", Text(s[2], "UI_conf_team/___info_team_all_count"));
		Assert.Equal("9", Text(s[3], "UI_conf_team/count_paru0"));
		Assert.Equal("11", Text(s[3], "UI_conf_team/count_case0"));
		Assert.Equal("9", Text(s[4], "UI_conf_team/count_paru0"));
		Assert.Equal("28/30", Text(s[4], "UI_conf_team/___info_team_all_count"));
	}

	[Fact]
	public void FactionWindowListsQuestsByReputationStartsOneAndItsServicesAct()
	{
		using var game = new GameRun();
		string[] s = Screens(game.Play(InTown + "call QWEST_window.CallWindow;wait 1;screen;call QWEST_window.Run_QWEST 0;wait 1;screen;"
			+ "call M_Event_ResultWin.AcceptBtnAct;wait 1;call QWEST_window.CallWindow;wait 1;"
			+ "call QWEST_window.CALL_SPEC 5;screen;call QWEST_window.CALL_SPEC 55;screen;call QWEST_window.CALL_SPEC 7;call QWEST_window.CALL_SPEC 0;"
			+ "call QWEST_window.CALL_SPEC 3;wait 1;screen"));
		// Reputation 0 with the Traders: quests 1-4 open, 5-10 need more.
		Assert.Equal("The Traders.", Text(s[0], "UI_conf_qwest/Frac_describe"));
		Assert.Equal("Neutral", Text(s[0], "UI_conf_qwest/ReputatoionText"));
		Assert.Equal("Traders: task 1", Text(s[0], "UI_conf_qwest/qwests_titles0"));
		Assert.Equal("Available", Text(s[0], "UI_conf_qwest/qwests_available3"));
		Assert.Equal("Needs goodwill", Text(s[0], "UI_conf_qwest/qwests_available4"));
		Assert.Equal("Needs alliance", Text(s[0], "UI_conf_qwest/qwests_available9"));
		// The quest's event opens its offer with what it will pay.
		Assert.Equal("Traders: task 1", Text(s[1], "UI_evnt_revard/EventTitle"));
		Assert.Equal("+400", Text(s[1], "UI_evnt_revard/Choose/Choose0/Count").Trim());
		Assert.Null(Text(s[1], "UI_conf_qwest/Frac_describe"));
		// Taken now; the bank takes all 500 piastres, then gives them back.
		Assert.Equal("Taken", Text(s[2], "UI_conf_qwest/qwests_available0"));
		Assert.Equal("500", Text(s[2], "UI_conf_qwest/Bank_output"));
		Assert.Equal("0", Text(s[2], "ConfigPanel/PiastrOutput"));
		Assert.Equal("0", Text(s[3], "UI_conf_qwest/Bank_output"));
		Assert.Equal("500", Text(s[3], "ConfigPanel/PiastrOutput"));
		// 500 piastres for reputation; free pirate ammo topped up to 200; the 28 rank-1 sailors promoted to rank 3.
		Assert.Equal("0", Text(s[4], "ConfigPanel/PiastrOutput"));
		Assert.Contains("H_Notify/Notify0/Text: -500", s[4]);
		Assert.Contains("H_Notify/Notify1/Text: +200", s[4]);
		Assert.Contains("H_Notify/Notify2/Text: +28", s[4]);
	}

	[Fact]
	public void EachRoleRisesOneRankAtATime()
	{
		// GradeIt takes the rank below as the goods entry just before the rank it grants: each role's ranks must be in order.
		using var game = new GameRun();
		string[] s = Screens(game.Play(InTown + Castaways + "call ConfigPanel.Call_TeamWindow;wait 1;"
			+ "call Team_managment_new.GradeIt 4;call Team_managment_new.GradeIt 8;call Team_managment_new.GradeIt 9;wait 1;screen"));
		Assert.Equal("7", Text(s[0], "UI_conf_team/count_abor0"));
		Assert.Equal("1", Text(s[0], "UI_conf_team/count_abor1"));
		Assert.Equal("9", Text(s[0], "UI_conf_team/count_case0"));
		Assert.Null(Text(s[0], "UI_conf_team/count_case1"));
		Assert.Equal("1", Text(s[0], "UI_conf_team/count_case2"));
		// 1 + 1 + 2 of the 6 points.
		Assert.Equal("Experience points | 2", Text(s[0], "UI_conf_team/___info_team_xp_have"));
		Assert.Equal("10", Text(s[0], "UI_conf_team/count_paru0"));
	}

	[Fact]
	public void ServicesRefuseWhatTheyCannotDo()
	{
		using var game = new GameRun();
		string[] s = Screens(game.Play("call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;call QWEST_window.CallWindow;screen;call H_Message.Act_Btn_1;"
			+ "mouse 960.2 540 down;mouse 960.2 540 up;wait 5;call QWEST_window.CallWindow;"
			+ "call QWEST_window.CALL_SPEC 1;screen;call H_Message.Act_Btn_1;call QWEST_window.CALL_SPEC 8;screen;call H_Message.Act_Btn_1;"
			+ "call QWEST_window.CALL_SPEC 7;call QWEST_window.CALL_SPEC 7;screen"));
		Assert.Equal("Open this in a town.", Text(s[0], "H_Message/MsgWin/MessageText"));
		Assert.Null(Text(s[0], "UI_conf_qwest/Frac_describe"));
		// No sailor above rank 1 to trade, none wounded to heal.
		Assert.Equal("Not enough crew experience.", Text(s[1], "H_Message/MsgWin/MessageText"));
		Assert.Equal("No wounded sailors.", Text(s[2], "H_Message/MsgWin/MessageText"));
		// Reputation is bought once with the 500 piastres; the second time the money is short and nothing is charged.
		Assert.Equal("0", Text(s[3], "ConfigPanel/PiastrOutput"));
		Assert.Single(s[3].Split('\n'), l => l.EndsWith("Text: -500"));
		Assert.Equal("Not enough money.", Text(s[3], "H_Message/MsgWin/MessageText"));
	}
}
