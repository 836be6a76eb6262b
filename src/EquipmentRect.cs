/*
 * Draws one equipment slot: a sprite chosen from the equipment and option ids, an enchant label,
 * and a placeholder icon when the slot is empty or unpaid. A button click passes the equipment
 * from the last Refresh to the OnClick delegate.
 */
using UnityEngine;

public class EquipmentRect : MonoBehaviour {
	public delegate void OnClickDelegate(Equipment equipment);
	public OnClickDelegate OnClick {
		get;
		set;
	}
	
	public tk2dTextMesh enchantLevelText;
	public GameObject equipImageContainer;
	public tk2dSprite equipmentImage;

	public GameObject noneIcon;
#region Default button
	public KpButton button;

	private Equipment equipment;
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps one handler attached while the object
	/// is enabled.
	/// </summary>
	void OnEnable () {
		if (button != null) {
			button.OnButtonClick += OnButtonClick;
		}
	}
	
	void OnDisable() {
		if (button != null) {
			button.OnButtonClick -= OnButtonClick;
		}
	}
#endregion

	public void Refresh(Equipment equipment) {
		this.equipment = equipment;
		if (equipment != null && equipment.paid) {
			equipmentImage.gameObject.SetActive(true);
			// The sprite name joins both ids, for example "equip2_3" for equipment 2 with option
			// 3.
			equipmentImage.SetSprite("equip" + equipment.equipment_id + "_" + equipment.option.option_id);
			KpExtendedGameObject.ScaleByContainer(equipmentImage.gameObject, equipImageContainer.gameObject, 0.8f);

			enchantLevelText.gameObject.SetActive(true);

			// The "+level" label appears only for equipment that can be enchanted at all.
			enchantLevelText.text = (equipment.max_enchant > 0 ? "+" + equipment.enchant_level : string.Empty);
			if(noneIcon!=null)
			{
				noneIcon.SetActive(false);
			}
		} else {
			equipmentImage.gameObject.SetActive(false);
			enchantLevelText.text = string.Empty;
			if(noneIcon!=null)
			{
				noneIcon.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Until Refresh has run, the stored equipment is null, so OnClick receives null.
	/// </summary>
	void OnButtonClick (KpButton b) {
		if (OnClick != null)
		{
			OnClick(equipment);
		}
	}
}
