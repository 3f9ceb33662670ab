/*
 * While zoom mode is on, this picks another active ship whose screen position falls in a narrow
 * band near x = 0.09 and shows a scan readout for it. Each frame that ship's ZoomInfoRevelation
 * grows, and the text is rebuilt from scratch. The ship's name comes first, then faction and
 * marker after one ScanDelay, then one enabled section per further ScanDelay in a fixed order.
 * ConfigPanel.__ScanPARAMS decides which sections exist and __ScanSpeed sets the delay. The
 * artefact and goods panels fill icon arrays from the ship's data, and all panels are hidden when
 * no ship qualifies.
 */
using UnityEngine;
using UnityEngine.UI;

public class Zoom_Info : MonoBehaviour {

	public Sprite UnknownArtefact;

	public Image[] ArtefOutput;
	public Image[] GoodsOutput;

	public Text InfoText;
	public GameObject InfoText_artef;
	public GameObject InfoText_goods;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs outside zoom, so the panels keep whatever state they had when zoom ended.
		if (NewControlling.zoom) {
		
			// StDist can be at most 100, so the first qualifying ship always passes the clamp_Diff
			// check.
			float clamp_Diff 	= 200f;
			// Set as soon as any other active ship exists, even if none is in the band; only the
			// false case reaches the block at the end.
			bool Show_info 		= false;
			foreach(GameObject target in Ship.ShipsArray)
			{		
				// The player's own ship is never scanned.
				if (target != T_Core.MyShip.gameObject) {
					if (target.activeSelf) {
						Show_info = true;					
						Vector3 StPos = H_math.WorldToScreenPos(target.transform.position);
						float StDist = 100f;
						// Only points in front of the camera (positive z) get a real distance;
						// behind it the default of 100 keeps the ship out. Example: x = 0.05 gives
						// StDist 0.04, which qualifies; the band is x strictly between 0 and 0.18.
						if (StPos.z > 0) {
							StDist = Mathf.Abs ( StPos.x - 0.09f );						
						}
						if (StDist < 0.09f && StDist < clamp_Diff) {
								clamp_Diff = StDist;								
								InfoText.gameObject.SetActive (true);
								Ship target_ship = target.GetComponent<Ship>();
								// Revelation grows by 3.2 per second while the ship is targeted
								// and is not reset here, so progress carries across frames.
								target_ship.ZoomInfoRevelation += (3.2f * Time.deltaTime);
								string ShowText = string.Empty;
								// A ship that is neither AI nor the player and has a name longer
								// than one character shows that name; any other ship shows the
								// localized name from ParamsLink.NameLang.
								if (!target_ship.is_AI && !target_ship.is_Me && target_ship.MultiplayerName.Length > 1) 
								{
									ShowText = target_ship.MultiplayerName + "\n";
								} else {													
									ShowText = H_Localization.GetTextLang(target_ship.ParamsLink.NameLang) + "\n";
								}
								
								// Example: __ScanSpeed 5 gives ScanDelay 0.5, which is reached
								// after about 0.16 s at 3.2 per second; each later stage needs
								// another 0.5.
								float ScanDelay = (float)ConfigPanel.__ScanSpeed * 0.1f;
								if (target_ship.ZoomInfoRevelation > ScanDelay) {
									// FracIndex 0 to 299 folds into a faction key by dropping the
									// hundreds, so 145 becomes fracName45. An index out of range,
									// or no flags, leaves a blank line instead.
									if (target_ship.FlagsArray.Length > 0 && target_ship.FracIndex >= 0 && target_ship.FracIndex < 300) {
										if (target_ship.FracIndex < 100) {
											ShowText += H_Localization.GetTextLang ("fracName" + (target_ship.FracIndex).ToString ()) + "\n\n";												
										}
										else if (target_ship.FracIndex < 200) {
											ShowText += H_Localization.GetTextLang ("fracName" +( target_ship.FracIndex - 100 ).ToString ()) + "\n\n";												
										}
										else if (target_ship.FracIndex < 300) {
											ShowText += H_Localization.GetTextLang ("fracName" + (target_ship.FracIndex - 200).ToString ()) + "\n\n";												
										}
									} else {
										ShowText += "\n" ;
									}
									// Marker children 0 to 3 turn on once the first delay has
									// passed.
									if (target_ship.MyMarker != null) {
										target_ship.MyMarker.transform.GetChild (0).gameObject.SetActive (true);
										target_ship.MyMarker.transform.GetChild (1).gameObject.SetActive (true);
										target_ship.MyMarker.transform.GetChild (2).gameObject.SetActive (true);
										target_ship.MyMarker.transform.GetChild (3).gameObject.SetActive (true);
									}
								}
								
								string ShowHP 			= string.Empty;
								// The characters at indexes 0 to 5 of __ScanPARAMS each switch one
								// section on with '1'. HP values below zero print as 0, and towers
								// get only the case line.
								if (ConfigPanel.__ScanPARAMS [0] == '1') {
									int txt;
									if(!target_ship.IsTower)
									{
										txt = target_ship.parus_HP.Get ();
										if (txt < 0) {
											txt=0;
										}
										ShowHP		+= H_Localization.GetTextLang ("_ParuHP") + " " + txt + "\n";
										txt = target_ship.team_HP.Get ();
											if (txt < 0) {
												txt=0;
											}
										ShowHP		+= H_Localization.GetTextLang ("_TeamHP") + " " + txt + "\n";
									}
									txt = target_ship.case_HP.Get ();
										if (txt < 0) {
											txt=0;
										}
									ShowHP		+= H_Localization.GetTextLang ("_CaseHP") + " " + txt + "\n";
								}
								
								string ShowDEf 			= string.Empty;
								if (ConfigPanel.__ScanPARAMS [1] == '1') {
									ShowDEf		+= H_Localization.GetTextLang ("_Def_case") + " " + target_ship.DefenceCase + "\n";
									if(!target_ship.IsTower)
									{
										ShowDEf		+= H_Localization.GetTextLang ("_Def_pars") + " " + target_ship.DefenceParus + "\n";
										ShowDEf		+= H_Localization.GetTextLang ("_Def_team") + " " + target_ship.DefenceTeam + "\n";
									}
								}
								
								string ShowShootCount 	= string.Empty;
								if (ConfigPanel.__ScanPARAMS [2] == '1') {
									// Uses the base value from ParamsLink when it exists,
									// otherwise the ship's own MyShootPointCount.
									if(target_ship.ParamsLink != null)
									{
										ShowShootCount 	+= H_Localization.GetTextLang ("_CanonsShootCount") + " " + target_ship.ParamsLink.Base_Shoot_count + "\n";
									}else
									{
										ShowShootCount 	+= H_Localization.GetTextLang ("_CanonsShootCount") + " " + target_ship.MyShootPointCount + "\n";
									}
								}

								string ShowShootPrec 	= string.Empty;
								if (ConfigPanel.__ScanPARAMS[3] == '1') {
									// Precision is appended to ShowShootCount, so it appears in
									// the same stage as the shot count and ShowShootPrec stays
									// empty.
									if(target_ship.ParamsLink != null)
									{
										ShowShootCount += H_Localization.GetTextLang ("_Shoot_Precis") + " " + target_ship.ParamsLink.Base_Precission + "\n";
									}else
									{
										ShowShootCount += H_Localization.GetTextLang ("_Shoot_Precis") + " " + target_ship.ShootPrecission_z + "%\n";
									}
								}
								
								// The artefact and goods sections carry no text; a non-empty
								// string only marks the section as pending, and revealing it turns
								// on its panel.
								string Artefacters 		= string.Empty;
								if (ConfigPanel.__ScanPARAMS [4] == '1') {
									Artefacters = "is";
								}
													
								string TowaryesterDays 	= string.Empty;
								if (ConfigPanel.__ScanPARAMS [5] == '1') {
									TowaryesterDays = "is";
								}

								// The goods panel is switched off every frame and comes back only
								// through a reached stage; the artefact panel is not reset here.
								InfoText_goods.gameObject.SetActive (false);

								// Stage k, at k times ScanDelay for k from 2 to 7, shows the first
								// still-pending section in the order HP, defence, shots,
								// precision, artefacts, goods, and clears it so later blocks move
								// on. Each block lists only the sections that earlier blocks could
								// still leave pending. Example: with only HP and goods enabled, HP
								// appears past 2 delays and goods past 3.
								if (target_ship.ZoomInfoRevelation > (2f * ScanDelay)) {
									if (ShowHP.Length > 0) {
										ShowText += ShowHP;							
										ShowHP = string.Empty;
									} else if (ShowDEf.Length > 0) {
										ShowText += ShowDEf;							
										ShowDEf = string.Empty;
									} else if (ShowShootCount.Length > 0) {
										ShowText += ShowShootCount;							
										ShowShootCount = string.Empty;
									} else if (ShowShootPrec.Length > 0) {
										ShowText += ShowShootPrec;							
										ShowShootPrec = string.Empty;								
									} else if (Artefacters.Length > 0) {
										InfoText_artef.SetActive (true);
										Artefacters = string.Empty;
									} else if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}									

								}
								if (target_ship.ZoomInfoRevelation > (3f * ScanDelay)) {
									if (ShowDEf.Length > 0) {
										ShowText += ShowDEf;							
										ShowDEf = string.Empty;
									} else if (ShowShootCount.Length > 0) {
										ShowText += ShowShootCount;							
										ShowShootCount = string.Empty;
									} else if (ShowShootPrec.Length > 0) {
										ShowText += ShowShootPrec;							
										ShowShootPrec = string.Empty;								
									} else if (Artefacters.Length > 0) {
										InfoText_artef.SetActive (true);
										Artefacters = string.Empty;
									} else if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}
								}
								if (target_ship.ZoomInfoRevelation > (4f * ScanDelay)) {
									if (ShowShootCount.Length > 0) {
										ShowText += ShowShootCount;							
										ShowShootCount = string.Empty;
									} else if (ShowShootPrec.Length > 0) {
										ShowText += ShowShootPrec;							
										ShowShootPrec = string.Empty;								
									} else if (Artefacters.Length > 0) {
										InfoText_artef.SetActive (true);
										Artefacters = string.Empty;
									} else if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}
								}
								if (target_ship.ZoomInfoRevelation > (5f * ScanDelay)) {
									if (ShowShootPrec.Length > 0) {
										ShowText += ShowShootPrec;							
										ShowShootPrec = string.Empty;								
									} else if (Artefacters.Length > 0) {
										InfoText_artef.SetActive (true);
										Artefacters = string.Empty;
									} else if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}
								}
								if (target_ship.ZoomInfoRevelation > (6f * ScanDelay)) {
									if (Artefacters.Length > 0) {
										InfoText_artef.SetActive (true);
										Artefacters = string.Empty;
									} else if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}
								}
								if (target_ship.ZoomInfoRevelation > (7f * ScanDelay)) {
									if (TowaryesterDays.Length > 0) {
										InfoText_goods.SetActive (true);
										TowaryesterDays = string.Empty;
									}
								}

								// Past (ScanParamCnt + 0.2) delays, a ship with FracIndex 100 or
								// more gets Spoted_weak_areas, the tutorial focus flag and marker
								// child 5. Example: ScanParamCnt 4 with ScanDelay 0.5 needs
								// revelation above 2.1.
								if (target_ship.FracIndex >= 100 && target_ship.ZoomInfoRevelation > ((ConfigPanel.ScanParamCnt + 0.2f) * ScanDelay)) {
									Tutorial.singletone.UserLearned_focus = true;
									target_ship.Spoted_weak_areas = true;
									if (target_ship.MyMarker != null) {
										target_ship.MyMarker.transform.GetChild (5).gameObject.SetActive (true);
									}
								}
								
								if(InfoText_artef.activeSelf)
								{
									// Slots follow the artefact indexes, so ArtefOutput must hold
									// at least ArtefactsLimit entries; a null artefact leaves its
									// slot as it was.
									for(int i = 0; i < target_ship.ArtefactsLimit; i++)
									{							
										if(target_ship.ArtefactTovar[i]!=null)
										{										
											ConfigPanel.SetIconTovar (target_ship.ArtefactTovar[i], ArtefOutput[i]);
											ArtefOutput[i].gameObject.SetActive(true);
											
										}							
									}
								}else
								{									
									for(int y=0;y<4;y++)
									{
										ArtefOutput[y].gameObject.SetActive(false);
									}
								}

								if(InfoText_goods.activeSelf && target_ship.LootLink!=null)
								{
									int Count = 0;
									// Count packs icons into the first free slots, capped at five,
									// and each entry also needs LootSolver true. A TowarIndex of 0
									// or more is a child index in TowarsList, -1 shows the piastre
									// icon, -2 shows the gold icon only when ENABLED_GOLD, and
									// other values are skipped.
									for (int i = 0; i < target_ship.LootLink.TowarIndex.Length; i++) {
										if (Count < 5) {
											if (target_ship.LootSolver [i]) {
												if (target_ship.LootLink.TowarIndex [i] >= 0) {
													Tovar t = ConfigPanel.Singleton.TowarsList.GetChild (target_ship.LootLink.TowarIndex [i]).GetComponent<Tovar> ();
													ConfigPanel.SetIconTovar (t, GoodsOutput [Count]);
													GoodsOutput [Count].gameObject.SetActive (true);								
													Count++;
												} else if (target_ship.LootLink.TowarIndex [i] == -1) {
													GoodsOutput [Count].sprite = H_Notify.singletone.Piastr_Icon;
													GoodsOutput [Count].gameObject.SetActive (true);								
													Count++;
												} else if (target_ship.LootLink.TowarIndex [i] == -2) {
													if (H_Core.ENABLED_GOLD) {
														GoodsOutput [Count].sprite = H_Notify.singletone.Gold_Icon;
														GoodsOutput [Count].gameObject.SetActive (true);								
														Count++;
													}
												}
											}
										}
									}
								}else
								{
									for(int y=0;y<5;y++)
									{
										GoodsOutput[y].gameObject.SetActive(false);
									}
								}

								InfoText.text = ShowText;
								// Stops at the first qualifying ship in array order, so later
								// ships are neither shown nor hidden this frame.
								break;
						} else {
								// A non-qualifying ship checked before the chosen one hides
								// everything, and the chosen ship re-shows it in the same frame;
								// if none qualifies, the last ship checked leaves all panels
								// hidden.
								InfoText.gameObject.SetActive (false);
								
								InfoText_artef.SetActive (false);
								InfoText_goods.SetActive (false);
									
								for(int i=0;i<4;i++)
								{
									ArtefOutput[i].gameObject.SetActive(false);
								}
								for(int i=0;i<5;i++)
								{
									GoodsOutput[i].gameObject.SetActive(false);
								}

								ArtefOutput[0].gameObject.SetActive(false);
								ArtefOutput[1].gameObject.SetActive(false);
								ArtefOutput[2].gameObject.SetActive(false);
								ArtefOutput[3].gameObject.SetActive(false);

								GoodsOutput[0].gameObject.SetActive(false);
								GoodsOutput[1].gameObject.SetActive(false);
								GoodsOutput[2].gameObject.SetActive (false);
								GoodsOutput[3].gameObject.SetActive (false);
								GoodsOutput[4].gameObject.SetActive (false);

						}
					}
				}
			}
			// With no other active ship the else branch never ran, so everything is hidden here.
			if (!Show_info) {
				InfoText.gameObject.SetActive (false);
				InfoText_artef.SetActive (false);
				InfoText_goods.SetActive (false);
				
				for(int i=0;i<4;i++)
				{
					ArtefOutput[i].gameObject.SetActive(false);
				}
				for(int i=0;i<5;i++)
				{
					GoodsOutput[i].gameObject.SetActive(false);
				}
				
				ArtefOutput[0].gameObject.SetActive(false);
				ArtefOutput[1].gameObject.SetActive(false);
				ArtefOutput[2].gameObject.SetActive(false);
				ArtefOutput[3].gameObject.SetActive(false);
				
				GoodsOutput[0].gameObject.SetActive(false);
				GoodsOutput[1].gameObject.SetActive(false);
				GoodsOutput[2].gameObject.SetActive (false);
				GoodsOutput[3].gameObject.SetActive (false);
				GoodsOutput[4].gameObject.SetActive (false);
			}
		}
	}
}
