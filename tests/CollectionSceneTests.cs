/*
 * Drives the collection scene end to end through the test engine. The constructor registers seven
 * stage background prefabs and a factory, Build, which assembles the scene's objects and
 * cross-wires its controllers. Open asks for the scene the way the game does. Each test seeds
 * monsters with Caught, opens the scene at a stage or straight at a monster, then clicks buttons,
 * presses the back key or advances time, and checks text, sprites, saved counts and scene changes.
 * The digest clock runs on wall time, so Pass moves a monster's saved start back and runs the same
 * number of one-second frames to keep both clocks in step.
 */
using System;
using UnityEngine;
using Xunit;

public class CollectionSceneTests : GameTest
{
	/// <summary>
	/// Set by Build each time the scene is loaded, so after every Open these point at the newest
	/// scene's components. They are null until the first Open.
	/// </summary>
	CollectionSceneController C;
	MonsterViewController V;
	FoodController F;
	DigestController D;
	EvoController E;
	EatableDialogBox Eat;
	KpDialogBox Dialog;
	KpToast Toast;

	public CollectionSceneTests()
	{
		// The stage backgrounds are prefabs that GameResourceManager loads from Resources.
		for (int i = 1; i <= 7; i++)
		{
			// Each prefab stays inactive while its sprite child is added. In Unity this holds back
			// Awake and OnEnable until the object is activated after registration.
			GameObject stage = new GameObject("Stage" + i);
			stage.SetActive(false);
			Add<tk2dSprite>(stage, "Background");
			Engine.RegisterResource("StageBackgrounds/Stage" + i, stage);
			stage.SetActive(true);
		}
		// Build runs whenever the engine loads CollectionScene, including the LoadScene call in
		// Open and any reload later in a test.
		Engine.RegisterScene("CollectionScene", Build);
	}

	/// <summary>
	/// Resolves a localisation key the same way the scene does, so assertions compare against the
	/// game's own strings rather than fixed text.
	/// </summary>
	static string L(string key)
	{
		return CYDAREL.Lang.Get(key);
	}

	/// <summary>
	/// The defaults give one capture at level 1 with no exp and no food eaten. DigestStartedAt is
	/// set to now, so the digest clock starts fresh unless a test moves it back. Several tests
	/// discard the returned object, so they rely on the property setters keeping the values where
	/// the scene and Monster.GetCaptureCount read them.
	/// </summary>
	static Monster Caught(int id, int count = 1, int level = 1, int exp = 0, int feed = 0)
	{
		Monster m = new Monster(id);
		m.CaptureCount = count;
		m.Level = level;
		m.Exp = exp;
		m.FeedCount = feed;
		m.DigestStartedAt = DateTime.Now;
		return m;
	}

	/// <summary>Asks for the scene as the game does, lets it load, then runs its Start.</summary>
	void Open(int stage = 1, int monster = 0, string prev = null, bool noticeSeen = true)
	{
		// The notice flag is set before loading. With noticeSeen false, the first test expects the
		// notice dialog to open.
		CYDAREL.DB.Write("do_not_remove_app_notice_check", noticeSeen);
		CollectionSceneController.LoadScene(stage, monster, prev);
		// Two frames, one for the load and one for Start. Any exception thrown in them fails the
		// test here.
		Engine.Step(2);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Time passes for the saved digest clock (wall time) and for the game alike.</summary>
	static void Pass(Monster m, int seconds)
	{
		// Moving the saved start back by the same amount the engine runs keeps elapsed wall time
		// and game time equal. With one-second frames, Pass(mon, 25) is 25 frames.
		m.DigestStartedAt = m.DigestStartedAt.AddSeconds(-seconds);
		Engine.FrameTime = 1f;
		Engine.RunSeconds(seconds);
	}

	static MonsterSpriteRenderer Renderer(GameObject parent, string path)
	{
		// The MonsterSpriteRenderer added beside the SpriteRenderer is given that renderer to draw
		// through.
		SpriteRenderer sprite = Add<SpriteRenderer>(parent, path);
		MonsterSpriteRenderer r = sprite.gameObject.AddComponent<MonsterSpriteRenderer>();
		r.spriteRenderer = sprite;
		return r;
	}

	static GameObject Hidden(GameObject parent, string path)
	{
		// An inactive child, for views the scene shows only on demand, such as the eat dialog view
		// and effects.
		GameObject go = Go(parent, path);
		go.SetActive(false);
		return go;
	}

	void Build()
	{
		GameObject root = new GameObject("CollectionScene");
		// The root stays inactive until every reference is wired at the end of Build, so no
		// component's Awake or OnEnable runs before its fields are set.
		root.SetActive(false);
		Go(root, "Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		Dialog = DefaultDialog(root);
		Toast = DefaultToast(root);

		C = Add<CollectionSceneController>(root, "Scripts/CollectionSceneController");
		GameObject view = C.view = Go(root, "CollectionView");
		C.collectionBar = Add<tk2dUIProgressBar>(view, "CollectionBar");
		C.collectionBarText = Text(view, "CollectionBar/Text");
		C.stageImage = Add<tk2dSprite>(view, "StageImage");
		C.stageNameText = Text(view, "StageName");
		C.exitButton = Button(view, "ExitButton");
		C.prevButton = Button(view, "PrevButton");
		C.nextButton = Button(view, "NextButton");
		C.evoCollectionButton = Button(view, "EvoCollectionButton");
		C.evoCollectionButtonName = Add<KpShadowText>(view, "EvoCollectionButton/Name");
		C.evoCollectionButtonName.shadowText = Text(view, "EvoCollectionButton/Name/Shadow");
		C.evoCollectionButtonImage = Add<tk2dSprite>(view, "EvoCollectionButton/Image");
		// Ten rects per stage page; the tests index them 0 to 9 against a stage's monsters.
		C.monsterRects = new MonsterRect[10];
		for (int i = 0; i < 10; i++)
			C.monsterRects[i] = MonRect(view, "MonsterRects/Rect" + i);

		V = Add<MonsterViewController>(root, "Scripts/MonsterViewController");
		F = Add<FoodController>(root, "Scripts/FoodController");
		D = Add<DigestController>(root, "Scripts/DigestController");
		E = Add<EvoController>(root, "Scripts/EvoController");
		// The controllers point at each other in both directions. The page hands a chosen monster
		// to V, and V reaches food, digest and evolution through F, D and E.
		C.monsterViewController = V;
		V.collectionView = C;
		V.foodController = F;
		V.digestController = D;
		V.evoController = E;
		GameObject mv = V.monsterView = Go(root, "MonsterView");
		V.monRectButton1 = MonRect(mv, "MonRect1");
		V.monRectButton2 = MonRect(mv, "MonRect2");
		V.monSpriteRener = Renderer(mv, "Monster");
		V.evoMonSpriteRender = Renderer(mv, "EvoMonster");
		V.levelBar = Add<tk2dUIProgressBar>(mv, "LevelBar");
		V.expText = Text(mv, "LevelBar/Exp");
		V.levelText = Text(mv, "Level");
		V.optionDescText = Text(mv, "Option");
		V.monCountText = Text(mv, "Count");
		V.equipRects = new EquipmentRect[Equipment.TOTAL_EQ_CNT];
		for (int i = 0; i < V.equipRects.Length; i++)
			V.equipRects[i] = EquipRect(mv, "Equip" + i);
		V.equipDetailBox = DefaultDialog(Go(mv, "EquipDetail"));
		V.equipDetailBox.defaultDialog = false;
		V.equipDetailBox.contentImage = Add<tk2dSprite>(V.equipDetailBox.view, "Image");
		V.goldText = Text(mv, "Gold");
		V.levelUpHelpText = Text(mv, "LevelUpHelp");
		V.monMessageTypeWriter = Text(mv, "Message").gameObject.AddComponent<KpTypeWriter>();
		V.monMessageTypeWriter.text_mesh = V.monMessageTypeWriter.GetComponent<tk2dTextMesh>();
		V.backButton = Button(mv, "BackButton");
		V.petButton = Button(mv, "PetButton");
		V.petButtonHeartIcon = Add<tk2dSprite>(mv, "PetButton/Heart");
		V.sellButton = Button(mv, "SellButton");
		V.sellButton.buttonNameText = V.sellButton.transform.Find("ButtonNameText").GetComponent<tk2dTextMesh>();
		V.sellSound = Resources.Load<AudioClip>("Audio/sell");
		V.petFxSound = Resources.Load<AudioClip>("Audio/pet");
		V.petFx = Add<ParticleSystem>(mv, "PetFx");

		// One EatableDialogBox, one eat animation view and one animator are shared by F, D and E,
		// so the food, digest and evolution confirmations all appear through Eat.view.
		Eat = Add<EatableDialogBox>(root, "EatableDialogBox");
		Eat.view = Hidden(Eat.gameObject, "View");
		Eat.titleText = Text(Eat.view, "Title");
		Eat.descText = Text(Eat.view, "Desc");
		Eat.itemImage = Add<tk2dSprite>(Eat.view, "Item");
		Eat.countText = Text(Eat.view, "Count");
		Eat.yesButton = Button(Eat.view, "YesButton");
		Eat.noButton = Button(Eat.view, "NoButton");
		GameObject eatView = Hidden(root, "EatAnimation");
		tk2dSpriteAnimator animator = Add<tk2dSpriteAnimator>(eatView, "Animator");

		F.monsterViewController = V;
		F.digestController = D;
		F.foodButton = Button(mv, "FoodButton");
		F.buttonFoodImage = Add<tk2dSprite>(mv, "FoodButton/Image");
		F.eatDialogBox = Eat;
		F.eatAnimationView = eatView;
		F.eatAnimator = animator;
		// F writes gold into the same text V shows, so a purchase updates V.goldText directly.
		F.goldText = V.goldText;
		F.hungerBar = Add<tk2dUIProgressBar>(mv, "HungerBar");
		F.hungerBarText = Text(mv, "HungerBar/Text");
		F.paySound = Resources.Load<AudioClip>("Audio/pay");
		F.levelUpSound = Resources.Load<AudioClip>("Audio/levelup");
		F.levelUpFx = Hidden(mv, "LevelUpFx");

		D.foodController = F;
		D.digestPotionButton = Button(mv, "DigestButton");
		D.digestPotionCountText = Text(mv, "DigestButton/Count");
		D.freeDigestLabel = Go(mv, "DigestButton/Free");
		D.buttonIcon = Add<tk2dSprite>(mv, "DigestButton/Icon");
		D.eatDialogBox = Eat;
		D.eatAnimationView = eatView;
		D.eatAnimator = animator;
		D.superDigestFx = Add<ParticleSystem>(eatView, "SuperDigestFx");
		// D drives the same hunger bar and text as F, so digesting and feeding update one display.
		D.hungerBar = F.hungerBar;
		D.hungerBarText = F.hungerBarText;

		E.monsterViewController = V;
		E.evoPotionButton = Button(mv, "EvoButton");
		E.evoPotionCountText = Text(mv, "EvoButton/Count");
		E.freeDigestLabel = Go(mv, "EvoButton/Free");
		E.eatDialogBox = Eat;
		E.eatAnimationView = eatView;
		E.eatAnimator = animator;
		// E is given V's normal and evolved renderers rather than renderers of its own.
		E.normalMonsterRenderer = V.monSpriteRener;
		E.evolutionMosnterRenderer = V.evoMonSpriteRender;
		E.evoBackgroundFx = Hidden(mv, "EvoBackgroundFx");
		E.evoFinishFx = Add<ParticleSystem>(mv, "EvoFinishFx");
		E.whiteFlashForeground = Add<tk2dSprite>(root, "WhiteFlash");
		E.whiteFlashForeground.gameObject.SetActive(false);
		E.drinkSound = Resources.Load<AudioClip>("Audio/drink");
		E.evoBgm = Resources.Load<AudioClip>("Audio/evo");
		E.tadaSound = Resources.Load<AudioClip>("Audio/tada");

		// The back key listener gets both controllers, so Escape can close the detail, return to
		// the page or leave the scene.
		CollectionSceneBackKeyListener back = Add<CollectionSceneBackKeyListener>(root, "Scripts/BackKeyListener");
		back.collectionSceneController = C;
		back.monsterViewController = V;
		root.SetActive(true);
	}

	[Fact]
	public void EnteringShowsTheStagePageAndACaughtMonsterOpensItsDetail()
	{
		// Monster 1 is caught once at level 1, and monster 2 twice at level 5 with 1 exp. The
		// collection bar then expects 2 of 70 on stage 1.
		Caught(1);
		Caught(2, 2, 5, 1);
		Open(noticeSeen: false);

		// With the flag unset, the notice opens first. Confirming it stores the flag as true.
		Assert.Equal(L("DO_NOT_REMOVE_APP_TITLE"), Dialog.Title);
		Click(Dialog.yesButton);
		Assert.True(CYDAREL.DB.ReadBool("do_not_remove_app_notice_check", false));
		Assert.Equal(1, CollectionSceneController.visit_count);
		Assert.Equal(7, GameResourceManager.stages.Count);
		// The first page has no previous stage, so only Next is shown.
		Assert.False(C.prevButton.gameObject.activeSelf);
		Assert.True(C.nextButton.gameObject.activeSelf);
		Assert.Equal(("stage1", L("STAGE1"), "2/70"), (C.stageImage.spriteName, C.stageNameText.text, C.collectionBarText.text));
		MonsterRect[] r = C.monsterRects;
		Assert.Equal(("Lv1", "", "ATK 1"), (r[0].lvText.text, r[0].countText.text, r[0].atkText.text));
		Assert.Equal(("Lv5", "x2", "ATK 2"), (r[1].lvText.text, r[1].countText.text, r[1].atkText.text));
		// Rect 2 is uncaught: no level, an unknown attack, a black silhouette and a question mark.
		// Clicking it leaves the detail closed.
		Assert.Equal(("", "ATK ?", Color.black), (r[2].lvText.text, r[2].atkText.text, r[2].monsterImage.color));
		Assert.True(r[2].questionImage.gameObject.activeSelf);
		Assert.False(V.monsterView.activeSelf);

		Click(r[2].button);
		Assert.False(V.monsterView.activeSelf);
		Click(r[1].button);
		// Nine seconds lets the detail open and the greeting type out in full before the
		// assertions.
		Engine.RunSeconds(9);

		Assert.Empty(Engine.Exceptions);
		Assert.False(C.view.activeSelf);
		Assert.True(V.monsterView.activeSelf);
		// Level 5 with 1 exp shows EXP 1/3. The 140G sell price at level 5 matches the price after
		// the level-up in the feeding test.
		Assert.Equal(("Lv.5", "EXP 1/3", "x2"), (V.levelText.text, V.expText.text, V.monCountText.text));
		Assert.StartsWith(L("IF_SET_PET") + " ", V.optionDescText.text);
		Assert.Equal(L("SELL") + "\n140G", V.sellButton.buttonNameText.text);
		Assert.Equal("icon_empty_heart", V.petButtonHeartIcon.spriteName);
		// The second rect shows the evolved sprite mon1002 with an empty level, since only monster
		// 2 itself is caught.
		Assert.Equal(("mon2", "mon1002", ""), (V.monRectButton1.monsterImage.spriteName, V.monRectButton2.monsterImage.spriteName, V.monRectButton2.lvText.text));
		Assert.True(V.equipRects[0].noneIcon.activeSelf);
		Assert.Equal(L("MON2") + " : " + L("GREET2"), V.monMessageTypeWriter.text_mesh.text);
		Assert.True(GameResourceManager.GetStage(1).activeSelf);
	}

	[Fact]
	public void PageButtonsMoveBetweenStagesToggleTheEvolvedViewAndExitReturnsToTheCaller()
	{
		// Opens at stage 6 of 7, coming from TamagoScene, so both page buttons show.
		Open(6, 0, "TamagoScene");
		Assert.True(C.prevButton.gameObject.activeSelf);

		// Next reaches stage 7 and hides itself; two Prev clicks then go back to stage 5.
		Click(C.nextButton);
		Assert.Equal("stage7", C.stageImage.spriteName);
		Assert.False(C.nextButton.gameObject.activeSelf);
		Click(C.prevButton);
		Click(C.prevButton);
		Assert.Equal("stage5", C.stageImage.spriteName);
		// The evolved view swaps the page to evolved sprites on a different rect background, and
		// the toggle button then offers the normal collection.
		Click(C.evoCollectionButton);
		Assert.Equal("mon1021", C.monsterRects[0].monsterImage.spriteName);
		Assert.Equal((Color)new Color32(0xb8, 0x6e, 0x00, 0xff), C.monsterRects[0].rectBackImage.color);
		Assert.Equal((L("NORMAL_COLLECTION"), "mon1"), (C.evoCollectionButtonName.text, C.evoCollectionButtonImage.spriteName));

		// Exit loads the scene named by prev and then clears prev_scene to an empty string.
		Click(C.exitButton);
		Engine.Step();
		Assert.Equal("TamagoScene", Engine.LoadedScene);
		Assert.Equal("", CollectionSceneController.prev_scene);
	}

	[Fact]
	public void SellingADuplicateAddsItsPriceToGoldAndTheLastOneCannotBeSold()
	{
		// Two copies at level 3 sell for 120 each. After one sale the count text is empty, because
		// a single capture shows no xN.
		Caught(2, 2, 3);
		Open(1, 2);

		Click(V.sellButton);
		Assert.Equal((120, 1), (GameDB.GoldCount, Monster.GetCaptureCount(2)));
		Assert.Equal(L("MON_SELL_MSG") + "\n+120" + L("GOLD"), Toast.Message);
		Assert.Equal(("", "120"), (V.monCountText.text, V.goldText.text));

		// With one copy left the sale is refused, and gold and count stay unchanged.
		Click(V.sellButton);
		Assert.Equal(L("CANNOT_SELL_MON_MSG"), Toast.Message);
		Assert.Equal((120, 1), (GameDB.GoldCount, Monster.GetCaptureCount(2)));
	}

	[Fact]
	public void SettingThePetSavesItOnceAndTheCurrentPetOnlyGetsAMessage()
	{
		Caught(2);
		Open(1, 2);

		// The first click saves monster 2 as the pet, fills the heart, emits 50 particles and adds
		// a Pet:2 event. The second click only shows a message, so the particle count stays at 50.
		Click(V.petButton);
		Assert.Equal(2, Monster.PetId);
		Assert.Equal(("icon_heart", 50), (V.petButtonHeartIcon.spriteName, V.petFx.emitCount));
		Assert.Equal(L("SET_AS_PET_SUCCESS"), Toast.Message);
		Assert.Contains("Pet:2", GA.Events);

		Click(V.petButton);
		Assert.Equal(L("ALREADY_PET"), Toast.Message);
		Assert.Equal(50, V.petFx.emitCount);
	}

	[Theory]
	[InlineData(7, 1, "200", "200")]    // common, stage 2
	[InlineData(4, 3, "480", "240")]    // uncommon, stage 2: food at the common price
	[InlineData(60, 2, "550", "220")]   // rare: food x2
	[InlineData(52, 2, "1,100", "330")] // legend: food x3
	public void SellAndFoodPricesFollowRankLevelAndStage(int id, int level, string sell, string food)
	{
		// Each monster is caught twice so it can be sold. The food price is read from the end of
		// the eat dialog's description after pressing food.
		Caught(id, 2, level);
		Open(1, id);

		Assert.Equal(L("SELL") + "\n" + sell + "G", V.sellButton.buttonNameText.text);
		Click(F.foodButton);
		Assert.EndsWith(L("PRICE") + ": " + food + "G", Eat.descText.text);
	}

	[Fact]
	public void FeedingPaysGainsExpAndTheThirdExpIsALevelUp()
	{
		// Level 4 with 2 exp and 1000 gold. One meal costs 130 and gives the third exp, so the
		// monster becomes level 5 with 0 exp and one slot eaten.
		Monster mon = Caught(1, 1, 4, 2);
		GameDB.GoldCount = 1000;
		Open(1, 1);

		Click(F.foodButton);
		Assert.True(Eat.view.activeSelf);
		Click(Eat.yesButton);
		Assert.Equal((870, "870"), (GameDB.GoldCount, V.goldText.text));
		// 0.6 seconds covers the eat animation before the exp is applied.
		Engine.RunSeconds(0.6f);

		Assert.Equal((5, 0, 1), (mon.Level, mon.Exp, mon.FeedCount));
		// Feeding restarts the digest clock, so DigestStartedAt ends up within a few seconds of
		// now.
		Assert.InRange((DateTime.Now - mon.DigestStartedAt).TotalSeconds, 0, 3);
		Assert.True(F.levelUpFx.activeSelf);
		Assert.Equal(("Lv.5", "Lv5"), (V.levelText.text, V.monRectButton1.lvText.text));
		Assert.Equal(L("SELL") + "\n140G", V.sellButton.buttonNameText.text);
		// One of three slots is full, so the bar reads 1/3 and the countdown shows a full cycle:
		// 2:30, or 2:29 if a second has already ticked.
		Assert.Contains(F.hungerBarText.text, new[] { "2:30", "2:29" });
		Assert.Equal(1f / 3, F.hungerBar.Value);
		// After 1.6 more seconds the level-up effect is gone, and the level-up dialog reports the
		// new attack.
		Engine.RunSeconds(1.6f);

		Assert.False(F.levelUpFx.activeSelf);
		Assert.Equal("Level UP", Dialog.Title);
		Assert.EndsWith("ATK : 2", Dialog.Message);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FeedingIsRefusedWhenFullOrShortOfGoldAndTheButtonsHideAtMaxLevel()
	{
		// Level 9 with 2 exp and all three slots full: food is refused with a message before any
		// dialog opens.
		Monster mon = Caught(1, 1, 9, 2, 3);
		Open(1, 1);

		Click(F.foodButton);
		Assert.Equal(L("FULL_FEED_COUNT_MSG"), Toast.Message);
		Assert.False(Eat.view.activeSelf);

		// With a free slot but no gold, Yes opens the not-enough-gold dialog and nothing changes.
		mon.FeedCount = 2;
		Click(F.foodButton);
		Click(Eat.yesButton);
		Assert.Equal(L("NOT_ENOUGH_GOLD_MSG"), Dialog.Message);
		Click(Dialog.yesButton);
		Engine.RunSeconds(1);
		Assert.Equal((9, 2, 2), (mon.Level, mon.Exp, mon.FeedCount));

		// With gold, the meal lifts the monster to level 10. That level hides the level bar, the
		// food and digest buttons and the hunger bar.
		GameDB.GoldCount = 1000;
		Click(F.foodButton);
		Click(Eat.yesButton);
		Engine.RunSeconds(0.6f);
		Assert.Equal((10, 0, 3), (mon.Level, mon.Exp, mon.FeedCount));
		Assert.Equal("Lv.max", V.levelText.text);
		Assert.False(V.levelBar.gameObject.activeSelf);
		Assert.False(F.foodButton.gameObject.activeSelf);
		Assert.False(D.digestPotionButton.gameObject.activeSelf);
		Assert.False(F.hungerBar.gameObject.activeSelf);
	}

	[Fact]
	public void ADigestPotionDigestsOneSlotAndRestartsTheClock()
	{
		// Two slots are full, the cycle is 100 seconds in, and one potion is owned. Yes spends the
		// potion at once; after the animation one slot is empty and the clock restarts at a full
		// 2:30.
		Monster mon = Caught(1, feed: 2);
		mon.DigestStartedAt = DateTime.Now.AddSeconds(-100);
		GameDB.DigestPotionCount = 1;
		Open(1, 1);
		Assert.Equal("x1", D.digestPotionCountText.text);

		Click(D.digestPotionButton);
		Click(Eat.yesButton);
		Assert.Equal(0, GameDB.DigestPotionCount);
		Engine.RunSeconds(0.6f);

		Assert.Equal(1, mon.FeedCount);
		Assert.InRange((DateTime.Now - mon.DigestStartedAt).TotalSeconds, 0, 3);
		Assert.Equal(L("DIGEST_POTION_FEED_MSG"), Toast.Message);
		Assert.Contains(F.hungerBarText.text, new[] { "2:30", "2:29" });
		Assert.Equal(1f / 3, F.hungerBar.Value);

		// With nothing to digest, the potion is refused before the dialog opens.
		mon.FeedCount = 0;
		Click(D.digestPotionButton);
		Assert.Equal(L("ALREADY_DIGEST_MSG"), Toast.Message);
		Assert.False(Eat.view.activeSelf);
	}

	[Fact]
	public void OneSlotIsDigestedPerCycleWhileTheDetailIsOpen()
	{
		// At open the cycle is 130 seconds in with two slots, so nothing is digested yet. Another
		// 25 seconds passes 150 and empties one slot, and a further 150 empties the other.
		Monster mon = Caught(1, feed: 2);
		mon.DigestStartedAt = DateTime.Now.AddSeconds(-130);
		Open(1, 1);
		Assert.Equal(2, mon.FeedCount);

		Pass(mon, 25);
		Assert.Equal(1, mon.FeedCount);
		Assert.Equal(1f / 3, F.hungerBar.Value);

		Pass(mon, 150);
		Assert.Equal(0, mon.FeedCount);
		// With no slot left, the countdown text is replaced by the hungry message.
		Assert.Equal(L("IM_HUNGRY"), F.hungerBarText.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TimeAwayIsCaughtUpInWholeCyclesKeepingThePartOfTheNext()
	{
		// Three slots and 320 seconds away. Two whole 150-second cycles empty two slots, the start
		// moves forward by 300 seconds, and the 20 seconds left over leave 2:10 on the countdown.
		Monster mon = Caught(1, feed: 3);
		DateTime started = DateTime.Now.AddSeconds(-320);
		InCulture("th-TH", () => mon.DigestStartedAt = started); // saved on a Thai device, read after a change of language
		Open(1, 1);

		Assert.Equal(1, mon.FeedCount);
		// The 299 to 300 range also requires the start set under th-TH to be read back as the same
		// instant.
		Assert.InRange((mon.DigestStartedAt - started).TotalSeconds, 299, 300);
		Assert.Contains(F.hungerBarText.text, new[] { "2:10", "2:09" });
	}

	[Fact]
	public void WithoutAPotionAnAdGivesASuperPotionUntilTheAdCoolDownHolds()
	{
		// One capture and no potions: the digest button shows the free label, because an ad can be
		// watched instead.
		Monster mon = Caught(1);
		Open(1, 1);
		Assert.True(D.freeDigestLabel.activeSelf);

		// Two ads in a row each give a super potion that empties all three slots and plays its
		// effect once.
		for (int ad = 1; ad <= 2; ad++)
		{
			mon.FeedCount = 3;
			Click(D.digestPotionButton);
			Assert.Equal(L("SUPER_DIGEST_POTION"), Eat.titleText.text);
			Click(Eat.yesButton);
			Engine.RunSeconds(0.6f);
			Assert.Equal(0, mon.FeedCount);
			Assert.Equal(ad, D.superDigestFx.playCount);
		}

		// A third try falls within the ad cool-down. The dialog shows a wait starting with 0: and
		// has no No button, and Yes neither shows an ad nor digests.
		mon.FeedCount = 1;
		Click(D.digestPotionButton);
		Assert.Equal(L("UNITY_AD_TITLE"), Eat.titleText.text);
		Assert.StartsWith(L("MINUTE_AFTER_CAN_WATCH_AD").Split('_')[0] + "0:", Eat.descText.text);
		Assert.False(Eat.noButton.gameObject.activeSelf);
		Click(Eat.yesButton);
		Engine.RunSeconds(0.6f);
		Assert.Equal((1, 2), (mon.FeedCount, UnityEngine.Advertisements.Advertisement.ShowCount));
	}

	[Fact]
	public void AnEvolutionPotionAtMaxLevelEvolvesTheMonsterAndCountsTowardTheInterstitial()
	{
		// At level 10 with one potion, Yes spends the potion and the evolution counts toward the
		// DEFAULT interstitial check.
		Caught(1, 1, 10);
		GameDB.EvoPotionCount = 1;
		Open(1, 1);
		Assert.Equal("x1", E.evoPotionCountText.text);

		Click(E.evoPotionButton);
		Click(Eat.yesButton);
		Assert.Equal(0, GameDB.EvoPotionCount);
		Assert.True(CYDAREL.SkippableInterstitialAd.SkipCountCheck("DEFAULT"));
		// After one second the evolution background is up; nine more seconds let the animation
		// finish.
		Engine.RunSeconds(1);
		Assert.True(E.evoBackgroundFx.activeSelf);
		Engine.RunSeconds(9);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(200, E.evoFinishFx.emitCount);
		Assert.Contains("Evo:" + new Monster(1).monster_name, GA.Events);
		// Evolving monster 1 records one capture of 1001 and shows Lv.max, with the evolution,
		// sell and food buttons hidden.
		Assert.Equal(1, Monster.GetCaptureCount(1001));
		Assert.Equal(("Lv.max", "mon1001"), (V.levelText.text, V.monRectButton2.monsterImage.spriteName));
		Assert.False(E.evoPotionButton.gameObject.activeSelf);
		Assert.False(V.sellButton.gameObject.activeSelf);
		Assert.False(F.foodButton.gameObject.activeSelf);
	}

	[Fact]
	public void EvolvingNeedsMaxLevelAndWithoutAPotionAnAdThatIsNotCountedForTheInterstitial()
	{
		Monster mon = Caught(1, 1, 9);
		Open(1, 1);

		Click(E.evoPotionButton);
		// At level 9 the dialog names the required level 10, and Yes starts no animation.
		Assert.EndsWith(L("REQUIRE_MAX_LEVEL_MSG") + "10", Eat.descText.text);
		Click(Eat.yesButton);
		Engine.RunSeconds(1);
		Assert.False(E.eatAnimationView.activeSelf);

		mon.Level = 10;
		Click(E.evoPotionButton);
		// At level 10 without a potion, the dialog offers an ad for an evolution potion. The
		// evolution still happens, but the interstitial check stays false.
		Assert.Equal(L("WATCH_MOVIE_AND_REWARD_MSG").Replace("_", L("EVO_POTION")), Eat.descText.text);
		Click(Eat.yesButton);
		Engine.RunSeconds(10);

		Assert.Equal(1, Monster.GetCaptureCount(1001));
		Assert.False(CYDAREL.SkippableInterstitialAd.SkipCountCheck("DEFAULT"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackKeyClosesTheTopWindowThenTheDetailThenLeavesTheScene()
	{
		// Opened from MapScene with one slot full so that the digest dialog can open. Each Escape
		// closes only the topmost layer.
		Caught(1, feed: 1);
		Open(1, 0, "MapScene");
		Click(C.monsterRects[0].button);
		Click(D.digestPotionButton);
		Assert.True(Eat.view.activeSelf);

		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.False(Eat.view.activeSelf);
		Assert.True(V.monsterView.activeSelf);

		// With no gold, the purchase opens the dialog, which sets the time scale to 0. Escape
		// closes it and time runs at 1 again.
		Click(F.foodButton);
		Click(Eat.yesButton);
		Assert.Equal(L("NOT_ENOUGH_GOLD_MSG"), Dialog.Message);
		Assert.Equal(0f, Time.timeScale);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.False(Dialog.view.activeSelf);
		Assert.False(GameStatusManager.IsPaused());
		Assert.Equal(1f, Time.timeScale); // time runs again

		// The third Escape closes the detail back to the page, and the fourth returns to MapScene.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.False(V.monsterView.activeSelf);
		Assert.True(C.view.activeSelf);

		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.Equal("MapScene", Engine.LoadedScene);
	}

	[Fact]
	public void BackFromADetailOpenedByIdReturnsToTheCallerElseToThePage()
	{
		// Opened straight at monster 7 on stage 2, the page is never shown, so Escape or the back
		// button leaves for the caller.
		Caught(7);
		Open(2, 7, "TamagoScene");
		Assert.False(C.view.activeSelf);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.Equal("TamagoScene", Engine.LoadedScene);

		Open(2, 7, "TamagoScene");
		Click(V.backButton);
		Engine.Step();
		Assert.Equal("TamagoScene", Engine.LoadedScene);

		// Opened at the page, a detail chosen from it returns to the page on Back and keeps stage
		// 2.
		Open(2, 0, "TamagoScene");
		Click(C.monsterRects[2].button);
		Click(V.backButton);
		Engine.Step();
		Assert.Equal("CollectionScene", Engine.LoadedScene);
		Assert.True(C.view.activeSelf);
		Assert.False(V.monsterView.activeSelf);
		Assert.Equal("stage2", C.stageImage.spriteName);
	}
}
