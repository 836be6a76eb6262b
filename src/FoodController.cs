/*
 * Handles paid feeding. Init picks a food item from the monster's rank, and the button opens the
 * shared dialog with the price. A confirmed purchase deducts gold and plays the eat clip. When the
 * clip ends, the monster gains experience and one feed step, level-up effects and view refreshes
 * follow, and OnEatFood fires last so DigestController can start digesting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 먹이 컨트롤러 클래스.  
/// </summary>
public class FoodController : MonoBehaviour {

	// -------------------------------------
	// Inspector Data
	// -------------------------------------
	[Header("Scripts")]
	public MonsterViewController monsterViewController;
	public DigestController digestController;

	// -------------------------------------
	// Food
	// -------------------------------------
	[Header("- Food button")]
	public KpButton foodButton;
	public tk2dSprite buttonFoodImage;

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

	// -------------------------------------
	// UI 
	// -------------------------------------
	[Header("- UI & Sound")]
	public tk2dTextMesh goldText;
	public tk2dUIProgressBar hungerBar;
	public tk2dTextMesh hungerBarText;
	public AudioClip paySound;
	public AudioClip levelUpSound;
	public GameObject levelUpFx;

	// -------------------------------------
	// Member Variables
	// -------------------------------------
	/// <summary>
	/// 현재 음식 UI에 사용중인 참조 음식
	/// </summary>
	private EatableItem eatableItem;
	
	/// <summary>
	/// 음식을 먹을 몬스터
	/// </summary>
	private Monster monster;

	// Delegate
	public delegate void OnEatFoodDelegate();
	/// <summary>
	/// Invoked with no arguments at the end of OnAnimationComplete; DigestController subscribes to
	/// it.
	/// </summary>
	public OnEatFoodDelegate OnEatFood { get; set; }

	void OnEnable() {
		foodButton.OnButtonClick += OnButtonClick;
	}
	
	void OnDisable() {
		foodButton.OnButtonClick -= OnButtonClick;
	}
	
	public void Init(Monster monster) {
		this.monster = monster;
		// A rank id outside these four cases leaves eatableItem unchanged.
		switch(monster.rank.rank_id) {
		case MonsterRank.RANK_COMMON:
			eatableItem = new EatableItem(EatableItem.EatableItemTypes.FOOD_COMMON); break;
		case MonsterRank.RANK_UNCOMMON:
			eatableItem = new EatableItem(EatableItem.EatableItemTypes.FOOD_UNCOMMON); break;
		case MonsterRank.RANK_RARE:
			eatableItem = new EatableItem(EatableItem.EatableItemTypes.FOOD_RARE); break;
		case MonsterRank.RANK_LEGEND:
			eatableItem = new EatableItem(EatableItem.EatableItemTypes.FOOD_LEGEND); break;
		}
		RefreshFoodButton();
	}

	private void OnButtonClick(KpButton button) {
		// Feeding is refused once FeedCount reaches MAX_FEED_COUNT.
		if (monster.FeedCount >= GameConst.MAX_FEED_COUNT) {
			KpToast toast = KpToast.GetInstance ();
			toast.Message = KpLang.Get ("FULL_FEED_COUNT_MSG");
			toast.Show ();
		} else {
			this.eatDialogBox.Init(this.eatableItem);
			this.eatDialogBox.SetMessage(this.eatableItem.Description + " " + KpLang.Get ("DO_YOU_WANT_TO_FEED") +
			                             "\n\n" + KpLang.Get ("PRICE") + ": " + KpExtendedInteger.ToCommaString(this.eatableItem.CalcPrice(monster)) + "G");
			// Set after Init, because Init clears OnDialogNo. The assigned handler does nothing.
			this.eatDialogBox.OnDialogNo = this.OnPayDialogNoButtonClick;
			this.eatDialogBox.Show(this.OnWantPayFood);
		}
	}

	private void OnPayDialogNoButtonClick(EatableItem _item) {
	}

	private void OnWantPayFood(EatableItem _item) {
		// Gold is compared with the price when the player confirms. If there is too little, only
		// an alert shows and nothing is charged.
		if(GameDB.GoldCount < eatableItem.CalcPrice(monster)) {
			KpDialogBox alert = KpDialogBox.GetDefaultDialog();
			alert.Layout = KpDialogBox.DialogLayout.OK;
			alert.Title = KpLang.Get ("SORRY");
			alert.Message = KpLang.Get ("NOT_ENOUGH_GOLD_MSG");
			alert.Show();
		}
		else {
			PayAndEatFood();
		}
	}

	/// <summary>
	/// Gold is taken before the clip plays, but growth is applied only when OnAnimationComplete
	/// runs.
	/// </summary>
	private void PayAndEatFood() {
		// - 골드 사운드
		KpMusicPlayer.Instance.PlaySound(paySound);

		// - 골드 감소 및 UI 
		GameDB.GoldCount -= eatableItem.CalcPrice(monster);
		goldText.text = KpExtendedInteger.ToCommaString(GameDB.GoldCount);

		// - 음식 먹는 애니메이션 
		this.eatAnimationView.SetActive(true);
		this.eatAnimator.AnimationCompleted = this.OnAnimationComplete;
		this.eatAnimator.Play("eatable_item_" + this.eatableItem.EatableItemId);
	}

	/// <summary>
	/// DigestStartedAt is set only when FeedCount goes from 0 to 1, so later meals don't move the
	/// digest clock of a step already in progress.
	/// </summary>
	void OnAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		//* 애니메이션 처리
		this.eatAnimationView.SetActive(false);

		//* 성장 처리
		//-- 경험치 증가
		this.monster.Exp += GameConst.FOOD_EXP;

		//-- 배부름 증가
		this.monster.FeedCount += 1;
		
		//-- 먹은 시간 갱신
		if(monster.FeedCount == 1) monster.DigestStartedAt = DateTime.Now;

		//* 레벨업 처리 
		bool isLevelUp = (this.monster.Exp == 0);
		// Level-up is read as Exp being 0 right after the add. Only then is the toast skipped and
		// the level-up effect started.
		if(!isLevelUp) {
			string msg = KpLang.Get ("LIKE_FOOD_FEED_MSG") +  "\n+" + GameConst.FOOD_EXP + " EXP";
			KpToast toast = KpToast.GetInstance ();
			toast.Message = msg;
			toast.Show ();
		}
		this.monsterViewController.RefreshLevelBar();
		
		//* 최대 레벨일 시 버튼 비 활성화
		if(this.monster.Level == GameConst.MAX_LEVEL) {
			this.digestController.RefreshDigestPotionButton();
			this.RefreshFoodButton();
		}

		// --- 레벨업.
		if(isLevelUp) {
			StartCoroutine(Co_ShowLevelUpFx());
			this.monsterViewController.RefreshMonsterSellButton();
			this.monsterViewController.RefreshMonsterRectUI();
		}
		
		// 몬스터 통계
		GA.API.Design.NewEvent("Feed:Rank" + monster.rank.short_name);
		
		// Raised last, so digestion starts after FeedCount and DigestStartedAt have been updated.
		if(OnEatFood != null) OnEatFood();
	}

	private void RefreshFoodButton() {
		// 진화 가능 상태 및 레벨이 최대일 때도 버튼 비 활성화
		if(monster.IsEvoMonster == true || monster.Level == GameConst.MAX_LEVEL) {
			foodButton.gameObject.SetActive(false);
			return;
		}

		// - 음식 버튼 활성화.
		this.foodButton.gameObject.SetActive(true);
		
		//* 음식 버튼 이미지 수정
		this.buttonFoodImage.SetSprite("eatable_item_" + eatableItem.EatableItemId + "_1");
	}

	IEnumerator Co_ShowLevelUpFx() {
		this.levelUpFx.SetActive(true);
		KpMusicPlayer.Instance.PlaySound(this.levelUpSound);
		yield return new WaitForSeconds(1.6f);

		// Show dialog box with level message.
		if(this.monster.Level == 5 || this.monster.Level == 10) {
			// Only levels 5 and 10 get the extra dialog, shown after the 1.6-second effect.
			var box = KpDialogBox.GetDefaultDialog();
			box.Layout = KpDialogBox.DialogLayout.OK; 
			box.Title = "Level UP";
			box.Message = KpLang.Get("LEVEL_UP_DESC") + "\nATK : " + this.monster.CalcHitPower();
			box.Show();
		}

		this.levelUpFx.SetActive(false);
	}
}
