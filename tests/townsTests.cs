using System.IO;
using System.Linq;
using Xunit;

// Towns: entering (J13), market (J14), storage (J15), equipment (J16), repair (J17), and the rules they rest on.
public class TownTests
{
	const string Named = "call H_profile.SetName Anne";
	// Leaving the map next to the start's free harbour puts the ship at the town.
	const string ToSea = "call H_Menu.MM_Play False;wait 2;call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;";
	const string PayAndEnter = "call H_Message.Act_Btn_1;wait 1;call H_Message.Act_Btn_1;wait 2;";

	// A saved game: the profile made, then the given lines appended to the saved progress (tab-separated).
	static void Saved(GameRun game, params string[] lines)
	{
		game.Play(Named);
		File.AppendAllLines(game.Prefs, lines.Select(l => l.Replace(' ', '\t')));
	}

	// The in-town screens: s[k] is the k-th `screen` from the town panel on (messages shown then open the next one).
	static string[] Screens(string output) { return output.Split("UI_town/TownName:"); }

	[Fact]
	public void EnteringAFriendlyTownIsFreeAndAHostileOneAsksThePortFee()
	{
		using var game = new GameRun();
		string free = game.Play(Named + ";" + ToSea + "screen");
		Assert.Contains("Enter town WoRK", free);
		Assert.Contains("NEW_UI_aditional/UI_town/TownName: Free Harbour", free);
		Assert.Contains("NEW_UI_aditional/UI_town/Fractionname: Traders", free);
		Assert.Contains("ConfigPanel/PiastrOutput: 500", free);
		string prefs = File.ReadAllText(game.Prefs);
		Assert.Contains("playertninLAST\ttown_free", prefs);
		Assert.Contains("playernrespCrdX\t0.0", prefs); // the tavern town is the respawn point: the ship's map point there
		Assert.Contains("playernrespMpn\t0", prefs);

		// The Dominion port (standing -500): refused, then the fee dialog; paying enters and sets the offer.
		File.AppendAllLines(game.Prefs, new[] { "f\tplayershpcrdXX0\t-0.3", "f\tplayershpcrdYY0\t0.1" });
		string pay = game.Play(ToSea + "screen;call H_Message.Act_Btn_1;wait 1;screen;call H_Message.Act_Btn_1;wait 2;screen");
		string[] s = pay.Split("Entering this port costs");
		Assert.Contains("H_Message/MsgWin/MessageText: The port does not let you in.", s[0]);
		Assert.DoesNotContain("UI_town/TownName", s[0]);
		Assert.Contains(" 200 piastres.", "Entering this port costs" + s[1]);
		Assert.Contains("NEW_UI_aditional/UI_town/TownName: Dominion Port", s[1]);
		Assert.Contains("NEW_UI_aditional/UI_town/Offers/OffersOutput: +20%", s[1]);
		Assert.Contains("ConfigPanel/PiastrOutput: 300", s[1]);
		Assert.Contains("playertninLAST\ttown_pay", File.ReadAllText(game.Prefs));
	}

	[Fact]
	public void MarketBuysAndSellsAtTheTownOfferAndRefusesWhenMoneyIsShort()
	{
		using var game = new GameRun();
		Saved(game, "f playershpcrdXX0 -0.3", "f playershpcrdYY0 0.1");
		// 300 piastres after the fee; offer 1.2: poison shot 4 -> 5 each, medicine sells 10 -> 12, spyglass 300 -> 360.
		string output = game.Play(ToSea + PayAndEnter + "call ConfigPanel.Call_Trum_Store_Storage;"
			+ "call ConfigPanel.Show_MARKET_TOWAR 3;call PredlogItem[1].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_ProgBar 10;call ConfigPanel.Universal_Counter_OK;screen;"
			+ "call PredlogItem[1].ClickOnMe;call ConfigPanel.BUY_PREMIUM;call ConfigPanel.Universal_ProgBar 3;call ConfigPanel.Universal_Counter_OK;call ConfigPanel.Show_TRUMED_TOWAR 3;screen;"
			+ "call ConfigPanel.Show_TRUMED_TOWAR 7;call PredlogItem[0].ClickOnMe;call ConfigPanel.SELL_Selected;call ConfigPanel.Universal_ProgBar 2;call ConfigPanel.Universal_Counter_OK;screen;"
			+ "call ConfigPanel.Show_MARKET_TOWAR 5;call PredlogItem[0].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_Counter_OK;screen");
		string[] s = Screens(output);
		Assert.Contains("ConfigPanel/PiastrOutput: 250", s[1]);
		Assert.Contains("ConfigPanel/GoldOutput: 7", s[2]);
		Assert.Contains("ItemPredlog(Clone)/Count: 13", s[2]); // 10 + 3 bought: one stack
		Assert.Contains("ConfigPanel/PiastrOutput: 274", s[3]);
		Assert.Contains("ItemPredlog(Clone)/Count: 3", s[3]);
		Assert.Contains("H_Message/MsgWin/MessageText: Not enough money.", s[3] + s[4]);
		Assert.Contains("ConfigPanel/PiastrOutput: 274", s[4]);
	}

	[Fact]
	public void BuyingAnItemMadeFromMaterialsConsumesThemAndIsRefusedWithout()
	{
		using var game = new GameRun();
		// A saved game with a Leviathan's claw (goods 15) in the hold and 4000 piastres.
		Saved(game, "i playeruntTw20 15", "i playeruntCo20 1", "i playeruntWe20 0", "i playerpiastr 4000");
		string buy = "call ConfigPanel.Show_MARKET_TOWAR 6;call PredlogItem[0].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_Counter_OK;";
		string output = game.Play(ToSea + "call ConfigPanel.Call_Trum_Store_Storage;" + buy + "call ConfigPanel.Show_TRUMED_TOWAR 7;screen;" + buy + "screen");
		string[] s = Screens(output);
		Assert.Contains("ConfigPanel/PiastrOutput: 1000", s[1]);
		Assert.Contains("ItemPredlog(Clone)/Count: 5", s[1]);
		Assert.Single(s[1].Split('\n'), l => l.Contains("ItemPredlog(Clone)")); // medicine only: the claw is spent
		Assert.Contains("H_Message/MsgWin/MessageText: Not enough materials.", s[1] + s[2]);
		Assert.Contains("ConfigPanel/PiastrOutput: 1000", s[2]);
	}

	[Fact]
	public void StorageMovesGoodsBetweenTheHoldAndThisTown()
	{
		using var game = new GameRun();
		string output = game.Play(Named + ";" + ToSea + "call ConfigPanel.Call_Trum_Store_Storage;"
			+ "call ConfigPanel.Show_TRUMED_TOWAR 7;call PredlogItem[0].ClickOnMe;call ConfigPanel.Click_To_STORAGE;call ConfigPanel.Universal_ProgBar 2;call ConfigPanel.Universal_Counter_OK;screen;"
			+ "call ConfigPanel.Show_STORED_TOWAR 7;screen;call PredlogItem[0].ClickOnMe;call ConfigPanel.Click_To_TRUM;call ConfigPanel.Universal_ProgBar 1;call ConfigPanel.Universal_Counter_OK;"
			+ "call ConfigPanel.Show_TRUMED_TOWAR 7;screen;"
			+ "call ConfigPanel.DropAllToStorage;call ConfigPanel.Show_TRUMED_TOWAR 3;screen;call ConfigPanel.Show_STORED_TOWAR 3;screen;"
			+ "call ConfigPanel.DropAllToTrum;call ConfigPanel.Show_STORED_TOWAR 3;screen;call ConfigPanel.Show_TRUMED_TOWAR 3;screen");
		string[] s = Screens(output);
		Assert.Contains("ItemPredlog(Clone)/Count: 3", s[1]);  // medicine 5 - 2 in the hold
		Assert.Contains("ItemPredlog(Clone)/Count: 2", s[2]);  // 2 in this town's storage
		Assert.Contains("ItemPredlog(Clone)/Count: 4", s[3]);  // one back: merged into the hold's stack
		Assert.DoesNotContain("ItemPredlog", s[4]);             // all ammo stored
		Assert.Contains("ItemPredlog(Clone)/Count: 300", s[5]);
		Assert.DoesNotContain("ItemPredlog", s[6]);
		Assert.Contains("ItemPredlog(Clone)/Count: 300", s[7]);
	}

	[Fact]
	public void EquipmentChangesTheShipStatsAndAHullChangeRebuildsTheShip()
	{
		using var game = new GameRun();
		// A saved game with 10000 piastres and 2 skill points (goods 40) in the hold.
		Saved(game, "i playerpiastr 10000", "i playeruntTw20 40", "i playeruntCo20 2", "i playeruntWe20 0");
		string output = game.Play(ToSea + "call ConfigPanel.CallEquipment;screen;"
			+ "call EquipSlot_new[0].ClickME;call ConfigPanel.Click_Unequip;screen;"
			+ "call PredlogItem[0].ClickOnMe;call ConfigPanel.Click_Change_or_Equip;call ConfigPanel.HideEquipmentDialog;screen;"
			+ "call EquipSlot_new[1].ClickME;call H_Message.Act_Btn_1;screen;"
			+ "call ConfigPanel.Call_BACK;call ConfigPanel.Call_Trum_Store_Storage;call ConfigPanel.Show_MARKET_TOWAR 18;call PredlogItem[0].ClickOnMe;"
			+ "call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_Counter_OK;call ConfigPanel.Call_BACK;call ConfigPanel.CallEquipment;"
			+ "call EquipSlot_new[59].ClickME;call PredlogItem[1].ClickOnMe;call ConfigPanel.Click_Change_or_Equip;wait 1;screen");
		string[] s = Screens(output);
		Assert.Contains("ConfigPanel/___info_SHIP_speed: 12", s[1]);
		Assert.Contains("ConfigPanel/___info_SHIP_speed: 10", s[2]);   // linen sails off: speed 2 and 40 sail HP less
		Assert.Contains("UI_InfoBar/out_HP_paru: 300", s[2]);
		Assert.DoesNotContain("AvailableSkillPoint", s[2]);
		Assert.Contains("ConfigPanel/AvailableSkillPoint/Count: 2", s[3]); // the item panel closed: the skill points counted
		Assert.Contains("ConfigPanel/___info_SHIP_speed: 12", s[3]);
		Assert.Contains("UI_InfoBar/out_HP_paru: 340", s[3]);
		Assert.Contains("ConfigPanel/PiastrOutput: 9700", s[4]);        // the sails' first perk slot unlocked for 300
		Assert.Equal(2, output.Split("MyShipSetup").Length - 1);        // the brig replaced the sloop
		Assert.Contains("ConfigPanel/___info_SHIP_reloSpeed: 9 s", s[5]);
		Assert.Contains("ConfigPanel/___info_SHIP_shootCount: 12", s[5]);
		Assert.Contains("UI_InfoBar/out_HP_case: 710", s[5]);
		Assert.Contains("ConfigPanel/PiastrOutput: 700", s[5]);
	}

	[Fact]
	public void RepairPricesTheDamageAtTheSlidersPercentAndRestoresHP()
	{
		using var game = new GameRun();
		// A hit taken at sea before the town (200 to the hull, 1 defence): 261 of 450 hull HP.
		string output = game.Play(Named + ";call H_Menu.MM_Play False;wait 2;call Ship.DamageShip 200 0 0;"
			+ "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;wait 3;call ConfigPanel.CallEquipment;screen;call Services_Repair.RepairVal 50;screen;"
			+ "call Services_Repair.Repair_Act_Btn;screen;call Services_Repair.Repair_PREM_Act_Btn;screen");
		string[] s = Screens(output);
		Assert.Contains("UI_RepairServ/Pricing_Piastr: 94", s[1]); // 189 missing x 0.5 at 100%
		Assert.Contains("UI_InfoBar/out_HP_case: 261", s[1]);
		Assert.Contains("UI_RepairServ/Pricing_Perc: 50%", s[2]);
		Assert.Contains("UI_RepairServ/Pricing_Piastr: 47", s[2]);
		Assert.Contains("ConfigPanel/PiastrOutput: 453", s[3]);
		Assert.Contains("UI_InfoBar/out_HP_case: 355", s[3]);
		Assert.Contains("ConfigPanel/GoldOutput: 9", s[4]);
		Assert.Contains("UI_InfoBar/out_HP_case: 403", s[4]);
	}

	const string BuyCannon = "call ConfigPanel.Show_MARKET_TOWAR 2;call PredlogItem[0].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_Counter_OK;";

	[Fact]
	public void AHullOrFlagIsHeldOnceAndCannonsFillOnlyTheHullsCannonSlots()
	{
		using var game = new GameRun();
		// A saved game: the brig as hull (two cannon slots, one cannon fitted) and a doubled Jolly Roger.
		Saved(game, "i playeruntTw0 1", "i playeruntCo7 2", "i playerpiastr 5000");
		string output = game.Play(ToSea + "call ConfigPanel.Call_Trum_Store_Storage;call ConfigPanel.Show_MARKET_TOWAR 18;screen;"
			+ "call ConfigPanel.Show_TRUMED_TOWAR 20;screen;" + BuyCannon + BuyCannon + "call ConfigPanel.Show_TRUMED_TOWAR 2;screen;"
			+ "call ConfigPanel.Call_BACK;call ConfigPanel.CallEquipment;screen");
		string[] s = Screens(output);
		Assert.DoesNotContain("ItemPredlog", s[1]);                   // the harbour's brig is not offered to its owner
		Assert.Single(s[2].Split('\n'), l => l.Contains("ItemPredlog(Clone)/Count:  ")); // one flag on loading, not two
		Assert.Contains("ConfigPanel/PiastrOutput: 3800", s[3]);
		Assert.Single(s[3].Split('\n'), l => l.Contains("ItemPredlog(Clone)/Count:  ")); // the second one bought stays spare
		Assert.Contains("ConfigPanel/___info_SHIP_shootCount: 14", s[4]); // the first one fills the brig's second slot
	}

	[Fact]
	public void AFullHoldIsOverloadedAndANewStackPastTheLastFreeOneIsRefusedWithTheHoldsMessage()
	{
		using var game = new GameRun();
		// A saved game: 149 rum in the hold (99.85 of 100) and every other stack entry taken by medicine stored
		// in this town, as rounds of buying one and storing all leave it.
		Saved(game, new[] { "i playeruntTw16 43", "i playeruntCo16 149" }.Concat(Enumerable.Range(17, 983)
			.SelectMany(n => new[] { $"i playeruntTw{n} 41", $"i playeruntWe{n} 1", $"i playeruntCo{n} 1" })).ToArray());
		string output = game.Play(ToSea + "call ConfigPanel.Call_Trum_Store_Storage;"
			+ "call ConfigPanel.Show_MARKET_TOWAR 7;call PredlogItem[1].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_Counter_OK;screen;"
			+ "call ConfigPanel.Show_MARKET_TOWAR 3;call PredlogItem[2].ClickOnMe;call ConfigPanel.BUY_DEFAULT;call ConfigPanel.Universal_ProgBar 10;call ConfigPanel.Universal_Counter_OK;"
			+ "call ConfigPanel.Show_TRUMED_TOWAR 3;screen");
		string[] s = output.Split("sound: BuySound");
		Assert.Contains("ConfigPanel/___info_Tov_Gruzopod: 100<color=#665544>.35 </color>/ 100", s[1]); // one rum more, into its stack
		Assert.Contains("H_Notify/Notify0/Text: Overloaded", s[1]);
		Assert.DoesNotContain("No room", s[1]);
		Assert.Contains("H_Notify/Notify1/Text: No room in the hold", s[2]); // grape shot would need a new stack
		Assert.Equal(2, s[2].Split("ItemPredlog(Clone)").Length - 1);     // iron and chain shot only
	}
}
