using System.Text.RegularExpressions;
using Xunit;

// Sailing and naval combat in the open world (J7, J8), driven through typed commands as a player would.
public class CombatTests
{
	const string Named = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";

	internal static string Line(string screen, string path) { return Regex.Match(screen, Regex.Escape(path) + ": ([^\n]*)").Groups[1].Value.Trim(); }
	internal static int Stat(string screen, string name) { return int.Parse(Regex.Match(screen, name + ": (\\d+)").Groups[1].Value); }

	[Fact]
	public void SailKeysTurnAndClickToSailMoveTheShip()
	{
		using var game = new GameRun { Seed = "19" };
		// Off east first: the ship starts in the free harbour, and the Leviathan's deep lies near it.
		string output = game.Play(Named + "mouse 1350 540 down;mouse 1350 540 up;wait 3;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;screen;wait 5;screen;"
			+ "key W;key W;wait 20;key J;call Journal.ShowTab 4;screen;call Journal.Close_Journal;"
			+ "key S;key S;wait 15;screen;call NewControlling.setLeft_touch True;wait 15;call NewControlling.setLeft_touch False;screen;"
			+ "call H_Settings.ClickToSwim;mouse 960 1000 down;mouse 960 1000 up;wait 20;call NEW_UI_aditional.Call_Journal;screen");
		string[] s = output.Split("UI_InfoBar/label");
		const string wind = "NewControlling/Speed_Percent_text";
		// At anchor nothing moves: the wind-on-sails reading (heading and place) holds.
		Assert.Equal(Line(s[0], wind), Line(s[1], wind));
		// Sails up (W twice): the ship sails off; the journal counts the distance.
		int sailed = Stat(s[2], "Stat_Distance_Passed");
		Assert.True(sailed >= 1, s[2]);
		// Sails down, then the helm held left: the heading turns, so the reading changes.
		Assert.NotEqual(Line(s[3], wind), Line(s[4], wind));
		// Click-to-sail (switched on in the settings): the ship sails to the clicked point.
		Assert.True(Stat(s[5], "Stat_Distance_Passed") > sailed, s[5]);
	}

	[Fact]
	public void BroadsidesAtAnEncounterFireTheChosenAmmo()
	{
		using var game = new GameRun();
		string fire = "";
		for (int i = 0; i < 100; i++) fire += "wait 1;key Space;";
		string output = game.Play(Named + "mouse 1350 540 down;mouse 1350 540 up;wait 10;screen;call Events.FightBarAct 0;wait 2;key S;key S;"
			+ "call NewControlling.OpenList;screen;call NewControlling.SelectAmunitionSlot 0;"
			+ "call NewControlling.RotateTelegraph_DECREASE True;wait 1;call NewControlling.RotateTelegraph_DECREASE False;screen;"
			+ fire + "screen;call NEW_UI_aditional.Call_Journal;call Journal.ShowTab 4;screen;call Journal.ShowTab 2;screen");
		string[] s = output.Split("UI_InfoBar/label");
		string end = s[^3];
		Assert.Contains("Events/FightBARs/FightBAR0/Title: Dominion patrol", s[0]);
		// The ammo list offers the chain shot beside the loaded iron balls; choosing it loads it.
		Assert.Equal("100", Line(s[1], "NewControlling/AmunList_text0"));
		Assert.Equal("100", Line(s[2], "NewControlling/SelectedAmunText"));
		// The aim was turned while the button was held.
		Assert.NotEqual("0.0°", Line(s[2], "NewControlling/CanonRotation_text"));
		// Each broadside orders a ball from every cannon (the journal counts them) and takes the balls it fires
		// from the hold; a volley whose target leaves the cone stops short.
		int left = int.Parse(Line(end, "NewControlling/SelectedAmunText"));
		int fired = Stat(end, "Stat_Canonballs");
		Assert.True(fired > 0 && fired % 8 == 0, end);
		Assert.InRange(100 - left, fired - 7 * (fired / 8), fired);
		Assert.Contains("| Chain shot x" + left + " |", s[^2]);
		// The patrol turned on the player and fired back.
		Assert.True(int.Parse(Line(s[^2], "UI_InfoBar/out_HP_case").Split(' ')[0]) < 460, s[^2]);
	}

	[Fact]
	public void BroadsidesSinkThePatrolWhichPaysItsLootReputationAndKillCount()
	{
		using var game = new GameRun { Seed = "19" };
		string fire = "";
		for (int i = 0; i < 210; i++) fire += "wait 1;key Space;";
		// The patrol met on the way east; at anchor, watched through the zoom, the helm held left swings the broadsides
		// round onto it as it circles (the brig-hulled patrol goes down after about 200 s).
		string output = game.Play(Named + "mouse 1350 540 down;mouse 1350 540 up;wait 10;call Events.FightBarAct 0;wait 2;key S;key S;"
			+ "call NewControlling.setLeft_touch True;call NewControlling.Zoom_Btn_Act;" + fire + "call NewControlling.setLeft_touch False;screen;call NewControlling.PickUP;wait 1;screen;"
			+ "key J;call Journal.ShowTab 4;screen;call Journal.ShowTab 3;screen");
		string[] s = output.Split("UI_InfoBar/label");
		// Sunk, it left its loot: picking it up pays piastres, which the journal counts with the kill.
		int before = int.Parse(Line(s[0], "ConfigPanel/PiastrOutput")), after = int.Parse(Line(s[1], "ConfigPanel/PiastrOutput"));
		Assert.True(after > before, s[1]);
		Assert.Equal(1, Stat(s[2], "Stat_Kills"));
		Assert.Equal(after - before, Stat(s[2], "Stat_SummarGold"));
		// The Dominion (-500 from the start) likes the player less, the player's own pirates more.
		Assert.Contains("Pirates: +10 Neutral", s[3]);
		Assert.Contains("Dominion: -520 Enemy", s[3]);
	}
}
