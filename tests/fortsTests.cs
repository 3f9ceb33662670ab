using System.Text.RegularExpressions;
using Xunit;

// Forts (J35): the Dominion fort west of the start (Events_NEW fort_dominion, Locations/fort_dominion) and its towers.
public class FortTests
{
	[Fact]
	public void TheTowersFireAndBroadsidesSinkOneWhichCountsAsAFortAndPays()
	{
		using var game = new GameRun();
		// Autoshoot ticked in the settings, the route stops north-east of the fort with one tower abeam to starboard (the
		// other two out of reach); at anchor each broadside fires as its aim fills.
		string output = game.Play("call H_profile.SetName Anne;call H_Settings.Autoshoot;call H_Menu.MM_Play False;wait 2;mouse 889.3 519.74 down;mouse 889.3 519.74 up;wait 10;"
			+ "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 1;key S;key S;wait 30;screen;wait 150;screen;"
			+ "key J;call Journal.ShowTab 4;screen;call Journal.ShowTab 3;screen;call Journal.ShowTab 2;screen");
		string[] s = output.Split("\nweather: ");
		Assert.DoesNotContain("Exception", output);
		// The towers fly the Dominion's colours; at the start's standing of -500 they are hostile and fire at the ship.
		Assert.True(CombatTests.Stat(s[0], "UI_InfoBar/out_HP_case") < 460, s[0]);
		// A tower away from the fight rolled the healer artefact and uses it.
		Assert.Contains("sound: Healer", output);
		// Sunk, the tower pays its loot at once and counts as a fort; the Dominion likes the player less, the pirates more.
		Assert.True(int.Parse(CombatTests.Line(s[1], "ConfigPanel/PiastrOutput")) > int.Parse(CombatTests.Line(s[0], "ConfigPanel/PiastrOutput")), s[1]);
		Assert.Contains("Stat_Kills: 0 | Stat_Kills_Fort: 1 | Stat_Kills_Monstr: 0 |", s[2]);
		Assert.Contains("Pirates: +10 Neutral", s[3]);
		Assert.Contains("Dominion: -520 Enemy", s[3]);
		// Its experience is 10 points (the loot list adds up to 8 more).
		Assert.True(int.Parse(Regex.Match(s[4], @"Experience point x(\d+)").Groups[1].Value) >= 10, s[4]);
	}
}
