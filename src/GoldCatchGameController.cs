/*
 * Runs the timed gold-catching minigame: golds from a shared pool fall from random points above
 * the screen, and touching one scores it. LoadGameEnvironment must run first to compute drop
 * chances and spawn bounds and to hook each pooled gold's drop-finished callback. InitForNewGame
 * picks a play time, and PlayGame then drops golds at fixed intervals, awards the caught gold plus
 * any perfect-catch bonus, and restores the main view. Every caught or missed gold goes back
 * through StandBy to a fresh random spot above the screen.
 */
using UnityEngine;
using System.Collections;


public class GoldCatchGameController : MonoBehaviour {
	public delegate void OnGameFinishedDelegate();

	public TamagoSceneController tamagoGame;

	[Header("Scene objects")]
	public AudioClip bgmSound;
	public AudioClip catchSound;
	public AudioClip gameClearSound;

	public tk2dTextMesh gameMessageText;
	public GameObject tamagoView;
	public GameObject goldCatchView;
	public UserInformationBar userInformationBar;

	public GameObject trailRenderer;
	public KpDialogBox gameTipDialogBox;

	public GameObject perfectTextFx;
	public ParticleSystem perfectFx;
	public AudioClip perfectSound;

	private const int IDX_GOLD   = 0;
	private const int IDX_SILVER = 1;
	private const int IDX_BRONZE = 2;

	/// <summary>
	/// These are the weights for gold, silver and bronze, indexed by the IDX_ constants, and they
	/// sum to 100.
	/// </summary>
	private readonly float[] drop_gold_chance_base = new float[] {33f, 33f, 34f};
	/// <summary>
	/// These are per-type points, which are multiplied by the stage id when scored.
	/// </summary>
	private readonly int[] drop_gold_score_base = new int[] {10, 5, 1};

	private float[] curr_drop_gold_chance = new float[3];

	/// <summary>
	/// Play lengths are in seconds and are paired by index with the weights below.
	/// </summary>
	private readonly float[] random_game_times = new float[]
	{2.5f, 3f, 3.5f};
	private readonly float[] random_game_times_chance = new float[] {
		40f, 40f, 20f
	};
	
	private float gamePlayTime;

	[Header("Game settings")]
	public float dropSpeed = 0.2f;
	public float dropInterval = 0.2f;

	private float standByMinX;
	private float standByMaxX;
	private float standByY;
	private float goldWidth;
	
	private int catchGoldCount = 0;
	private int currentGoldPoolIdx = 0;

	private Stage stage;
	private Monster pet;

	private Camera cam;
	
	private bool isPerfectCatch;
	private bool fingerReleased;

	/// <summary>
	/// Holds the last x picked by SetRandomPosition, which is used to keep consecutive golds apart.
	/// </summary>
	private float _lastRandomX = -999f;

	[Header("Test")]
	public bool testMode = false;

	void Awake()
	{
		cam = Camera.main;
		goldCatchView.SetActive(false);
	}

	void OnDisable()
	{
		// Unhooks touch and parks every pooled gold above the screen, so none is left mid-fall.
		DisableTouch();
		
		for(int i = 0; i < GameResourceManager.golds.Count; i++)
		{
			DropGold gold = GameResourceManager.GetDropGold(i);
			if (gold != null)
				StandBy(gold);
		}
	}

	public void LoadGameEnvironment(Stage stage, Monster pet)
	{
		this.stage = stage;
		this.pet = pet;

		// Chances are reset from the base values on each load, so option bonuses do not build up
		// across loads.
		curr_drop_gold_chance[IDX_GOLD] = drop_gold_chance_base[IDX_GOLD];
		curr_drop_gold_chance[IDX_SILVER] = drop_gold_chance_base[IDX_SILVER];
		curr_drop_gold_chance[IDX_BRONZE] = drop_gold_chance_base[IDX_BRONZE];

		if(pet.option.is_gold_game_gold_option)
		{
			// Each gold-chance option moves its value from bronze to gold, which keeps the total
			// at 100. For example, a value of 10 gives 43/33/24.
			curr_drop_gold_chance[IDX_BRONZE] -= pet.option.CalcOptionValue(0);
			curr_drop_gold_chance[IDX_GOLD] += pet.option.CalcOptionValue(0);
		}

		foreach(Equipment eq in GameUser.DEPRECATED_GetEquipmentList())
		{
			if (eq.option.is_gold_game_gold_option)
			{
				curr_drop_gold_chance[IDX_BRONZE] -= eq.option.CalcOptionValue(0);
				curr_drop_gold_chance[IDX_GOLD] += eq.option.CalcOptionValue(0);
			}
		}

		KpLog.DEPRECATED_Info(
			"* Drop gold chance is - Gold :" + curr_drop_gold_chance[IDX_GOLD] +
			"%, Silver :" + curr_drop_gold_chance[IDX_SILVER] +
			"%, Bronze :" + curr_drop_gold_chance[IDX_BRONZE] + "%");
		
		Bounds worldBounds = KpExtendedCamera.GetWorldBounds(Camera.main);
		// Only the first pooled gold's collider is measured, and its size is used for every gold.
		Vector3 colliderSize = GameResourceManager.GetDropGold(0).gameObject.GetComponent<BoxCollider>().size;
		
		// The spawn x range is inset by half a collider width so golds appear fully inside the
		// view. Spawn y sits half a height above the top edge, so golds start just out of sight.
		standByMinX = worldBounds.min.x + colliderSize.x * 0.5f;
		standByMaxX = worldBounds.max.x - colliderSize.x * 0.5f;
		standByY = worldBounds.max.y + colliderSize.y * 0.5f;
		goldWidth = colliderSize.x;
		
		for(int i = 0; i < GameResourceManager.golds.Count; i++)
		{
			DropGold gold = GameResourceManager.GetDropGold(i);
			gold.Init(dropSpeed);
			// The handler is assigned rather than added, so reloading does not register it twice.
			gold.OnDropFinished = new DropGold.OnDropFinishedDelegate (OnGoldDropFinished);
			
			StandBy(gold);
		}
	}

	public void InitForNewGame()
	{
		catchGoldCount = 0;
		// Starts true and is cleared by OnGoldDropFinished when any gold ends its fall uncaught.
		isPerfectCatch = true;

		gamePlayTime = GetRandomPlayTime();
	}

	private float GetRandomPlayTime()
	{
		// choose
		float ret = 0;

		float sum = 0f;
		foreach (var per in random_game_times_chance)
		{
			sum += per;
		}

		// This is a weighted pick. With weights 40/40/20 and a roll of 55, the first entry fails;
		// 55-40=15 is below 40, so 3 seconds is chosen.
		float chance = UnityEngine.Random.value * sum;
		for(int i = 0 ; i < random_game_times_chance.Length ; ++i)
		{
			if(chance < random_game_times_chance[i])
			{
				ret = random_game_times[i];
				break;
			}
			else
			{
				chance -= random_game_times_chance[i];
			}
		}

		// equipment
		float eq = 0;
		Monster cur = Monster.GetPet();
		// Every equipped item with the gold-game-time option adds its value in seconds to the
		// chosen time.
		foreach(Equipment e in GameUser.DEPRECATED_GetEquipmentList())
		{
			if (e.option.option_id == SpecialOption.OPT_ID_05_GOLD_GAME_TIME_INC_for_eq)
			{
				eq += e.option.CalcOptionValue(0);
			}
		}

		if (AppInfo.DEBUG_MODE)
		{
			KpLog.DEPRECATED_Info("* random gold game time is : (choose " + ret +") + (eq " + eq + ") = " + (ret + eq) + "\n\n");
			KpLog.DEPRECATED_Info(cur.DebugInfo);
		}

		return ret + eq;
	}
	
	private void RandomizeDropGold(DropGold gold)
	{
		SetRandomPosition(gold);
		SetRandomScale(gold);
		SetRandomGoldType(gold);
	}
	
	private void SetRandomPosition(DropGold gold)
	{
		float ranX = -999f;
		// Rerolls while x falls in the band from one gold width left to two widths right of the
		// previous pick. For example, with a last x of 0 and a width of 1, anything between -1 and
		// 2 is rejected.
		do
		{
			ranX = UnityEngine.Random.Range(standByMinX, standByMaxX);
		}
		while (_lastRandomX - goldWidth < ranX && ranX < _lastRandomX + goldWidth * 2);
		
		// Golds share a fixed depth of -500, while the touch trail is placed at -900.
		gold.transform.position = new Vector3(ranX, standByY, -500f);
		_lastRandomX = ranX;
	}
	
	private void SetRandomScale(DropGold gold)
	{
		// Applies a uniform x/y scale between 0.7 and 1.3, and z stays at 1.
		float ranScale = UnityEngine.Random.Range(0.7f, 1.3f);
		gold.transform.localScale = new Vector3(ranScale, ranScale, 1f);
	}
	
	private void SetRandomGoldType(DropGold gold)
	{
		float  sum = 0f;
		foreach (var per in curr_drop_gold_chance)
		{
			sum += per;
		}

		// Uses the same weighted roll as GetRandomPlayTime, over the current gold, silver and
		// bronze chances.
		float chance = UnityEngine.Random.value * sum;
		for(int i = 0 ; i < curr_drop_gold_chance.Length ; ++i)
		{
			if(chance < curr_drop_gold_chance[i])
			{
				switch(i)
				{
				case IDX_GOLD:
					gold.SetGoldType(DropGold.GoldTypes.GOLD);
					break;

				case IDX_SILVER:
					gold.SetGoldType(DropGold.GoldTypes.SILVER);
					break;

				case IDX_BRONZE:
					gold.SetGoldType(DropGold.GoldTypes.BRONZE);
					break;
				}

				break;
			}
			else
			{
				chance -= curr_drop_gold_chance[i];
			}
		}
	}
	
	void EnableTouch()
	{
		// fingerReleased is reset on both enable and disable. Apart from that, only OnTouchDown
		// and OnTouchUp change it.
		fingerReleased = false;
		EasyTouch.On_TouchDown += OnTouchDown;
		EasyTouch.On_TouchUp += OnTouchUp;
	}

	void DisableTouch()
	{
		fingerReleased = false;
		EasyTouch.On_TouchDown -= OnTouchDown;
		EasyTouch.On_TouchUp -= OnTouchUp;
	}

	void OnTouchDown(Gesture gesture)
	{
		// Touches are ignored while paused, even though the handlers stay registered.
		if(GameStatusManager.IsPaused())
			return;
		
		fingerReleased = false;
		
		Vector3 wp = cam.ScreenToWorldPoint(gesture.position);
		trailRenderer.transform.position = new Vector3(wp.x, wp.y, -900f);
		
		DropGold touchedGold = null;
		
		// Per touch, only the first gold in pool order whose collider contains the point is
		// caught, and its fall is stopped before scoring.
		for(int i = 0; i < GameResourceManager.golds.Count; i++)
		{
			DropGold gold = GameResourceManager.GetDropGold(i);
			if(gold.ColliderContains(new Vector2(wp.x, wp.y)))
			{
				touchedGold = gold;
				touchedGold.StopDrop();
				break;
			}
		}
		
		if (touchedGold != null)
		{
			OnGoldCatched(touchedGold);
		}
	}
	
	void OnTouchUp(Gesture gesture)
	{
		fingerReleased = true;
	}

	public void PlayGame(OnGameFinishedDelegate onGameFinished)
	{
		StartCoroutine(Co_PlayGame(onGameFinished));
	}

	IEnumerator Co_PlayGame(OnGameFinishedDelegate onGameFinished)
	{
		// Marks the scene as GOLD_GAME, which MissileShot checks before it hits the egg.
		TamagoSceneController.SetGameStatus(TamagoSceneController.GameStatus.GOLD_GAME);

		tamagoView.SetActive(false);
		goldCatchView.SetActive(true);
		EnableTouch();
		
		KpMusicPlayer.Instance.PlayMusic(bgmSound, true);
		
		gameMessageText.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		gameMessageText.gameObject.SetActive(false);

		float t = 0;
		// Drops one pooled gold per interval until the summed interval time reaches the play time.
		// A 2.5 s game at 0.2 s intervals gives 13 drops.
		while(t < gamePlayTime)
		{
			DropGold gold = GameResourceManager.NextDropGold();
			gold.gameObject.SetActive(true);
			gold.Drop();
			
			yield return new WaitForSeconds(dropInterval);
			
			t += dropInterval;
		}
		
		// The extra second lets the last golds finish falling before touch is turned off.
		yield return new WaitForSeconds(1f);
		DisableTouch();

		float resultFxTime = 1.5f;
		bool testOk = AppInfo.IS_TEST_MODE && testMode;
		
		if(isPerfectCatch || testOk)
		{
			perfectTextFx.SetActive(true);
			iTween.ScaleFrom(perfectTextFx, iTween.Hash(
				"scale", new Vector3(0.2f, 0.2f, 1.0f),
				"time", resultFxTime,
				"easetype", "easeOutBounce"));

			perfectFx.Play();
			KpMusicPlayer.Instance.PlayMusic(perfectSound, false);
		}
		
		// The bonus is a tenth of the caught gold, truncated, and is given only on a perfect run.
		// For example, 57 caught gives 5.
		int clearBonusGold = (isPerfectCatch || testOk) ? (int)(catchGoldCount * 0.1f) : 0;

		var toastMessage = KpToast.GetInstance();
		toastMessage.Message = "+" + catchGoldCount + " " + KpLang.Get("GOLD_CAPTURE") + "!";

		if (isPerfectCatch || testOk)
			toastMessage.Message += "\n\nBonus +" + clearBonusGold + " G";

		toastMessage.Show();
		yield return new WaitForSeconds(resultFxTime);
		perfectTextFx.SetActive(false);
		// Gold is credited only after the result effect time has passed.
		GameDB.GoldCount += (catchGoldCount + clearBonusGold);
		userInformationBar.Refresh();
		
		tamagoView.SetActive(true);
		goldCatchView.SetActive(false);
		// Resets the count, the perfect flag and the play time so the next PlayGame is ready.
		InitForNewGame();
		
		tamagoGame.RestartGame();
		
		// The caller is notified only after the main game has been restarted.
		if(onGameFinished != null)
			onGameFinished();
	}

	void OnGoldDropFinished(DropGold gold)
	{
		StandBy(gold);
		isPerfectCatch = false;
	}

	private int GetScore(int goldTypeId)
	{
		int idx = -1;

		switch (goldTypeId)
		{
		case (int)DropGold.GoldTypes.GOLD:
			idx = IDX_GOLD;
			break;
		case (int)DropGold.GoldTypes.SILVER:
			idx = IDX_SILVER;
			break;
		case (int)DropGold.GoldTypes.BRONZE:
			idx = IDX_BRONZE;
			break;
		}

		// The score is the type's base points times the stage id, so a gold at stage 3 gives 30.
		return drop_gold_score_base[idx] * stage.stage_id;
	}

	void OnGoldCatched(DropGold gold)
	{
		catchGoldCount += GetScore(gold.GoldTypeId);
		PlayFx(gold.transform.position, GetScore(gold.GoldTypeId));
		// The caught gold goes straight back to the spawn area to be reused.
		StandBy(gold);
	}

	void PlayFx(Vector3 goldPos, int goldScore)
	{
		KpMusicPlayer.Instance.PlaySound(catchSound);
		
		ParticleSystem pSys = GameResourceManager.NextGoldFx();
		pSys.gameObject.SetActive(true);
		pSys.transform.position = goldPos;
		pSys.Play();
		
		StartCoroutine(Co_WaitAndStandByFx(pSys));
		StartCoroutine(Co_ShowScoreText(goldPos, goldScore));
	}
	
	IEnumerator Co_WaitAndStandByFx(ParticleSystem pSys)
	{
		// Deactivates the effect after one particle lifetime so the pooled system can be reused.
		yield return new WaitForSeconds(pSys.startLifetime);
		pSys.gameObject.SetActive(false);
	}
	
	IEnumerator Co_ShowScoreText(Vector3 goldPos, int score)
	{
		tk2dTextMesh scoreText = GameResourceManager.NextGoldTmesh();
		scoreText.gameObject.SetActive(true);
		scoreText.text = "+" + score + "G";
		
		goldPos.z -= 100f;
		scoreText.transform.position = goldPos;
		// The label rises 1.8 units in 18 steps of 0.1, one step every 0.03 s, and is then hidden.
		for(int i = 0; i < 18; i++)
		{
			scoreText.transform.Translate(Vector3.up * 0.1f);
			yield return new WaitForSeconds(0.03f);
		}
		
		scoreText.gameObject.SetActive(false);
	}

	void StandBy(DropGold gold)
	{
		gold.StopDrop();
		
		// Reactivates the gold so the pooled object is ready at a new random spot, size and type.
		gold.gameObject.SetActive(true);
		RandomizeDropGold(gold);
	}
}
