// The host's part of the scene for towns: the town panel, the item strip and its row prefab, the item action
// buttons and the quantity picker, shaped by the GetChild chains ConfigPanel, PredlogItem and TownPanel walk.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_towns
{
	public static void Build(ConfigPanel config, NEW_UI_aditional ui, T_Core core, Services_Repair repair)
	{
		// The town panel: shown while in town (NEW_UI_aditional.LateUpdate), with the town and faction names.
		ui.UI_town = Autofill.Child<Transform>(ui.gameObject, "UI_town").gameObject;
		ui.UI_town.SetActive(false);
		ui.UI_town.AddComponent<TownPanel>();
		config.TownName = Autofill.Child<Text>(ui.UI_town, "TownName");
		config.Fractionname = Autofill.Child<Text>(ui.UI_town, "Fractionname");
		config.OffersOutput = Autofill.Child<Text>(Autofill.Child<Image>(ui.UI_town, "Offers").gameObject, "OffersOutput");
		config.AvailableQwestsCounter = Autofill.Child<Transform>(ui.UI_town, "AvailableQwestsCounter").gameObject;
		Autofill.Child<Text>(config.AvailableQwestsCounter, "Count");

		// The hold/storage/market window slides by its RectTransform; the UI fades by its CanvasGroup.
		ui.UI_trum_storage_market.AddComponent<RectTransform>();
		ui.gameObject.AddComponent<CanvasGroup>();

		// Item action buttons: 0 buy (1-3 material rows: icon, name, count; 4 price), 1 gold buy (1/0 price),
		// 2 equip, 3 change, 4 unstore, 5 store, 6 throw away, 7 sell (1/0 price), 8 locked note.
		GameObject ff = Autofill.Child<Transform>(ui.gameObject, "UI_slot_Functions_FF").gameObject;
		ui.UI_slot_Functions_FF = ff;
		string[] names = { "Buy", "BuyGold", "Equip", "Change", "Unstore", "Store", "ThrowAway", "Sell", "Locked" };
		foreach (string n in names) Autofill.Child<Transform>(ff, n);
		Transform buy = ff.transform.GetChild(0);
		Autofill.Child<Image>(buy.gameObject, "Icon");
		for (int i = 1; i <= 3; i++)
		{
			GameObject row = Autofill.Child<Transform>(buy.gameObject, "Material" + i).gameObject;
			Autofill.Child<Image>(row, "Icon");
			Autofill.Child<Transform>(row, "Frame");
			Autofill.Child<Text>(row, "Count");
		}
		Autofill.Child<Text>(Autofill.Child<Transform>(buy.gameObject, "Price").gameObject, "Piastres");
		foreach (int b in new[] { 1, 7 })
		{
			GameObject g = ff.transform.GetChild(b).gameObject;
			Autofill.Child<Image>(g, "Icon");
			Autofill.Child<Text>(Autofill.Child<Transform>(g, "Price").gameObject, b == 1 ? "Gold" : "Piastres");
		}
		core.Buy_BTN_remote = ff.transform.GetChild(0).gameObject;
		core.Buy_BTN_prem_remote = ff.transform.GetChild(1).gameObject;
		core.ChangeOrEquip_BTN_remote = ff.transform.GetChild(3).gameObject;
		core.Buy_SELL_remote = ff.transform.GetChild(7).gameObject;

		// The slot pictures of the detail view: child 0 the icon, child 1 the lock.
		config.MainSlotAll = SlotPicture(config.gameObject, "MainSlotAll");
		config.PerkSlotsAllToHideOrShow = new GameObject[3];
		for (int i = 0; i < 3; i++) config.PerkSlotsAllToHideOrShow[i] = SlotPicture(config.gameObject, "PerkSlot" + (i + 1));

		// The item strip: child 0 the selector, then one row a goods stack; rows are made from the row prefab.
		config.ItemsPredlog_LIST = Autofill.Child<RectTransform>(ui.gameObject, "ItemsPredlog_LIST");
		config.Selector = Autofill.Child<RectTransform>(config.ItemsPredlog_LIST.gameObject, "Selector").gameObject;
		GameObject rowPrefab = SceneBuilder.Prefab("ItemPredlog");
		rowPrefab.AddComponent<RectTransform>();
		Autofill.Child<Image>(rowPrefab, "Icon");
		Autofill.Child<Text>(rowPrefab, "Count");
		rowPrefab.AddComponent<Button>();
		rowPrefab.AddComponent<PredlogItem>();
		config.ItemPredlogPrefab = rowPrefab;

		// The quantity picker: the slider and the count it shows.
		config.Universal_Counter = Autofill.Child<Transform>(ui.gameObject, "Universal_Counter").gameObject;
		config.Universal_ProgBar = Autofill.Child<Slider>(config.Universal_Counter, "Slider");
		config.Universal_Text = Autofill.Child<Text>(config.Universal_Counter, "Count");
		config.Universal_ProgBar.wholeNumbers = true;
		config.Universal_ProgBar.onValueChanged.AddListener(v => config.Counter_On_Change());
		config.Universal_Counter.SetActive(false);

		// The repair panel's slider moves in whole percents and prices the repair as it moves.
		repair.RepairVal = Autofill.Child<Slider>(repair.gameObject, "RepairVal");
		repair.RepairVal.minValue = 1f;
		repair.RepairVal.maxValue = 100f;
		repair.RepairVal.wholeNumbers = true;
		repair.RepairVal.value = 100f;
		repair.RepairVal.onValueChanged.AddListener(v => repair.ProgerssbarChanging());
	}

	static GameObject SlotPicture(GameObject parent, string name)
	{
		GameObject g = Autofill.Child<Transform>(parent, name).gameObject;
		Autofill.Child<Image>(g, "Icon");
		Autofill.Child<Image>(g, "Lock");
		return g;
	}
}
