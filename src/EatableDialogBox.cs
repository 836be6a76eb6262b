/*
 * Shared confirm popup for eatable items. Callers call Init with an item, optionally change the
 * title, message and No button, then call Show with a Yes callback. Either button runs its
 * callback if one is set, then hides the view and unregisters it from KpWindowOpenListener.
 */
using UnityEngine;
using System;

/// <summary>
/// 소화제, 진화 포션 등의 먹을 수 있는 아이템 다이얼로그 팝업 클래스
/// </summary>
public class EatableDialogBox : MonoBehaviour {
	// Delegate
	public delegate void OnDialogYesDelegate(EatableItem item);
	public delegate void OnDialogNoDelegate(EatableItem item);
	private OnDialogYesDelegate onDialogYes;
	/// <summary>
	/// Every Init clears this, so a caller that needs a No handler must assign it after Init.
	/// </summary>
	public OnDialogYesDelegate OnDialogNo { get; set; }

	// Dialog View information
	public GameObject view;
	public tk2dTextMesh titleText;
	public tk2dTextMesh descText;
	public tk2dSprite itemImage;
	public tk2dTextMesh countText;
	public KpButton yesButton;
	public KpButton noButton;
	
	private EatableItem eatableItem;
	
	/// <summary>
	/// Yes stays at its scene position when No is shown and moves to world x 0 when No is hidden.
	/// Both positions are captured once in Awake.
	/// </summary>
	private Vector3 yesButtonRightPos;
	private Vector3 yesButtonCenterPos;

	void Awake() {
		yesButtonRightPos = this.yesButton.transform.position;
		yesButtonCenterPos = yesButtonRightPos;
		yesButtonCenterPos.x = 0;
	}

	void OnEnable() {
		yesButton.OnButtonClick += OnButtonClick;
		noButton.OnButtonClick += OnButtonClick;
	}

	void OnDisable() {
		yesButton.OnButtonClick -= OnButtonClick;
		noButton.OnButtonClick -= OnButtonClick;
	}

	/// <summary>
	/// init with specific eatable item.
	/// </summary>
	/// <param name="eatableItem">Eatable item.</param>
	public void Init(EatableItem eatableItem) {
		this.eatableItem = eatableItem;
		RefreshEatableInfo();
		this.UseNoButton(true);
		this.OnDialogNo = null; 
	}
	
	/// <summary>
	/// Set dialog title
	/// </summary>
	/// <param name="title">Title.</param>
	public void SetTitle(String title) {
		this.titleText.text = title;
	}

	/// <summary>
	/// Set dialog content message.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void SetMessage(String msg) {
		this.descText.text = msg;
	}
	
	/// <summary>
	/// A null callback makes Yes simply close the popup.
	/// </summary>
	public void Show(OnDialogYesDelegate onDialogYes = null) {
		this.onDialogYes = onDialogYes;
		this.view.SetActive(true);
		KpWindowOpenListener.AddWindow(this.view);
	}

	private void RefreshEatableInfo() {
		itemImage.SetSprite("eatable_item_" + eatableItem.EatableItemId + "_1");
		// The title is set from the item name here, so SetTitle must follow Init to override it.
		titleText.text = eatableItem.Name;
		// The count label is blank when the item count is zero or below.
		countText.text = eatableItem.Count > 0 ? ("x" + eatableItem.Count) : String.Empty;
	}

	public void UseNoButton(bool use) {
		this.yesButton.transform.position = use? this.yesButtonRightPos : this.yesButtonCenterPos;
		this.noButton.gameObject.SetActive(use);
	}
	
	private void OnButtonClick(KpButton button) {
		if(button == yesButton) {
			if(this.onDialogYes != null) this.onDialogYes(eatableItem);
		}
		else if(button == noButton) {
			if(this.OnDialogNo != null) this.OnDialogNo(eatableItem);
		}
		this.view.SetActive(false);
		KpWindowOpenListener.RemoveWindow(this.view);
	}
}
