using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Weather, day and night (Events.SetWeather, WeatherController) and the sea monsters.
public class MonsterTests
{
	const string Play = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";
	const string OpenWorld = "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;";

	// The hull HP the info bar shows, screen by screen.
	static int[] Hulls(string output)
	{
		var m = System.Text.RegularExpressions.Regex.Matches(output, @"UI_InfoBar/out_HP_case: (\d+)");
		int[] hp = new int[m.Count];
		for (int i = 0; i < hp.Length; i++) hp[i] = int.Parse(m[i].Groups[1].Value);
		return hp;
	}

	[Fact]
	public void CheatKeysDamageHealPayAndTurnTheClock()
	{
		using var game = new GameRun();
		string output = game.Play(Play + "mouse 1350 540 down;mouse 1350 540 up;wait 3;" + OpenWorld + "wait 3;screen;"
			+ "key L;key L;key L;key L;key L;key L;key L;key L;key L;key L;wait 1;screen;key H;wait 1;screen;key P;key F Alpha1;key F Alpha1;key F Alpha2;"
			+ "key T;key M;wait 3;mouse 1350 540 down;mouse 1350 540 up;wait 2;screen;key J;call Journal.ShowTab 4;screen;call Journal.ShowTab 3;screen", "--cheats");
		int[] hp = Hulls(output);
		Assert.Equal(460, hp[0]);
		Assert.True(hp[1] < 230, "L damages the own ship: " + hp[1]);
		Assert.True(hp[2] > hp[1], "H heals");
		// T sets the clock to 23:03, so a little sailing on the map turns the date.
		Assert.Contains("NewGlobalMap/DateOutput: 2 May 1650", output);
		Assert.Contains("Stat_SummarGold: 1000 |", output);
		// F with 1 lowers, F with 2 raises the standing with every faction but the Returned (index 1) by 200.
		Assert.Contains("Status | Pirates: -200 Unfriendly | The Returned: 0 Neutral | Seekers: -200 Unfriendly |", output);
		Assert.Contains("Dominion: -700 Enemy | Order: -200 Unfriendly | Protectorate: -200 Unfriendly |", output);

		using var fresh = new GameRun();
		string off = fresh.Play(Play + "mouse 1350 540 down;mouse 1350 540 up;wait 3;" + OpenWorld + "wait 3;key L;key P;key F Alpha1;wait 1;key J;call Journal.ShowTab 3;screen");
		Assert.Equal(new[] { 460 }, Hulls(off));
		Assert.Contains("Status | Pirates: 0 Neutral | The Returned: 0 Neutral |", off);
	}

	// The clock, the hour's weather roll and the hour's light (Events.SetWeather), on the scene the host builds and the
	// commands a player types (in-process, so the roll's effects on fire and aim can be read).
	[Fact]
	public void TheClockRunsAsTheShipSailsAndTheSkyFollowsTheHour()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-weather-" + System.Guid.NewGuid().ToString("N"));
		SceneBuilder.Build(cheats: true);
		string Run(string commands)
		{
			var w = new StringWriter();
			foreach (string c in commands.Split(';')) Commands.Run(c, w);
			return w.ToString();
		}
		// What the camera shows is the hour's roll of rain and wind.
		string Roll() { return "rain " + (Events.RAIN ? "on" : "off") + ", wind " + (Events.WIND ? "on" : "off") + ","; }
		string output = Run(Play + "screen;mouse 1350 540 down;mouse 1350 540 up");
		for (int i = 0; i < 3; i++)
		{
			string hour = Run("wait 2;screen");
			output += hour;
			Assert.StartsWith(Roll(), Lines(hour, "weather: ")[0]);
			// Rain halves the fires' burn time; rain and wind lower the guns' precision.
			Assert.Equal(Events.RAIN ? 3f : 6f, WeatherController.WEA_FireTime);
			Assert.Equal(1f - (Events.WIND ? 0.05f : 0f) - (Events.RAIN ? 0.15f : 0f), WeatherController.WEA_PrecissinOffset, 4);
		}
		Assert.Equal(new[] { "7:00", "9:00", "11:00", "13:00" }, Lines(output, "NewGlobalMap/Timer: "));
		// The open world's camera, whatever it showed before, shows the rain and wind that the map's showed; the light
		// follows the hour: the day's under the sun, then the night's (T sets 23:03) under the moon.
		Transform open = GameObject.Find("H_Camera_Main").transform;
		open.GetChild(0).GetComponent<ParticleSystem>().enableEmission = !Events.RAIN;
		open.GetChild(1).GetComponent<ParticleSystem>().enableEmission = !Events.WIND;
		string shown = Roll();
		string[] sky = Lines(Run(OpenWorld + "wait 3;screen;key T;wait 1;screen"), "weather: ");
		Assert.StartsWith(shown, sky[0]);
		Assert.EndsWith(", sun", sky[0]);
		Assert.EndsWith(", half moon", sky[1]);
		Assert.True(Red(sky[1]) < Red(sky[0]), "night is darker: " + sky[0] + " / " + sky[1]);

		// Dawn adds its fog to the roll.
		NewGlobalMap.DayProc = 6f;
		Events.SetWeather(true);
		Assert.InRange(Events.FogPowerTarg, 0.08f, 0.03f + 0.045f + 0.025f + 0.17f);
		// Without rain the light blends the hour before and the hour: 14:15 is 0.75 of 13:00 and 0.25 of 14:00.
		Events.RAIN = false;
		Events.RainPower = 0f;
		NewGlobalMap.DayProc = 14.25f;
		Events.SetWeather(false);
		Events e = Events.Singletone;
		Color light = e.HoursColor_Light[13] * 0.75f + e.HoursColor_Light[14] * 0.25f;
		Assert.Equal(light.r, WeatherController.dirmain.color.r, 4);
		Assert.Equal(light.b, WeatherController.dirmain.color.b, 4);
		File.Delete(PlayerPrefs.FilePath);
	}

	static double Red(string sky) { return double.Parse(System.Text.RegularExpressions.Regex.Match(sky, @"light ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture); }

	static string[] Lines(string output, string start)
	{
		return System.Text.RegularExpressions.Regex.Matches(output, "(?m)^" + start + "(.*)$").Select(x => x.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TheLeviathanTheKrakenAndTheSerpentComeFromTheirLocations()
	{
		using var game = new GameRun();
		// The Leviathan's deep at map (-0.1, 0.15): its location arms four attacks; it marks the ship and smashes it.
		string levi = game.Play(Play + "mouse 919.73 574.64 down;mouse 919.73 574.64 up;wait 8;" + OpenWorld + "wait 2;screen;wait 20;screen");
		int[] hp = Hulls(levi);
		Assert.Equal(460, hp[0]);
		Assert.True(hp[1] <= 460 - 300, "the smash: " + hp[1]);

		// The kraken's lair at map (0.2, -0.1), named on the map: its tentacles strike the ship beside it every few seconds.
		using var game2 = new GameRun();
		string kraken = game2.Play(Play + "mouse 1048.32 514.67 down;mouse 1048.32 514.67 up;screen;wait 11;" + OpenWorld + "wait 1;screen;wait 15;screen");
		Assert.Contains("NewGlobalMap/QwestList/QwestListText:  |  | Kraken's lair |", kraken);
		hp = Hulls(kraken).Skip(1).ToArray();
		Assert.Equal(460, hp[0]);
		Assert.True(hp[1] <= 460 - 100, "the strikes: " + hp[1]);

		// The serpent's reef at map (0, -0.2): it rams the ship sailing beside it; sunk (cheat K), it goes down and pays
		// as a monster kill (read before the Dominion patrol sails up and the fight hides the journal's button).
		using var game3 = new GameRun();
		string serpent = game3.Play(Play + "mouse 960 487.31 down;mouse 960 487.31 up;wait 11;" + OpenWorld + "wait 1;screen;key W;wait 8;screen;"
			+ "key K;key K;key K;key K;key K;key K;key K;wait 15;key J;call Journal.ShowTab 4;screen", "--cheats");
		hp = Hulls(serpent);
		Assert.Equal(460, hp[0]);
		Assert.True(hp[1] < 460, "the ram: " + hp[1]);
		Assert.Contains("Stat_Kills_Monstr: 1 |", serpent);
	}

	[Fact]
	public void TheOctopusArtefactRisesBesideTheNearEnemyAndStrikesIt()
	{
		using var game = new GameRun { Seed = "8" };
		// The start kit's octopus waits in the hold (the sloop has one artefact slot): in the harbour it takes the shield's place.
		string equip = "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;call ConfigPanel.CallEquipment;call EquipSlot_new[24].ClickME;"
			+ "call PredlogItem[0].ClickOnMe;call ConfigPanel.Click_Change_or_Equip;screen;call ConfigPanel.Call_BACK;key M;wait 3;";
		// The patrol closes in; key 1 finds it too far until it is near, then the octopus costs 40 energy and cools down 20 s.
		string cast = string.Concat(System.Linq.Enumerable.Repeat("key Alpha1;wait 1;", 10));
		string scan = string.Concat(System.Linq.Enumerable.Repeat("wait 0.1;", 70));
		string output = game.Play(Play + equip + "mouse 1350 540 down;mouse 1350 540 up;wait 10;call Events.FightBarAct 0;" + cast
			+ "screen;call NewControlling.Zoom_Btn_Act;" + scan + "screen");
		Assert.Contains("ConfigPanel/DescribeParam_1: 40  | 100 % | +20.0  s |", output);
		Assert.Contains("H_Notify/Notify0/Text: Too far", output);
		Assert.Contains("sound: SinkinSound", output);
		Assert.Contains("NewControlling/Artefact_reload_culldown0: 17", output);
		// The strike: 40 sails, 30 crew and 40 hull less the sloop's defence.
		Assert.Contains("UI_Zoom/InfoText: Dominion sloop | Dominion |  | sails HP 110 | crew HP 31 | hull HP 163 | ", output);
		Assert.DoesNotContain("Exception", output);
	}
}
