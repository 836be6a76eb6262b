/*
 * Runs the daily reward window. Start hides the window, binds each slot to its day, and shows a
 * tooltip while today's reward is unclaimed. Opening refreshes every slot and shows day 1 in the
 * detail area. AttendCheck listens to the same slot event and decides whether to grant a reward;
 * this box answers its OnAttendCheck with sound, effect, toast and a tooltip update.
 */
using System;

using UnityEngine;

using CYDAREL;

public class DailyRewardBox : MonoBehaviour
{
	[Header ("View")]
	public GameObject window;
	public Button openButton;
	public Button closeButton;
	public GameObject tooltip;
	public UIActiveMotion boxOpenMotion;

	[Header ("Content")]
	public DailyRewardSlot[] rewardSlots;
	public tk2dSprite selectedRewardImage;
	public tk2dTextMesh selectedRewardName;
	public tk2dTextMesh selectedRewardDesc;

	[Header ("FX")]
	public ParticleSystem attendCheckFx;
	public string attendCheckSound;

	void OnEnable ()
	{
		openButton.OnClick += OnButtonClick;
		closeButton.OnClick += OnButtonClick;
		// Every slot click updates the detail area, even one that AttendCheck rejects.
		DailyRewardSlot.OnClick += RefreshSelectedRewardArea;
		AttendCheck.OnAttendCheck += OnAttendCheck;
	}

	void OnDisable ()
	{
		openButton.OnClick -= OnButtonClick;
		closeButton.OnClick -= OnButtonClick;
		DailyRewardSlot.OnClick -= RefreshSelectedRewardArea;
		AttendCheck.OnAttendCheck -= OnAttendCheck;
	}

	void Start ()
	{
		window.SetActive (false);
		for (int i = 0; i < rewardSlots.Length; i++) {
			// Array order sets the day, element 0 being day 1, so there can be no more slots than
			// rewards.
			rewardSlots [i].SetDay (i + 1);
		}
		RefreshTooltip ();
	}

	void OnButtonClick (Button clickedButton)
	{
		if (clickedButton == openButton) {
			Show ();
		} else if (clickedButton == closeButton) {
			Close ();
		}
	}

	void Show ()
	{
		for (int i = 0; i < rewardSlots.Length; i++) {
			rewardSlots [i].Refresh ();
		}
		RefreshSelectedRewardArea (1);
		WindowManager.OpenWindow (window);
		boxOpenMotion.Play ();
	}

	void Close ()
	{
		WindowManager.CloseWindow (window);
		SkippableInterstitialAd.SkipOrShow ("DEFAULT");
	}

	void RefreshTooltip ()
	{
		tooltip.SetActive (!AttendCheck.IsSameDayVisit ());
	}

	void RefreshSelectedRewardArea (int day)
	{
		DailyRewardConst reward = DailyRewardConst.GetByDay (day);
		selectedRewardName.text = Lang.Get (reward.rewardType.ToString ());
		selectedRewardDesc.text = string.Format ("{0} : {1}", KpLang.Get ("COUNT"), reward.giveCount);
		selectedRewardImage.SetSprite (string.Format ("reward_day_{0}", reward.day));
	}

	void OnAttendCheck (int checkDay)
	{
		KpMusicPlayer.Instance.PlaySound (attendCheckSound);
		rewardSlots [checkDay - 1].Refresh ();
		PlayAttendCheckFx (checkDay);
		ShowAttendCheckToast (checkDay);
		RefreshTooltip ();
	}

	void PlayAttendCheckFx (int checkDay)
	{
		Vector3 pos = rewardSlots [checkDay - 1].transform.position;
		// Places the effect one unit lower on z than the slot.
		pos.z -= 1;
		attendCheckFx.transform.position = pos;
		attendCheckFx.Play ();
	}

	void ShowAttendCheckToast (int checkDay)
	{
		DailyRewardConst reward = DailyRewardConst.GetByDay (checkDay);
		string message = string.Empty;
		// Gold reads as the name plus 1000G, Korean adds a counting word, and other languages use
		// x3.
		if (reward.rewardType == DailyRewardType.GOLD) {
			message = string.Format ("{0} {1}G", reward.RewardName, reward.giveCount);
		} else if (KpLang.IsKorean ()) {
			message = string.Format ("{0} {1}{2}", reward.RewardName, reward.giveCount, KpLang.Get ("THING_UNIT_WORD"));
		} else {
			message = string.Format ("{0} x{1}", reward.RewardName, reward.giveCount);
		}
		KpToast toast = KpToast.GetInstance ();
		// The underscore in the localized message is replaced by the reward text.
		toast.Message = KpLang.Get ("GET_RESULT_ITEM_MESSAGE").Replace ("_", message);
		toast.Show ();
	}
}
