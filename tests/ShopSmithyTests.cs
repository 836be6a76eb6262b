/*
 * Builds the shop and smithy scenes by hand and checks buying, option changes and enchanting. That
 * covers prices and currencies, the confirm and ok dialogs, the counts saved in GameDB, the player
 * bar's refresh and the analytics events. BuildShop and BuildSmithy wire every reference before
 * Activate and assert that start-up raised nothing. Random results are forced by SeedNextDraw,
 * called just before the yes click that makes the draw. Option changes and enchants spend their
 * cost at once but apply their result only after their animation's game time has run.
 */
using System;
using UnityEngine;
using Xunit;
using Item = ShopItemButton.ItemTypes;
using Pay = ShopItemButton.PayTypes;

public class ShopSmithyTests : GameTest
{
	/// <summary>
	/// Set by BuildShop or BuildSmithy; each test builds one of them.
	/// </summary>
	ShopSceneController shop;
	SmithySceneController smithy;

	/// <summary>The load scene set the language before (English, the engine's system language).</summary>
	public ShopSmithyTests() { CYDAREL.Lang.Init(); }

	// ---- scene builders ----
	static tk2dSprite Sprite(GameObject parent, string path) { return Add<tk2dSprite>(parent, path); }

	SimpleOkDialogBox OkDialog()
	{
		// The window starts hidden so that a message's appearance can be asserted.
		SimpleOkDialogBox ok = Add<SimpleOkDialogBox>(Scene, "OkDialog");
		ok.window = Go(ok.gameObject, "Window");
		ok.messageText = Text(ok.window, "Message");
		ok.okButton = Button(ok.window, "OkButton");
		ok.window.SetActive(false);
		return ok;
	}

	/// <summary>A slot is a KpButton object carrying its ShopItemButton.</summary>
	ShopItemButton Slot(int i, Item type, Pay pay, int price, int count)
	{
		KpButton b = Button(Scene, "Items/Item" + i);
		ShopItemButton slot = b.gameObject.AddComponent<ShopItemButton>();
		slot.shopItem = new ShopItemButton.ShopItem { ItemType = type, PayType = pay, price = price, SaleCount = count };
		slot.button = b;
		slot.itemImage = Sprite(b.gameObject, "Image");
		slot.checkIcon = Sprite(b.gameObject, "Check");
		slot.priceIcon = Sprite(b.gameObject, "PriceIcon");
		slot.itemNameText = Text(b.gameObject, "Name");
		slot.descText = Text(b.gameObject, "Desc");
		slot.priceText = Text(b.gameObject, "Price");
		return slot;
	}

	void BuildShop()
	{
		shop = Add<ShopSceneController>(Scene, "ShopSceneController");
		shop.userInformationBar = PlayerBar(Scene);
		shop.petMonsterRect = MonRect(Scene, "PetRect");
		// Equipment slots carry a price of their own (100) that the game must ignore.
		shop.shopItemButtons = new[] { Slot(0, Item.ENCHANT_STONE, Pay.GOLD, 1000, 10), Slot(1, Item.CHANGE_OPTION_COUPON, Pay.GEM, 30, 1),
			Slot(2, Item.EQUIP_1, Pay.GOLD, 100, 1), Slot(3, Item.EQUIP_2, Pay.GOLD, 100, 1), Slot(4, Item.EQUIP_3, Pay.GOLD, 100, 1) };
		ShopItemDialogBox d = shop.itemDialogBox = Add<ShopItemDialogBox>(Scene, "ItemDialog");
		d.window = Go(d.gameObject, "Window");
		d.itemImage = Sprite(d.window, "Image");
		d.priceIcon = Sprite(d.window, "PriceIcon");
		d.itemNameText = Text(d.window, "Name");
		d.descText = Text(d.window, "Desc");
		d.priceText = Text(d.window, "Price");
		d.messageText = Text(d.window, "Message");
		d.noButton = Button(d.window, "NoButton");
		d.yesButton = Button(d.window, "YesButton");
		d.window.SetActive(false);
		shop.okDialogBox = OkDialog();
		shop.paySound = new AudioClip("pay");
		shop.sceneBgm = new AudioClip("shop_bgm");
		Activate(Scene);
		Assert.Empty(Engine.Exceptions);
	}

	void BuildSmithy()
	{
		smithy = Add<SmithySceneController>(Scene, "SmithySceneController");
		smithy.userInformationBar = PlayerBar(Scene);
		smithy.equipmentUIpetImage = Sprite(Scene, "EquipmentUI/Pet");
		// Buttons are indexed by equipment id minus one, so index 1 is equipment 2.
		smithy.equipmentButtons = new SmithyEquipmentSelectButton[3];
		for (int i = 0; i < 3; i++)
		{
			KpButton b = Button(Scene, "EquipmentUI/Equip" + (i + 1));
			SmithyEquipmentSelectButton s = smithy.equipmentButtons[i] = b.gameObject.AddComponent<SmithyEquipmentSelectButton>();
			s.button = b;
			s.equipmentRect = EquipRect(b.gameObject, "Rect");
			s.arrowIcon = Sprite(b.gameObject, "Arrow");
		}
		SmithyDialogBox d = smithy.smithyDialogBox = Add<SmithyDialogBox>(Scene, "SmithyDialog");
		d.window = Go(d.gameObject, "Window");
		d.equipmentRect = EquipRect(d.window, "Rect");
		d.priceIcon = Sprite(d.window, "PriceIcon");
		d.itemNameText = Text(d.window, "Name");
		d.descText = Text(d.window, "Desc");
		d.priceText = Text(d.window, "Price");
		d.messageText = Text(d.window, "Message");
		d.noButton = Button(d.window, "NoButton");
		d.yesButton = Button(d.window, "YesButton");
		d.window.SetActive(false);
		smithy.okDialogBox = OkDialog();
		GameObject detail = Go(Scene, "Detail");
		smithy.detailEquipRect = EquipRect(detail, "Rect");
		smithy.detailTitleText = Text(detail, "Title");
		smithy.detailEquipNameText = Text(detail, "Name");
		smithy.detailDescText = Text(detail, "Desc");
		smithy.enchantHelpText = Text(detail, "EnchantHelp");
		smithy.changeOptionPriceText = Text(detail, "ChangeOptionPrice");
		smithy.enchantPriceText = Text(detail, "EnchantPrice");
		smithy.changeOptionButton = Button(detail, "ChangeOptionButton");
		smithy.enchantButton = Button(detail, "EnchantButton");
		smithy.detailEquipImage = Sprite(detail, "RouletteImage");
		// The tests read this particle system's emitCount after an option change.
		smithy.changeOptionFx = Add<ParticleSystem>(detail, "ChangeOptionFx");
		smithy.enchantAnimView = Go(Scene, "EnchantAnim");
		smithy.enchantAnimView.SetActive(false);
		smithy.paySound = new AudioClip("pay");
		smithy.rouletteSound = new AudioClip("roulette");
		smithy.successSound = new AudioClip("success");
		smithy.enchantSound = new AudioClip("enchant");
		smithy.sceneBgm = new AudioClip("smithy_bgm");
		Activate(Scene);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Seeds UnityEngine.Random so that its next draw is one `wanted` accepts (the stand-in draws from System.Random(seed)).</summary>
	static void SeedNextDraw(Func<System.Random, bool> wanted)
	{
		// Each seed gets a fresh generator, so wanted judges the first draw. The search climbs
		// from 0 and ends only when some seed passes.
		int seed = 0;
		while (!wanted(new System.Random(seed)))
			seed++;
		UnityEngine.Random.InitState(seed);
	}

	static void OwnEquipment(int id, int option, int level)
	{
		// An equipment that was never written reads option 0 and shows as not owned.
		GameDB.WriteEquipmentOptionId(id, option);
		new Equipment(id).enchant_level = level;
	}

	// ---- shop ----
	[Theory]
	[InlineData(0, "Enchant Stone x10", "1,000", "icon_gold", "ENCHANT_STONE")]
	[InlineData(1, "Option Change Coupon", "30", "icon_gem", "CHANGE_OPTION_COUPON")]
	public void BuyingAPackWithJustEnoughPaysInItsCurrencyAndGrantsItsCount(int index, string name, string price, string icon, string type)
	{
		// Both currencies are set to exactly the price, 1000 for the stones or 30 for the coupon.
		// A purchase then leaves the spent one at 0 and the other intact.
		GameDB.GoldCount = GameDB.GemCount = index == 0 ? 1000 : 30;
		// The visit day appears in the second analytics event, Buy:Day3:<type>.
		GameDB.GameVisitDay = 3;
		BuildShop();
		ShopItemButton slot = shop.shopItemButtons[index];
		Assert.Equal(name, slot.itemNameText.text);
		// Prices are comma formatted, so 1000 shows as 1,000, next to the icon of the currency.
		Assert.Equal(price, slot.priceText.text);
		Assert.Equal(icon, slot.priceIcon.spriteName);

		Click(slot.button);
		Assert.True(shop.itemDialogBox.window.activeSelf);
		Assert.Equal(name, shop.itemDialogBox.itemNameText.text);
		Assert.Equal("Do you want to buy this?", shop.itemDialogBox.messageText.text);
		Click(shop.itemDialogBox.yesButton);

		Assert.False(shop.itemDialogBox.window.activeSelf);
		Assert.True(shop.okDialogBox.window.activeSelf);
		Assert.Equal("Purchase complete!", shop.okDialogBox.Message);
		Assert.Equal(index == 0 ? 0 : 30, GameDB.GoldCount);
		Assert.Equal(index == 0 ? 1000 : 0, GameDB.GemCount);
		Assert.Equal(index == 0 ? 10 : 0, GameDB.EnchantStoneCount);
		Assert.Equal(index == 1 ? 1 : 0, GameDB.ChangeOptionCouponCount);
		UserInformationBar bar = shop.userInformationBar;
		Assert.Equal(index == 0 ? "0" : "30", bar.goldText.text);
		Assert.Equal(index == 0 ? "10" : "1", index == 0 ? bar.enchantStoneText.text : bar.chageOptionText.text);
		Assert.Equal(new[] { "Buy:" + type, "Buy:Day3:" + type }, GA.Events);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuyingEquipmentCostsTheSharedPriceGivesARandomOptionAndMarksTheSlotOwned()
	{
		// Equipment costs 50,000, so 60,000 gold leaves 10,000.
		GameDB.GoldCount = 60000;
		BuildShop();
		ShopItemButton slot = shop.shopItemButtons[3];
		Assert.Equal("Magic Glove", slot.itemNameText.text);
		Assert.Equal("50,000", slot.priceText.text);
		Assert.False(slot.checkIcon.gameObject.activeSelf);

		Click(slot.button);
		Assert.Equal("icon_black_equip_2", shop.itemDialogBox.itemImage.spriteName);
		SeedNextDraw(r => r.NextDouble() > 0.86);  // the option weights give draws from 85% up to option 7
		Click(shop.itemDialogBox.yesButton);

		Assert.Equal(10000, GameDB.GoldCount);
		Assert.Equal(7, GameDB.ReadEquipmentOptionId(2));
		// Only the bought slot turns to owned. The other equipment slots are unchanged, and the
		// player bar shows the new option's image.
		Assert.True(slot.checkIcon.gameObject.activeSelf);
		Assert.Equal("Owned", slot.priceText.text);
		Assert.EndsWith(" is already wearing this.", slot.descText.text);
		Assert.False(shop.shopItemButtons[2].checkIcon.gameObject.activeSelf);
		Assert.Equal("equip2_7", shop.userInformationBar.equip_rects[1].equipmentImage.spriteName);
		Assert.Equal("10,000", shop.userInformationBar.goldText.text);

		// An owned equipment is not sold twice: its click opens nothing.
		Click(shop.okDialogBox.okButton);
		Click(slot.button);
		Assert.False(shop.itemDialogBox.window.activeSelf);
		Assert.False(shop.okDialogBox.window.activeSelf);
		Assert.Equal(10000, GameDB.GoldCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(3, "Sorry. Not enough gold.")]  // equipment costs 50,000 whatever its slot says
	[InlineData(1, "Sorry. Not enough gems.")]
	public void WithoutEnoughMoneyTheShopApologisesAndSellsNothing(int index, string message)
	{
		// One short of each price: 49,999 against 50,000 gold and 29 against 30 gems.
		GameDB.GoldCount = 49999;
		GameDB.GemCount = 29;
		BuildShop();

		Click(shop.shopItemButtons[index].button);

		// The shortfall is caught before the confirm dialog opens, and no analytics event is sent.
		Assert.False(shop.itemDialogBox.window.activeSelf);
		Assert.True(shop.okDialogBox.window.activeSelf);
		Assert.Equal(message, shop.okDialogBox.Message);
		Assert.Equal(49999, GameDB.GoldCount);
		Assert.Equal(29, GameDB.GemCount);
		Assert.Empty(GA.Events);
	}

	// ---- smithy ----
	[Fact]
	public void ChangingTheOptionSpendsTheCouponAtOnceThenSavesTheRolledOptionAndClampsTheLevel()
	{
		GameDB.ChangeOptionCouponCount = 1;
		OwnEquipment(2, 3, 5);  // gold box chance, max +5
		BuildSmithy();
		// Equipment 2's button starts selected, and the detail describes its +5 option.
		Assert.Equal("mon1", smithy.equipmentUIpetImage.spriteName);
		Assert.True(smithy.equipmentButtons[1].arrowIcon.gameObject.activeSelf);
		Assert.False(smithy.equipmentButtons[0].arrowIcon.gameObject.activeSelf);
		Assert.Equal("+5 Magic Glove: Gold box chance 3% up", smithy.detailEquipNameText.text);

		Click(smithy.changeOptionButton);
		Assert.True(smithy.smithyDialogBox.window.activeSelf);
		// An option change costs one coupon.
		Assert.Equal("1", smithy.smithyDialogBox.priceText.text);
		SeedNextDraw(r => r.NextDouble() is > 0.46 and < 0.64);  // option 5 (45% to 65%), max +3
		Click(smithy.smithyDialogBox.yesButton);
		Engine.RunSeconds(1f);
		// One second in, the coupon is already spent but option 3 is still saved. The rolled
		// option lands when the roulette ends.
		Assert.Equal(0, GameDB.ChangeOptionCouponCount);
		Assert.Equal("0", smithy.userInformationBar.chageOptionText.text);
		Assert.Equal(3, GameDB.ReadEquipmentOptionId(2));

		Engine.RunSeconds(5f);
		// Option 5 caps enchanting at +3, so the +5 level is clamped to 3 in the saves and on the
		// slot's rect.
		Assert.Equal(5, GameDB.ReadEquipmentOptionId(2));
		Assert.Equal("equip2_5", smithy.detailEquipImage.spriteName);
		// The change effect emits 30 particles at the end.
		Assert.Equal(30, smithy.changeOptionFx.emitCount);
		Assert.Equal(3, new Equipment(2).enchant_level);
		Assert.StartsWith("+3 Magic Glove: Gold Catch time ", smithy.detailEquipNameText.text);
		Assert.Equal("+3", smithy.equipmentButtons[1].equipmentRect.enchantLevelText.text);
		Assert.Equal("The option has changed!", smithy.okDialogBox.Message);
		Assert.Equal(new[] { "Smithy:OptionChange" }, GA.Events);

		GameDB.ChangeOptionCouponCount = 1; // again, and another tab is selected while the roulette turns
		Click(smithy.okDialogBox.okButton);
		Click(smithy.changeOptionButton);
		SeedNextDraw(r => r.NextDouble() is > 0.16 and < 0.29);  // option 3
		Click(smithy.smithyDialogBox.yesButton);
		// Selecting equipment 1 mid-roulette does not redirect the result. Equipment 2 gets option
		// 3 and equipment 1 stays at 0.
		Click(smithy.equipmentButtons[0].button);
		Engine.RunSeconds(5f);
		Assert.Equal(3, GameDB.ReadEquipmentOptionId(2));
		Assert.Equal(0, GameDB.ReadEquipmentOptionId(1));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EnchantingTheSelectedEquipmentSpendsThreeStonesAndRaisesItsLevelOnSuccess()
	{
		GameDB.EnchantStoneCount = 4;
		OwnEquipment(3, 7, 0);  // max +5
		BuildSmithy();
		// Equipment 3 is not the starting selection. Until its tab is clicked, the detail reports
		// no equipment and hides the enchant button.
		Assert.Equal("No equipment yet. Get some in the shop.", smithy.detailDescText.text);
		Assert.False(smithy.enchantButton.gameObject.activeSelf);

		Click(smithy.equipmentButtons[2].button);
		Assert.True(smithy.equipmentButtons[2].arrowIcon.gameObject.activeSelf);
		Assert.False(smithy.equipmentButtons[1].arrowIcon.gameObject.activeSelf);
		Assert.StartsWith("+0 ", smithy.detailEquipNameText.text);
		Click(smithy.enchantButton);
		// An enchant costs three stones, taken at once: 4 leaves 1 while the animation still
		// shows.
		Assert.Equal("3", smithy.smithyDialogBox.priceText.text);
		SeedNextDraw(r => r.Next(0, 100) == 24);  // the highest draw that succeeds at +1
		Click(smithy.smithyDialogBox.yesButton);
		Assert.Equal(1, GameDB.EnchantStoneCount);
		Assert.True(smithy.enchantAnimView.activeSelf);

		// After 4 s the animation is hidden and the level is 1. The event records option 7 and the
		// new level.
		Engine.RunSeconds(4f);
		Assert.False(smithy.enchantAnimView.activeSelf);
		Assert.Equal(1, new Equipment(3).enchant_level);
		Assert.Equal("Enchant succeeded!", smithy.okDialogBox.Message);
		Assert.StartsWith("+1 ", smithy.detailEquipNameText.text);
		Assert.Equal("+1", smithy.equipmentButtons[2].equipmentRect.enchantLevelText.text);
		Assert.Equal(new[] { "Smithy:Enchant:Success:Opt7:+1" }, GA.Events);

		GameDB.EnchantStoneCount = 3; // again, and another tab is selected while the enchant plays
		Click(smithy.okDialogBox.okButton);
		Click(smithy.enchantButton);
		// A draw of 0 is below every percent, so this try succeeds.
		SeedNextDraw(r => r.Next(0, 100) == 0);
		Click(smithy.smithyDialogBox.yesButton);
		// Switching to equipment 2 during the enchant leaves the result on equipment 3.
		Click(smithy.equipmentButtons[1].button);
		Engine.RunSeconds(4f);
		Assert.Equal(2, new Equipment(3).enchant_level);
		Assert.Equal(0, new Equipment(2).enchant_level);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Each try draws 0..99 and succeeds below the level's percent: +1 is 25, 5 points less a level, +5 is 5.</summary>
	[Theory]
	[InlineData(0, 25)]
	[InlineData(4, 5)]
	public void EnchantSucceedsBelowThePercentOfTheLevelTried(int level, int percent)
	{
		// Six stones pay for exactly two tries.
		GameDB.EnchantStoneCount = 6;
		OwnEquipment(2, 3, level);
		BuildSmithy();
		// The first try draws the percent itself and fails; the second draws one less and
		// succeeds. At level 0, 25 fails and 24 succeeds; at level 4, 5 fails and 4 succeeds.
		foreach (int draw in new[] { percent, percent - 1 })
		{
			Click(smithy.enchantButton);
			SeedNextDraw(r => r.Next(0, 100) == draw);
			Click(smithy.smithyDialogBox.yesButton);
			Engine.RunSeconds(4f);
			Assert.Equal(draw < percent ? "Enchant succeeded!" : "The enchant failed.", smithy.okDialogBox.Message);
			Click(smithy.okDialogBox.okButton);
		}
		// Both tries spent their stones and only the second raised the level, so the first event
		// is the failure.
		Assert.Equal(0, GameDB.EnchantStoneCount);
		Assert.Equal(level + 1, new Equipment(2).enchant_level);
		Assert.Equal("Smithy:Enchant:Fail", GA.Events[0]);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(true, 3, 0, 3, "Sorry. Not enough option change coupons.")]
	[InlineData(false, 3, 0, 2, "Sorry. Not enough enchant stones.")]
	[InlineData(false, 1, 0, 3, "This equipment can't be enchanted.")]
	[InlineData(false, 3, 5, 3, "Already at the max enchant level.")]
	public void RefusedSmithyWorkExplainsWhyAndSpendsNothing(bool changeOption, int option, int level, int stones, string message)
	{
		// The coupon case sets no coupons, so it relies on the count starting at 0. The other
		// cases give too few stones, an option that cannot be enchanted, or a level already at its
		// +5 cap.
		GameDB.EnchantStoneCount = stones;
		OwnEquipment(2, option, level);
		BuildSmithy();

		Click(changeOption ? smithy.changeOptionButton : smithy.enchantButton);

		// Each refusal skips the confirm dialog and explains itself in the ok dialog, leaving
		// stones and level unchanged.
		Assert.False(smithy.smithyDialogBox.window.activeSelf);
		Assert.True(smithy.okDialogBox.window.activeSelf);
		Assert.Equal(message, smithy.okDialogBox.Message);
		Assert.Equal(stones, GameDB.EnchantStoneCount);
		Assert.Equal(level, new Equipment(2).enchant_level);
	}
}
