/*
 * Grants the daily attendance reward when a reward slot is clicked. GiveReward listens to
 * DailyRewardSlot.OnClick while this object is enabled. It accepts only the first visit of a
 * calendar day, and only the slot right after the stored last day. It then adds the reward to
 * GameDB, stores the day and the current time through AttendCheckDB, refreshes the user bar, and
 * raises OnAttendCheck so DailyRewardBox can play its feedback.
 */
using System;

using UnityEngine;

using CYDAREL;

public class AttendCheck : MonoBehaviour
{
	public UserInformationBar userInformationBar;

	public static event Action<int> OnAttendCheck;

	void OnEnable ()
	{
		DailyRewardSlot.OnClick += GiveReward;
	}

	void OnDisable ()
	{
		DailyRewardSlot.OnClick -= GiveReward;
	}

	void GiveReward (int selectedDay)
	{
		if (!IsSameDayVisit ()) {
			int lastAttendDay = AttendCheckDB.ReadLastAttendCheckDay ();
			// After the last reward of the cycle is taken, the cycle restarts: a stored day equal
			// to TotalRewardCount counts as 0, so only day 1 is accepted next.
			if (lastAttendDay == DailyRewardConst.TotalRewardCount) {
				lastAttendDay = 0;
			}
			// Clicks on any other slot do nothing; e.g. a stored 2 accepts only slot 3.
			if (lastAttendDay + 1 == selectedDay) {
				WriteReward (selectedDay);
				AttendCheckDB.WriteLastAttendCheckDay (selectedDay);
				AttendCheckDB.WriteLastAttendCheckDateTime (DateTime.Now);
				userInformationBar.Refresh ();
				
				if (OnAttendCheck != null) {
					OnAttendCheck (selectedDay);
				}
			}
		}
	}

	void WriteReward (int day)
	{
		DailyRewardConst reward = DailyRewardConst.GetByDay (day);
		switch (reward.rewardType) {
		case DailyRewardType.GOLD:
			GameDB.GoldCount += reward.giveCount;
			break;

		case DailyRewardType.MISSILE:
			GameDB.MissileCount += reward.giveCount;
			break;

		case DailyRewardType.DIGEST_POTION:
			GameDB.DigestPotionCount += reward.giveCount;
			break;

		case DailyRewardType.EVO_POTION:
			GameDB.EvoPotionCount += reward.giveCount;
			break;

		case DailyRewardType.ENCHANT_STONE:
			GameDB.EnchantStoneCount += reward.giveCount;
			break;

		case DailyRewardType.GEM:
			GameDB.GemCount += reward.giveCount;
			break;
		}
	}

	public static bool IsSameDayVisit ()
	{
		DateTime lastAttendDateTime = AttendCheckDB.ReadLastAttendCheckDateTime ();
		DateTime nowDateTime = DateTime.Now;
		return lastAttendDateTime.IsSameDay (nowDateTime);
	}
}
