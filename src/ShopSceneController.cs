/*
 * Runs the shop scene. On Start it refreshes the info bar and every item button, wiring their
 * clicks to one handler. A click opens the purchase dialog when the matching currency covers the
 * price, or shows a not-enough message otherwise. Confirming calls BuyItem, which deducts the
 * currency, grants the item, refreshes the UI and logs events. Clicking the pet loads the
 * collection scene.
 */
using UnityEngine;

public class ShopSceneController : MonoBehaviour
{
	public UserInformationBar userInformationBar;
	public MonsterRect petMonsterRect;
	public ShopItemButton[] shopItemButtons;
	public ShopItemDialogBox itemDialogBox;
	public SimpleOkDialogBox okDialogBox;
	
	public AudioClip paySound;
	public AudioClip sceneBgm;
	
	private Monster pet;
	
	void OnEnable()
	{
		petMonsterRect.OnClick += OnPetMonsterRectClick;
	}
	
	void OnDisable()
	{
		petMonsterRect.OnClick -= OnPetMonsterRectClick;
	}
	
	void Start()
	{
		CYDAREL.SkippableInterstitialAd.SkipOrShow("DEFAULT");
		
		GameConst.MakeConst();
		
		pet = new Monster(Monster.PetId);
		
		userInformationBar.Refresh();
		
		for (int i = 0; i < shopItemButtons.Length; i++)
		{
			shopItemButtons[i].OnClick = OnShopItemButtonClick;
			shopItemButtons[i].Refresh();
		}
		
		KpMusicPlayer.Instance.PlayMusic(sceneBgm, true);
	}
	
	private void OnShopItemButtonClick(ShopItemButton.ShopItem item)
	{
		// Equipment with paid set lands in this empty branch, so neither dialog opens.
		if (item.IsEquipment && item.GetEquipment().paid)
		{
			// 이미 장착한 장비는 중복으로 구매할 수 없습니다. 다른 종류의 장비를 구매해 주세요.
		}
		else if ((item.PayType == ShopItemButton.PayTypes.GOLD && item.Price <= GameDB.GoldCount) ||
		         (item.PayType == ShopItemButton.PayTypes.GEM && item.Price <= GameDB.GemCount))
		{
			// Affordability uses <=, so a price of 100 with exactly 100 gold is accepted.
			itemDialogBox.SetShopItem(item);
	        itemDialogBox.Message = KpLang.Get("DO_YOU_WANT_TO_BUY_MSG");
	        itemDialogBox.OnYesClick = BuyItem;
	        itemDialogBox.Show();
		}
		else
		{
	        // The message is built in two steps: SORRY plus a space, then the text for the item's
	        // currency.
	        okDialogBox.Message = KpLang.Get("SORRY") + " ";
			if (item.PayType == ShopItemButton.PayTypes.GOLD)
			{
				okDialogBox.Message += KpLang.Get("NOT_ENOUGH_GOLD_MSG");
			}
			else if (item.PayType == ShopItemButton.PayTypes.GEM)
			{
				okDialogBox.Message += KpLang.Get("NOT_ENOUGH_GEM_MSG");
			}
	        okDialogBox.Show();
		}
	}
	
	private void BuyItem(ShopItemButton.ShopItem item)
	{
		KpMusicPlayer.Instance.PlaySound(paySound);
		
		if (item.PayType == ShopItemButton.PayTypes.GOLD)
		{
			GameDB.GoldCount -= item.Price;
		}
		else if (item.PayType == ShopItemButton.PayTypes.GEM)
		{
			GameDB.GemCount -= item.Price;
		}
		
		if (item.ItemType == ShopItemButton.ItemTypes.ENCHANT_STONE)
		{
			GameDB.EnchantStoneCount += item.SaleCount;
		}
		else if (item.ItemType == ShopItemButton.ItemTypes.CHANGE_OPTION_COUPON)
		{
			GameDB.ChangeOptionCouponCount += item.SaleCount;
		}
		else if (item.IsEquipment)
		{
			// The grant goes through the item's cached Equipment, the same instance whose paid
			// flag the click handler reads.
			Equipment equipment = item.GetEquipment();
			equipment.GiveOption(Equipment.GetRandomOptionId());
		}
		
        okDialogBox.Message = KpLang.Get("BUY_SUCCESS_MSG");
		okDialogBox.Show();
		
		userInformationBar.Refresh();
		for (int i = 0; i < shopItemButtons.Length; i++)
		{
			shopItemButtons[i].Refresh();
		}
		
		// Enum names give event ids such as Buy:ENCHANT_STONE and, on visit day 3,
		// Buy:Day3:ENCHANT_STONE.
		GA.API.Design.NewEvent("Buy:" + item.ItemType);
		GA.API.Design.NewEvent("Buy:Day" + GameDB.GameVisitDay + ":" + item.ItemType);
	}
	
	private void OnPetMonsterRectClick(Monster monster)
	{
		// The static fields are written before the load, so they are already set when the next
		// scene starts.
		CollectionSceneController.load_target_stage_id = monster.stage_id;
		CollectionSceneController.prev_scene = "ShopScene";
		KpLevelLoader.Load("CollectionScene");
	}
}
