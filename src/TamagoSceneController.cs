/*
 * Runs one egg-breaking round after another for a single stage. Start sets up the stage, pet, egg
 * and collaborators once, then StartNewGame draws a reward and resets those collaborators for each
 * round, including replays. Progress is tracked in a static GameStatus: INIT during setup,
 * TAMAGO_GAME during play, and ENDING once the egg hit handler reports that no hits remain. The
 * reward drawn before play is the same curr_reward that WriteGameResult stores when the round
 * ends. Static fields carry the target stage in from LoadScene and expose the loaded stage to
 * other scene objects.
 */
using UnityEngine;

public class TamagoSceneController : MonoBehaviour {
	// 게임 상황을 나타내는 enum
	public enum GameStatus {
		INIT,
		TAMAGO_GAME,
		GOLD_GAME,
		ENDING,
	};
	/// <summary>
	/// game_status is static, so every instance and every caller reads and writes one shared value.
	/// </summary>
	public static GameStatus GetGameStatus() {
		return game_status;
	}
	public static void SetGameStatus(GameStatus status) {
		game_status = status;
	}
	
	/// <summary>
	/// The stage id is stored before the scene load so that LoadGameEnvironment, run from the new
	/// scene's Start, can read it.
	/// </summary>
	public static void LoadScene(int stage_id) {
		load_target_stage_id = stage_id;
		KpLevelLoader.Load("TamagoScene");
	}
	
	// 현재 게임 상황을 나타내는 변수
	private static GameStatus game_status = GameStatus.INIT;
	/// <summary>
	/// Read once by LoadGameEnvironment to pick curr_stage, and again by ChooseReward as the stage
	/// passed to GetRandomReward. It stays 1 if LoadScene was never called, and test mode
	/// overwrites it with test_stage_id.
	/// </summary>
	private static int load_target_stage_id = 1;
	
	// 참조 오브젝트들
	[Header("Script objects")]
	public UserInformationBar userInformationBar;
	public EggHitHandler eggHitHandler;
	public TamagoEndingPlayer endingPlayer;
	public MissileShot missileShot;
	public MissileAnimation missileAnimationPlayer;
	public FlyingItemGenerator flyingItemGen;
	public FlyItemGen flyItemGen;
	public GoldCatchGameController goldCatchGame;

	/// <summary>
	/// Public and static so other scene objects, such as the menu box, can read the loaded stage.
	/// It is set in LoadGameEnvironment.
	/// </summary>
	public static Stage curr_stage;
	private TamagoReward curr_reward;
	/// <summary>
	/// Holds a Monster only when the reward is one of the four monster ids; for any other reward it
	/// stays null.
	/// </summary>
	private Monster curr_reward_mon;
	public int MissilePower { get; set; }
	/// <summary>
	/// The number of egg hits for the round: the stage's egg_hit_count, or test_hit_count in test
	/// mode.
	/// </summary>
	private int goal_count;

	[Header("Game objects")]
	public MonsterRect userInfoBarMonRect;
	public KpButton collectionButton;
	public KpButton roundCollectionButton;
	public KpButton replayButton;
	public KpButton missileButton;

	[Header("Test")]
	public bool test_mode = false;
	/// <summary>
	/// The test fields take effect only when AppInfo.IS_TEST_MODE and test_mode are both true.
	/// </summary>
	public int test_hit_count;
	public int test_stage_id;
	public int testMissileCount;
	public int test_pet_id;

	private Monster pet;
	private GameObject stage_background;
	private GameObject egg;
	private int game_play_cnt = 0;
	private string bgm_name;

	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, so handlers are not attached
	/// twice when the object is re-enabled. Both collection buttons share one handler.
	/// </summary>
	void OnEnable() {
		// 알 깨기 이벤트 등록
		eggHitHandler.OnZeroRamainCount += OnHitFinished;
		
		// 다시 하기 버튼 이벤트 등록
		replayButton.OnButtonClick += OnReplayButtonClick;
		
		// Missile 버튼 이벤트 등록
		missileButton.OnButtonClick += OnMissileButtonClick;
		
		// 컬렉션 버튼 이벤트 등록
		collectionButton.OnButtonClick += OnCollectionButtonClick;
		roundCollectionButton.OnButtonClick += OnCollectionButtonClick;
		
		// UserInfoBar 캐릭터 이미지 버튼 이벤트 등록
		userInfoBarMonRect.OnClick += OnUserInfoBarMonRectClick;
	}
	
	void OnDisable() {
		// 알 깨기 이벤트 제거
		eggHitHandler.OnZeroRamainCount -= OnHitFinished;
		
		// 다시 하기 버튼 이벤트 제거
		replayButton.OnButtonClick -= OnReplayButtonClick;
		
		// Missile 버튼 이벤트 제거
		missileButton.OnButtonClick -= OnMissileButtonClick;

		// 컬렉션 버튼 이벤트 제거
		collectionButton.OnButtonClick -= OnCollectionButtonClick;
		roundCollectionButton.OnButtonClick -= OnCollectionButtonClick;
		
		// UserInfoBar 캐릭터 이미지 버튼 이벤트 제거
		userInfoBarMonRect.OnClick -= OnUserInfoBarMonRectClick;
		
		// The egg and background come from GameResourceManager in LoadGameEnvironment; they are
		// still null if Start never ran.
		if (egg != null) egg.SetActive(false);
		if (stage_background != null) stage_background.SetActive(false);
	}
	
	// Use this for initialization
	void Start() {
		// Order matters here: StartNewGame needs the pet, curr_stage and bgm_name that
		// LoadGameEnvironment sets.
		GameConst.MakeConst();

		GameResourceManager.PreLoadTamagoSceneResources();
		LoadGameEnvironment();
		StartNewGame();
	}
	
	private void LoadGameEnvironment() {
		game_status = GameStatus.INIT;
		
		// Debug 메시지 출력
		string info = "===========[ Tamago Game Loading Report ]===========\n\n";
		if (AppInfo.IS_TEST_MODE) {
			if (test_mode) {
				load_target_stage_id = test_stage_id;
			}
		}
		curr_stage = Stage.stage_table[load_target_stage_id];
		if (AppInfo.DEBUG_MODE) { // debug mesage update
			info += "* stage : " + curr_stage.stage_id + ". " + curr_stage.stage_name + "\n\n";
		}
		
		if (AppInfo.IS_TEST_MODE) {
			if (test_mode) {
				pet = new Monster(test_pet_id);
			}
			else {
				pet = new Monster(Monster.PetId);
			}
		}
		else {
			pet = new Monster(Monster.PetId);
		}
		if (AppInfo.DEBUG_MODE) { // debug message update
			info += "* pet : \n" + pet.DebugInfo + "\n";
		}
		
		// goal_count is set before GetMissilePower is called, and that method scales missile power
		// from it, so a test hit count also changes missile strength.
		goal_count = curr_stage.egg_hit_count;
		if (AppInfo.IS_TEST_MODE) {
			if (test_mode) {
				goal_count = test_hit_count;
			}
		}
		if (AppInfo.DEBUG_MODE) { // debug message update
			info += "* goal count : " + goal_count;
		}
		// missile 위력을 계산 함. 전체 걸린 옵션 * 펫 줌 옵션 * 장비 옵션들
		MissilePower = TamagoSceneUtil.GetMissilePower(goal_count, pet);
		if (AppInfo.DEBUG_MODE) { // debug message update
			info += " | missile power : " + MissilePower + "\n";
		}

		if (KpWinLog.Enabled) {
			KpWinLog.AddLine(GameUser.DebugEquipmentInfo);
			KpWinLog.AddLine(pet.DebugInfo);
		}
		
		// The background and egg are kept in fields so OnDisable can hide them again.
		stage_background = GameResourceManager.GetStage(curr_stage.stage_id);
		stage_background.SetActive(true);
		egg = GameResourceManager.GetEgg(curr_stage.stage_id);
		egg.SetActive(true);
		
		// load sound music
		bgm_name = "stage" + curr_stage.stage_id;;
		// For stage 3 the music name is "stage3". It is preloaded here and played in StartNewGame,
		// RestartGame and OnGoldCatchGameFinished.
		KpMusicPlayer.Instance.PreLoad(bgm_name);

		/// Object 초기화 부분
		eggHitHandler.LoadGameEnvironment(curr_stage, pet, egg, goal_count);
		// These collaborators receive the stage, pet, egg and goal count once per scene load;
		// per-round resets happen in StartNewGame.
		endingPlayer.LoadGameEnvironment(egg);
		goldCatchGame.LoadGameEnvironment(curr_stage, pet);
        missileShot.Init(goal_count, pet);
		
		/// Object 초기화 부분 끝
		if (AppInfo.DEBUG_MODE) { // debug message output
			KpLog.DEPRECATED_Info(info);
		}
	}
	
	/// New Game 초기화
	public void StartNewGame() {
		// While the status is INIT, a missile click is ignored until the round switches to
		// TAMAGO_GAME below.
		game_status = GameStatus.INIT;
		
		// 테스트 모드면 미사일을 여유있게 분배하자
		if (AppInfo.IS_TEST_MODE) {
			if(test_mode) {
				// In test mode the stored missile count is overwritten at the start of every
				// round, not just the first.
				GameDB.MissileCount = testMissileCount;
			}
		}
		
		// reward 정함.
		ChooseReward();
		
		/// object 초기화 부분
		eggHitHandler.InitForNewGame();
		endingPlayer.InitForNewGame();
		goldCatchGame.InitForNewGame();
		flyItemGen.InitForNewGame(pet);
		RefreshMissileButton();
		userInformationBar.Refresh();
		/// object 초기화 끝
		
		// game 실행
		game_status = GameStatus.TAMAGO_GAME;
		game_play_cnt++;
		KpMusicPlayer.Instance.PlayMusic(bgm_name, true);
		eggHitHandler.SetTouchEnable(true);
		flyItemGen.StartGen();

		// [GA] New Egg 이벤트 작성
		GA.API.Design.NewEvent("NewEgg:Day" + GameDB.GameVisitDay);
	}
	
	// * 알깨기 게임 시작 전에, 이번 판에서 받을 보상을 정함.
	private void ChooseReward() {
		// GetRandomReward works on a copy of the reward table with paid equipment options applied,
		// picks an entry weighted by chance and refreshes its give_count for the stage. The
		// returned object is kept until WriteGameResult.
		curr_reward = TamagoRewardManager.GetRandomReward(load_target_stage_id, pet, true);
		// Reset first so a non-monster reward leaves no monster from the previous round.
		curr_reward_mon = null;
		switch (curr_reward.reward_id) {
		case TamagoReward.TAMAGO_REWARD_NORMAL_MON_ID:
			// Random.Range with int arguments excludes the maximum, so a list of 4 ids yields an
			// index from 0 to 3, and the monster is picked uniformly from the list for that
			// rarity.
			curr_reward_mon = new Monster(curr_stage.c_monster_id_list[Random.Range(0, curr_stage.c_monster_id_list.Count)]);
			break;
		case TamagoReward.TAMAGO_REWARD_UNCOMMON_MON_ID:
			curr_reward_mon = new Monster(curr_stage.u_monster_id_list[Random.Range(0, curr_stage.u_monster_id_list.Count)]);
			break;
		case TamagoReward.TAMAGO_REWARD_RARE_MON_ID:
			curr_reward_mon = new Monster(curr_stage.r_monster_id_list[Random.Range(0, curr_stage.r_monster_id_list.Count)]);
			break;
		case TamagoReward.TAMAGO_REWARD_LEGEND_MON_ID:
			curr_reward_mon = new Monster(curr_stage.l_monster_id_list[Random.Range(0, curr_stage.l_monster_id_list.Count)]);
			break;
		}
	}
	/// Event 처리 함수
	void OnCollectionButtonClick(KpButton button) {
		// The loading ad is shown only while the collection scene's visit_count is zero.
		if (CollectionSceneController.visit_count == 0) {
			RalriTraLoadingAd.Show();
		}
		CollectionSceneController.LoadScene(curr_stage.stage_id, "TamagoScene", false);
	}
	
	void OnReplayButtonClick(KpButton button) {
		// A replay draws a new reward and resets the collaborators, but keeps the stage, pet, goal
		// count and missile power from LoadGameEnvironment.
		StartNewGame();
	}
	
	void OnUserInfoBarMonRectClick(Monster monster) {
		CollectionSceneController.LoadScene(monster.stage_id, monster.monster_id, "TamagoScene", false);
	}

	// missile 버튼을 누르면 
	void OnMissileButtonClick(KpButton button) {
		// The missile is spent at the click, before the animation plays. The button is hidden
		// during the animation, and OnMissileAnimationComplete shows it again only if missiles
		// remain.
		if (game_status == GameStatus.TAMAGO_GAME) {
			GameDB.MissileCount--;
			missileButton.gameObject.SetActive(false);
			missileAnimationPlayer.Play(MissilePower, OnMissileAnimationComplete);
		}
	}
	
	// missile 버튼 화면 업데이트
	private void RefreshMissileButton() {
		int missile_cnt = GameDB.MissileCount;
		if (missile_cnt > 0) {
			missileButton.gameObject.SetActive(true);
			missileButton.ButtonName = "x" + missile_cnt;
		}
		else {
			missileButton.gameObject.SetActive(false);
		}
	}

	public void RestartGame() {
		game_status = GameStatus.TAMAGO_GAME;
		KpMusicPlayer.Instance.PlayMusic(bgm_name, true);
	}
	
	// missile 애니메이션 끝냈을 때 호출되는 callback
	void OnMissileAnimationComplete() {
		RefreshMissileButton();
		// If the round reached ENDING during the animation, the missile's hit is skipped, but the
		// button is still refreshed.
		if (game_status == GameStatus.TAMAGO_GAME) {
			flyItemGen.StartGen();
			eggHitHandler.HitEgg(MissilePower, 0, Vector3.zero, false);
		}
	}

	void OnGoldCatchGameFinished() {
		game_status = GameStatus.TAMAGO_GAME;
		KpMusicPlayer.Instance.PlayMusic(bgm_name, true);
	}
	
	// 알깨기 다 끝냈을 때
	private void OnHitFinished() {
		// ENDING is set first, so a missile animation still in flight skips its hit.
		// StartCoroutine runs the ending only up to its first yield, so WriteGameResult stores the
		// reward before the animation finishes.
		game_status = GameStatus.ENDING;

		// touch event, flyItem, goldGame 상태 정리
		eggHitHandler.SetTouchEnable(false);
		flyItemGen.StopGen();
		flyItemGen.ClearGoldGenCount();
		
		// 엔딩 애니메이션 플레이
		StartCoroutine(endingPlayer.Co_EndingAnimation(curr_reward, curr_reward_mon));
		
		// user data에 write
		WriteGameResult();
	}
	
	// * 게임 결과를 DB에 적용시킴
	private void WriteGameResult() {
		// The monster cases depend on ChooseReward having set curr_reward_mon for exactly these
		// four ids. give_count comes from RefreshGiveCount in GetRandomReward. All three gold ids
		// add to GoldCount, and an id not listed writes nothing but is still logged.
		switch (curr_reward.reward_id) {
		case TamagoReward.TAMAGO_REWARD_NORMAL_MON_ID:
		case TamagoReward.TAMAGO_REWARD_UNCOMMON_MON_ID:
		case TamagoReward.TAMAGO_REWARD_RARE_MON_ID:
		case TamagoReward.TAMAGO_REWARD_LEGEND_MON_ID:
			curr_reward_mon.CaptureCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_UPGRADE_ID:
			GameDB.EnchantStoneCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_EVOLUTION_ID:
			GameDB.EvoPotionCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_CANDY_ID:
			GameDB.DigestPotionCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_MISSILE_ID:
			GameDB.MissileCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_GOLD1_ID:
		case TamagoReward.TAMAGO_REWARD_GOLD2_ID:
		case TamagoReward.TAMAGO_REWARD_GOLD3_ID:
			GameDB.GoldCount += curr_reward.give_count;
			break;
		case TamagoReward.TAMAGO_REWARD_SHOP_COUPON_ID:
			GameDB.ChangeOptionCouponCount += curr_reward.give_count;
			break;
		}
		
		KpLog.DEPRECATED_Info("* Write reward : " + curr_reward.debugging_name + " x " + curr_reward.give_count);
	}

	/// <summary>
	/// The number of rounds started in this scene, replays included.
	/// </summary>
	public int GetGamePlayCount() {
		return game_play_cnt;
	}
}
