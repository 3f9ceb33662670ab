/*
 * Prepares the town UI when this panel is enabled and resets part of it when disabled. OnEnable
 * moves the player's ship to layer 11 and fills the faction and town name labels. It also shows a
 * price badge derived from Events.InTown_serv_OFFER, and hides the panel again if there is no
 * current town event or no save index. OnDisable returns the ship to layer 12 and hides the quest
 * counter and the badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownPanel : MonoBehaviour
{
    void OnEnable()
    {
		T_Core.MyShip.gameObject.layer = 11;
		if (Events.Singletone != null)
        {
			// The badge starts hidden on every enable and is shown below only for a non-neutral
			// tariff.
			ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

			if (Events.Town_Event == null)
			{
				gameObject.SetActive(false);
			}
			else
			{
				if (Events.InTownFortFraction != -1) 
				{
					ConfigPanel.Singleton.Fractionname.gameObject.SetActive (true);
					ConfigPanel.Singleton.TownName.gameObject.SetActive (true);
					ConfigPanel.Singleton.Fractionname.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction.ToString(),string.Empty);
	                ConfigPanel.Singleton.CountAvailableQwests();
	                ConfigPanel.Singleton.TownName.text = H_Localization.GetTextLang (Events.Town_Event.NAME, string.Empty);					
				}

				if (Events.InTown_SAVEINDEX == -1)
				{
					gameObject.SetActive(false);
				}
				else
				{
					// Converts the factor back to a percentage. For example, 1.2 gives 120 and
					// shows a red "+20%"; 0.85 gives 85 and shows a green "-15%", the minus coming
					// from the negative number itself. Exactly 100 hides the badge.
					int TownTarif = Mathf.RoundToInt(Events.InTown_serv_OFFER*100);
		            if (TownTarif != 100)
		            {
						ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(true);
		                if (TownTarif > 100)
		                {
							ConfigPanel.Singleton.OffersOutput.text = "+" + (TownTarif - 100).ToString() + "%";
							ConfigPanel.Singleton.OffersOutput.color = (new Color32 (255, 37, 0, 255));
							ConfigPanel.Singleton.OffersOutput.transform.parent.GetComponent<Image>().color = (new Color32 (255, 0, 0, 227));
		                }
		                else
		                {
							ConfigPanel.Singleton.OffersOutput.text = (TownTarif - 100).ToString() + "%";
							ConfigPanel.Singleton.OffersOutput.color = (new Color32 (186, 255, 107, 255));
							ConfigPanel.Singleton.OffersOutput.transform.parent.GetComponent<Image>().color = (new Color32 (19, 255, 0, 227));
		                }
		            }
		            else
		            {
						ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
		            }
				}
			}
	        // Runs on every enable while Events exists, including when the panel has just hidden
	        // itself above.
	        ConfigPanel.CalculateShipParametrs(true);
        }
    }//end OnEnable

    void OnDisable()
    {
		// The layer reset waits for a ship to exist; the two UI objects below are reset either
		// way.
		if (T_Core.MyShip != null)		T_Core.MyShip.gameObject.layer = 12;
		ConfigPanel.Singleton.AvailableQwestsCounter.SetActive(false);
		ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
    }//end OnDisable

}
