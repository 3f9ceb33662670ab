using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// J5 and J6: the world map's route, clock, fog and saved position; closing the map into the open world.
public class MapTests
{
	const string Played = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 1;";

	// A value the game saved under its profile key, from the prefs file ("f<TAB>player<key><TAB>value").
	static float Saved(GameRun game, string key)
	{
		string line = File.ReadAllLines(game.Prefs).First(l => l.Split('\t')[1] == "player" + key);
		return float.Parse(line.Split('\t')[2], CultureInfo.InvariantCulture);
	}

	static string Last(string output, string path)
	{
		return output.Substring(output.LastIndexOf(path) + path.Length).Split('\n')[0];
	}

	[Fact]
	public void DraggedRouteIsSailedWhileTheClockRunsAndPositionAndFogComeBackAfterARestart()
	{
		using var game = new GameRun();
		// Drag from the ship east along the map (the map's x axis) and let go.
		string first = game.Play(Played + "mouse 960 540 down;mouse 1100 540;mouse 1200 540;mouse 1350 540;mouse 1350 540 up;"
			+ "wait 10;screen;wait 25;screen;call H_Menu.MM_Exit");
		string[] screens = first.Split("UI_InfoBar/label");
		Assert.Contains("NewGlobalMap/DateOutput: 1 May 1650", screens[0]);
		Assert.DoesNotContain("NewGlobalMap/Timer: 7:00", screens[0]);
		Assert.Contains("NewGlobalMap/DateOutput: 2 May 1650", screens[1]);
		string clock = Last(first, "NewGlobalMap/Timer: ");

		// The marker ended at the drop point (about 0.88 map units east), saved with the hour.
		Assert.InRange(Saved(game, "shpcrdXX0"), 0.8f, 0.95f);
		Assert.InRange(Saved(game, "shpcrdYY0"), -0.05f, 0.05f);
		// Fog tiles: 240 next to the start and 246 next to the drop point cleared, the corner tile 0 not.
		Assert.True(Saved(game, "mrN0_240") < 0.2f);
		Assert.True(Saved(game, "mrN0_246") < 0.5f);
		Assert.Equal(1f, Saved(game, "mrN0_0"));

		// Restart: the clock and date come back; the fog at the start stays cleared though the ship is far from
		// it; closing the map leaves the ship out at sea, not in the town beside the start.
		string second = game.Play("call H_Menu.MM_Play False;wait 1;screen;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;call H_Menu.MM_Exit");
		Assert.Contains("NewGlobalMap/DateOutput: 2 May 1650", second);
		Assert.Equal(clock, Last(second, "NewGlobalMap/Timer: "));
		Assert.True(Saved(game, "mrN0_240") < 0.2f);
		Assert.InRange(Saved(game, "shpcrdXX0"), 0.8f, 0.95f);
		Assert.DoesNotContain("Enter town", second);
	}

	[Fact]
	public void ClosingTheMapBuildsTheTownBesideTheStartAndPutsTheShipThere()
	{
		using var game = new GameRun();
		string output = game.Play(Played + "wait 1;key M;wait 3;screen;key M;wait 2;screen");
		// The map key's first press closes the map. town_free's map point lies beside the start: its location
		// (Locations/town_free) is built with its town detector, the ship is put at one of the location's spawn points
		// and sails into the town.
		Assert.Contains("SPOUN_WORK", output);
		Assert.Contains("Enter town WoRK", output);
		string[] screens = output.Split("UI_InfoBar/label");
		Assert.DoesNotContain("NewGlobalMap/", screens[0].Substring(screens[0].IndexOf("Enter town")));
		// The map key opens the map again.
		Assert.Contains("NewGlobalMap/DateOutput: 1 May 1650", screens[1]);
	}
}
