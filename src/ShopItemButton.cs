/*
 * Shows one shop entry and hands its serialized item to a listener when clicked. ShopItem holds
 * the item kind, pay currency, price and sale count. It also derives equipment ids and prices, and
 * lazily builds an Equipment for the equipment kinds. Refresh fills the price icon, name,
 * description and price from the item and the current pet, and marks equipment whose paid flag is
 * set.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour
{
	public ShopItem shopItem;

	public KpButton button;
	public tk2dSprite itemImage;
	public tk2dSprite checkIcon;
	public tk2dSprite priceIcon;
	public tk2dTextMesh itemNameText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;

	private Monster pet;
	
	public enum ItemTypes
	{
		ENCHANT_STONE,
		CHANGE_OPTION_COUPON,
		EQUIP_1,
		EQUIP_2,
		EQUIP_3
	}

	public enum PayTypes
	{
		GOLD, GEM
	}

	[System.Serializable]
	public class ShopItem
	{
		public ItemTypes ItemType;
		public PayTypes PayType;
		public int price;
		public int SaleCount = 1;
		
		private int monsterId;
		/// <summary>
		/// Built on the first GetEquipment call and reused afterwards; it stays null for kinds that
		/// are not equipment.
		/// </summary>
		private Equipment equipment;
		
		public Equipment GetEquipment()
		{
			if (equipment == null && IsEquipment)
			{
				equipment = new Equipment(GetEquipmentId());
			}
			return equipment;
		}
		
		public void SetMonsterId(int monsterId)
		{
			this.monsterId = monsterId;
		}

		/// <summary>
		/// Equipment kinds ignore the serialized price field and always cost GameConst.EQUIP_PRICE.
		/// </summary>
		public int Price
		{
			get
			{
				if (IsEquipment) {
					return GameConst.EQUIP_PRICE;
				}
				return price;
			}
		}

		/// <summary>
		/// Maps EQUIP_1 to EQUIP_3 onto ids 1 to 3; any other kind gives -1.
		/// </summary>
		public int GetEquipmentId()
		{
			if (ItemType == ItemTypes.EQUIP_1) {
				return 1;
			} else if (ItemType == ItemTypes.EQUIP_2) {
				return 2;
			} else if (ItemType == ItemTypes.EQUIP_3) {
				return 3;
			}
			return -1;
		}

		public bool IsEquipment
		{
			get
			{
				return ItemType == ItemTypes.EQUIP_1 || ItemType == ItemTypes.EQUIP_2 || ItemType == ItemTypes.EQUIP_3;
			}
		}
	}

	public delegate void OnClickDelegate(ShopItem item);
	public OnClickDelegate OnClick { get; set; }

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while
		// the object is enabled.
		button.OnButtonClick += OnButtonClick;
	}

	void OnDisable()
	{
		button.OnButtonClick -= OnButtonClick;
	}

	public void Refresh()
	{
		pet = new Monster(Monster.PetId);
		shopItem.SetMonsterId(pet.monster_id);
		
		if (shopItem.PayType == PayTypes.GOLD)
		{
			priceIcon.SetSprite("icon_gold");
		}
		else if (shopItem.PayType == PayTypes.GEM)
		{
			priceIcon.SetSprite("icon_gem");
		}
		
		// 이미 착용한 장비는 체크 표시 해준다.
		checkIcon.gameObject.SetActive(false);

		priceText.text = shopItem.Price.ToCommaString();
		if (shopItem.ItemType == ItemTypes.ENCHANT_STONE)
		{
			itemNameText.text = KpLang.Get("ENCHANT_STONE");
			descText.text = KpLang.Get("ENCHANT_STONE_DESC");
		}
		else if (shopItem.ItemType == ItemTypes.CHANGE_OPTION_COUPON)
		{
			itemNameText.text = KpLang.Get("CHANGE_OPTION_COUPON");
			descText.text = KpLang.Get("CHANGE_OPTION_COUPON_DESC");
		}
		else if (shopItem.IsEquipment)
		{
			int equipmentId = shopItem.GetEquipmentId();
			itemNameText.text = KpLang.Get("EQUIP_" + equipmentId + "_NAME");
			
            Equipment equipment = new Equipment(equipmentId);

            // For equipment with paid set, the check icon is shown and the price text is replaced
            // with the localized BUY_SUCCESS string.
            if (equipment.paid)
            {
                checkIcon.gameObject.SetActive(true);
                descText.text = pet.monster_name + KpLang.Get("PET_ALREADY_EQUIP_THIS_EQUIPMENT");
                priceText.text = KpLang.Get("BUY_SUCCESS");
            }
            else
            {
                descText.text = KpLang.Get("RANDOM_OPTION_EQUIP_DESC");
            }
		}
		
		// A count of 10 appends " x10" to the name; the default of 1 adds nothing.
		if (shopItem.SaleCount > 1) {
			itemNameText.text += " x" + shopItem.SaleCount;
		}
	}
	
	private void OnButtonClick(KpButton b)
	{
		if (OnClick != null)
		{
			OnClick.Invoke(shopItem);
		}
	}
}
