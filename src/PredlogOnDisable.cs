/*
 * When this component is disabled and both the player's ship and the config panel exist, ship
 * parameters are recalculated and the skill-point badge shows the count, hidden when zero.
 */
using UnityEngine.UI;
using UnityEngine;


public class PredlogOnDisable : MonoBehaviour {

	public PredlogOnDisable () {
	}

	void Start () {
	
	}

    void OnDisable()
    {
        if (T_Core.MyShip != null && ConfigPanel.Singleton != null)
        {
            ConfigPanel.CalculateShipParametrs(false);

            int SP = ConfigPanel.GetTowarCountUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex, 0);
            ConfigPanel.Singleton.AvailableSkillPoint.SetActive(SP > 0);

            ConfigPanel.Singleton.AvailableSkillPoint.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = SP.ToString();
        }
    }
}
