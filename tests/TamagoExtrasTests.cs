/*
 * Tests the egg scene's extras: the missile button and flying missiles, the gold catch game
 * reached from a flying gold, pet and equipment options that move fly item chances, the gift
 * dialog with its ad, and the pause menu. Each test opens a stage through TamagoSceneTest.Open,
 * drives time with Engine.Step or Engine.RunSeconds, and checks GameDB counts, view states and
 * texts. TouchFlyingItem forces the generator's next item and touches it once it flies. CatchGolds
 * steps a gold game to its end, tapping golds and adding up the score it expects to be paid. Every
 * test ends by asserting that the engine logged no exception.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class TamagoExtrasTests : TamagoSceneTest
{
	/// <summary>
	/// The fly item's image: TouchEnabled turns true while an item is in flight, and Visible says
	/// whether it is shown.
	/// </summary>
	KpTouchableImage Item { get { return Ctrl.flyItemGen.flyItemMotion.flyItemImage; } }
	GoldCatchGameController GoldGame { get { return Ctrl.goldCatchGame; } }
	static TamagoSceneController.GameStatus Status { get { return TamagoSceneController.GetGameStatus(); } }
	/// <summary>
	/// The first AudioSource on the music player holds the background music; the second one plays
	/// the sound effects, as the missile test reads.
	/// </summary>
	static string Music { get { return KpMusicPlayer.Instance.GetComponent<AudioSource>().clip.name; } }

	/// <summary>Has the generator fly item `index` (0 None, 1 Missile, 2 Gold, 3 Gift) at its next turn, waits for it and touches it.</summary>
	void TouchFlyingItem(int index)
	{
		// These test-only flags are not reset on return, so later turns keep flying the same item
		// until a test changes them.
		Ctrl.flyItemGen.testOnlyGen = true;
		Ctrl.flyItemGen.testOnlyGenFlyItemIDX = index;
		// Waits until the image becomes touchable, meaning the item is flying; the 100-frame cap
		// fails the test instead of looping forever if no item comes.
		for (int frame = 0; !Item.TouchEnabled; frame++)
		{
			Assert.True(frame < 100);
			Engine.Step();
		}
		Assert.True(Item.Visible);
		// A touch start at the item's screen point takes it, and the item hides at once.
		EasyTouch.RaiseTouchStart(Screen(Item.gameObject));
		Assert.False(Item.Visible);
	}

	/// <summary>Touches each gold as it falls on screen, letting the first `miss` of them fall, until the egg game is back;
	/// gives the score caught and adds the tiers that fell to `tiers`.</summary>
	static int CatchGolds(int stage, List<int> tiers, int miss = 0)
	{
		// A gold stays low on screen for many frames, so HashSet.Add returning false keeps each
		// pooled gold from being counted or tapped twice.
		var seen = new HashSet<DropGold>();
		int score = 0;
		// The loop ends when the scene leaves GOLD_GAME; 500 frames is a guard against a game that
		// never ends.
		for (int frame = 0; Status == TamagoSceneController.GameStatus.GOLD_GAME; frame++)
		{
			Assert.True(frame < 500);
			for (int i = 0; i < GameResourceManager.golds.Count; i++)
			{
				DropGold gold = GameResourceManager.golds.Get(i);
				// Golds higher than y = 3 are not handled yet; each gold is taken on the first
				// frame it is at or below that height.
				if (gold.transform.position.y > 3f || !seen.Add(gold)) continue;
				tiers.Add(gold.GoldTypeId);
				// The first `miss` golds are recorded in tiers but never tapped, so they count as
				// missed.
				if (tiers.Count <= miss) continue;
				// Points per tier, indexed by GoldTypeId: tier 1 pays 10, tier 2 pays 5, tier 3
				// pays 1, all times the stage; for example, a tier 2 gold on stage 2 adds 10.
				score += new[] { 0, 10, 5, 1 }[gold.GoldTypeId] * stage;
				Tap(Screen(gold.gameObject));
			}
			Engine.Step();
		}
		return score;
	}

	[Fact]
	public void TheMissileButtonSpendsAMissileAndHitsTheEggWithTheMissilePower()
	{
		// Two missiles, so the button label starts at "x2" and drops to "x1" after one shot.
		GameDB.MissileCount = 2;
		Open(1);
		KpButton button = Ctrl.missileButton;
		MissileAnimation anim = Ctrl.missileAnimationPlayer;
		Assert.Equal("x2", button.ButtonName);

		Click(button);
		Assert.Equal(1, GameDB.MissileCount);
		Assert.False(button.gameObject.activeSelf);
		Assert.True(anim.missileFxSets[0].activeSelf);
		// 1.6 s lets the missile reach the egg before the results are checked.
		Engine.RunSeconds(1.6f);

		Assert.Equal(1000 - 75, Remain); // 5% of the egg, x1.5 by the stage 1 pet
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal("x1", button.ButtonName);
		Assert.False(anim.missileFxSets[0].activeSelf);
		Assert.Equal("75Hit!", anim.powerText.text);
		Assert.Equal(0f, Camera.main.transform.position.x, 3);
		AudioSource sound = KpMusicPlayer.Instance.GetComponents<AudioSource>()[1];
		Assert.Equal(anim.missileSound, sound.lastPlayed);
		Assert.Equal(1 + 5, sound.playCount); // the button's, then the missile's
		// About 2.7 s after the shot, the power text has hidden again.
		Engine.RunSeconds(1.1f);
		Assert.False(anim.powerText.gameObject.activeSelf);

		// a missile that hatches the egg, by the button and then flying: no items fly over the ending, and the egg pays once
		int Captures() { int n = 0; foreach (int id in Stage.stage_table[1].monster_id_list) n += Monster.GetCaptureCount(id); return n; }
		// The same hatching missile is run twice, once from the button and once from a touched
		// flying missile.
		foreach (bool flying in new[] { false, true })
		{
			UnityEngine.Random.InitState(5); // draws a monster
			// A 100-hit egg with pet 1 and one missile.
			Open(1, c => { c.test_mode = true; c.test_stage_id = 1; c.test_hit_count = 100; c.test_pet_id = 1; c.testMissileCount = 1; });
			while (Remain > Ctrl.MissilePower) Tap();
			int caught = Captures();
			Ctrl.flyItemGen.testOnlyGen = true;
			Ctrl.flyItemGen.testOnlyGenFlyItemIDX = 1; // an item at every turn
			if (flying) TouchFlyingItem(1); else Click(Ctrl.missileButton);
			Engine.RunSeconds(1.6f);
			Assert.Equal(TamagoSceneController.GameStatus.ENDING, Status);
			// Although the generator is forced to fly missiles, nothing is touchable 4 s into the
			// ending.
			Engine.RunSeconds(4f);
			Assert.False(Item.TouchEnabled);
			Assert.Equal(caught + 1, Captures());
		}
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Columns: stage, pet id, equipment option, expected power. Stage 1's egg has 1000 hits, so 5%
	/// is 50, and the pet's x1.5 makes 75; adding the option's x1.2 makes 90. Stage 2's egg has
	/// 5000, so 5% is 250, and only the option's x1.2 applies, giving 300.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 0, 75)] // the stage 1 pet: x1.5
	[InlineData(1, 1, 6, 90)] // and a paid missile option: x1.2
	[InlineData(2, 7, 6, 300)] // a stage 2 pet has no missile option
	public void MissilesHitWithFivePercentOfTheEggTimesThePetsAndEquipmentsOptions(int stage, int pet, int option, int power)
	{
		// The pet must be caught before it is set as the pet.
		Monster.SetCaptureCount(pet, 1);
		Monster.PetId = pet;
		// The option goes on equipment 3 and only when one is given; option 0 means none.
		if (option != 0) new Equipment(3).GiveOption(option);
		GameDB.MissileCount = 1;
		Open(stage);
		int goal = Remain;

		Click(Ctrl.missileButton);
		Engine.RunSeconds(1.6f);
		Assert.Equal(goal - power, Remain);
		// With its only missile spent, the button hides.
		Assert.False(Ctrl.missileButton.gameObject.activeSelf);

		// A flying missile hits with the same power as the button, so the egg loses power twice in
		// all.
		TouchFlyingItem(1);
		Engine.RunSeconds(1.6f);
		Assert.Equal(goal - 2 * power, Remain);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFlyingGoldLeadsToAGoldCatchGameWhereAPerfectCatchEarnsTheBonus()
	{
		// One missile is kept so the test can check that the button spends nothing during the gold
		// game.
		GameDB.MissileCount = 1;
		Open(1);
		TouchFlyingItem(2);

		Assert.Equal(TamagoSceneController.GameStatus.GOLD_GAME, Status);
		Assert.False(GoldGame.tamagoView.activeSelf);
		Assert.True(GoldGame.goldCatchView.activeSelf);
		Assert.Equal("gold_game", Music);
		Click(Ctrl.missileButton);
		Assert.Equal(1, GameDB.MissileCount);

		var tiers = new List<int>();
		int score = CatchGolds(1, tiers);

		Assert.Contains(tiers.Count, new[] { 13, 15, 18 }); // 2.5, 3 or 3.5 s of a gold every 0.2 s
		// Integer division; for example, a score of 130 gives a bonus of 13. A perfect catch pays
		// score plus bonus.
		int bonus = score / 10;
		Assert.True(bonus > 0);
		Assert.Equal(score + bonus, GameDB.GoldCount);
		Assert.Equal(1, GoldGame.perfectFx.playCount);
		Assert.Equal("+" + score + " " + CYDAREL.Lang.Get("GOLD_CAPTURE") + "!\n\nBonus +" + bonus + " G", Toast.messageText.text);
		Assert.Equal(KpExtendedInteger.ToCommaString(score + bonus), Ctrl.userInformationBar.goldText.text);
		Assert.True(GoldGame.tamagoView.activeSelf);
		Assert.False(GoldGame.goldCatchView.activeSelf);
		Assert.Equal("Audio/stage1", Music);
		// The gold game leaves the egg's count at its full 1000.
		Assert.Equal(1000, Remain);
		TouchFlyingItem(2); // flying items come again
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoldsScoreByTierTimesTheStageOptionsMoveBronzeToGoldAndAMissCostsTheBonus()
	{
		new Equipment(1).GiveOption(7); // 0.5 + 0.5 per enchant level of bronze's weight goes to gold
		new Equipment(1).enchant_level = 67;
		new Equipment(2).GiveOption(5); // 0.3 + 0.3 per enchant level more seconds
		new Equipment(2).enchant_level = 9;
		Open(2);
		TouchFlyingItem(2);

		var tiers = new List<int>();
		// One missed gold: the test expects no perfect effect and no bonus in the toast or the
		// gold count.
		int score = CatchGolds(2, tiers, miss: 1);

		Assert.InRange(tiers.Count, 28, 33); // 5.5 to 6.5 s
		// With that option, no tier 3 gold drops during the whole game.
		Assert.DoesNotContain(3, tiers);
		Assert.Equal(score, GameDB.GoldCount);
		Assert.Equal(0, GoldGame.perfectFx.playCount);
		Assert.Equal("+" + score + " " + CYDAREL.Lang.Get("GOLD_CAPTURE") + "!", Toast.messageText.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PetOptionsMoveFlyItemWeightFromNoneAndFiveGoldGamesTakeGoldOutUntilTheNextEgg()
	{
		Monster.SetCaptureCount(11, 1);
		OpenTest(3, 1, pet: 11); // a stage 3 pet: +12 to gold
		// CurrChance of the four items in index order: None, Missile, Gold, Gift.
		Assert.Equal(new[] { 19f, 32f, 44f, 5f }, FlyItemConst.DefinedFlyItems.ConvertAll(item => item.CurrChance));

		for (int game = 0; game < 5; game++)
		{
			TouchFlyingItem(2);
			// miss: 99 means nothing is tapped; each game just runs out.
			CatchGolds(3, new List<int>(), miss: 99);
		}
		// After five gold games, Gold reads 0, and None and Missile each read 44 higher than
		// before.
		Assert.Equal(new[] { 63f, 76f, 0f, 5f }, FlyItemConst.DefinedFlyItems.ConvertAll(item => item.CurrChance));

		// The one-hit egg breaks on this tap; after the ending, the replay's new egg restores the
		// chances.
		Tap();
		Engine.RunSeconds(4f);
		Click(Ctrl.replayButton);
		Assert.Equal(new[] { 19f, 32f, 44f, 5f }, FlyItemConst.DefinedFlyItems.ConvertAll(item => item.CurrChance));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFlyingGiftWithYesPlaysTheAdThenCreditsTheGiftAndResumesTheItems()
	{
		Open(1);
		UnityEngine.Random.InitState(14); // draws the gold gift
		TouchFlyingItem(3);
		Assert.True(GiftDialog.dialogWindow.activeSelf);
		Assert.Equal(CYDAREL.Lang.Get("FLY_ITEM_GIFT_DIALOG_TITLE"), GiftDialog.dialogTitle.text);
		// Finds the gift whose ToString follows ": " at the end of the dialog message.
		FlyItemGiftConst gift = FlyItemGiftConst.giftList.Find(g => GiftDialog.dialogMessage.text.EndsWith(": " + g.ToString()));
		Assert.Same(FlyItemGiftConst.Gold, gift);
		Assert.Equal("fly_item_gift_1", GiftDialog.dialogGiftImage.spriteName);
		// While the dialog asks, 3.5 s pass with no touchable item.
		Engine.RunSeconds(3.5f);
		Assert.False(Item.TouchEnabled); // no items while asked

		// Six counts in gift id order, so gift k credits before[k - 1] by its GiveCount and leaves
		// the rest alone.
		int[] before = { GameDB.GoldCount, GameDB.DigestPotionCount, GameDB.EvoPotionCount, GameDB.ChangeOptionCouponCount, GameDB.EnchantStoneCount, GameDB.GemCount };
		Click(GiftDialog.dialogYesButton);

		Assert.False(GiftDialog.dialogWindow.activeSelf);
		Assert.Equal(1, Advertisement.ShowCount);
		int[] after = { GameDB.GoldCount, GameDB.DigestPotionCount, GameDB.EvoPotionCount, GameDB.ChangeOptionCouponCount, GameDB.EnchantStoneCount, GameDB.GemCount };
		for (int i = 0; i < 6; i++)
			Assert.Equal(before[i] + (i == gift.GiftId - 1 ? gift.GiveCount : 0), after[i]);
		Assert.True(GiftDialog.thanksToast.view.activeSelf);
		Assert.Equal(CYDAREL.Lang.Get("GET_RESULT_ITEM_MESSAGE").Replace("_", "[" + gift.ToString() + "]"), GiftDialog.thanksToast.messageText.text);
		Assert.Equal("50,000", Ctrl.userInformationBar.goldText.text);
		TouchFlyingItem(3);

		Advertisement.isInitialized = false; // no ad ready: a notice, and the items fly again
		Click(GiftDialog.dialogYesButton);
		// With no ad ready, Yes shows nothing more; the count stays at the earlier 1.
		Assert.Equal(1, Advertisement.ShowCount);
		// Closes the notice dialog, after which items fly again.
		Click(KpDialogBox.GetDefaultDialog().yesButton);
		TouchFlyingItem(3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMenuPausesFlipsMusicAndSoundAndLeavesForTheCollectionOrTheMap()
	{
		Open(2);
		AudioSource music = KpMusicPlayer.Instance.GetComponent<AudioSource>();
		// Opening the menu registers its window as the open one and pauses the game with timeScale
		// 0.
		Click(Menu.menuButton);
		Assert.True(Menu.window.activeSelf);
		Assert.Equal(Menu.window, KpWindowOpenListener.GetOpenedWindow());
		Assert.True(GameStatusManager.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("ON", Menu.musicText.text);

		// Both music and sound are turned off, then music alone is turned back on and the clip
		// plays again.
		Click(Menu.musicButton);
		Click(Menu.soundButton);
		Assert.False(KpMusicPlayer.Instance.MusicOn);
		Assert.False(music.isPlaying);
		Assert.Equal("OFF", Menu.musicText.text);
		Assert.True(Menu.musicXImage.activeSelf);
		Assert.False(KpMusicPlayer.Instance.SoundOn);
		Assert.Equal("OFF", Menu.soundText.text);
		Assert.True(Menu.soundXImage.activeSelf);
		Click(Menu.musicButton);
		Assert.True(music.isPlaying);
		Assert.Equal("ON", Menu.musicText.text);
		Assert.False(Menu.musicXImage.activeSelf);

		// Closing the menu unpauses the game and sets timeScale back to 1.
		Click(Menu.closeButton);
		Assert.False(Menu.window.activeSelf);
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());
		Assert.False(GameStatusManager.IsPaused());
		Assert.Equal(1f, Time.timeScale);

		Click(Menu.menuButton);
		Click(Menu.collectionButton);
		Assert.Equal(2, CollectionSceneController.load_target_stage_id);
		Assert.Equal("TamagoScene", CollectionSceneController.prev_scene);
		// The scene change takes effect on the next engine step.
		Engine.Step();
		Assert.Equal("CollectionScene", Engine.LoadedScene);
		Open(2);
		Click(Menu.menuButton);
		Click(Menu.mapButton);
		Engine.Step();
		Assert.Equal("MapScene", Engine.LoadedScene);
		// Leaving by the map from an open, paused menu still leaves timeScale at 1.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}
}
