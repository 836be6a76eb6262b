/*
 * Opens the equipment detail window, registers it with KpWindowOpenListener and fills the slot
 * view and text. Empty or unpaid equipment shows a message with only the shop button. Paid
 * equipment shows its name, its option text, and the option-change and enchant buttons.
 */
using UnityEngine;

public class EquipDetailBox : MonoBehaviour {
	public GameObject window;	
	public EquipmentRect equipRect;
	
	public tk2dTextMesh equipDesc;
	public KpButton shopBtn;
	public KpButton optChangeBtn;
	public KpButton enchantBtn;

	public void Show(Equipment eq) {
		window.SetActive(true);
		
		KpWindowOpenListener.AddWindow(window);
		
		equipRect.Refresh(eq);

		if (eq == null || !eq.paid) {
			equipDesc.text = KpLang.Get("NO_EQUIP_MSG");
			shopBtn.gameObject.SetActive(true);
			optChangeBtn.gameObject.SetActive(false);
			enchantBtn.gameObject.SetActive(false);
		} else {
			equipDesc.text = eq.equipment_name_with_enchant_level + "\n" + eq.option.calculated_opt_info;
			shopBtn.gameObject.SetActive(false);
			optChangeBtn.gameObject.SetActive(true);
			enchantBtn.gameObject.SetActive(true);
		}

		

	}
}
