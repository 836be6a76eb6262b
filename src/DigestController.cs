/*
 * Runs a monster's digestion: a coroutine turns the real time elapsed since DigestStartedAt into
 * whole digest steps that lower FeedCount, while a second coroutine counts down the hunger bar
 * text. A meal in FoodController raises OnEatFood, which starts digestion. The potion button
 * either feeds a stocked digest potion or, when none are left, offers a rewarded video that grants
 * a super potion. curr_digest_potion_id is set before each feed and read later by
 * EatCurrDigestPotion and OnAnimationComplete to pick the clip, the effect and how many feed steps
 * to remove. Init must run before any button or event handler, since they all read monster and
 * eatableItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 소화 담당 컨트롤러 클래스.  
/// </summary>
public class DigestController : MonoBehaviour {
	
	// Constants
	const string DIGEST_SYSTEM_COROUTINE_NAME = "Co_DigestSystem";
	/// <summary>
	/// Both coroutines are started and stopped by these names, because Unity's
	/// StopCoroutine(string) only stops coroutines that were started with the same string.
	/// </summary>
	const string COOL_TIME_TEXT_TIMER_COROUTINE_NAME = "Co_RemainCoolTimeTextTimer";
	// -------------------------------------
	// Scripts
	// -------------------------------------
	[Header("Scripts")]
	public FoodController foodController;

	// -------------------------------------
	// Food
	// -------------------------------------
	[Header("- Food button")]
	public KpButton digestPotionButton;
	public tk2dTextMesh digestPotionCountText;
	public GameObject freeDigestLabel;
	public tk2dSprite buttonIcon;

	// -------------------------------------
	// Dialog
	// -------------------------------------
	[Header("- Dialog")]
	public EatableDialogBox eatDialogBox;

	// -------------------------------------
	// Animation
	// -------------------------------------
	[Header("- Animation")]
	public GameObject eatAnimationView;
	public tk2dSpriteAnimator eatAnimator;
	public ParticleSystem superDigestFx;

	// -------------------------------------
	// UI 
	// -------------------------------------
	[Header("- UI & Sound")]
	public tk2dUIProgressBar hungerBar;
	public tk2dTextMesh hungerBarText;

	// -------------------------------------
	// Test Mode
	// -------------------------------------
	[Header("Test")]
	public bool testMode = false;
	/// <summary>
	/// Test values apply only when AppInfo.IS_TEST_MODE and testMode are both true; in that case
	/// Awake overwrites the saved potion count with testDigestPotionCount.
	/// </summary>
	public int testDigestPotionCount = 0;
	/// <summary>
	/// 비디오 광고 시청 시마다 지급되는 슈퍼 소화제 쿨타임 테스트 시간
	/// </summary>
	public int testUnityAdCoolTimeSecond = 10;
	/// <summary>
	/// 슈퍼 소화제 광고 시청 가능 횟수
	/// </summary>
	public int testUnityAdChanceMaxCount = 1;
	/// <summary>
	/// 테스트 모드 시 소화주기 시간
	/// </summary>
	public int testDigestCoolTimeSecond = 10;

	// -------------------------------------
	// Member Variables
	// -------------------------------------
	/// <summary>
	/// 소화제 UI에 사용중인 참조 소화제 객체
	/// </summary>
	EatableItem eatableItem;

	Monster monster;
	/// <summary>
	/// Id of the potion being fed. It is set in OnButtonClick or OnUnityAdFinished before
	/// EatCurrDigestPotion runs, and it builds the clip name and decides how much is digested.
	/// </summary>
	int curr_digest_potion_id = 0;
	/// <summary>
	/// Prevents a second digest coroutine from starting. It is cleared by STOP_DigestSystem and
	/// when the coroutine's loop ends by itself.
	/// </summary>
	bool digestSystemRunning = false;

	void Awake() {
		if (AppInfo.IS_TEST_MODE && testMode == true) {
			GameDB.DigestPotionCount = testDigestPotionCount;
		}
		KpUnityAdManager.Init();
	}

	void OnEnable() {
		// Handlers are added here and removed in OnDisable, so repeated enable and disable cycles
		// never stack duplicate subscriptions.
		foodController.OnEatFood += OnEatFood;
		digestPotionButton.OnButtonClick += OnButtonClick;
	}

	void OnDisable() {
		foodController.OnEatFood -= OnEatFood;
		digestPotionButton.OnButtonClick -= OnButtonClick;
	}

	public void Init(Monster monster) {
		this.monster = monster;
		this.eatableItem = new EatableItem(EatableItem.EatableItemTypes.DIGEST_POTION);
		RefreshDigestPotionButton();
		RefreshHungerBar();
	}

	public void RefreshDigestPotionButton() {
		// 진화 후보 몬스터 또는 레벨이 최고일 때는 소화제 버튼 비 활성화.
		if(monster.IsEvoMonster == true) {
			digestPotionButton.gameObject.SetActive(false);
			return;
		}
		if(monster.Level == GameConst.MAX_LEVEL) {
			digestPotionButton.gameObject.SetActive(false);
			return;
		}
		
		digestPotionButton.gameObject.SetActive(true);
		digestPotionCountText.text = "x" + eatableItem.Count;
		// With stock left, the button shows the potion icon. At zero it shows the free label and
		// another icon, which matches the ad branch in OnButtonClick.
		if(eatableItem.Count > 0) {
			freeDigestLabel.SetActive(false);
			buttonIcon.SetSprite("eatable_item_2_1");
		}
		else {
			freeDigestLabel.SetActive(true);
			buttonIcon.SetSprite("eatable_item_7_1");
		}
	}

	private void OnButtonClick(KpButton button) {
		
		// 소화 가능 여부
		if(monster.FeedCount <= 0) {
			KpToast toast = KpToast.GetInstance();
			toast.Message = KpLang.Get ("ALREADY_DIGEST_MSG");
			toast.Show ();
			return;
		}
		
		// 먹을 수 있는 소화제가 있을 경우
		if(eatableItem.Count > 0) {
			curr_digest_potion_id = (int)EatableItem.EatableItemTypes.DIGEST_POTION;
			
			this.eatDialogBox.Init(this.eatableItem);
			this.eatDialogBox.SetMessage(this.eatableItem.Description + " " + KpLang.Get("DO_YOU_WANT_TO_FEED"));
			// Confirming calls EatCurrDigestPotion with the dialog's item.
			this.eatDialogBox.Show(this.EatCurrDigestPotion);
		}
		// 없을 시 광고 동영상 시청 후 슈퍼 소화제 지급.
		else {
			// A positive result is the remaining ad cooldown in seconds. The dialog then only
			// informs: No is hidden and there is no Yes callback.
			int remainCoolTime = KpUnityAdManager.UpdateUnityAdCoolTime();
			if(remainCoolTime > 0) {
				this.eatDialogBox.Init(this.eatableItem);
				this.eatDialogBox.UseNoButton(false);
				this.eatDialogBox.SetTitle(KpLang.Get("UNITY_AD_TITLE"));
				this.eatDialogBox.SetMessage(KpLang.Get("MINUTE_AFTER_CAN_WATCH_AD").Replace("_", KpExtendedInteger.ToTimeString(remainCoolTime)));
				this.eatDialogBox.Show();
			}
			else {
				// The dialog shows a super potion, but nothing is fed until the rewarded video
				// finishes and OnUnityAdFinished runs.
				this.eatDialogBox.Init(new EatableItem(EatableItem.EatableItemTypes.SUPER_DIGEST_POTION));
				this.eatDialogBox.SetMessage(KpLang.Get("WATCH_MOVIE_AND_REWARD_MSG").Replace("_", KpLang.Get("SUPER_DIGEST_POTION")));
				this.eatDialogBox.Show(this.OnWantWatchUnityAd);
			}
		}
	}

	private void OnWantWatchUnityAd(EatableItem _item) {
		if(KpUnityAdManager.IsReady() == false) {
			KpDialogBox alert = KpDialogBox.GetDefaultDialog();
			alert.Layout = KpDialogBox.DialogLayout.OK;
			alert.Title = KpLang.Get("UNITY_AD_REQUEST_FAIL");
			alert.Message = KpLang.Get("UNITY_AD_REQUEST_FAIL_MSG");
			alert.Show();
		}
		else {
			KpUnityAdManager.ShowRewardAd(new KpUnityAdManager.OnAdFinishedDelegate(this.OnUnityAdFinished));
		}
	}

	private void OnUnityAdFinished() {
		// The play time is recorded before feeding, so the next UpdateUnityAdCoolTime call
		// measures the cooldown from now.
		KpUnityAdManager.WriteUnityAdPlayedTime(DateTime.Now);
		this.curr_digest_potion_id = (int)EatableItem.EatableItemTypes.SUPER_DIGEST_POTION;
		this.EatCurrDigestPotion(new EatableItem(EatableItem.EatableItemTypes.SUPER_DIGEST_POTION));
	}

	/// <summary>
	/// The argument is not read; the clip and effect come from curr_digest_potion_id. Stock drops
	/// only when some is left, so an ad-granted super potion (reached only at zero stock) uses
	/// none.
	/// </summary>
	void EatCurrDigestPotion(EatableItem eated_item) {
		// - 소화제 개수 감소 및 UI 
		if(eatableItem.Count > 0) {
			eatableItem.Count--;
			RefreshDigestPotionButton();
		}

		// - 소화제 먹는 애니메이션 실행
		this.eatAnimationView.SetActive(true);
		// The completion callback is replaced on every feed, so only this controller's handler
		// runs when the clip ends.
		this.eatAnimator.AnimationCompleted = this.OnAnimationComplete;
		this.eatAnimator.Play("eatable_item_" + this.curr_digest_potion_id);
		
		// - 소화제 타입에 따른 이빡한 fx 
		if(this.curr_digest_potion_id == (int)EatableItem.EatableItemTypes.SUPER_DIGEST_POTION) {
			this.superDigestFx.Play();
		}
	}

	void OnAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		this.eatAnimationView.SetActive(false);

		// A normal potion removes one feed step and a super potion removes all of them. For
		// example, FeedCount 3 becomes 2 or 0.
		int count = (this.curr_digest_potion_id == (int)EatableItem.EatableItemTypes.DIGEST_POTION ? 1 : this.monster.FeedCount);

		this.monster.FeedCount -= count;
		// The digest clock restarts at now. RESTART_DigestSystem then stops any running loop, so
		// the coroutine recomputes from this new start.
		this.monster.DigestStartedAt = DateTime.Now;
	
		KpToast toast = KpToast.GetInstance ();
		toast.Message = KpLang.Get ("DIGEST_POTION_FEED_MSG");
		toast.Show ();
		
		this.RefreshHungerBar();
		this.RESTART_DigestSystem();
	}

	/// <summary>
	/// 음식을 먹을 시, 소화를 시작해야 하는 이벤트
	/// </summary>
	private void OnEatFood() {
		START_DigestSystem();
	}

	public void START_DigestSystem() {
		// When the stomach is empty, neither coroutine starts and the bar is not refreshed.
		if(monster.FeedCount <= 0) return;
		
		if(digestSystemRunning == false) {
			digestSystemRunning = true;
			// Only one digest loop runs at a time. A call made while it runs just refreshes the
			// bar and restarts the countdown text.
			StartCoroutine(DIGEST_SYSTEM_COROUTINE_NAME);
		}
		RefreshHungerBar();
		RESTART_CoolTimeTextTimer();
	}

	public void RESTART_DigestSystem() {
		STOP_DigestSystem();
		START_DigestSystem();
	}

	public void STOP_DigestSystem() {
		StopCoroutine(DIGEST_SYSTEM_COROUTINE_NAME);
		digestSystemRunning = false;
	}

	IEnumerator Co_DigestSystem() {
		// Each pass settles every whole step elapsed since DigestStartedAt. Time that passed while
		// no coroutine ran is therefore caught up on the first pass.
		while(monster.FeedCount > 0) {
			Debug.Log("* Run Digest system... (curr monster: " + monster.monster_name + ", curr food count: " + monster.FeedCount + ")\n");

			// - 현재 시각과 비교하여 남아있는 소화 시간 계산
			DateTime currDate = DateTime.Now;
			int digestTime = (AppInfo.IS_TEST_MODE && (testMode == true)) ? testDigestCoolTimeSecond : GameConst.FEED_COOL_TIME_SECOND;
			int passTime = Mathf.FloorToInt((float) (currDate - monster.DigestStartedAt).TotalSeconds);
			Debug.Log("- Get passTime : now(" + currDate + ") - digest started at(" + monster.DigestStartedAt + ") -> " + passTime + " sec.\n");
			
			// 최대 몇칸 까지만 소화시킬지 계산
			var max = digestTime * GameConst.MAX_FEED_COUNT;
			// Clamping to digestTime * MAX_FEED_COUNT limits one pass to MAX_FEED_COUNT steps,
			// however long the gap was.
			passTime = (passTime > max) ? max : passTime;
			Debug.Log("-> adjusted pass time is " + passTime + " sec.\n");

			// 현재 시간에 비해 몇 칸이 소화되었어야 하는지 계산
			var digestCount = passTime / digestTime;
			Debug.Log("--> calculrated digest food count is " + digestCount + ".\n");

			// - 몬스터 소화 실행
			if(digestCount > 0) {
				monster.FeedCount -= digestCount;
				// Integer division keeps the remainder, and DigestStartedAt advances only by the
				// digested steps. Example with digestTime 10: passTime 25 gives digestCount 2, the
				// start moves 20 seconds, and 5 seconds count toward the next step.
				monster.DigestStartedAt = monster.DigestStartedAt.AddSeconds(digestCount * digestTime);
				this.RefreshHungerBar();
				Debug.Log("* Digest! now data=(monster.FeedCount=" + monster.FeedCount + ", monster.DigestStartedAt=" + monster.DigestStartedAt + "), Current time=" + currDate + "\n\n");
			}
			
			// - 아직 배고픔이 남아있을 경우, 다음 계산 시간 대기
			if(monster.FeedCount > 0) {
				// Waits out the rest of the current step, measured from currDate taken at the top
				// of the pass. In the example that is 10 - 5 = 5 seconds.
				var nextDigest = digestTime - Mathf.FloorToInt((float) (currDate - monster.DigestStartedAt).TotalSeconds);
				Debug.Log("Next digest will invoked after " + nextDigest + "sec.\n");
				yield return new WaitForSeconds(nextDigest);
			}
			else break;
		}
		// Also cleared here, so a later START_DigestSystem can launch a new loop after the stomach
		// has emptied.
		digestSystemRunning = false;
		KpLog.DEPRECATED_Info("* " + monster.monster_name + "의 소화 시스템 종료.");
	}

	/// <summary>
	/// 포만감 바의 게이지 표시 UI 업데이트
	/// </summary>
	private void RefreshHungerBar() {
		if(monster.IsEvoMonster == true) {
			hungerBar.gameObject.SetActive(false);
			return;
		}
		if(monster.Level == GameConst.MAX_LEVEL) {
			hungerBar.gameObject.SetActive(false);
			return;
		}
		// From here the bar shows FeedCount / MAX_FEED_COUNT as a float; the 1f forces float
		// division, so 2 of 4 gives 0.5 rather than 0. The text is set here only when hungry;
		// otherwise the countdown coroutine writes it.
		hungerBar.gameObject.SetActive(true);

		// 포만감 
		hungerBar.Value = 1f * monster.FeedCount / GameConst.MAX_FEED_COUNT;

		// 포만감이 0일 때
		if(monster.FeedCount <= 0) {
			hungerBarText.text = KpLang.Get("IM_HUNGRY");
		}
	}

	private void RESTART_CoolTimeTextTimer() {
		var remainSecond = GameConst.FEED_COOL_TIME_SECOND;
		if(AppInfo.IS_TEST_MODE && (testMode == true)) {
			remainSecond = testDigestCoolTimeSecond;
		}
		// Seconds until the stomach is empty: step length times FeedCount, minus the time since
		// DigestStartedAt. Example: 10-second steps, FeedCount 3 and 4 seconds elapsed give 26.
		remainSecond = (remainSecond * monster.FeedCount) - Mathf.FloorToInt((float) (DateTime.Now - monster.DigestStartedAt).TotalSeconds);
		STOP_CoolTimeTextTimer();
		// The running countdown is stopped first, so only one timer writes the text.
		StartCoroutine(COOL_TIME_TEXT_TIMER_COROUTINE_NAME, remainSecond);
	}

	private void STOP_CoolTimeTextTimer() {
		StopCoroutine(COOL_TIME_TEXT_TIMER_COROUTINE_NAME);
	}

	IEnumerator Co_RemainCoolTimeTextTimer(int coolTime) {
		// Ticks once per second and also stops as soon as digestion empties the stomach. It then
		// shows the hungry text.
		while(coolTime > 0 && monster.FeedCount > 0) {
			hungerBarText.text = KpExtendedInteger.ToTimeString(coolTime);
			yield return new WaitForSeconds(1);
			--coolTime;
		}
		hungerBarText.text = KpLang.Get("IM_HUNGRY");
	}
}
