/*
 * Builds the egg scene (TamagoScene) in memory for tests. The constructor registers minimal
 * prefabs for the paths GameResourceManager loads and hands Build to the engine as the scene's
 * builder. Build creates every object under one inactive root, wires them into the controller's
 * and each helper's fields, and only then activates the root. Open loads a stage as a caller
 * would: one step runs Build and wakes the objects, then setup can change test-mode fields, then a
 * second step lets Start run. TamagoSceneTests checks a whole round, reward weights, reward
 * saving, tap power, per-stage save and resume, and which touches count as hits.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The egg game scene (TamagoScene) as the scene holds it, built when the game asks for it, with the
/// prefabs GameResourceManager loads registered as resources.
/// </summary>
public abstract class TamagoSceneTest : GameTest
{
	/// <summary>
	/// These fields are assigned inside Build, so they stay null until a scene is opened.
	/// </summary>
	protected TamagoSceneController Ctrl;
	protected TamagoSceneMenuBox Menu;
	protected FlyItemGiftDialog GiftDialog;
	protected KpToast Toast;
	protected GameObject TouchZone;

	protected EggHitHandler Hit { get { return Ctrl.eggHitHandler; } }
	protected int Remain { get { return Hit.GetRemainCount(); } }

	protected TamagoSceneTest()
	{
		// Stages 1 to 7 each get a background "StageN" and an egg "EggN".
		for (int i = 1; i <= 7; i++)
		{
			Prefab("StageBackgrounds/Stage" + i, go => go.AddComponent<tk2dSprite>());
			// An egg has five parts; eggLine is a clipped sprite whose ClipRect.y tracks the
			// remaining share of hits.
			Prefab("Eggs/Egg" + i, go => {
				EggAnimationPlayer egg = go.AddComponent<EggAnimationPlayer>();
				egg.eggBody = Add<tk2dSprite>(go, "Body").gameObject;
				egg.eggLeft = Add<tk2dSprite>(go, "Left").gameObject;
				egg.eggRight = Add<tk2dSprite>(go, "Right").gameObject;
				egg.eggBodyWhite = Add<tk2dSprite>(go, "BodyWhite").gameObject;
				egg.eggLine = Add<tk2dClippedSprite>(go, "Line");
			});
		}
		// A dropping gold has a collider and a UI item so a tap at its screen point can take it.
		Prefab("GoldCatchGame/DropGold", go => {
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dUIItem>();
			go.AddComponent<BoxCollider>();
			go.AddComponent<DropGold>();
		});
		foreach (string path in new[] { "ParticleSystems/normalTouchParticleSystem", "ParticleSystems/bonusHitParticleSystem", "GoldCatchGame/DropGoldFx" })
			Prefab(path, go => go.AddComponent<ParticleSystem>());
		foreach (string path in new[] { "ParticleSystems/touchCountFxText", "GoldCatchGame/DropGoldScoreText" })
			Prefab(path, go => go.AddComponent<tk2dTextMesh>());
		Engine.RegisterScene("TamagoScene", Build);
		// Remain-based tests rely on this: a stage 1 egg starts at 1000 and pet 1 is owned.
		Monster.SetCaptureCount(1, 1); // the first pet, as the load scene gives it
	}

	static void Prefab(string path, Action<GameObject> build)
	{
		// The object is named after the last path segment; for example, "GoldCatchGame/DropGold"
		// gives "DropGold".
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// The template is built while inactive, so all its components are in place before it is
		// activated.
		go.SetActive(false);
		build(go);
		Engine.RegisterResource(path, go);
		go.SetActive(true);
	}

	/// <summary>Asks for the scene as the map does; `setup` sees the woken objects before Start (the test-mode fields).</summary>
	protected void Open(int stage, Action<TamagoSceneController> setup = null)
	{
		// The first step runs Build and wakes the objects, which assigns Ctrl; setup needs that,
		// so it cannot run before this step.
		TamagoSceneController.LoadScene(stage);
		Engine.Step();
		if (setup != null) setup(Ctrl);
		// Start runs on this step, so it sees whatever setup changed.
		Engine.Step();
		// Any exception while opening fails the test here rather than in a later assert.
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>A small round through the test-mode fields.</summary>
	protected void OpenTest(int stage, int goal, int pet = 1)
	{
		// `goal` becomes the egg's hit count, so OpenTest(3, 1) gives an egg that breaks on one
		// tap.
		Open(stage, c => { c.test_mode = true; c.test_stage_id = stage; c.test_hit_count = goal; c.test_pet_id = pet; });
	}

	protected static Vector2 Screen(GameObject go)
	{
		// Converts the object's world position to screen space; the depth is dropped in the
		// conversion to Vector2.
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	protected void Tap() { Tap(Screen(TouchZone)); }

	protected static void Tap(Vector2 at)
	{
		// A press with zero movement followed by a release: a fresh press, which counts as one hit
		// on the zone.
		EasyTouch.RaiseTouchDown(at, Vector2.zero);
		EasyTouch.RaiseTouchUp(at);
	}

	static void At(GameObject go, float x, float y)
	{
		go.transform.position = new Vector3(x, y, 0);
	}

	static KpButton Btn(GameObject parent, string path, float x, float y)
	{
		KpButton button = Button(parent, path);
		At(button.gameObject, x, y);
		return button;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }

	void Build()
	{
		// The root stays inactive until the last step, so every reference is set before any object
		// wakes.
		GameObject root = new GameObject("TamagoScene");
		root.SetActive(false);
		// The camera sits at z = -10, facing the z = 0 plane where At places objects.
		Go(root, "Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		Ctrl = Add<TamagoSceneController>(root, "GameController");

		// the player bar, at the top
		UserInformationBar bar = PlayerBar(root);
		GameObject barGo = bar.gameObject;
		Ctrl.userInfoBarMonRect = bar.monsterRect;
		Ctrl.userInformationBar = bar;
		At(barGo, 0, 4.3f);

		// the egg view: the touch zone over the egg, the count, the buttons at the bottom
		GameObject tamagoView = Go(root, "TamagoView");
		GameObject gameView = Go(tamagoView, "GameView");
		TouchZone = Go(gameView, "TouchZone");
		// The zone's 6.4 by 6 box is what taps must land in to hit the egg.
		TouchZone.AddComponent<BoxCollider>().size = new Vector3(6.4f, 6f, 0);
		EggHitHandler hit = Ctrl.eggHitHandler = Add<EggHitHandler>(root, "EggHitHandler");
		hit.touchZone = TouchZone;
		hit.trailRenderer = Go(root, "TrailRenderer");
		hit.hitSound = Clip("hit");
		hit.bonus_hit_sound = Clip("bonus_hit");
		hit.remainCountBar = Add<tk2dUIProgressBar>(gameView, "RemainCountBar");
		hit.remainCountText = Text(gameView, "RemainCountBar/RemainCountText");
		hit.criticalFxText = Text(gameView, "CriticalFxText");
		hit.tutorialMsgText = Text(gameView, "TutorialMsgText");
		Ctrl.missileButton = Btn(root, "MissileButton", 2.5f, -4.2f);
		Ctrl.collectionButton = Btn(gameView, "CollectionButton", -2.5f, -4.2f);

		// the ending
		TamagoEndingPlayer ending = Ctrl.endingPlayer = Add<TamagoEndingPlayer>(root, "EndingPlayer");
		ending.gameView = gameView;
		ending.endingView = Go(root, "EndingView");
		Ctrl.replayButton = Btn(ending.endingView, "ReplayButton", 1f, -4.2f);
		Ctrl.roundCollectionButton = Btn(ending.endingView, "RoundCollectionButton", -1f, -4.2f);
		ending.resultMessageTypeWriter = Add<KpTypeWriter>(ending.endingView, "ResultMessage");
		ending.resultMessageTypeWriter.text_mesh = Text(ending.endingView, "ResultMessage");
		ending.monsterSpriteRenderer = Add<MonsterSpriteRenderer>(root, "EndingPlayer/ResultMonster");
		ending.monsterSpriteRenderer.spriteRenderer = Add<SpriteRenderer>(root, "EndingPlayer/ResultMonster");
		ending.resultItemSprite = Add<tk2dSprite>(root, "EndingPlayer/ResultItem");
		ending.resultFx = Add<ParticleSystem>(root, "EndingPlayer/ResultFx");
		ending.rareResultFx = Go(root, "EndingPlayer/RareResultFx");
		ending.rareResultFxText = Text(ending.rareResultFx, "Text");
		ending.razorBackground = Go(root, "EndingPlayer/RazorBackground");
		ending.whiteFxImage = Add<tk2dSprite>(root, "EndingPlayer/WhiteFx");
		ending.eggEndingShakeSound = Clip("egg_shake");
		ending.monsterGetSound = Clip("monster_get");
		ending.itemGetSound = Clip("item_get");
		NewMonsterCongratuBox congratu = ending.monCongratuBox = Add<NewMonsterCongratuBox>(root, "NewMonsterCongratuBox");
		congratu.window = Go(congratu.gameObject, "Window");
		// The congratulation window starts hidden.
		congratu.window.SetActive(false);
		congratu.msgText = Text(congratu.window, "Message");
		congratu.atkText1 = Text(congratu.window, "Atk1");
		congratu.atkText2 = Text(congratu.window, "Atk2");
		congratu.monRender = Add<MonsterSpriteRenderer>(congratu.window, "Monster");
		congratu.monRender.spriteRenderer = Add<SpriteRenderer>(congratu.window, "Monster");

		// the missile
		GameObject missileGo = Go(root, "Missile");
		MissileAnimation missileAnim = Ctrl.missileAnimationPlayer = missileGo.AddComponent<MissileAnimation>();
		missileAnim.powerText = Text(missileGo, "PowerText");
		// The power text and both effect sets stay hidden until a missile flies.
		missileAnim.powerText.gameObject.SetActive(false);
		missileAnim.missileFxSets = new[] { Go(missileGo, "FxSet1"), Go(missileGo, "FxSet2") };
		foreach (GameObject set in missileAnim.missileFxSets) set.SetActive(false);
		missileAnim.missileSound = Clip("missile");
		MissileShot shot = Ctrl.missileShot = missileGo.AddComponent<MissileShot>();
		shot.missileAnimation = missileAnim;
		shot.eggHitHandle = hit;

		// the flying items
		GameObject flyGo = Go(root, "FlyItem");
		FlyItemGen gen = Ctrl.flyItemGen = flyGo.AddComponent<FlyItemGen>();
		gen.flyItemMotion = Add<FlyItemMotion>(flyGo, "Motion");
		gen.flyItemMotion.flyItemImage = Add<KpTouchableImage>(flyGo, "Motion/FlyItemImage");
		gen.flyItemMotion.flyItemImage.touchEnableOnAwake = false; // touchable while flying
		gen.flyItemMotion.touchFx = Add<ParticleSystem>(flyGo, "Motion/TouchFx");
		FlyItemEventHandle events = flyGo.AddComponent<FlyItemEventHandle>();
		events.tamagoGame = Ctrl;
		events.missileShot = shot;
		events.flyItemImage = gen.flyItemMotion.flyItemImage;

		// the gold catch game
		GoldCatchGameController gold = Ctrl.goldCatchGame = events.goldGame = Add<GoldCatchGameController>(root, "GoldCatchGame");
		gold.tamagoGame = Ctrl;
		gold.tamagoView = tamagoView;
		gold.goldCatchView = Go(gold.gameObject, "GoldCatchView");
		gold.gameMessageText = Text(gold.goldCatchView, "GameMessage");
		gold.perfectTextFx = Go(gold.goldCatchView, "PerfectText");
		gold.perfectTextFx.SetActive(false);
		gold.perfectFx = Add<ParticleSystem>(gold.goldCatchView, "PerfectFx");
		gold.userInformationBar = bar;
		// The gold game uses the same trail renderer as the egg hits.
		gold.trailRenderer = hit.trailRenderer;
		gold.bgmSound = Clip("gold_game");
		gold.catchSound = Clip("catch");
		gold.gameClearSound = Clip("clear");
		gold.perfectSound = Clip("perfect");

		// the gift
		FlyItemGiftGive give = events.flyItemGiftGive = Add<FlyItemGiftGive>(root, "GiftGive");
		give.userInformationBar = bar;
		give.giftGetSound = Clip("gift");
		GiftDialog = give.giftDialog = Add<FlyItemGiftDialog>(root, "GiftDialog");
		GiftDialog.dialogWindow = Go(GiftDialog.gameObject, "Window");
		GiftDialog.dialogTitle = Text(GiftDialog.dialogWindow, "Title");
		GiftDialog.dialogMessage = Text(GiftDialog.dialogWindow, "Message");
		GiftDialog.dialogGiftImage = Add<tk2dSprite>(GiftDialog.dialogWindow, "GiftImage");
		GiftDialog.dialogYesButton = Button(GiftDialog.dialogWindow, "YesButton");
		GiftDialog.dialogNoButton = Button(GiftDialog.dialogWindow, "NoButton");
		KpToast thanks = GiftDialog.thanksToast = Add<KpToast>(GiftDialog.gameObject, "ThanksToast");
		thanks.view = Go(thanks.gameObject, "View");
		thanks.messageText = Text(thanks.view, "Message");
		GiftDialog.toastGiftImage = Add<tk2dSprite>(thanks.view, "GiftImage");

		// the menu
		Menu = Add<TamagoSceneMenuBox>(root, "MenuBox");
		Menu.menuButton = Btn(Menu.gameObject, "MenuButton", 2.8f, 3.5f);
		Menu.window = Go(Menu.gameObject, "Window");
		// Sets each field named after the entry plus "Button", so "map" fills mapButton. A name
		// with no such public field makes GetField return null, and SetValue then throws.
		foreach (string name in new[] { "close", "weapon", "luckyItem", "map", "collection", "music", "sound", "vibration" })
			typeof(TamagoSceneMenuBox).GetField(name + "Button").SetValue(Menu, Button(Menu.window, name + "Button"));
		Menu.weaponImage = Add<tk2dSprite>(Menu.window, "WeaponImage");
		Menu.luckyItemImage = Add<tk2dSprite>(Menu.window, "LuckyItemImage");
		Menu.musicXImage = Go(Menu.window, "MusicX");
		Menu.soundXImage = Go(Menu.window, "SoundX");
		Menu.vibrationXImage = Go(Menu.window, "VibrationX");
		Menu.musicText = Text(Menu.window, "MusicText");
		Menu.soundText = Text(Menu.window, "SoundText");

		// The default dialog and toast are what the no-ad notice and the gold game's result
		// message use.
		DefaultDialog(root);
		Toast = DefaultToast(root);
		root.SetActive(true);
	}
}

public class TamagoSceneTests : TamagoSceneTest
{
	[Fact]
	public void ARoundHitsTheEggToZeroPlaysTheEndingWritesTheRewardAndReplays()
	{
		UnityEngine.Random.InitState(5); // draws a rare monster
		// A five-hit egg on stage 1 with the default pet.
		OpenTest(1, 5);

		Assert.Equal(TamagoSceneController.GameStatus.TAMAGO_GAME, TamagoSceneController.GetGameStatus());
		// Sizes of the pools GameResourceManager fills on start.
		Assert.Equal(50, GameResourceManager.golds.Count);
		Assert.Equal(20, GameResourceManager.hit_fx.Count);
		Assert.Equal(10, GameResourceManager.bonus_hit_fx.Count);
		Assert.Equal(20, GameResourceManager.gold_fx.Count);
		Assert.Equal(20, GameResourceManager.hit_tmesh.Count);
		Assert.Equal(20, GameResourceManager.gold_tmesh.Count);
		Assert.True(GameResourceManager.GetStage(1).activeSelf);
		GameObject egg = GameResourceManager.GetEgg(1);
		Assert.True(egg.activeSelf);
		Assert.Equal("5", Hit.remainCountText.text);
		Assert.False(Ctrl.missileButton.gameObject.activeSelf);
		Assert.Equal("ATK 1", Ctrl.userInformationBar.attackPowerText.text);
		Assert.Equal("Audio/stage1", KpMusicPlayer.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Contains("NewEgg:Day0", GA.Events);

		// At ATK 1, four taps leave 1 of 5, so both the bar and the egg line are at 1/5 = 0.2.
		for (int i = 0; i < 4; i++) Tap();
		Assert.Equal(1, Remain);
		Assert.Equal(0.2f, Hit.remainCountBar.Value, 3);
		Assert.Equal(0.2f, egg.GetComponent<EggAnimationPlayer>().eggLine.ClipRect.y, 3);
		Tap();

		Assert.Equal(TamagoSceneController.GameStatus.ENDING, TamagoSceneController.GetGameStatus());
		// Stage 1's saved count is 0 once the egg breaks; -1 is the value returned when nothing is
		// saved.
		Assert.Equal(0, GameDB.ReadRemainEggHitCount(1, -1));
		int caught = 0;
		// Finds the newly caught monster among stage 1's, skipping id 1, which the constructor
		// already owns.
		foreach (int id in Stage.stage_table[1].monster_id_list)
			if (id != 1 && Monster.GetCaptureCount(id) > 0) caught = id;
		Assert.NotEqual(0, caught);
		Assert.Equal(1, Monster.GetCaptureCount(caught));
		// A tap during the ending does not capture again.
		Tap();
		Assert.Equal(1, Monster.GetCaptureCount(caught));

		// 12 s is enough for the whole ending to play out.
		Engine.RunSeconds(12f);
		Assert.Empty(Engine.Exceptions);
		TamagoEndingPlayer ending = Ctrl.endingPlayer;
		Assert.False(ending.gameView.activeSelf);
		Assert.True(ending.endingView.activeSelf);
		Assert.False(egg.GetComponent<EggAnimationPlayer>().eggBody.activeSelf);
		Assert.True(ending.monsterSpriteRenderer.gameObject.activeSelf);
		Assert.Equal("RARE monster!", ending.rareResultFxText.text);
		Assert.Equal("MonsterSprites/mon" + caught, ending.monsterSpriteRenderer.spriteRenderer.sprite.name);
		Assert.True(ending.monCongratuBox.window.activeSelf);
		// With a second monster caught, the attack shown is 2.
		Assert.Equal("ATK 2", ending.monCongratuBox.atkText2.text);
		Assert.Equal(CYDAREL.Lang.Get("MON" + caught) + " : " + CYDAREL.Lang.Get("GREET" + caught), ending.resultMessageTypeWriter.text_mesh.text);
		Assert.Contains("NewMon:Day0", GA.Events);
		Assert.False(Ctrl.flyItemGen.flyItemMotion.flyItemImage.TouchEnabled); // no flying items since the egg broke

		Click(Ctrl.replayButton);
		Assert.Equal(TamagoSceneController.GameStatus.TAMAGO_GAME, TamagoSceneController.GetGameStatus());
		Assert.Equal(5, Remain);
		Assert.True(ending.gameView.activeSelf);
		Assert.False(ending.endingView.activeSelf);
		Assert.Equal(2, Ctrl.GetGamePlayCount());
		Tap();
		Tap();
		// The new egg has 5 hits again, and each tap now takes 2: 5 - 2 - 2 = 1.
		Assert.Equal(1, Remain); // the new monster hits together now
		Tap();
		Assert.Equal(0, Remain);
		Assert.Equal("0", Hit.remainCountText.text);
		Assert.Equal(TamagoSceneController.GameStatus.ENDING, TamagoSceneController.GetGameStatus());
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Expected weights for reward ids 1 to 12 in order, for no option or option 1, 2 or 3 on
	/// equipment 2 at the given enchant level.
	/// </summary>
	[Theory]
	[InlineData(0, 0, new float[] { 26, 22, 8, 1, 5, 3, 6, 9, 9, 7, 3, 1 })]
	[InlineData(1, 0, new float[] { 25, 22, 8, 2, 5, 3, 6, 9, 9, 7, 3, 1 })]
	[InlineData(2, 200, new float[] { 0, 0, 108.5f, 1, 5, 3, 6, 9, 9, 7, 3, 1 })]
	[InlineData(3, 100, new float[] { 26, 22, 8, 1, 5, 3, 6, 9, 0, 0, 53.5f, 1 })]
	public void RewardsAreDrawnByTheirWeightsAsPaidEquipmentOptionsMoveThem(int option, int enchant, float[] weights)
	{
		if (option != 0)
		{
			new Equipment(2).GiveOption(option);
			new Equipment(2).enchant_level = enchant;
		}
		const int n = 5000;
		// Indexed by reward_id from 1 to 12; slot 0 goes unused.
		int[] drawn = new int[13];
		for (int i = 0; i < n; i++)
			drawn[TamagoRewardManager.GetRandomReward(1, new Monster(1), false).reward_id]++;

		float sum = 0;
		foreach (float w in weights) sum += w;
		for (int id = 1; id <= 12; id++)
		{
			// The tolerance is three standard errors plus 0.002. For example, in the first row the
			// weights sum to 100, so id 1 has p = 0.26 and the tolerance is 3·√(0.26·0.74/5000) +
			// 0.002 ≈ 0.021.
			double p = weights[id - 1] / sum, tolerance = 3 * Math.Sqrt(p * (1 - p) / n) + 0.002;
			Assert.InRange(drawn[id] / (double)n, p - tolerance, p + tolerance);
		}
		UnityEngine.Random.InitState(119176804); // a Random.value of exactly 1: the last reward
		Assert.Equal(TamagoReward.ID_CH_OPTION, TamagoRewardManager.GetRandomReward(1, new Monster(1), false).reward_id);
	}

	static int[] Saves()
	{
		// Index 0 is the captures over stage 3's monsters; indexes 1 to 6 are enchant stones, evo
		// potions, digest potions, missiles, option coupons and gold.
		int captures = 0;
		foreach (int id in Stage.stage_table[3].monster_id_list) captures += Monster.GetCaptureCount(id);
		return new[] { captures, GameDB.EnchantStoneCount, GameDB.EvoPotionCount, GameDB.DigestPotionCount, GameDB.MissileCount, GameDB.ChangeOptionCouponCount, GameDB.GoldCount };
	}

	[Fact]
	public void EachRoundWritesItsRewardWithGoldScaledByTheStage()
	{
		UnityEngine.Random.InitState(2);
		// Maps a reward id to a Saves index: ids 1 to 4 to captures, 5 to enchant stones, 6 to evo
		// potions, 7 to digest potions, 8 to missiles, 9 to 11 to gold, and 12 to option coupons.
		int[] saveOf = { 0, 0, 0, 0, 0, 1, 2, 3, 4, 6, 6, 6, 5 }; // by reward id
		var kinds = new System.Collections.Generic.SortedSet<int>();
		Engine.FrameTime = 0.05f; // one frame per step of the ending's shake
		for (int round = 0; round < 12; round++)
		{
			// A one-hit egg, so each round's single tap breaks it and writes its reward.
			OpenTest(3, 1);
			int[] before = Saves();
			Tap();
			int[] after = Saves();
			Engine.RunSeconds(3f);
			string sprite = Ctrl.endingPlayer.resultItemSprite.spriteName; // "rewardN" for items
			// An item sets the sprite "rewardN", and Substring(6) skips "reward", so "reward10"
			// gives 10; an empty sprite means a monster and maps to id 1.
			int id = string.IsNullOrEmpty(sprite) ? 1 : int.Parse(sprite.Substring(6));
			// On stage 3 the three gold rewards add 300, 1500 and 3000; every other reward adds 1.
			int gain = id == 9 ? 300 : id == 10 ? 1500 : id == 11 ? 3000 : 1;
			for (int i = 0; i < before.Length; i++)
				Assert.Equal(before[i] + (i == saveOf[id] ? gain : 0), after[i]);
			kinds.Add(id);
		}
		Assert.Empty(Engine.Exceptions);
		Assert.Equal(new[] { 1, 7, 8, 9, 10, 11 }, kinds); // monsters, digest potions, missiles, the three golds
	}

	[Fact]
	public void ATapHitsWithTheCaughtMonstersByLevelPlusTheBonusOfPetAndEquipment()
	{
		Monster.SetCaptureCount(2, 1);
		new Monster(2).Level = 5;
		Monster.SetCaptureCount(3, 1);
		new Monster(3).Level = 10;
		Monster.SetCaptureCount(41, 1);
		// The equipment's chance works out to 0.5% + 200 × 0.5% = 100.5%.
		Monster.PetId = 41; // a stage 7 pet: bonus hits of 1% of the stage's egg, 1% of the time
		new Equipment(1).GiveOption(4); // bonus hits of 1%, 0.5% of the time + 0.5% per enchant level
		new Equipment(1).enchant_level = 200;
		Open(7);
		Assert.Equal("ATK 7", Ctrl.userInformationBar.attackPowerText.text);

		Tap();

		// Stage 7's egg has 100000 hits; the tap takes the normal 7 plus a bonus of 2000.
		Assert.Equal(100000 - 7 - 2000, Remain);
		var texts = new System.Collections.Generic.List<string>();
		// The 20 pooled hit texts are searched because the test does not pin which one shows each
		// hit.
		for (int i = 0; i < 20; i++) texts.Add(GameResourceManager.hit_tmesh.Get(i).text);
		Assert.Contains("7", texts);
		Assert.Contains("bonus 2000", texts);
		Assert.Equal(1, GameResourceManager.bonus_hit_fx.Get(0).playCount);
	}

	[Fact]
	public void TheRemainingCountIsSavedPerStageOnLeavingAndResumedOnReturn()
	{
		Open(1);
		Tap(); Tap(); Tap();
		// Leaving by the collection button saves the stage's remaining count.
		Click(Ctrl.collectionButton);
		Assert.Equal(1, CollectionSceneController.load_target_stage_id);
		Assert.Equal("TamagoScene", CollectionSceneController.prev_scene);
		Engine.Step();
		Assert.Equal("CollectionScene", Engine.LoadedScene);
		Assert.Equal(997, GameDB.ReadRemainEggHitCount(1, -1));
		// Stage 2 was never played, so it has no saved count.
		Assert.Equal(-1, GameDB.ReadRemainEggHitCount(2, -1));

		Open(2);
		// A fresh stage 2 egg has 5000 hits.
		Assert.Equal(5000, Remain);
		Tap();
		// Switching back to stage 1 saves stage 2's 4999 and resumes stage 1 at 997, with the bar
		// at 997/1000.
		Open(1);
		Assert.Equal(997, Remain);
		Assert.Equal("997", Hit.remainCountText.text);
		Assert.Equal(0.997f, Hit.remainCountBar.Value, 3);
		Assert.Equal(4999, GameDB.ReadRemainEggHitCount(2, -1));
		// Tapping the bar's monster opens the collection on monster 1.
		Click(Ctrl.userInfoBarMonRect.button);
		Assert.Equal(1, CollectionSceneController.load_target_mon_id);
	}

	[Fact]
	public void OnlyAFreshPressOrASpacedRubOnTheZoneHitsAndNothingWhilePaused()
	{
		Open(1);
		// Four frames pass first so the first rub is spaced enough to count.
		Engine.Step(4);
		Vector2 zone = Screen(TouchZone);
		EasyTouch.RaiseTouchDown(zone, Vector2.zero);
		EasyTouch.RaiseTouchDown(zone, Vector2.zero); // held still
		Assert.Equal(999, Remain);
		// A rub five units across hits; a second rub on the same frame does not.
		EasyTouch.RaiseTouchDown(zone, new Vector2(5, 0)); // rubbed
		EasyTouch.RaiseTouchDown(zone, new Vector2(5, 0)); // too soon
		Assert.Equal(998, Remain);
		// After four more frames, a 2-unit rub is still too short, but a 5-unit one hits.
		Engine.Step(4);
		EasyTouch.RaiseTouchDown(zone, new Vector2(0, 2)); // too short
		Assert.Equal(998, Remain);
		EasyTouch.RaiseTouchDown(zone, new Vector2(0, -5));
		EasyTouch.RaiseTouchUp(zone);
		Assert.Equal(997, Remain);

		// A tap on the bar's monster, not on the zone, takes no hit.
		Tap(Screen(Ctrl.userInfoBarMonRect.gameObject));
		Click(Menu.menuButton);
		// While the menu is open, a tap on the zone does not hit; after closing, it does.
		Tap();
		Assert.Equal(997, Remain);
		Click(Menu.closeButton);
		Tap();
		Assert.Equal(996, Remain);
		Assert.Empty(Engine.Exceptions);
	}
}
