using System;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartParsesTheDataAndShowsTheProfileScreen()
	{
		using var game = new GameRun();
		string output = game.Play("screen");
		Assert.Contains("data: goods 57, loot lists 4, start items 16, ships 6", output);
		Assert.Contains("shop offers 5", output);
		Assert.Contains("Profile/", output);
		Assert.DoesNotContain("H_Menu/Menu/", output);
	}

	// The second case copies the files with Windows line ends, as a designer's editor may save them.
	[Theory]
	[InlineData("\n")]
	[InlineData("\r\n")]
	public void DevModeReadsTheDataFilesFromTheBalancingFolder(string lineEnd)
	{
		// The data files copied into BalancingDevMode; there the sloop's speed is 14 instead of 10.
		string dev = GameRun.CopyDataForDevMode((name, text) => (name == "TowarList.csv" ? text.Replace("_Speed=10 ", "_Speed=14 ") : text).Replace("\n", lineEnd));
		try
		{
			using var game = new GameRun();
			string output = game.Play("call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;screen", "--dev");
			Assert.Contains("data: goods 57, loot lists 4, start items 16, ships 6, events 12, shop offers 5", output);
			Assert.Contains("ConfigPanel/___info_SHIP_speed: 16\n", output); // 12 from the build's own goods list
			// The town beside the start is built from the folder's location file and named from its language table.
			Assert.Contains("NEW_UI_aditional/UI_town/TownName: Free Harbour", output);
		}
		finally
		{
			Directory.Delete(dev, true);
		}
	}

	[Fact]
	public void ProfileNameIsSavedShownAndTheNextStartOpensTheMenu()
	{
		using var game = new GameRun();
		string first = game.Play("call H_profile.SetName Anne Bonny;screen");
		Assert.Contains("UI_InfoBar/label: Anne Bonny\n", first);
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
			+ "key Escape;wait 2;screen;wait 5;screen;key Escape;wait 3;screen");
		// Escape presses the in-game menu button (H_Menu.MM_CallMenu), then the menu's Resume (MM_ResumeOrPause).
		string[] screens = output.Split("UI_InfoBar/label");
		string Clock(string s) => s.Substring(s.LastIndexOf("NewGlobalMap/Timer: ")).Split('\n')[0];
		Assert.Contains("H_Menu/Menu/Resume_btn: Resume", screens[0]);
		Assert.Equal(Clock(screens[0]), Clock(screens[1]));
		Assert.DoesNotContain("H_Menu/Menu/", screens[2].Substring(screens[2].IndexOf("NewGlobalMap")));
		Assert.NotEqual(Clock(screens[1]), Clock(screens[2]));
	}
}
