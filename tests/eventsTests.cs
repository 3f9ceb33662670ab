using System.IO;
using Xunit;

// Scripted events (Events_NEW run by Events.NEW_DisablingEnablingEventsPoint) and the journal.
public class EventTests
{
	const string Play = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";
	// A route dropped on the legend's circle at map (-0.2,-0.3).
	const string ToLegend = "mouse 864.28 457.65 down;mouse 864.28 457.65 up;";
	const string Statistics = "key J;call Journal.ShowTab 4;screen;call Journal.Close_Journal;";

	[Fact]
	public void TheClockAndTheRouteRunTheEventsWhichPayAndAreSaved()
	{
		using var game = new GameRun();
		string output = game.Play(Play + ToLegend + "screen;wait 12;screen;call M_Event_ResultWin.AcceptBtnAct;wait 1;screen;"
			+ "call Events.FightBarActAuto 0;wait 1;" + Statistics);
		string[] screens = output.Split("UI_InfoBar/label");
		// The legend's circle is shown on the map where the route ends.
		Assert.Contains("NewGlobalMap/QwestList/QwestListText: Legendary isle", screens[0]);
		// It fades out by itself; inside the circle the text opens with the rewards; the clock has filled the patrol's fight bar.
		Assert.DoesNotContain("QwestListText", screens[1]);
		Assert.Contains("UI_evnt_revard/EventTitle: Legendary isle", screens[1]);
		Assert.Contains("UI_evnt_revard/Choose/Choose0/Count: +300", screens[1]);
		Assert.Contains("UI_evnt_revard/TrophyToChoose: You gained:", screens[1]);
		Assert.Contains("Events/FightBARs/FightBAR0/Title: Dominion patrol", screens[1]);
		// Accepted: paid, window closed; the patrol resolved without a fight counts a kill.
		Assert.Contains("H_Notify/Notify0/Text: +300", screens[2]);
		Assert.DoesNotContain("UI_evnt_revard/", screens[2]);
		Assert.Contains("Stat_Done_Legends: 1 |", screens[3]);
		Assert.Contains("Stat_Kills: 1 |", screens[3]);
		Assert.DoesNotContain("Stat_SummarGold: 0 |", screens[3]);

		string next = game.Play(Play + "key J;call Journal.ShowTab 1;screen;call Journal.ShowTab 4;screen");
		Assert.Contains("UI_Journal/Legend/Text: Legends | Legendary isle - done", next);
		Assert.Contains("Stat_Done_Legends: 1 |", next);
	}

	[Fact]
	public void TheJournalShowsTheEventsGoodsReputationAndCounters()
	{
		using var game = new GameRun();
		string output = game.Play(Play + "key J;screen;call Journal.ShowTab 1;screen;call Journal.ShowTab 2;screen;call Journal.Goods_Show 1;screen;"
			+ "call Journal.ShowTab 3;screen;call Journal.ShowTab 4;screen;call Journal.Close_Journal;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		Assert.Contains("UI_Journal/Task/Text: Tasks", screens[0]);
		Assert.Contains("UI_Journal/Legend/Text: Legends | Legendary isle - in progress", screens[1]);
		Assert.DoesNotContain("UI_Journal/Task/", screens[1]);
		Assert.Contains("UI_Journal/Goods/Text: Hold | Sloop x1 |", screens[2]);
		Assert.Contains("Iron cannonballs x300", screens[2]);
		Assert.Contains("UI_Journal/Goods/Text: Storage", screens[3]);
		Assert.DoesNotContain("Iron cannonballs", screens[3]);
		// The start event's DO_FRAC_RATE 6 -500.
		Assert.Contains("Dominion: -500 Hostile", screens[4]);
		Assert.Contains("UI_Journal/Statistic/Text: Statistics | Stat_Kills: 0 |", screens[5]);
		Assert.DoesNotContain("UI_Journal/", screens[6]);
	}
}

// The step commands the events rest on.
public class EventStepTests
{
	const string Play = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";

	[Fact]
	public void AChosenRewardIsTheOnlyOnePaid()
	{
		using var game = new GameRun();
		// A route dropped on the wreck's circle at map (0.2,0.3); its text asks to choose one reward.
		string output = game.Play(Play + "mouse 1036.48 605.8 down;mouse 1036.48 605.8 up;wait 12;screen;"
			+ "call M_Event_ResultWin.SelectTrophy 1;call M_Event_ResultWin.AcceptBtnAct;wait 1;"
			+ "key J;call Journal.ShowTab 2;screen;call Journal.ShowTab 4;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		Assert.Contains("UI_evnt_revard/EventTitle: Wreck", screens[0]);
		Assert.Contains("UI_evnt_revard/TrophyToChoose: Choose a reward:", screens[0]);
		Assert.Contains("UI_evnt_revard/Choose/Choose1/Count: +30", screens[0]);
		Assert.Contains("Chain shot x130", screens[1]);
		Assert.Contains("Stat_SummarGold: 0 |", screens[2]);
	}

	[Fact]
	public void AWaitHoldsTheEncounterForItsHoursAndAFoughtOneEndsWhenTheEnemyIsLeftBehind()
	{
		using var game = new GameRun();
		string output = game.Play(Play + "mouse 1350 540 down;mouse 1350 540 up;wait 5;screen;wait 3;screen;"
			+ "call Events.FightBarAct 0;wait 1;screen;wait 30;key J;call Journal.ShowTab 4;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		Assert.Contains("NewGlobalMap/Timer: 12:00", screens[0]);
		Assert.DoesNotContain("FightBAR0/Title", screens[0]);
		Assert.Contains("Events/FightBARs/FightBAR0/Title: Dominion patrol", screens[1]);
		// Fought: the map closes into the open world with the patrol's ship; sailing on leaves it behind.
		Assert.DoesNotContain("NewGlobalMap/Timer", screens[2]);
		Assert.DoesNotContain("FightBAR0/Title", screens[2]);
		Assert.Contains("ESCAPE", screens[3]);
		Assert.Contains("Stat_Escape: 1 |", screens[3]);
	}

	// Events added in balancing mode: one that pays after an hour's wait, disabled at 9:00 and enabled again at 11:00
	// by another (then disabled, so that only the start matters). Enabled again, it starts over: its wait is not passed at once.
	[Fact]
	public void AnEventEnabledAgainStartsOverWithItsCountersCleared()
	{
		const string added = "NEW_EVNT pay_once\nenabled\nIF_WAIT 1\nDO_FRAC_RATE 4 50\nIF_WAIT 1000\n\n"
			+ "NEW_EVNT pay_off\nenabled\nIF_WAIT 2\nDO_DISABLE pay_once\n\n"
			+ "NEW_EVNT pay_again\nenabled\nIF_WAIT 4\nDO_ENABLE pay_once\nDO_DISABLE pay_once\n\nEND_______________LOADING";
		string dev = GameRun.CopyDataForDevMode((name, text) => name == "Events_NEW.txt" ? text.Replace("END_______________LOADING", added) : text);
		try
		{
			using var game = new GameRun();
			string output = game.Play(Play + "mouse 1200 700 down;mouse 1200 700 up;wait 5;key J;call Journal.ShowTab 3;screen", "--dev");
			Assert.Contains("NewGlobalMap/Timer: 12:00", output);
			Assert.Contains("Traders: +50 Neutral", output);
		}
		finally
		{
			Directory.Delete(dev, true);
		}
	}
}
