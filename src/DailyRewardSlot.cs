/*
 * One day's button in the reward window. SetDay must run before Refresh or a click, because both
 * read the bound reward. A click raises the static OnClick with the day for every listener.
 */
using System;

using UnityEngine;

public class DailyRewardSlot : MonoBehaviour
{
	public tk2dSprite rewardImage;
	public tk2dSprite attendCheckImage;
	public tk2dTextMesh dayText;
	public CYDAREL.Button button;

	public static event Action<int> OnClick;

	DailyRewardConst reward;

	void OnEnable ()
	{
		button.OnClick += OnButtonClick;
	}

	void OnDisable ()
	{
		button.OnClick -= OnButtonClick;
	}

	public void SetDay (int day)
	{
		reward = DailyRewardConst.GetByDay (day);
	}

	public void Refresh ()
	{
		rewardImage.SetSprite (string.Format ("reward_day_{0}", reward.day));
		dayText.text = string.Format ("Day{0}", reward.day);
		
		int lastAttendCheckDay = AttendCheckDB.ReadLastAttendCheckDay ();
		// After a full cycle, all slots show checked only on the day the last reward was claimed;
		// from the next day they all clear for a new cycle.
		if (lastAttendCheckDay == DailyRewardConst.TotalRewardCount) {
			attendCheckImage.gameObject.SetActive (AttendCheck.IsSameDayVisit ());
		} else {
			attendCheckImage.gameObject.SetActive (reward.day <= lastAttendCheckDay);
		}
	}

	void OnButtonClick (CYDAREL.Button button)
	{
		if (OnClick != null) {
			OnClick (reward.day);
		}
	}
}
