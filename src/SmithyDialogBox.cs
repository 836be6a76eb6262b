/*
 * Confirmation window for a smithy action on one piece of equipment. SetEquipment fills the name,
 * the current option text and the equipment preview, and, for change_option or enchant, the cost
 * icon and required count. Show opens and registers the window, and either button closes it, with
 * yes calling OnYesClick first.
 */
using UnityEngine;

public class SmithyDialogBox : MonoBehaviour
{
	public GameObject window;
	public EquipmentRect equipmentRect;
	public tk2dSprite priceIcon;
	public tk2dTextMesh itemNameText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;
	public tk2dTextMesh messageText;
	public KpButton noButton;
	public KpButton yesButton;
	
	private Equipment equipment;
	
	public delegate void OnYesClickDelegate();
	public OnYesClickDelegate OnYesClick { get; set; }
	
	public string Message
	{
		set
		{
			messageText.text = value;
		}
	}
	
	void OnEnable()
	{
		noButton.OnButtonClick += OnButtonClick;
		yesButton.OnButtonClick += OnButtonClick;
	}

	void OnDisable()
	{
		noButton.OnButtonClick -= OnButtonClick;
		yesButton.OnButtonClick -= OnButtonClick;
	}
	
	public void SetEquipment(Equipment equipment, string dialogType)
	{
		this.equipment = equipment;
		
		itemNameText.text = equipment.equipment_name;
		descText.text = equipment.option.calculated_opt_info;
		
		// The window is switched on only around the preview Refresh, so it stays hidden until Show
		// is called.
		window.SetActive(true);
		equipmentRect.Refresh(equipment);
		window.SetActive(false);
		
		// Any other dialogType leaves the icon and price from the previous call.
		if (dialogType == "change_option")
		{
			priceIcon.SetSprite("icon_change_option_coupon");
			priceText.text = GameConst.REQUIRED_CHANGE_OPTION_COUPON_FOR_CHANGE.ToString();
		}
		else if (dialogType == "enchant")
		{
			priceIcon.SetSprite("icon_enchant_stone");
			priceText.text = GameConst.REQUIRED_ENCHANT_STONE_FOR_ENCHANT.ToString();
		}
	}
	
	public void Show()
	{
		window.SetActive(true);
		KpWindowOpenListener.AddWindow(window);
	}
	
	private void OnButtonClick(KpButton button)
	{
		if (button == yesButton && OnYesClick != null)
		{
			OnYesClick.Invoke();
		}
		
		window.SetActive(false);
		KpWindowOpenListener.RemoveWindow(window);
	}
}
