/*
 * Shows this alert Image while a watched equipment slot is visible and its stored equip index is
 * below zero. When the extra slots are assigned, all three must be visible with negative indices;
 * the check reruns every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigAlert : MonoBehaviour {

	public EquipSlot_new slotCheck, slotCheck_OR, slotCheck_OR2;

	private Image MyImage;
	// Use this for initialization
	void Start () {
 
		MyImage = GetComponent<Image>();
 
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (slotCheck_OR == null && slotCheck_OR2 == null)
			MyImage.enabled = slotCheck.gameObject.activeSelf && ConfigPanel.Singleton.AllSlots_eqindx [slotCheck.Auto_InedxNumber].Get () < 0;
		else
			MyImage.enabled = slotCheck.gameObject.activeSelf && ConfigPanel.Singleton.AllSlots_eqindx [slotCheck.Auto_InedxNumber].Get () < 0 
						   && slotCheck_OR.gameObject.activeSelf && ConfigPanel.Singleton.AllSlots_eqindx [slotCheck_OR.Auto_InedxNumber].Get () < 0 
						   && slotCheck_OR2.gameObject.activeSelf && ConfigPanel.Singleton.AllSlots_eqindx [slotCheck_OR2.Auto_InedxNumber].Get () < 0;
	}
}
