using System;
using System.Linq;
using Xunit;

// The shop and co-op (J28, J29), from a new game on the world map.
public class CoopTests
{
	const string Play = "call H_profile.SetName Anne;call H_Menu.MM_Play False;wait 2;";

	// Each `screen` ends with the network status line.
	static string[] Screens(string output) { string[] p = output.Split("H_Network/RegionText"); return p.Take(p.Length - 1).ToArray(); }

	[Fact]
	public void TheShopSpendsGoldOnTwoOffersShowsWhatWasBoughtAndRefusesWhenGoldIsShort()
	{
		using var game = new GameRun();
		// Connected, the web script has failed (no network): the local offers stay.
		string output = game.Play(Play + "call NEW_UI_aditional.Call_Monetization;wait 3;screen;"
			+ "call Monetiz.Act_Monetiz_BTN 0;screen;call Monetiz.Act_Monetiz_BTN 1;screen;call Monetiz.Act_Monetiz_BTN 2;screen", "--gold");
		string[] s = Screens(output);
		Assert.Contains("UI_monetization/ActionText: Captain's offers", s[0]);
		Assert.Contains("ConfigPanel/GoldOutput: 10\n", s[0]);
		// Offer 0: 5 gold for 1000 piastres.
		Assert.Contains("UI_monetization_bougth/TowImage0/Count: +1000", s[1]);
		Assert.Contains("ConfigPanel/GoldOutput: 5\n", s[1]);
		Assert.Contains("ConfigPanel/PiastrOutput: 1500", s[1]);
		// Offer 1: the other 5 gold for 300 iron cannonballs.
		Assert.Contains("UI_monetization_bougth/TowImage0/Count: +300", s[2]);
		Assert.Contains("ConfigPanel/GoldOutput: 0\n", s[2]);
		// Offer 2 costs 30 gold: refused with its message, nothing granted.
		Assert.Contains("H_Message/MsgWin/MessageText: Not enough money.", s[3]);
		Assert.Contains("ConfigPanel/PiastrOutput: 1500", s[3]);
		Assert.DoesNotContain("TowImage1", s[3]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithoutTheGoldSwitchTheShopStaysShut()
	{
		using var game = new GameRun();
		string[] s = Screens(game.Play(Play + "call NEW_UI_aditional.Call_Monetization;screen"));
		Assert.DoesNotContain("UI_monetization/", s[0]);
	}

	[Fact]
	public void CoopJoinsARoomSetsItsOptionsChatsChangesRegionAndLeaves()
	{
		using var game = new GameRun();
		string output = game.Play(Play + "call H_Network.Say 0;call H_Network.RoomName Abc;call H_Network.JoinOrCreate;wait 1;screen;"
			+ "call H_Network.RoomName Harbor;call H_Network.JoinOrCreate;wait 1;screen;"
			+ "call H_Network.Toggle_openToPublic;call H_Network.Toggle_allay;wait 1;screen;"
			+ "call NEW_UI_aditional.ToggleChatList;call H_Network.Say 1;key Return;call H_Network.NewChatInput Land ho;key Return;screen;"
			+ "call H_Network.ChangeRegion 1;wait 1;screen;call H_Network.BTN_JoinRandomGme;wait 1;call H_Network.BTN_JoinRandomGme;wait 1;screen;call H_Network.LeaveRoom;wait 1;screen");
		string[] s = Screens(output);
		// Outside a room the quick chat is not sent, and a name of three letters joins nothing.
		Assert.Contains("Call of \"Chat\" is not executed.", output);
		Assert.Contains("H_Network/StatusText: Connected", s[0]);
		Assert.DoesNotContain("JoinedTo", s[0]);
		// The named room is joined (created, as nobody else holds it) with the local player.
		Assert.Contains("H_Network/ANYGAME/JoinedTo: Joined: Harbor", s[1]);
		Assert.Contains("H_Network/ANYGAME/player1_name: Anne", s[1]);
		Assert.Contains("H_Network/NewChatText: Failed join to `Harbor` room. Trying to create it. | joined the game", s[1]);
		Assert.Contains("H_Network/ON_allies", s[1]);
		Assert.DoesNotContain("ON_openpublic", s[1]);
		// The options flip.
		Assert.Contains("H_Network/OpenPublicBtn/ON_openpublic: Open to anyone", s[2]);
		Assert.DoesNotContain("ON_allies", s[2]);
		// A quick phrase and a typed line (Return opens the line, Return sends it) show in the chat window.
		Assert.Contains("H_Network/NewChatText: <color=#00BFFFFF>[Anne]</color> Follow me! | Land ho", s[3]);
		// Another region: saved, the room left, connected again.
		Assert.Contains("Leave Room\nDisconnected\nConnected\n", output);
		Assert.StartsWith(": EU", output.Split("H_Network/RegionText")[5]);
		Assert.DoesNotContain("OpenPublicBtn", s[4]);
		// A random game is joined; pressed again inside it, it is left and another joined (made anew, as the first
		// emptied); then left.
		Assert.Contains("H_Network/NewChatText: Failed to join random room. Trying to create it. | joined the game", s[5]);
		Assert.Contains("H_Network/ANYGAME/JoinedTo: Joined: a random game", s[6]);
		Assert.Contains("H_Network/NewChatText: joined the game | has left the game", s[6]);
		Assert.Contains("Invoke Disconnect!\nLeave Room\n", output);
		Assert.DoesNotContain("Exception", output);
		// The next start loads the region and the options.
		string next = game.Play("screen");
		Assert.Contains("H_Network/RegionText: EU", next);
		Assert.DoesNotContain("ON_allies", next);
	}

	[Fact]
	public void TwoPlayersInARoomSeeEachOthersShipsNamesAndChat()
	{
		using var anne = new GameRun { Seed = "10" };
		using var bob = new GameRun { Rooms = anne.Rooms, Seed = "11" };
		anne.Start();
		bob.Start();
		// Each game runs its step while the other waits, so the messages of one step arrive in the other's next.
		const string Join = "call H_Menu.MM_Play False;wait 2;call H_Network.RoomName Harbor;call H_Network.JoinOrCreate;wait 1;";
		const string Sea = "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;";
		anne.Type("call H_profile.SetName Anne;" + Join + Sea);
		bob.Type("call H_profile.SetName Bob;" + Join + Sea + "call H_Network.Say 2;wait 1");
		string a = anne.Type("wait 2;call NewControlling.Zoom_Btn_Act;wait 1;screen");
		string b = bob.Type("wait 2;screen");
		// Bob joined Anne's room: each sees the other's name, ship and chat line; Anne's zoom reads Bob's hull as his
		// game sends it (a sloop's replica starts from the list's 300).
		Assert.Contains("H_Network/ANYGAME/player2_name: Bob", a);
		Assert.Contains("H_Network/NewChatText: <color=#00BFFFFF>[Bob]</color> joined the game | <color=#00BFFFFF>[Bob]</color> Help!", a);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(a, "Marker\\(Clone\\)/Label: Bob"));
		Assert.Contains("UI_Zoom/InfoText: Bob | Pirates |  | sails HP 340 | crew HP 180 | hull HP 460", a);
		Assert.Contains("H_Network/ANYGAME/player2_name: Anne", b);
		Assert.Contains("Marker(Clone)/Label: Anne", b);
		// Anne leaves: Bob reads her goodbye and his panel clears her name.
		anne.Type("call H_Network.LeaveRoom;wait 1");
		b = bob.Type("wait 1;screen");
		Assert.Contains("H_Network/ANYGAME/player2_name: -", b);
		Assert.Contains("[Anne]</color> has left the game", b);
		Assert.DoesNotContain("Exception", a + b);
	}

	[Fact]
	public void APlayerBoardsAnotherPlayersShipAndTheBoardingPlaysOnBothSides()
	{
		using var anne = new GameRun { Seed = "9" };
		using var bob = new GameRun { Rooms = anne.Rooms, Seed = "11" };
		anne.Start();
		bob.Start("--cheats");
		// Both leave "allied with every player"; out at sea, under other colours, each is the other's enemy.
		const string Join = "call H_Menu.MM_Play False;wait 2;call H_Network.RoomName Harbor;call H_Network.JoinOrCreate;wait 1;call H_Network.Toggle_allay;";
		anne.Type("call H_profile.SetName Anne;" + Join);
		bob.Type("call H_profile.SetName Bob;" + Join);
		anne.Type("call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 0.5");
		bob.Type("wait 0.7;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 0.5");
		// Short turns: a ship that is not heard of for some 10 s is taken over by the AI (Ship.Update.cs).
		foreach (string step in new[] { "wait 0.5", "wait 0.5" }) { anne.Type(step); bob.Type(step); }
		// Bob buys and flies the Dominion colours, sails out, then stops with his sails torn (cheat key L).
		bob.Type("call ConfigPanel.Call_Trum_Store_Storage;call ConfigPanel.Show_MARKET_TOWAR 19;call PredlogItem[0].ClickOnMe;call ConfigPanel.BUY_DEFAULT;"
			+ "call ConfigPanel.Universal_Counter_OK;call ConfigPanel.Call_BACK;call ConfigPanel.CallEquipment;call EquipSlot_new[63].ClickME;"
			+ "call PredlogItem[1].ClickOnMe;call ConfigPanel.Call_BACK;key W;key W;wait 6");
		foreach (string step in new[] { "wait 6", "wait 4;key S;key S;key L;key L;wait 2", "wait 6" }) { anne.Type("wait 1"); bob.Type(step); }
		// Anne sails out along his course and runs alongside: her game starts the boarding, Bob's learns it from her state.
		foreach (string step in new[] { "key W;key W;wait 6", "wait 6", "wait 6" }) { anne.Type(step); bob.Type("wait 2"); }
		string a = anne.Type("wait 6;screen");
		string b = bob.Type("wait 1;screen");
		const string Hint = "NewControlling/Abordage_Hint/HintText: Boarding! | Click an enemy sailor to attack him.";
		Assert.Contains(Hint, a);
		Assert.Contains(Hint, b);
		Assert.Contains("UI_InfoBar/out_HP_abor: 27      180", b);
		// Anne sends boarders and wins: Bob's crew falls as her game reports it, and Bob loses his ship.
		a = anne.Type("call NewControlling.AbordFlyBTN_ACT;call NewControlling.AbordFlyBTN_ACT;wait 1;screen");
		Assert.Contains("Abordage_FlyCnt: 2", a);
		for (int i = 0; i < 3; i++) { anne.Type("wait 6"); bob.Type("wait 6"); }
		a = anne.Type("wait 6;screen");
		b = bob.Type("wait 6;screen");
		Assert.Contains("NewControlling/BoardingResult/TrophyShipTextCount: Trophy ship: | 3 more boardings needed", a);
		Assert.Contains("UI_InfoBar/out_HP_abor: 0      180", b);
		anne.Type("wait 6");
		anne.Type("wait 6");
		b = bob.Type("wait 6;wait 6;screen");
		Assert.Contains("H_Message/MsgWin/MessageText: Your ship is lost. You wake up in the last port with a tavern.", b);
		Assert.DoesNotContain("Exception", a + b);
	}
}
