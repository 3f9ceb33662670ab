using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BoardingTests
{
	// From the map, the patrol's fight bar; in the open world, holding the right-turn button brings the ship alongside.
	const string ToBoarding = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;mouse 1200 700 down;mouse 1200 700 up;wait 10;"
		+ "call Events.FightBarAct 0;wait 1;call NewControlling.setRight_touch True;wait 4;call NewControlling.setRight_touch False;wait 20;";

	[Fact]
	public void ShipsAlongsideBoardAndTheCrewsFightUntilOneSideIsGone()
	{
		using var game = new GameRun();
		string fly = "call NewControlling.AbordFlyBTN_ACT;wait 5;";
		string output = game.Play(ToBoarding + "screen;" + fly + fly + "screen;wait 600;screen;call NewControlling.AfterBoardRepair;screen");
		string[] screens = output.Split("H_Network/RegionText");
		// The boarding starts: the hint, and the 8 boarders beyond the deck's 4 slots as reinforcements.
		Assert.Contains("Abordage_Hint/HintText: Boarding! | Click an enemy sailor", screens[0]);
		Assert.Contains("Abordage_FlyBtn/Abordage_FlyCnt: 4", screens[0]);
		Assert.Contains("Abordage_FlyBtn/Abordage_FlyCnt: 2", screens[1]);
		Assert.DoesNotContain("Exception", output);
		if (screens[2].Contains("NewControlling/BoardingResult/"))
		{
			// A win: the result panel with the trophy goal for this hull (a sloop, as the player's own); the repair pays and closes it.
			Assert.DoesNotContain("Abordage_Hint", screens[2]);
			Assert.Contains("BoardingResult/TrophyShipTextCount: Trophy ship: | 3 more boardings needed", screens[2]);
			Assert.DoesNotContain("BoardingResult", screens[3]);
			Assert.Contains("UI_InfoBar/out_HP_case: 460", screens[3]);
			Assert.Matches(@"H_Notify/Notify\d/Text: \+[1-2]\d\d ", screens[3]);
		}
		else
		{
			// A loss: the crew is gone, the ship taken, the player wakes in port.
			Assert.DoesNotContain("Abordage_Hint", screens[2]);
			Assert.Contains("MsgWin/MessageText: Your ship is lost.", screens[2]);
		}
	}
}

// The end of a boarding (Boarding.FixedUpdate), played in-process up to the fight, then one side's fighters cut down.
public class BoardingEndRule
{
	static Ship Board(string prefs)
	{
		PlayerPrefs.FilePath = prefs;
		SceneBuilder.Build();
		foreach (string line in (
			"call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;mouse 1200 700 down;mouse 1200 700 up;wait 10;"
			+ "call Events.FightBarAct 0;wait 1;call NewControlling.setRight_touch True;wait 4;call NewControlling.setRight_touch False;wait 20").Split(';'))
			Commands.Run(line, TextWriter.Null);
		Assert.NotNull(T_Core.MyShip.UnderAbordage);
		return T_Core.MyShip;
	}

	static void CutDown(Boarding b, int from, int to)
	{
		for (int i = from; i < to; i++) b._CrewAsCrew[i].HPmul20 = 0;
	}

	[Fact]
	public void TheSideWithNoFightersLeftLosesAndBothGoneCountsAsAWin()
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
			Engine.Step(1f / 60f);
			Assert.Equal(0, me.team_HP.Get());
			Assert.Equal(fails + 1, Journal.Stat_Abordaged_fail);
			Assert.Equal(wins, Journal.Stat_Abordaged);
			Assert.Null(me.UnderAbordage);
			Assert.Null(enemy.UnderAbordage);
			Assert.False(NewControlling.singletone.BoardingResult.activeSelf);

			// Every fighter gone on both sides: a win, the enemy's crew is taken and the result panel shows.
			File.Delete(prefs);
			me = Board(prefs);
			enemy = me.UnderAbordage;
			fails = Journal.Stat_Abordaged_fail;
			wins = Journal.Stat_Abordaged;
			CutDown(me.BoardingMAIN, 0, me.BoardingMAIN._Crew.Length);
			CutDown(enemy.BoardingMAIN, 0, enemy.BoardingMAIN._Crew.Length);
			Engine.Step(1f / 60f);
			Assert.Equal(wins + 1, Journal.Stat_Abordaged);
			Assert.Equal(fails, Journal.Stat_Abordaged_fail);
			Assert.Equal(0, enemy.team_HP.Get());
			Assert.True(me.team_HP.Get() > 0);
			Assert.True(NewControlling.singletone.BoardingResult.activeSelf);
			Assert.Null(me.UnderAbordage);
		}
		finally { File.Delete(prefs); PlayerPrefs.FilePath = null; }
	}
}
