/*
 * Builds the map scene's object tree by hand and checks what MapSceneController and its helpers
 * show and do once activated. That covers the player bar, stage locks and gauges, the collection
 * bar, the locked-stage dialog, scene loads with their target ids, the pre-collection ad,
 * equipment details, camera swipes, the once-per-version notice and the drifting water. Map wires
 * the references while the root is inactive, then Activate runs start-up against the finished
 * tree; Enter does both. Which stages open is driven by Monster capture counts, and the Tamago
 * target is read back from a private static field.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using KpLang = CYDAREL.Lang;

public class MapSceneTests : GameTest
{
	/// <summary>The map scene's objects as the Unity scene holds them, under root (not yet active).</summary>
	sealed class Map
	{
		public MapSceneController Controller;
		public UserInformationBar Bar;
		public StageButton[] Stages = new StageButton[7];
		public KpDialogBox Dialog;
		public RalriTraLoadingAd Ad;
		public EquipDetailBox Detail;
		public NoticeBox Notice;
		public GameObject Water;

		/// <summary>
		/// Creates every reference at the path the scene uses, with the detail and notice windows
		/// inactive. Activation then runs the controller's start-up against a complete tree, and a
		/// later opening can be seen.
		/// </summary>
		public Map(GameObject root)
		{
			Controller = Add<MapSceneController>(root, "MapSceneController");
			Controller.backgroundMusic = "map";
			Controller.collectionBar = Add<tk2dUIProgressBar>(root, "CollectionBar");
			Controller.collectionBarText = Text(root, "CollectionBar/Text");
			Controller.collectionBtn = Button(root, "CollectionButton");
			Bar = Controller.userInformationBar = PlayerBar(root);
			Controller.petRectButton = Bar.monsterRect;
			Detail = Bar.equipDetailBox = Add<EquipDetailBox>(root, "EquipDetailBox");
			Detail.window = Go(root, "EquipDetailBox/Window");
			Detail.window.SetActive(false);
			Detail.equipRect = EquipRect(Detail.window, "EquipRect");
			Detail.equipDesc = Text(Detail.window, "Desc");
			Detail.shopBtn = Button(Detail.window, "ShopButton");
			Detail.optChangeBtn = Button(Detail.window, "OptionChangeButton");
			Detail.enchantBtn = Button(Detail.window, "EnchantButton");
			// Each numbered stage object gets the child names that Child and ChildText later Find,
			// and then its StageButton.
			for (int i = 0; i < 7; i++)
			{
				GameObject s = Go(root, "Stages/Stage" + (i + 1));
				Button(s, "StageButton");
				Go(s, "StageButton/DisabledButtonImage");
				Text(s, "Informations/StageNumberText");
				Text(s, "Informations/StageNameText");
				Add<tk2dUIProgressBar>(s, "Informations/AchievementGaugeBar");
				Text(s, "Informations/AchievementGaugeBar/AchievementGaugeBarText");
				Go(s, "Informations/IconLock");
				Stages[i] = s.AddComponent<StageButton>();
			}
			Controller.stageButtons = Stages;
			Dialog = DefaultDialog(root);
			Ad = Add<RalriTraLoadingAd>(root, "RalriTraLoadingAd");
			Ad.window = Go(root, "RalriTraLoadingAd/Window");
			Ad.gameIcon = Add<tk2dSprite>(Ad.window, "Icon");
			Ad.gameName = Text(Ad.window, "Name");
			Notice = Controller.noticeBox = Add<NoticeBox>(root, "NoticeBox");
			Notice.window = Go(root, "NoticeBox/Window");
			Notice.titleText = Text(Notice.window, "Title");
			Notice.messageText = Text(Notice.window, "Message");
			Notice.okButton = Button(Notice.window, "OkButton");
			Notice.window.SetActive(false);
			// Water is the same object handed to MapBackgroundAnimation.
			Water = Add<MapBackgroundAnimation>(root, "Background").waterBackImage = Go(root, "Background/Water");
		}

		/// <summary>
		/// stage is 1-based: stage 1 is Stages[0].
		/// </summary>
		public GameObject Child(int stage, string path) { return Stages[stage - 1].transform.Find(path).gameObject; }
		public string ChildText(int stage, string path) { return Child(stage, path).GetComponent<tk2dTextMesh>().text; }
	}

	/// <summary>
	/// All of these, 61 included, must be caught to open stage 2; stage 1's legend is not needed.
	/// </summary>
	static readonly int[] Stage1NonLegends = { 1, 2, 57, 58, 59, 54, 60, 62, 61 };

	static void Catch(params int[] ids)
	{
		foreach (int id in ids)
			Monster.SetCaptureCount(id, 1);
	}

	static int TamagoStage()
	{
		// The field is private and static, so reflection reads it with a null target.
		return (int)typeof(TamagoSceneController).GetField("load_target_stage_id", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	Map Enter()
	{
		Map map = new Map(Scene);
		Activate(Scene);
		return map;
	}

	[Fact]
	public void EnteringShowsThePlayerAndStagesAndOpenStagesLoadWhileLockedOnesShowADialog()
	{
		GameDB.GoldCount = 1234567;
		GameDB.GemCount = 12000;
		GameDB.EnchantStoneCount = 7;
		GameDB.ChangeOptionCouponCount = 1005;
		Catch(Stage1NonLegends);
		// A capture count above one still counts once in the gauges.
		Monster.SetCaptureCount(1, 3);
		new Monster(1).Level = 5;
		new Equipment(2).GiveOption(3);
		new Equipment(2).enchant_level = 2;
		Map map = new Map(Scene);
		map.Controller.testGold = 5;   // not applied: the controller's testMode is off

		Activate(Scene);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(1, AdmobAd.LoadCount);
		Assert.Equal(0, AdmobAd.ShowCount);
		// Counts pass through comma formatting: 1234567 shows as 1,234,567, while 7 stays 7.
		Assert.Equal("1,234,567", map.Bar.goldText.text);
		Assert.Equal("12,000", map.Bar.gemText.text);
		Assert.Equal("7", map.Bar.enchantStoneText.text);
		Assert.Equal("1,005", map.Bar.chageOptionText.text);
		Assert.Equal("ATK 10", map.Bar.attackPowerText.text);
		Assert.Equal("Lv5", map.Bar.monsterRect.lvText.text);
		Assert.Equal("mon_rect_C", map.Bar.monsterRect.rectBackImage.spriteName);
		Assert.Equal("+2", map.Bar.equip_rects[1].enchantLevelText.text);
		Assert.Equal("equip2_3", map.Bar.equip_rects[1].equipmentImage.spriteName);
		for (int i = 1; i <= 7; i++)
		{
			// Stage 1 is always open and all its monsters are caught, so stage 2 opens too; stage
			// 3 would need stage 2's monsters.
			bool open = i <= 2;
			Assert.Equal("Stage " + i, map.ChildText(i, "Informations/StageNumberText"));
			Assert.Equal(KpLang.Get("STAGE" + i), map.ChildText(i, "Informations/StageNameText"));
			Assert.Equal(!open, map.Child(i, "Informations/IconLock").activeSelf);
			Assert.Equal(!open, map.Child(i, "StageButton/DisabledButtonImage").activeSelf);
			Assert.Equal(open, map.Child(i, "Informations/AchievementGaugeBar").activeSelf);
		}
		// Nine of stage 1's ten monsters caught fill its gauge to 0.9. Across the map, 9 of 70
		// gives about 0.1286.
		Assert.Equal("9/10", map.ChildText(1, "Informations/AchievementGaugeBar/AchievementGaugeBarText"));
		Assert.Equal(0.9f, map.Child(1, "Informations/AchievementGaugeBar").GetComponent<tk2dUIProgressBar>().Value, 4);
		Assert.Equal("0/10", map.ChildText(2, "Informations/AchievementGaugeBar/AchievementGaugeBarText"));
		Assert.Equal("9/70", map.Controller.collectionBarText.text);
		Assert.Equal(9f / 70, map.Controller.collectionBar.Value, 4);
		AudioSource music = KpMusicPlayer.Instance.GetComponent<AudioSource>();
		Assert.Equal("Audio/map", music.clip.name);
		Assert.True(music.isPlaying && music.loop);

		// A locked stage shows a one-button dialog and pauses time. Yes closes it, restores time
		// scale 1 and loads nothing.
		Click(map.Child(3, "StageButton").GetComponent<KpButton>());
		Assert.True(map.Dialog.view.activeSelf);
		Assert.Equal(KpLang.Get("LOCK_STAGE"), map.Dialog.Title);
		Assert.Equal(KpLang.Get("LOCK_STAGE_MSG"), map.Dialog.Message);
		Assert.False(map.Dialog.noButton.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Click(map.Dialog.yesButton);
		Assert.False(map.Dialog.view.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Engine.Step();
		Assert.Equal("", Engine.LoadedScene);

		// An open stage loads TamagoScene on the next step, with its own id as the target.
		Click(map.Child(2, "StageButton").GetComponent<KpButton>());
		Engine.Step();

		Assert.Empty(Engine.Exceptions);
		Assert.Equal("TamagoScene", Engine.LoadedScene);
		Assert.Equal(2, TamagoStage());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TestValuesAndLockedStagesOpenOnlyWhenTheAppIsInTestMode(bool appTestMode)
	{
		AppInfo.IS_TEST_MODE = appTestMode;
		GameDB.GoldCount = 300;
		Map map = new Map(Scene);
		// The controller's test values and open stages apply only when AppInfo.IS_TEST_MODE is
		// also set. Otherwise the saved 300 gold shows, stage 7 stays locked behind the dialog,
		// and the Tamago target keeps 1.
		map.Controller.testMode = true;
		map.Controller.testGold = 50;
		map.Controller.testGem = 60;
		Activate(Scene);

		Click(map.Child(7, "StageButton").GetComponent<KpButton>());
		Engine.Step();

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(appTestMode ? "50" : "300", map.Bar.goldText.text);
		Assert.Equal(appTestMode ? "60" : "0", map.Bar.gemText.text);
		Assert.Equal(appTestMode ? "TamagoScene" : "", Engine.LoadedScene);
		Assert.Equal(appTestMode ? 7 : 1, TamagoStage());
		Assert.Equal(!appTestMode, map.Dialog.view.activeSelf);
	}

	[Fact]
	public void AStageOpensOnceThePreviousStagesNonLegendMonstersAreAllCaught()
	{
		GameConst.MakeConst();
		Assert.True(Stage.stage_table[1].IsAvailable());
		Catch(1, 2, 57, 58, 59, 54, 60, 62);
		Catch(52);   // stage 1's legend does not stand in for the missing monster 61
		Assert.False(Stage.stage_table[2].IsAvailable());

		Catch(61);
		// Clearing the legend again shows that stage 2's opening rests on the nine monsters alone.
		Monster.SetCaptureCount(52, 0);

		Assert.True(Stage.stage_table[2].IsAvailable());
		// Stage 3 stays closed because nothing from stage 2 is caught.
		Assert.False(Stage.stage_table[3].IsAvailable());
	}

	[Fact]
	public void TheCollectionButtonAndThePetOpenTheCollectionWithTheAdOnlyBeforeTheFirstVisit()
	{
		Map map = Enter();

		Click(map.Controller.collectionBtn);

		// Before the first visit the collection button shows the ad. The ad's name text is the
		// language key formed from its icon name.
		Assert.True(map.Ad.window.activeSelf);
		Assert.StartsWith("icon_game_", map.Ad.gameIcon.spriteName);
		Assert.Equal(KpLang.Get(map.Ad.gameIcon.spriteName.Replace("icon_game_", "RALRITRA_GAME_")), map.Ad.gameName.text);
		Engine.Step();
		Assert.Equal("CollectionScene", Engine.LoadedScene);
		Assert.Equal("MapScene", CollectionSceneController.prev_scene);
		Assert.Equal(1, CollectionSceneController.load_target_stage_id);
		Assert.Equal(0, CollectionSceneController.load_target_mon_id);

		// With a visit counted and prev_scene cleared, the pet rect's load must set prev_scene
		// again and skip the ad.
		CollectionSceneController.visit_count = 1;
		CollectionSceneController.prev_scene = null;
		Monster.PetId = 58;
		GameObject root = new GameObject("MapScene");
		root.SetActive(false);
		map = new Map(root);
		Activate(root);

		Click(map.Bar.monsterRect.button);
		Assert.False(map.Ad.window.activeSelf);
		Engine.Step();

		Assert.Empty(Engine.Exceptions);
		Assert.Equal("CollectionScene", Engine.LoadedScene);
		Assert.Equal("MapScene", CollectionSceneController.prev_scene);
		Assert.Equal(58, CollectionSceneController.load_target_mon_id);
	}

	[Fact]
	public void AnEquipmentSlotOpensItsDetailWithTheShopWhenUnpaidAndItsOptionWhenPaid()
	{
		new Equipment(2).GiveOption(3);
		new Equipment(2).enchant_level = 2;
		new Equipment(3).GiveOption(1);   // an option that cannot be enchanted
		Map map = Enter();
		EquipDetailBox box = map.Detail;

		// Equipment 1 was never given an option, so its slot offers the shop and shows the none
		// icon.
		Click(map.Bar.equip_rects[0].button);

		Assert.True(box.window.activeSelf);
		Assert.Equal(KpLang.Get("NO_EQUIP_MSG"), box.equipDesc.text);
		Assert.True(box.shopBtn.gameObject.activeSelf);
		Assert.False(box.optChangeBtn.gameObject.activeSelf || box.enchantBtn.gameObject.activeSelf);
		Assert.True(box.equipRect.noneIcon.activeSelf);

		Click(map.Bar.equip_rects[1].button);

		// An owned piece shows its enchant level before its name, followed by its option text. It
		// offers option change and enchant instead of the shop.
		Assert.Equal("+2 " + KpLang.Get("EQUIP_2_NAME") + "\nGold box chance 1.5% up", box.equipDesc.text);
		Assert.False(box.shopBtn.gameObject.activeSelf);
		Assert.True(box.optChangeBtn.gameObject.activeSelf && box.enchantBtn.gameObject.activeSelf);
		Assert.Equal("+2", box.equipRect.enchantLevelText.text);
		Assert.False(box.equipRect.noneIcon.activeSelf);

		Click(map.Bar.equip_rects[2].button);

		Assert.Equal(KpLang.Get("EQUIP_3_NAME") + "\nLegend reward chance 1% up", box.equipDesc.text);
		// At level 0, neither the name nor the rect shows a +0.
		Assert.Equal("", box.equipRect.enchantLevelText.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASwipeMovesTheCameraAgainstItWithinItsRangeOnlyWhileEnabled()
	{
		Add<MapSceneSwipeActionHandler>(Scene, "SwipeHandler");
		Activate(Scene);
		Transform cam = Camera.main.transform;

		// Swipes are ignored until SetSwipeEnable(true).
		EasyTouch.RaiseSwipe(new Vector2(-200, 0));
		Assert.Equal(0f, cam.position.x);

		MapSceneSwipeActionHandler.SetSwipeEnable(true);
		EasyTouch.RaiseSwipe(new Vector2(-200, 50));
		// The camera moves against the swipe at 1/100 of its x: -200 gives +2. The y part is
		// ignored and z stays -10.
		Assert.Equal(new Vector3(2f, 0, -10), cam.position);
		// A swipe of -1000 would reach 12 but stops at 5.43. A swipe of +300 then gives 2.43, and
		// +1000 stops at 0.
		EasyTouch.RaiseSwipe(new Vector2(-1000, 0));
		Assert.Equal(5.43f, cam.position.x, 4);
		EasyTouch.RaiseSwipe(new Vector2(300, 0));
		Assert.Equal(2.43f, cam.position.x, 4);
		EasyTouch.RaiseSwipe(new Vector2(1000, 0));
		Assert.Equal(0f, cam.position.x);

		MapSceneSwipeActionHandler.SetSwipeEnable(false);
		EasyTouch.RaiseSwipe(new Vector2(-200, 0));
		Assert.Equal(0f, cam.position.x);
	}

	[Fact]
	public void TheNoticeShowsOncePerAppVersionAndRemembersItOnOk()
	{
		AppInfo.IS_TEST_MODE = false;
		AppInfo.APP_VERSION_CODE = 22;
		NoticeBox notice = Enter().Notice;

		// Out of test mode, the notice opens on entering, since nothing stored yet matches version
		// 22.
		Assert.True(notice.window.activeSelf);
		Assert.Equal(KpLang.Get("NOTICE_TITLE"), notice.titleText.text);
		// Backticks in the message text become line breaks.
		Assert.Equal(KpLang.Get("NOTICE_MSG").Replace("`", "\n"), notice.messageText.text);
		Click(notice.okButton);
		Assert.False(notice.window.activeSelf);
		Assert.Equal("22", NoticeBox.DoNotShowAgainNoticeId);

		// With "22" stored, the same version shows nothing; version 23 shows the notice again.
		notice.ShowNotice();
		Assert.False(notice.window.activeSelf);

		AppInfo.APP_VERSION_CODE = 23;
		notice.ShowNotice();
		Assert.True(notice.window.activeSelf);
		Click(notice.okButton);
		AppInfo.IS_TEST_MODE = notice.testMode = true;   // the test switch shows it whatever is stored
		notice.ShowNotice();
		Assert.True(notice.window.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheWaterBackgroundDriftsAndTurnsOutsideItsRange()
	{
		GameObject water = Enter().Water;
		// Placed just under 4, the water passes 4.005 within two steps and is back under 4 three
		// steps later. It overshoots before turning rather than being clamped at 4.
		water.transform.localPosition = new Vector3(3.99f, 0, 0);

		Engine.Step(2);
		Assert.True(water.transform.localPosition.x > 4.005f);
		Engine.Step(3);
		Assert.True(water.transform.localPosition.x < 4f);
		Assert.Empty(Engine.Exceptions);
	}
}
