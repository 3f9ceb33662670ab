using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BoardingTests
{
	// The east route meets the patrol's fight bar; in the open world the patrol comes up ahead on the right.
	public const string ToPatrol = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;mouse 1350 540 down;mouse 1350 540 up;wait 10;"
		+ "call Events.FightBarAct 0;wait 1;";

	[Fact]
	public void ShipsAlongsideBoardTheCrewsFightAndTheWinPaysTheChosenReward()
	{
		using var game = new GameRun { Seed = "108" };
		string fly = "call NewControlling.AbordFlyBTN_ACT;";
		Func<int, string> fire = n => string.Concat(System.Linq.Enumerable.Repeat("wait 1;key Space;", n));
		// At anchor with chain shot loaded, watched through the zoom: the patrol sails into the ship, then the broadsides
		// tear its sails. It lies still; the helm held left turns the bow onto it and the sails up bring the ship alongside.
		string output = game.Play(ToPatrol + "key S;key S;call NewControlling.OpenList;call NewControlling.SelectAmunitionSlot 0;call NewControlling.Zoom_Btn_Act;"
			+ fire(28) + "screen;" + fire(48) + "screen;key Z;call NewControlling.setLeft_touch True;wait 68;call NewControlling.setLeft_touch False;key W;key W;wait 24;screen;"
			+ fly + fly + "screen;" + fly + fly + "screen;wait 150;screen;"
			+ "call NewControlling.AfterBoardTeam;screen;call NEW_UI_aditional.Call_Journal;call Journal.ShowTab 4;screen");
		string[] s = output.Split("H_Network/RegionText");
		Assert.DoesNotContain("Exception", output);
		// Touching (the ram cost the hull) with whole sails starts no boarding; then chain shot tears the sails.
		Assert.Contains("UI_InfoBar/out_HP_case: 429 ", s[0]);
		Assert.Contains("UI_Zoom/InfoText: Dominion sloop | Dominion |  | sails HP 150 |", s[0]);
		Assert.DoesNotContain("Abordage_Hint", s[0]);
		Assert.Contains("| sails HP 0 |", s[1]);
		// Alongside the torn patrol the boarding starts: the hint, and the 8 boarding crew beyond the deck's 4 slots as 4 boarders to send.
		Assert.Contains("Abordage_Hint/HintText: Boarding! | Click an enemy sailor", s[2]);
		Assert.Contains("Abordage_FlyBtn/Abordage_FlyCnt: 4", s[2]);
		Assert.Contains("Abordage_FlyBtn/Abordage_FlyCnt: 2", s[3]);
		Assert.Contains("Abordage_FlyBtn/Abordage_FlyCnt: 1", s[4]);
		// A boarder lands beside each of the patrol's three sailors on deck (one is left to send); the enemy's crew falls:
		// the result panel, with the trophy goal for the patrol's hull.
		Assert.DoesNotContain("Abordage_Hint", s[5]);
		Assert.Contains("BoardingResult/AfterBoardRepair", s[5]);
		Assert.Contains("BoardingResult/TrophyShipTextCount: Trophy ship: | 5 more boardings needed", s[5]);
		Assert.Contains("BoardingResult/CountToTrophy: 0/5", s[5]);
		// The crew reward hires sailors up to the ship's crew size, pays piastres and the enemy's ammunition, closes the panel.
		Assert.DoesNotContain("BoardingResult", s[6]);
		Assert.Matches(@"Notify\d/Text: \+1\n", s[6]);
		Assert.Matches(@"H_Notify/Notify\d/Text: \+[1-2]\d\d ", s[6]);
		Assert.Contains("Stat_Abordaged: 1 | Stat_Abordaged_fail: 0", s[7]);
	}
}

// The end of a boarding (Boarding.FixedUpdate), played in-process up to the fight, then one side's fighters cut down;
// a win's result buttons pay their rewards.
public class BoardingEndRule
{
	static Ship Board(string prefs)
	{
		File.Delete(prefs);
		PlayerPrefs.FilePath = prefs;
		SceneBuilder.Build();
		foreach (string line in BoardingTests.ToPatrol.Split(';')) Commands.Run(line, TextWriter.Null);
		// The patrol's sails torn (as chain shot tears them), then steered as a player would: the turn button held toward
		// the patrol until the ships are alongside.
		Ship me = T_Core.MyShip, enemy = null;
		foreach (GameObject g in Ship.ShipsArray) if (g != me.gameObject) enemy = g.GetComponent<Ship>();
		enemy.DamageShip(0, enemy.Max_HP_parus.Get(), 0);
		for (int i = 0; i < 200 && me.UnderAbordage == null; i++)
		{
			Vector3 to = enemy.transform.position - me.transform.position;
			bool right = me.transform.forward.x * to.z - me.transform.forward.z * to.x > 0;
			NewControlling.singletone.setRight_touch(right);
			NewControlling.singletone.setLeft_touch(!right);
			Engine.Frames(15);
		}
		NewControlling.singletone.setRight_touch(false);
		NewControlling.singletone.setLeft_touch(false);
		Assert.NotNull(me.UnderAbordage);
		return me;
	}

	static void CutDown(Boarding b, int from, int to)
	{
		for (int i = from; i < to; i++) b._CrewAsCrew[i].HPmul20 = 0;
	}

	// Every fighter gone on both sides: a win, the enemy's crew is taken and the result panel shows.
	static Ship Win(string prefs)
	{
		Ship me = Board(prefs);
		Ship enemy = me.UnderAbordage;
		int fails = Journal.Stat_Abordaged_fail, wins = Journal.Stat_Abordaged;
		CutDown(me.BoardingMAIN, 0, me.BoardingMAIN._Crew.Length);
		CutDown(enemy.BoardingMAIN, 0, enemy.BoardingMAIN._Crew.Length);
		Engine.Frames(2);
		Assert.Equal(wins + 1, Journal.Stat_Abordaged);
		Assert.Equal(fails, Journal.Stat_Abordaged_fail);
		Assert.Equal(0, enemy.team_HP.Get());
		Assert.True(me.team_HP.Get() > 0);
		Assert.Null(me.UnderAbordage);
		Assert.Same(enemy, NewControlling.singletone.WasUnderBoarding);
		Assert.True(NewControlling.singletone.BoardingResult.activeSelf);
		return me;
	}

	[Fact]
	public void TheSideWithNoFightersLeftLosesABothGoneWinShowsTheRewards()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		try
		{
			// Only the player's fighters gone (own deck and boarders on the enemy's deck): a loss.
			Ship me = Board(prefs);
			Ship enemy = me.UnderAbordage;
			int fails = Journal.Stat_Abordaged_fail, wins = Journal.Stat_Abordaged;
			CutDown(me.BoardingMAIN, 0, me.BoardingMAIN.HalfCrew);
			CutDown(enemy.BoardingMAIN, enemy.BoardingMAIN.HalfCrew, enemy.BoardingMAIN._Crew.Length);
			Engine.Frames(2);
			Assert.Equal(0, me.team_HP.Get());
			Assert.Equal(fails + 1, Journal.Stat_Abordaged_fail);
			Assert.Equal(wins, Journal.Stat_Abordaged);
			Assert.Null(me.UnderAbordage);
			Assert.Null(enemy.UnderAbordage);
			Assert.False(NewControlling.singletone.BoardingResult.activeSelf);

			// A win: the repair mends hull and sails, pays 100-299 piastres and leaves the taken ship with one sailor.
			me = Win(prefs);
			enemy = NewControlling.singletone.WasUnderBoarding;
			int piastres = ConfigPanel.Piastr.Get();
			Assert.True(me.case_HP.Get() < me.Max_HP_case.Get());
			NewControlling.singletone.AfterBoardRepair();
			Assert.Equal(me.Max_HP_case.Get(), me.case_HP.Get());
			Assert.Equal(me.Max_HP_parus.Get(), me.parus_HP.Get());
			Assert.InRange(ConfigPanel.Piastr.Get() - piastres, 100, 299);
			Assert.Equal(1, enemy.team_HP.Get());
			Assert.False(NewControlling.singletone.BoardingResult.activeSelf);

			// The trophy: a patrol brig won for the fifth time brings its hull into the hold.
			me = Win(prefs);
			Tovar brig = ConfigPanel.Singleton.TowarsList.GetChild(1).GetComponent<Tovar>();
			Assert.Equal("ship_brig", brig._ID);
			H_Core.SAVE_Zerg_int("recTroph2", 4);
			NewControlling.singletone.AfterBoarTrophyShip();
			Assert.Equal(1, ConfigPanel.GetTowarCountUNIVERSAL(brig._SysIndex));
			int captures = 0;
			H_Core.LOAD_Zerg_int("recTroph2", ref captures, 0);
			Assert.Equal(5, captures);
			Assert.False(NewControlling.singletone.BoardingResult.activeSelf);
		}
		finally { File.Delete(prefs); PlayerPrefs.FilePath = null; }
	}
}
