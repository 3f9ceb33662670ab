/*
 * These tests exercise settings, saved progress, music, tutorial hints, dialogs, notices and
 * cross-checked saves. SettingsTests drives whole game runs through typed command scripts and
 * reads back the screen dumps and the tab-separated prefs file. A second Play on the same GameRun
 * reuses that prefs file, so it acts as a restart. MessageAndSaveRules builds the scene in-process
 * and calls components directly. Its tests that write prefs first point PlayerPrefs.FilePath at a
 * fresh temp file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, saved progress, music, tutorial hints, messages and notices (J24-J27, J30).
public class SettingsTests
{
	const string Named = "call H_profile.SetName Anne;";

	// The value a key holds in the prefs file: its last line wins.
	static string Saved(GameRun game, string key)
	{
		// Field 1 of each line is "player" plus the key and field 2 the value; a key never written
		// gives null instead of throwing.
		return File.ReadAllLines(game.Prefs).Select(l => l.Split('\t')).LastOrDefault(p => p[1] == "player" + key)?[2];
	}

	static string Line(string output, string path)
	{
		// Last throws when no line has the prefix; with several screens in the output it picks the
		// final screen's value.
		return output.Split('\n').Last(l => l.StartsWith(path));
	}

	[Fact]
	public void SettingsAreAppliedSavedAndLoadedAtTheNextStart()
	{
		using var game = new GameRun();
		// ListenKey 8 arms slot 8, so the first screen shows "?"; key K then binds it and is saved
		// as ks8 = 107, the KeyCode value of K.
		string first = game.Play(Named + "call H_Settings.Mus 0.2;call H_Settings.Snd 0.3;call H_Settings.InvX;call H_Settings.LockCursorInWindow;"
			+ "call H_Settings.UIsize 50;call H_Settings.SetWaterQ 2;call H_Settings.Tutor;call H_Settings.ListenKey 8;screen;key K;call H_Settings.SaveControls True;screen");
		Assert.Contains("H_Settings/KeyTitle8: ?", first);
		Assert.Contains("H_Settings/KeyTitle8: K", first);
		Assert.Equal(new[] { "0.2", "0.3", "1", "1", "50", "2", "0", "107" },
			new[] { "VolumeMus", "Volume", "invxx", "set_lok", "set_uis", "waq", "tutoz", "ks8" }.Select(k => Saved(game, k)));

		// The same GameRun keeps the prefs file, so this run loads what the first one saved; the
		// closing InvX toggles the loaded inversion.
		string second = game.Play("call H_Settings.ShowControlls;call H_Menu.MM_Play False;wait 8;screen;call H_Settings.InvX");
		Assert.Contains("H_Settings/KeyTitle8: K", second);
		Assert.Matches(@"music: Track(2|11) plays at 0\.2", second);
		Assert.DoesNotContain("Tutorial/", second);
		// The inversion came back on, so the click turns it off.
		Assert.Equal("0", Saved(game, "invxx"));
	}

	[Fact]
	public void ResetDialogAsksAndYesDeletesEverySaveAndQuits()
	{
		using var game = new GameRun();
		// Answering the first dialog only closes it; the second dialog is confirmed, which empties
		// the prefs file and reloads level 2.
		string output = game.Play(Named + "call H_Settings.ResetSaves;screen;call H_Message.Act_Btn_2;screen;call H_Settings.ResetSaves;call H_Message.Act_Btn_1;wait 2;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		Assert.Contains("H_Message/MsgWin/MessageText: Delete all progress and start again?", screens[0]);
		Assert.Contains("H_Message/MsgWin/Btn1/Text: No", screens[0]);
		Assert.DoesNotContain("MsgWin", screens[1]);
		Assert.Contains("LoadLevel 2", output);
		Assert.Equal(3, screens.Length);
		Assert.Equal("", File.ReadAllText(game.Prefs));
		// With the name deleted too, a new run starts at the profile screen.
		Assert.Contains("Profile/", game.Play("screen"));
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		using var game = new GameRun();
		const string journal = "call NEW_UI_aditional.Call_Journal;wait 1;call Journal.ShowTab 2;screen;call Journal.ShowTab 1;screen";
		// Sailing a course first makes the date, clock, cargo and hull differ from a fresh start,
		// so the equality checks below mean something.
		string first = game.Play(Named + "call H_Menu.MM_Play False;wait 2;mouse 1200 700 down;mouse 1200 700 up;wait 10;" + journal);
		string second = game.Play("call H_Menu.MM_Play False;wait 2;" + journal);
		foreach (string path in new[] { "NewGlobalMap/DateOutput", "UI_Journal/Goods/Text", "UI_Journal/Legend/Text", "UI_InfoBar/out_HP_case" })
			Assert.Equal(Line(first, path), Line(second, path));
		// The clock comes back at the hour it was last saved, not at the start's 7:00.
		int hour = (int)float.Parse(Saved(game, "DayProc"), System.Globalization.CultureInfo.InvariantCulture);
		// DayProc is stored as fractional hours and the cast truncates, e.g. 13.6 gives 13, shown
		// on the timer as "13:00".
		Assert.NotEqual(7, hour);
		Assert.Equal("NewGlobalMap/Timer: " + hour + ":00", Line(second, "NewGlobalMap/Timer"));
	}

	[Fact]
	public void MusicFollowsTheMapAndTownsAndOneShotsPlay()
	{
		using var game = new GameRun();
		string output = game.Play(Named + "call H_Menu.MM_Play False;wait 8;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 8;call H_Settings.PlaySoundTest;wait 0.1");
		// The map may pick either track; the matched name then fixes the four stages searched for
		// below.
		Match map = Regex.Match(output, @"music: (Track(2|11)) fades in");
		Assert.True(map.Success);
		string track = map.Groups[1].Value;
		string[] order = { track + " fades in", track + " plays at 0.5", track + " fades out", track + " stops" };
		int[] at = order.Select(s => output.IndexOf("music: " + s)).ToArray();
		Assert.All(at, i => Assert.True(i >= 0));
		// Equal to its sorted copy only if each stage appears later in the output than the one
		// before.
		Assert.Equal(at.OrderBy(i => i), at);
		// Entering the town by the start point: a town track fades in as the map's fades out.
		Assert.Matches(@"music: Track(3|6|7|8|9|10) plays at 0\.5", output.Substring(at[2]));
		Assert.Contains("sound: SoundTest at volume 1", output);
	}

	[Fact]
	public void TutorialHintShowsOnTheMapAndClosesWhenTheShipIsMoved()
	{
		using var game = new GameRun();
		string output = game.Play(Named + "call H_Menu.MM_Play False;wait 8;screen;mouse 1200 700 down;mouse 1200 700 up;wait 0.5;screen;wait 10;screen");
		string[] screens = output.Split("UI_InfoBar/label");
		// Exactly one tutorial line: only the map-movement hint is up.
		Assert.Single(screens[0].Split('\n'), l => l.StartsWith("Tutorial/"));
		Assert.Contains("Tutorial/All_Tutorial_Block/Map_movement/Text: Drag on the map to set your course.", screens[0]);
		// Closed on its action and kept away by its cooldown.
		Assert.DoesNotContain("Tutorial/", screens[1]);
		Assert.DoesNotContain("Tutorial/", screens[2]);
	}

}

// The rules under messages, notices and the cross-checked saves, on a scene built in-process.
public class MessageAndSaveRules
{
	[Fact]
	public void MessageWindowShowsItsButtonsAndRunsTheClickedCallbackAfterClosing()
	{
		// A fresh file per run keeps saves from earlier tests out of this one.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-msg-" + System.Guid.NewGuid().ToString("N") + ".txt");
		SceneBuilder.Build();
		// A name too short: the window with its one OK button; the click closes it over the profile screen.
		Commands.Run("call H_profile.SetName Al", TextWriter.Null);
		Assert.Equal("The name needs at least 3 letters.", H_Message.singletone.MessageText.text);
		Assert.Equal("OK", H_Message.singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text);
		Assert.False(H_Message.singletone.Btns[1].gameObject.activeSelf);
		Assert.False(H_Message.singletone.Btns[2].gameObject.activeSelf);
		Commands.Run("call H_Message.Act_Btn_1", TextWriter.Null);
		Assert.False(H_Message.singletone.MsgWin.activeSelf);
		Assert.True(((H_Menu)Autofill.Scene[typeof(H_Menu)]).Profile.activeSelf);
		string ran = "";
		// The third callback records whether the window is still open when it runs, so "3" shows
		// it runs after closing.
		H_Message.ShowMessage("OpenModule", "a", "b", "c", () => ran += "1", () => ran += "2", () => ran += H_Message.singletone.MsgWin.activeSelf ? "open" : "3");
		Assert.All(H_Message.singletone.Btns, b => Assert.True(b.gameObject.activeSelf));
		Assert.Equal("c", H_Message.singletone.Btns[2].transform.GetChild(0).GetComponent<Text>().text);
		H_Message.singletone.Act_Btn_3();
		Assert.Equal("3", ran);
		// Two buttons leave the third hidden.
		H_Message.ShowMessage("x", "ok", "no", null, null);
		Assert.False(H_Message.singletone.Btns[2].gameObject.activeSelf);
		File.Delete(PlayerPrefs.FilePath);
	}

	[Fact]
	public void NoticeSlidesInWhileItsTimeRunsThenOutFreeingItsSlot()
	{
		SceneBuilder.Build();
		Sprite icon = H_Notify.singletone.Gold_Icon;
		H_Notify.AddNotify(icon, 1f, false, "+5 ");
		// AddNotify takes whichever slot is free, so the slot is found by its icon.
		int i = System.Array.FindIndex(H_Notify.singletone.NotifyIcon, n => n.sprite == icon);
		Image slot = H_Notify.singletone.Notify[i];
		Assert.Equal("+5 ", slot.transform.GetChild(4).GetComponent<Text>().text);
		Engine.Frames(30);
		// After 30 frames the slot has moved down into view.
		Assert.True(slot.rectTransform.anchoredPosition.y < -40);
		// The same icon with ReplaceSame refreshes the shown slot instead of taking another.
		H_Notify.AddNotify(icon, 1f, true, "+7 ");
		Assert.Equal("+7 ", slot.transform.GetChild(4).GetComponent<Text>().text);
		Assert.Single(H_Notify.singletone.NotifyIcon, n => n.sprite == icon);
		Engine.Frames(120);
		// After 120 frames the 1 s time has run out, the slot has slid back up and its sprite was
		// cleared, freeing it.
		Assert.True(slot.rectTransform.anchoredPosition.y > 46);
		Assert.Null(H_Notify.singletone.NotifyIcon[i].sprite);
	}

	[Fact]
	public void CrossCheckedIntReadsBackMissingAsDefaultAndTamperedAsInvalid()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-zerg-" + System.Guid.NewGuid().ToString("N") + ".txt");
		try
		{
			int v = 1;
			// Nothing saved yet, so the default 4 comes back.
			H_Core.LOAD_Zerg_int("recTroph3", ref v, -1, 4);
			Assert.Equal(4, v);
			H_Core.SAVE_Zerg_int("recTroph3", 10);
			H_Core.LOAD_Zerg_int("recTroph3", ref v, -1, 4);
			Assert.Equal(10, v);
			H_Core.SAVE_Zerg_int("recTroph3", -25);
			H_Core.LOAD_Zerg_int("recTroph3", ref v, -1, 4);
			Assert.Equal(-25, v);
			// The last line written by the save holds one of its cross-checked values; adding 3 to
			// it breaks their agreement, and the load returns the invalid marker -1.
			string key = File.ReadAllLines(PlayerPrefs.FilePath).Last().Split('\t')[1];
			PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key) + 3f);
			H_Core.LOAD_Zerg_int("recTroph3", ref v, -1, 4);
			Assert.Equal(-1, v);
		}
		finally { File.Delete(PlayerPrefs.FilePath); PlayerPrefs.FilePath = null; }
	}
}
