/*
 * Builds a shop of purchase buttons from a whitespace-separated script. The script is read first
 * from a local text (a file in dev mode, a Resources asset otherwise) and then from text
 * downloaded from URL_script. ResetMonetizFunctions parses keywords into static parallel arrays of
 * prices and reward entries, then binds a handler per button slot: slots 0–4 for the local script,
 * 5–14 for the web one. Update polls the downloads, reparses once the web script arrives, loads
 * button images and toggles the web buttons by Photon connection state. A pressed button charges
 * gold or a price in cents, grants one randomly chosen reward group and shows a summary through
 * Monetiz_Bought.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

public class Monetiz : MonoBehaviour {
	public GameObject Offline_category, Online_category, Online_category_special;
	public Button[] MonetizBtn;
	public RawImage[] MonetizRaw;
	public Text ActionText, ActionText_Shadow;
	/// <summary>
	/// Remote script download, started in Start only after a local script was parsed; Update reads
	/// it once.
	/// </summary>
	WWW wwwTxt;
	public string URL_script;

	TextAsset asset;
	string alltext;

	/// <summary>
	/// One handler per button slot, called by Act_Monetiz_BTN with the slot index.
	/// </summary>
	private H_Core.H_delegate[] Monetiz_Func = new H_Core.H_delegate[15];
	private Sprite[] local_sprite = new Sprite[5];
	private WWW[] local_www = new WWW[5];
	private bool[] local_SprtSetuped = new bool[5];
	/// <summary>
	/// Stays true until the remote script has finished downloading, and also holds back web image
	/// polling in Update.
	/// </summary>
	private bool OutputOnce = true;

	private Sprite[] WEB_sprite = new Sprite[10];
	private WWW[] WEB_www = new WWW[10];
	private bool[] WEB_SpriteSetuped = new bool[10];
	/// <summary>
	/// Seconds accumulated since the last connection check.
	/// </summary>
	private static float CheckInternetConnection = 0f;

	private static bool alldone = false;
	private static bool WEB_alldone = false;
	
	private static Dictionary<string, int> bi;
	public static string[] ImageFilename = new string[15];
	/// <summary>
	/// These arrays grow by one per parsed entry and are never cleared, so a web parse appends
	/// after the local entries; the handler for slot MF reads PRICE[MF], so prices line up with
	/// slots only in the order they were parsed.
	/// </summary>
	public static int_z[] PRICE = new int_z[0];
	/// <summary>
	/// Reward entries, one index per reward across all GIVE arrays: type -1 is gold, -2 piastres,
	/// -100-ii event ii, and 0 or more a child index in TowarsList; group is the alternative number
	/// and btn the image slot.
	/// </summary>
	public static int_z[] GIVE_type = new int_z[0];
	public static int_z[] GIVE_count = new int_z[0];
	public static int_z[] GIVE_group = new int_z[0];
	public static int_z[] GIVE_btn = new int_z[0];

	public void ShowOffline_category() {
		Offline_category.SetActive(true);
		Online_category.SetActive(false);
		Online_category_special.SetActive(false);
	}
	public void ShowOnline_category() {
		Offline_category.SetActive(false);
		Online_category.SetActive(true);
		Online_category_special.SetActive(false);
	}
	public void ShowOnlineSpecial_category() {
		Offline_category.SetActive(false);
		Online_category.SetActive(false);
		Online_category_special.SetActive(true);
	}

	public void Act_Monetiz_BTN(int index) {
		Monetiz_Func[index]();
	}

	public void ResetMonetizFunctions(string ScriptText, bool FormWeb = false) {
		// Keywords read their argument from the following token, so values cannot contain spaces;
		// that is why action text uses '_' for spaces.
		string[] TXTarr = ScriptText.Split(new char[] { ' ', '\t', '\n', '\r' });

		int i = 0;
		int imageIndex = -1;
		// The first "Изображение" gives slot 0 for the local script and slot 5 for the web script.
		if(FormWeb)imageIndex = 4;
		int wasLen = 0;
		for(int v = 0; v < TXTarr.Length; v++) {
			switch(TXTarr[v]) {
				case "Текст_Акции_EN:":
					if(H_Localization.LANG == 0) { ActionText_Shadow.text = ActionText.text = H_Localization.GetTextLang(TXTarr[v + 1]).Replace('_', ' '); }
				break;
				case "Текст_Акции_RU:":
					if(H_Localization.LANG == 1) { ActionText_Shadow.text = ActionText.text = H_Localization.GetTextLang(TXTarr[v + 1]).Replace('_', ' '); }
				break;
				case "Изображение":
					// Each image starts a new button and resets the alternative counter to group
					// 0.
					imageIndex += 1;
					ImageFilename[imageIndex] = TXTarr[v + 1];
					i = 0;
				break;
				case "Цена":
					// A positive price is money stored in cents, e.g. 1.99 becomes 199; zero or
					// less is a gold cost kept whole, e.g. -50 stays -50.
					float tl1 = float.Parse(TXTarr[v + 1].Replace(H_Core.rep_it, H_Core.rep_on));
					int tl1int;
					if(tl1 > 0) {
						tl1int = Mathf.RoundToInt(tl1 * 100);
					} else {
						tl1int = Mathf.RoundToInt(tl1);
					}
					wasLen = PRICE.Length;
					Array.Resize(ref PRICE, wasLen + 1);
					PRICE[wasLen] = new int_z(tl1int);
				break;
				// Entries after "или" belong to the next alternative group of the current button.
				case "или":
					i += 1;
				break;
				case "Золото":
					int tl2 = int.Parse(TXTarr[v + 1]);
					wasLen = GIVE_type.Length;
					Array.Resize(ref GIVE_type, wasLen + 1);
					GIVE_type[wasLen] = new int_z(-1);
					Array.Resize(ref GIVE_count, wasLen + 1);
					GIVE_count[wasLen] = new int_z(tl2);
					Array.Resize(ref GIVE_group, wasLen + 1);
					GIVE_group[wasLen] = new int_z(i);
					Array.Resize(ref GIVE_btn, wasLen + 1);
					GIVE_btn[wasLen] = new int_z(imageIndex);
				break;
				case "Пиастры":
					int tl3 = int.Parse(TXTarr[v + 1]);
					wasLen = GIVE_type.Length;
					Array.Resize(ref GIVE_type, wasLen + 1);
					GIVE_type[wasLen] = new int_z(-2);
					Array.Resize(ref GIVE_count, wasLen + 1);
					GIVE_count[wasLen] = new int_z(tl3);
					Array.Resize(ref GIVE_group, wasLen + 1);
					GIVE_group[wasLen] = new int_z(i);
					Array.Resize(ref GIVE_btn, wasLen + 1);
					GIVE_btn[wasLen] = new int_z(imageIndex);
				break;
				case "Ивент":
					// The event's list index is stored as -100-ii, e.g. ii=3 gives -103; an
					// unknown ID adds nothing.
					for(int ii = 0; ii < Events.Singletone.NewEventsList.Length; ii++) {
						if(Events.Singletone.NewEventsList[ii].ID == TXTarr[v + 1]) {
							wasLen = GIVE_type.Length;
							Array.Resize(ref GIVE_type, wasLen + 1);
							GIVE_type[wasLen] = new int_z(-100 - ii);
							Array.Resize(ref GIVE_count, wasLen + 1);
							GIVE_count[wasLen] = new int_z(0);
							Array.Resize(ref GIVE_group, wasLen + 1);
							GIVE_group[wasLen] = new int_z(i);
							Array.Resize(ref GIVE_btn, wasLen + 1);
							GIVE_btn[wasLen] = new int_z(imageIndex);
						}
					}
				break;
				case "Товар":
					int r = -1;
					// Finds the TowarsList child whose Tovar._ID matches; the count is the second
					// token after the keyword, and an unknown ID is skipped.
					for(int b = 0; b < ConfigPanel.Singleton.TowarsList.childCount; b++) {
						if(ConfigPanel.Singleton.TowarsList.GetChild(b).GetComponent<Tovar>()._ID == TXTarr[v + 1]) {
							r = b;
							break;
						}
					}
					if(r != -1) {
						wasLen = GIVE_type.Length;
						Array.Resize(ref GIVE_type, wasLen + 1);
						GIVE_type[wasLen] = new int_z(r);
						Array.Resize(ref GIVE_count, wasLen + 1);
						GIVE_count[wasLen] = new int_z(int.Parse(TXTarr[v + 2]));
						Array.Resize(ref GIVE_group, wasLen + 1);
						GIVE_group[wasLen] = new int_z(i);
						Array.Resize(ref GIVE_btn, wasLen + 1);
						GIVE_btn[wasLen] = new int_z(imageIndex);
					}
				break;
			}
		}

		int MF_from = 0;
		int MF_tol = 5;
		if(FormWeb) {
			MF_from = 5;
			MF_tol = 15;
		}

		for(int MF = MF_from; MF < MF_tol; MF++) {
			// Per-iteration copy so each closure captures its own slot instead of the shared loop
			// variable.
			int MF_ind = MF;
            Monetiz_Func[MF] = delegate {
				bool buyokeystart = false;
				// A positive price is only logged and counts as paid; otherwise the absolute gold
				// cost is checked and deducted.
				if(PRICE[MF_ind].Get() > 0) {
					float tolll = PRICE[MF_ind].Get() * 0.01f;
					Debug.Log("buy for " + tolll.ToString() + "$");
					buyokeystart = true;
				} else {
					if(ConfigPanel.GoldEnought(Math.Abs(PRICE[MF_ind].Get()), true)) {
						ConfigPanel.ChangeGold(-Math.Abs(PRICE[MF_ind].Get()));
						buyokeystart = true;
						Debug.Log(PRICE[MF_ind].Get().ToString() + " Gold wasted!");
					}
				}

				if(buyokeystart) {
					// Highest group number among this slot's entries; with groups 0, 1 and 2 it is
					// 2, and Random.Range(0, 3) then picks 0, 1 or 2 with equal chance.
					int chousyn = 0;
					for(int p = 0; p < GIVE_group.Length; p++) {
						if(GIVE_btn[p].Get() == MF_ind && chousyn < GIVE_group[p].Get()) {
							chousyn = GIVE_group[p].Get();
						}
					}

					Debug.Log("chose from: " + chousyn.ToString());
					if(chousyn != 0) {
						chousyn = UnityEngine.Random.Range(0, chousyn + 1);
					}

					Debug.Log("choosed: " + chousyn.ToString());
					int MWB_gold = 0;
					int MWB_piastr = 0;
					int[] MWB_towarID = new int[0];
					int[] MWB_towarCount = new int[0];
					NewEvent MWB_Event = null;

					// Grants every entry of the chosen group for this slot and collects them for
					// the summary.
					for(int p = 0; p < GIVE_group.Length; p++) {
						if(GIVE_group[p].Get() == chousyn && GIVE_btn[p].Get() == MF_ind) {
							int GTp = GIVE_type[p].Get();
							if(GTp == -1) {
								MWB_gold = GIVE_count[p].Get();
								ConfigPanel.ChangeGold(GIVE_count[p].Get());
							} else if(GTp == -2) {
								MWB_piastr = GIVE_count[p].Get();
								ConfigPanel.ChangePiastr(GIVE_count[p].Get());
							} else if(GTp < -99) {
								// Decodes the event index, e.g. -103 gives Math.Abs(-3) = 3, then
								// enables that event.
								MWB_Event = Events.Singletone.NewEventsList[Math.Abs(GTp + 100)];
								Events.Singletone.NewEventsList[Math.Abs(GTp + 100)].ENABLE.Set(1);
							} else {
								ConfigPanel.AddTovarUNIVERSAL(GTp, GIVE_count[p].Get(), 0, false, true);
								wasLen = MWB_towarID.Length;
								Array.Resize(ref MWB_towarID, wasLen+1);
								MWB_towarID[wasLen] = GTp;
								Array.Resize(ref MWB_towarCount, wasLen+1);
								MWB_towarCount[wasLen] = GIVE_count[p].Get();
							}
						}
					}

					Monetiz_Bought.singletone.ShowWhatWeBought(MWB_gold, MWB_piastr, MWB_towarID, MWB_towarCount, MWB_Event);
				}
			};
		}


		// Web slots start downloads from URLs held in ImageFilename; dev mode loads PNGs from the
		// BalancingDevMode folder; otherwise textures come from Resources and the buttons show at
		// once.
		if(FormWeb) {
			for(int MF = MF_from; MF < MF_tol; MF++) {
				if(!string.IsNullOrEmpty(ImageFilename[MF])) WEB_www[MF - 5] = new WWW(ImageFilename[MF]);
				WEB_SpriteSetuped[MF - 5] = false;
			}
		} else if(H_Core.DEV_MODE) {
			for(int MF = MF_from; MF < MF_tol; MF++) {
				local_www[MF] = new WWW(@"file://BalancingDevMode/" + ImageFilename[MF] + ".png");
				local_SprtSetuped[MF] = false;
			}
		} else { 
			for(int MF = MF_from; MF < MF_tol; MF++) {
				MonetizRaw[MF].texture = Resources.Load<Texture2D>(ImageFilename[MF]);
				MonetizBtn[MF].gameObject.SetActive(true);
			}
		}
	}
	
	void Start() {
		// Buttons stay hidden until their images are assigned.
		for(int i = 0; i < MonetizBtn.Length; i++) {
			MonetizBtn[i].gameObject.SetActive(false);
		}	

		if(H_Core.DEV_MODE == true) {
			alltext = File.ReadAllText("BalancingDevMode/Monetization_Local.txt");
			if(alltext == null) {
				Debug.Log("no such balancing file");
			}
		} else {
			asset = Resources.Load("Monetization_Local") as TextAsset;
			if(asset == null) {
				Debug.Log("no such file");
			}
		}

		if(alltext != null || asset != null) {
			if(H_Core.DEV_MODE == true) {
				ResetMonetizFunctions(alltext);
			} else {
				ResetMonetizFunctions(asset.text);
			}
			
			wwwTxt = new WWW(URL_script);
		}
	}

	void Update() {
		// Every ReconectrFrequencySec seconds: when connected, each web button shows only if its
		// image loaded, and the timer restarts at -4 so the next check comes four seconds later;
		// when disconnected, all web buttons are hidden.
		CheckInternetConnection += Time.deltaTime;
		if(CheckInternetConnection > H_Network.singletone.ReconectrFrequencySec) {
			if(PhotonNetwork.connectionState == ConnectionState.Connected) {
				CheckInternetConnection = -4;
				for(int iAll = 5; iAll < 15; iAll++) {
					MonetizBtn[iAll].gameObject.SetActive(WEB_SpriteSetuped[iAll - 5]);
				}
			} else {
				CheckInternetConnection = 0;
				for(int iAll = 5; iAll < 15; iAll++) {
					MonetizBtn[iAll].gameObject.SetActive(false);
				}
			}
		}

		// The remote script is handled once; a response of 40 characters or fewer is ignored and
		// leaves the local offers in place.
		if(OutputOnce && wwwTxt != null && wwwTxt.isDone == true) {
			OutputOnce = false;
			if(wwwTxt.text.Length > 40) {
				ResetMonetizFunctions(wwwTxt.text, true);
			}
		}

		// Dev-mode polling assigns each finished local image and shows its button; it stops once
		// every named slot is loaded.
		if(H_Core.DEV_MODE == true && alldone == false) {
			bool AD = true;
			for(int i = 0; i < 5; i++) {
				if(ImageFilename[i].Length > 0) {
					if(local_SprtSetuped[i] == false) {
						AD = false;
					}
					if(local_SprtSetuped[i] == false && local_www[i].isDone == true) {
						local_SprtSetuped[i] = true;
						MonetizRaw[i].texture = local_www[i].texture;
						MonetizBtn[i].gameObject.SetActive(true);
					}
				}
			}
			if(AD) {
				alldone = true;
			}
		}

		// Web image polling runs only while connected and after the remote script finished; the
		// same completion rule then sets WEB_alldone.
		if(PhotonNetwork.connectionState == ConnectionState.Connected && WEB_alldone == false && OutputOnce == false) {
			bool AD = true;
			for(int i = 0; i < 10; i++) {
				if(!string.IsNullOrEmpty(ImageFilename[i + 5])) {
					if(WEB_SpriteSetuped[i] == false) {
						AD = false;
					}
					if(WEB_SpriteSetuped[i] == false && WEB_www[i] != null && WEB_www[i].isDone == true) {
						WEB_SpriteSetuped[i] = true;
						MonetizRaw[i + 5].texture = WEB_www[i].texture;
						MonetizBtn[i + 5].gameObject.SetActive(true);
					}
				}
			}
			if(AD) {
				WEB_alldone = true;
			}
		}
	}
}

public class Monetiz_Bought : MonoBehaviour {

	public static Monetiz_Bought singletone;

	public Sprite GoldIcon, PiastrIcon;
	public Text OpenEvent;
	public Image[] TowImage;

	/// <summary>
	/// Fills icon slots in order gold, piastres, then items; each TowImage needs a Text as child 0
	/// and an Image as child 1, and the item loop stops once slots 0–4 are used.
	/// </summary>
	public void ShowWhatWeBought(int Gold, int Piastr, int[] tow, int[] cnt, NewEvent OpenedEv = null) {
		int nexUI = 0;
		if(OpenedEv != null) {
			OpenEvent.text = H_Localization.GetTextLang("You_Open_ev") + " " + H_Localization.GetTextLang(OpenedEv.NAME);
			OpenEvent.gameObject.SetActive(true);
		} else {
			OpenEvent.gameObject.SetActive(false);
		}

		for(int i = 0; i < TowImage.Length; i++) {
			TowImage[i].gameObject.SetActive(false);
		}

		if(Gold != 0) {
			TowImage[nexUI].gameObject.SetActive(true);
			TowImage[nexUI].transform.GetChild(1).GetComponent<Image>().sprite = GoldIcon;
			TowImage[nexUI].transform.GetChild(0).GetComponent<Text>().text = "+" + Gold.ToString();
			nexUI += 1;
		}
		if(Piastr != 0) {
			TowImage[nexUI].gameObject.SetActive(true);
			TowImage[nexUI].transform.GetChild(1).GetComponent<Image>().sprite = PiastrIcon;
			TowImage[nexUI].transform.GetChild(0).GetComponent<Text>().text = "+" + Piastr.ToString();
			nexUI += 1;
		}
		if(tow.Length > 0) {
			for(int i = 0; i < tow.Length; i++) {
				if(nexUI <= 4) {
					Tovar T = ConfigPanel.Singleton.TowarsList.GetChild(tow[i]).GetComponent<Tovar>();
					TowImage[nexUI].gameObject.SetActive(true);
					TowImage[nexUI].transform.GetChild(1).GetComponent<Image>().sprite = ConfigPanel.GetIconTovar(T);
					TowImage[nexUI].transform.GetChild(0).GetComponent<Text>().text = "+" + cnt[i].ToString();
					nexUI += 1;
				} else {
					break;
				}
			}
		}

		// Opens the purchase result panel after the slots are filled.
		NEW_UI_aditional.singletne.UI_monetization_bougth.SetActive(true);
	}
	void Awake() {
		// The first instance to wake becomes the shared instance; later ones leave it unchanged.
		if(singletone == null) {
			singletone = this;
		}
	}
}
