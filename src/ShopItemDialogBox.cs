/*
 * Confirmation window for buying a shop item. SetShopItem stores the item and fills the icon,
 * image, name, description and price from it. Show opens the window and registers it with
 * KpWindowOpenListener, and either button closes and unregisters it. Only the yes button passes
 * the stored item to OnYesClick, and it does so before the window closes.
 */
using UnityEngine;

public class ShopItemDialogBox : MonoBehaviour
{
	public GameObject window;
	public tk2dSprite itemImage;
	public tk2dSprite priceIcon;
	public tk2dTextMesh itemNameText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;
	public tk2dTextMesh messageText;
	public KpButton noButton;
	public KpButton yesButton;
	
	private ShopItemButton.ShopItem shopItem;
	private Monster pet;
	
	public delegate void OnYesClickDelegate(ShopItemButton.ShopItem item);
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
		// Both buttons share one handler, which tells them apart by reference.
		yesButton.OnButtonClick += OnButtonClick;
	}

	void OnDisable()
	{
		noButton.OnButtonClick -= OnButtonClick;
		yesButton.OnButtonClick -= OnButtonClick;
	}
	
	public void SetShopItem(ShopItemButton.ShopItem item)
	{
		shopItem = item;
		
		pet = new Monster(Monster.PetId);
		
		if (shopItem.PayType == ShopItemButton.PayTypes.GOLD)
		{
			priceIcon.SetSprite("icon_gold");
		}
		else if (shopItem.PayType == ShopItemButton.PayTypes.GEM)
		{
			priceIcon.SetSprite("icon_gem");
		}
		
		priceText.text = shopItem.Price.ToCommaString();
		if (shopItem.ItemType == ShopItemButton.ItemTypes.ENCHANT_STONE)
		{
			itemNameText.text = KpLang.Get("ENCHANT_STONE");
			descText.text = KpLang.Get("ENCHANT_STONE_DESC");
			itemImage.SetSprite("icon_enchant_stone");
		}
		else if (shopItem.ItemType == ShopItemButton.ItemTypes.CHANGE_OPTION_COUPON)
		{
			itemNameText.text = KpLang.Get("CHANGE_OPTION_COUPON");
			descText.text = KpLang.Get("CHANGE_OPTION_COUPON_DESC");
			itemImage.SetSprite("icon_change_option_coupon");
		}
		else if (shopItem.IsEquipment)
		{
			int equipmentId = shopItem.GetEquipmentId();
			itemNameText.text = KpLang.Get("EQUIP_" + equipmentId + "_NAME");
			descText.text = KpLang.Get("RANDOM_OPTION_EQUIP_DESC");
			// The dialog also sets an item image, which the shop button does not; equipment id 2
			// uses the sprite icon_black_equip_2.
			itemImage.SetSprite("icon_black_equip_" + equipmentId);
		}
		
		if (shopItem.SaleCount > 1) {
			itemNameText.text += " x" + shopItem.SaleCount;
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
			OnYesClick.Invoke(shopItem);
		}
		
		window.SetActive(false);
		// Pairs with AddWindow in Show; the no button only closes the window.
		KpWindowOpenListener.RemoveWindow(window);
	}
}
