using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartParsesTheDataAndShowsTheProfileScreen()
	{
		using var game = new GameRun();
		string output = game.Play("screen");
		Assert.Contains("data: goods 51, loot lists 4, start items 16, ships 6", output);
		Assert.Contains("shop offers 5", output);
		Assert.Contains("Profile/", output);
		Assert.DoesNotContain("H_Menu/Menu/", output);
	}

	[Fact]
	public void ProfileNameIsSavedShownAndTheNextStartOpensTheMenu()
	{
		using var game = new GameRun();
		string first = game.Play("call H_profile.SetName Anne;screen");
		Assert.Contains("UI_InfoBar/label: Anne", first);
		string second = game.Play("screen");
		Assert.DoesNotContain("Profile/", second);
		Assert.Contains("H_Menu/Menu/", second);
	}
}

public class PlayTests
{
	const string Named = "call H_profile.SetName Anne;";

	[Fact]
	public void PlayOpensTheMapWithTheShipFittedFromTheStartInventory()
	{
		using var game = new GameRun();
		string output = game.Play(Named + "call H_Menu.MM_Play False;wait 2;screen");
		Assert.Contains("MyShipSetup", output);
		Assert.Contains("NewGlobalMap/DateOutput: 1 May 1650", output);
		Assert.DoesNotContain("H_Menu/Menu/", output.Substring(output.LastIndexOf("data:")));
		// The start kit's hull plating, sails and crew are equipped: the ship's stats come from them.
		Assert.Contains("UI_InfoBar/out_HP_case: 460", output);
		Assert.Contains("UI_InfoBar/out_HP_paru: 340", output);
	}

	[Fact]
	public void PauseMenuStopsTheClockAndResumeGoesOn()
	{
		using var game = new GameRun();
		string output = game.Play(Named + "call H_Menu.MM_Play False;wait 2;mouse 1200 700 down;wait 0.1;mouse 1200 700 up;wait 2;"
			+ "call H_Menu.MM_CallMenu;wait 2;screen;wait 5;screen;call H_Menu.MM_ResumeOrPause False;wait 3;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		string Clock(string s) => s.Substring(s.LastIndexOf("NewGlobalMap/Timer: ")).Split('\n')[0];
		Assert.Contains("H_Menu/Menu/Settings_btn", screens[0]);
		Assert.Equal(Clock(screens[0]), Clock(screens[1]));
		Assert.DoesNotContain("H_Menu/Menu/", screens[2].Substring(screens[2].IndexOf("NewGlobalMap")));
		Assert.NotEqual(Clock(screens[1]), Clock(screens[2]));

		// Escape presses the menu button, then the menu's Resume (shown in a game started past the main menu).
		string[] esc = game.Play("wait 2;key Escape;wait 1;screen;key Escape;wait 1;screen", "--skip-menu").Split("UI_InfoBar/label");
		Assert.Contains("H_Menu/Menu/Resume_btn: Resume", esc[0]);
		Assert.DoesNotContain("H_Menu/Menu/", esc[1]);
	}
}
