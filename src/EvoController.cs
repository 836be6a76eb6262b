/*
 * Drives evolution. The potion button opens the shared dialog, and a confirmed or ad-granted
 * potion plays a drink clip. When the clip ends, a timed sequence starts: it cross-blinks the
 * current and evolved sprites, flashes white, increments the evolved monster's CaptureCount, logs
 * analytics events and switches the view to the evolved monster. Outside test mode the monster
 * must be at max level. isMovieEvoPotion records whether the potion came from a rewarded video and
 * decides whether an interstitial ad is attempted after drinking.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 몬스터 진화 시스템 컨트롤러 클래스.  
/// </summary>
public class EvoController : MonoBehaviour {

	// -------------------------------------
	// Inspector Data
	// -------------------------------------
	[Header("Scripts")]
	public MonsterViewController monsterViewController;

	// -------------------------------------
	// Food
	// -------------------------------------
	[Header("- Food button")]
	public KpButton evoPotionButton;
	public tk2dTextMesh evoPotionCountText;
	public GameObject freeDigestLabel;

	// -------------------------------------
	// Dialog
	// -------------------------------------
	[Header("- Dialog")]
	public EatableDialogBox eatDialogBox;
	
	// -------------------------------------
	// Animation
	// -------------------------------------
	[Header("- Eat Animation")]
	public GameObject eatAnimationView;
	public tk2dSpriteAnimator eatAnimator;
	[Header("- Evo Animation")]
	public MonsterSpriteRenderer normalMonsterRenderer;
	public MonsterSpriteRenderer evolutionMosnterRenderer;
	public GameObject evoBackgroundFx;
	public ParticleSystem evoFinishFx;
	public tk2dSprite whiteFlashForeground;

	// -------------------------------------
	// UI 
	// -------------------------------------
	[Header("- UI & Sound")]
	public AudioClip drinkSound;
	public AudioClip evoBgm;
	public AudioClip tadaSound;
	
	// -------------------------------------
	// Test Mode
	// -------------------------------------
	[Header("Test")]
	public bool testMode = false;
	public int testEvoPotionCount = 0;

	// -------------------------------------
	// Member Variables
	// -------------------------------------
	/// <summary>
	/// 진화제 UI에 사용중인 참조 진화제 객체
	/// </summary>
	private EatableItem eatableItem;
	
	private Monster monster;
	
	/// <summary>
	/// Set just before EatEvoPotion on both paths, and read by Co_ShowInterstitialAd.
	/// </summary>
	private bool isMovieEvoPotion;

	void Awake() {
		KpUnityAdManager.Init();
		if(AppInfo.IS_TEST_MODE && (testMode == true)) {
			GameDB.EvoPotionCount = testEvoPotionCount;
		}
	}
	
	void OnEnable() {
		evoPotionButton.OnButtonClick += OnButtonClick;
	}
	
	void OnDisable() {
		evoPotionButton.OnButtonClick -= OnButtonClick;
	}
	
	public void Init(Monster monster) {
		this.monster = monster;
		this.eatableItem = new EatableItem(EatableItem.EatableItemTypes.EVO_POTION);
		RefreshEvoPotionButton();
	}

	/// <summary>
	/// The button is hidden once the monster is itself an evolution candidate or has any
	/// EvoCaptureCount.
	/// </summary>
	private void RefreshEvoPotionButton() {
		// 진화 가능 상태 진화 먹을 수 있을 때만 활성화.
		if(monster.IsEvoMonster || monster.EvoCaptureCount > 0) {
			evoPotionButton.gameObject.SetActive(false);
			return;
		}
		
		evoPotionButton.gameObject.SetActive(true);

		evoPotionCountText.text = "x" + eatableItem.Count;
		// The free label shows only at exactly zero stock, which is when a click leads to the ad
		// branch.
		freeDigestLabel.SetActive(eatableItem.Count == 0);
	}
	
	private void OnButtonClick(KpButton button) {
		bool isTest = AppInfo.IS_TEST_MODE && testMode;
		eatDialogBox.Init (eatableItem);

		// Test mode skips the level check. Below max level the dialog only informs: No is hidden
		// and there is no Yes callback.
		if (!isTest && monster.Level < GameConst.MAX_LEVEL) {
			eatDialogBox.SetMessage (eatableItem.Description + "\n\n" + KpLang.Get ("REQUIRE_MAX_LEVEL_MSG") + GameConst.MAX_LEVEL);
			eatDialogBox.UseNoButton (false);												
			eatDialogBox.Show ();
		}
		// 먹을 수 있는 진화 포션이 없을 경우
		else if (eatableItem.Count <= 0) {
			// Same cooldown handling as DigestController. A positive value is the wait in seconds,
			// and only an informing dialog opens.
			int remainCoolTime = KpUnityAdManager.UpdateUnityAdCoolTime ();
			if (remainCoolTime > 0) {
				this.eatDialogBox.Init (this.eatableItem);
				this.eatDialogBox.UseNoButton (false);
				this.eatDialogBox.SetTitle (KpLang.Get ("UNITY_AD_TITLE"));
				this.eatDialogBox.SetMessage (KpLang.Get ("MINUTE_AFTER_CAN_WATCH_AD").Replace ("_", KpExtendedInteger.ToTimeString (remainCoolTime)));
				this.eatDialogBox.Show ();
			} else {
				this.eatDialogBox.Init (new EatableItem (EatableItem.EatableItemTypes.EVO_POTION));
				this.eatDialogBox.SetMessage (KpLang.Get ("WATCH_MOVIE_AND_REWARD_MSG").Replace ("_", KpLang.Get ("EVO_POTION")));
				this.eatDialogBox.Show (this.OnWantWatchUnityAd);
			}
		} else {
			isMovieEvoPotion = false;
			eatDialogBox.SetMessage (eatableItem.Description + "\n\n" + KpLang.Get ("DO_YOU_WANT_TO_FEED"));
			eatDialogBox.Show (EatEvoPotion);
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
		KpUnityAdManager.WriteUnityAdPlayedTime(DateTime.Now);
		this.isMovieEvoPotion = true;
		this.EatEvoPotion(new EatableItem(EatableItem.EatableItemTypes.EVO_POTION));
	}
	
	/// <summary>
	/// The argument is ignored; the clip uses the field's item id. Stock drops only when some is
	/// left, so a potion won through a video costs nothing.
	/// </summary>
	void EatEvoPotion(EatableItem _item) {
		// - 진화제 개수 감소 및 UI 
		if(eatableItem.Count > 0) {
			eatableItem.Count--;
			RefreshEvoPotionButton();
		}
		
		this.eatAnimationView.SetActive(true);
		this.eatAnimator.AnimationCompleted = this.OnDrinkAnimationComplete;
		this.eatAnimator.Play("eatable_item_" + eatableItem.EatableItemId);
	
		// - 광고.
		StartCoroutine(Co_ShowInterstitialAd());
	}

	/// <summary>
	/// Started in EatEvoPotion, alongside the drink clip rather than after it. It does nothing for
	/// potions won through a video.
	/// </summary>
	IEnumerator Co_ShowInterstitialAd() {
		if(this.isMovieEvoPotion == false) {
			// 스킵 광고 로드
			var contextOk = CYDAREL.SkippableInterstitialAd.SkipCountCheck("DEFAULT");
			if(contextOk) {
				yield return new WaitForSeconds(1.5f);
				CYDAREL.SkippableInterstitialAd.SkipOrShow("DEFAULT");
			}
			else {
				CYDAREL.SkippableInterstitialAd.Skip();
			}
		}
	}
	

	void OnDrinkAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		// - 마시는 애니메이션 해제
		this.eatAnimationView.SetActive(false);
		
		// - 애니메이션 
		StartCoroutine(Co_PlayEvolutionAnimation());
	}

	IEnumerator Co_PlayEvolutionAnimation() {
		// Built from EvoId before the animation, so its sprite can be shown while blinking.
		Monster evolutionMonster = new Monster (this.monster.EvoId);
		this.evolutionMosnterRenderer.gameObject.SetActive(true);
		this.evolutionMosnterRenderer.Show(evolutionMonster.monster_id);
		
		// - 진화 애니메이션
		// -- bgm 실행
		KpMusicPlayer.Instance.PlayMusic(this.evoBgm, true);
		
		// -- 진화 백그라운드 이펙트 실행
		this.evoBackgroundFx.gameObject.SetActive(true);
		
		// -- 진화 애니메이션 실행
		StartCoroutine(this.BlackBlinkAnimation(this.normalMonsterRenderer.GetComponent<SpriteRenderer>(), false));
		// The two blinks run in opposite phases: the current sprite is visible on even steps and
		// the evolved one on odd steps. Each lasts about 7.1 seconds (20 steps from 0.3 down to
		// 0.11 s, then 30 at the 0.1 s floor), which fits inside the 8-second wait.
		StartCoroutine(this.BlackBlinkAnimation(this.evolutionMosnterRenderer.GetComponent<SpriteRenderer>(), true));
		
		yield return new WaitForSeconds(8);

		// - 진화 이펙트 실행
		this.evoBackgroundFx.gameObject.SetActive(false);
		// Reactivated because BlackBlinkAnimation deactivates its sprite's object when it ends.
		this.evolutionMosnterRenderer.gameObject.SetActive(true);
		this.evoFinishFx.Emit(200);
		KpMusicPlayer.Instance.PlaySound(this.tadaSound);

		// - 화면 플래쉬
		this.whiteFlashForeground.gameObject.SetActive(true);
		Color color = Color.white;
		
		// Alpha falls by 0.03 every 0.03 s, so the fade from 1 takes 34 steps, about one second.
		while(color.a > 0) {
			this.whiteFlashForeground.color = color;
			yield return new WaitForSeconds(0.03f);
			color.a -= 0.03f;
		}
		this.whiteFlashForeground.gameObject.SetActive(false);
	
		// - 진화체 게임 DB 에 결과 저장하기.
		WriteEvolutionResult(evolutionMonster);

		// - 몬스터 통계
		GA.API.Design.NewEvent("Evo:" + monster.monster_name);
		// These events use the pre-evolution monster's name and rank, since monster still refers
		// to it here.
		GA.API.Design.NewEvent("Evo:Rank" + monster.rank.short_name);

		// - 진화 몬스터로 화면 전환.
		this.monsterViewController.ShowMonsterView(evolutionMonster);
	}

	void WriteEvolutionResult(Monster evolutionMonster) {
		// 몬스터 DB 진화 체 잡은 카운트 갱신
		evolutionMonster.CaptureCount += 1;
	}

	/// <summary>
	/// 별 깜빡임 애니메이션
	/// <param name="image">Image.</param>
	/// </summary>
	IEnumerator BlinkAnimation(tk2dSprite image) {
		float wait = 0.3f;
		for(int i=0; i<50; ++i) {
			image.color = (i % 2 == 0) ? Color.white : Color.black;
			yield return new WaitForSeconds(wait);
			// Unlike BlackBlinkAnimation, this wait has no lower bound; it shrinks by 0.01 on
			// every step.
			wait -= 0.01f;
		}
	}
	
	/// <summary>
	/// 별 회전 애니메이션
	/// <param name="image">Image.</param>
	/// <param name="rotateDirection">Rotate direction.</param>
	/// </summary>
	IEnumerator RotateAnimation(tk2dSprite image, Vector3 rotateDirection) {
		float rotate = 1;
		for(int i=0; i<150; ++i) {
			// The step angle grows by 0.5 each time, so 150 steps turn a total of 5737.5 times
			// rotateDirection before the rotation is reset to zero.
			image.transform.Rotate(rotateDirection * rotate);
			rotate += 0.5f;
			yield return new WaitForSeconds(0.03f);
		}
		image.transform.eulerAngles = new Vector3(0, 0, 0);
	}

	IEnumerator BlackBlinkAnimation(SpriteRenderer image, bool hideFirst) {
		image.color = Color.black;
		var render = image.GetComponent<Renderer>();
		var remain = hideFirst ? 1 : 0;
		float wait = 0.3f;
		for(int i=0; i<50; ++i) {
			// With remain 1 the renderer starts hidden; with 0 it starts shown.
			render.enabled = ((i % 2 == remain) ? true : false);
			yield return new WaitForSeconds(wait);
			wait -= 0.01f;
			// The 0.1-second floor keeps later blinks from getting any faster.
			if(wait < 0.1f) wait = 0.1f;
		}
		render.enabled = true;
		image.color = Color.white;
		// Leaves the sprite enabled and white but its object inactive, so a caller must reactivate
		// it to show it again.
		image.gameObject.SetActive(false);
	}
}
