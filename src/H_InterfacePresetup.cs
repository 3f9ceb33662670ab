using UnityEngine;

/// <summary>
/// Sets the interface up for the start: the in-game HUD (StarterUserUI) and the tutorial hints
/// stay hidden until H_Menu.MM_Play, and the town panels that NEW_UI_aditional.Awake opened
/// (so their scripts wake up) are closed again.
/// </summary>
public class H_InterfacePresetup : MonoBehaviour
{
	public static H_InterfacePresetup singletone;
	public GameObject StarterUserUI, All_Tutorial_Block;

	void Awake()
	{
		singletone = this;
	}

	void Start()
	{
		StarterUserUI.SetActive(false);
		All_Tutorial_Block.SetActive(false);
		NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
		NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
	}
}
