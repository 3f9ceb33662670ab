using System;
using System.Linq;
using Xunit;

// Loot, artefacts and the zoom view (J9-J11), from a new game in the open world.
public class LootTests
{
	const string Play = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";
	const string OpenWorld = "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;";
	// Six game hours' sailing on the map: the artefact energy refills and the patrol's fight bar appears.
	const string SailMap = "mouse 1350 540 down;mouse 1350 540 up;wait 10;";

	// Each `screen` ends with the network status line.
	static string[] Screens(string output) { string[] p = output.Split("H_Network/RegionText"); return p.Take(p.Length - 1).ToArray(); }

	[Fact]
	public void SailingOntoTheTownsTreasureAddsItsPiastresWithANotice()
	{
		using var game = new GameRun();
		string[] s = Screens(game.Play(Play + OpenWorld + "screen;key W;wait 8;screen"));
		Assert.Contains("ConfigPanel/PiastrOutput: 500", s[0]);
		Assert.DoesNotContain("H_Notify/", s[0]);
		string after = s[1].Substring(s[1].IndexOf("ConfigPanel/PiastrOutput: ") + 26).Split('\n')[0];
		string notice = s[1].Substring(s[1].IndexOf("H_Notify/Notify0/Text: +") + 24).Split('\n')[0];
		// The treasure holds 10 to 19 piastres, added as the notice says.
		Assert.InRange(int.Parse(notice), 10, 19);
		Assert.Equal(500 + int.Parse(notice), int.Parse(after));
	}

	[Fact]
	public void TheShieldArtefactSpendsEnergyAndCoolsDownThenShortEnergyIsRefused()
	{
		using var game = new GameRun();
		// 45 energy after the sailing; the shield costs 30 and cools down for 15 s.
		string output = game.Play(Play + SailMap + OpenWorld + "key Alpha1;wait 1;screen;wait 15;screen;call NewControlling.DownArtefacet 0;wait 1;screen");
		string[] s = Screens(output);
		Assert.Contains("NewControlling/Artefact_reload_culldown0: 14", s[0]);
		Assert.DoesNotContain("Artefact_reload_culldown0", s[1]);
		Assert.DoesNotContain("Artefact_reload_culldown0", s[2]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ZoomRevealsTheEnemyNameFactionAndHpInStagesAndZoomingOutReturns()
	{
		using var game = new GameRun();
		string looks = string.Concat(Enumerable.Repeat("wait 0.1;screen;", 60));
		string[] s = Screens(game.Play(Play + SailMap + "call Events.FightBarAct 0;wait 3;call NewControlling.Zoom_Btn_Act;" + looks + "key Z;wait 0.5;screen"));
		string Info(string screen) => screen.Contains("UI_Zoom/InfoText: ") ? screen.Substring(screen.IndexOf("UI_Zoom/InfoText: ")).Split('\n')[0] : "";
		string[] infos = s.Take(60).Select(Info).Where(i => i != "").ToArray();
		Assert.NotEmpty(infos);
		Assert.Equal("UI_Zoom/InfoText: Dominion sloop | ", infos[0]);
		Assert.Contains(infos, i => i.StartsWith("UI_Zoom/InfoText: Dominion sloop | Dominion |  | ") && !i.Contains("HP"));
		Assert.Equal("UI_Zoom/InfoText: Dominion sloop | Dominion |  | sails HP 150 | crew HP 60 | hull HP 200 | ", infos.Last());
		Assert.DoesNotContain("UI_Zoom/", s[60]);
	}
}
