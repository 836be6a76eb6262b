/*
 * One day cell of the attendance window. It shows the reward icon for that day, a check on days
 * already claimed and a bouncing arrow on the day that can be claimed today. When its KpButton is
 * pressed, it passes its reward to OnClick. AttendanceController calls Refresh with the matching
 * reward and subscribes to OnClick. Refresh reads the saved attendance day and date each time, so
 * the cells follow storage. A coroutine runs the arrow bounce, controlled by
 * arrow_animation_running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttendanceButton : MonoBehaviour
{
	public delegate void OnClickDelegate(AttendanceController.AttendanceReward reward);
	public OnClickDelegate OnClick { get; set; }

	public KpButton button;
	public tk2dSprite imageContainer;
	public tk2dSprite rewardImage;
	public tk2dSprite checkIcon;
	public tk2dTextMesh dayText;
	public tk2dSprite arrowIcon;

	private AttendanceController.AttendanceReward reward;

	private static List<AttendanceButton> buttonList = new List<AttendanceButton>();
	private static AttendanceButton todayButton;


	private void OnEnable()
	{
		button.OnButtonClick += OnButtonClick;
	}

	private void OnDisable()
	{
		button.OnButtonClick -= OnButtonClick;

		// A disabled cell's bounce loop is stopped, so the arrow is put back and the flag cleared
		// for the next Refresh to start it again.
		if (arrow_animation_running) arrowIcon.transform.position = arrow_origin_pos;
		arrow_animation_running = false;
	}

	public void Refresh(AttendanceController.AttendanceReward reward)
	{
		this.reward = reward;

		if (reward.RewardType == AttendanceController.AttendanceRewardTypes.GOLD) {
			rewardImage.SetSprite ("attend_gold");
		} else if (reward.RewardType == AttendanceController.AttendanceRewardTypes.MISSILE) {
			rewardImage.SetSprite ("missile");
		} else if (reward.RewardType == AttendanceController.AttendanceRewardTypes.DIGEST_POTION) {
			rewardImage.SetSprite ("digest_potion");
		} else if (reward.RewardType == AttendanceController.AttendanceRewardTypes.EVO_POTION) {
			rewardImage.SetSprite ("evo_potion");
		} else if (reward.RewardType == AttendanceController.AttendanceRewardTypes.ENCHANT_STONE) {
			rewardImage.SetSprite ("icon_enchant_stone");
		} else if (reward.RewardType == AttendanceController.AttendanceRewardTypes.GEM) {
			rewardImage.SetSprite ("icon_gem");
		}
		
		rewardImage.gameObject.ScaleByContainer (imageContainer.gameObject, 0.7f);

		// The saved day wraps to 0 after the last day is claimed. So a 0 with today's date means
		// the full run was just finished, and every cell shows a check. A 0 with an older date
		// means nothing is claimed yet.
		if (AttendanceController.LastAttendDay == 0)
		{
			if (AttendanceController.LastAttendDateTime.Date == System.DateTime.Now.Date)
			{
				checkIcon.gameObject.SetActive(true);
			} else {
				checkIcon.gameObject.SetActive(reward.Day <= AttendanceController.LastAttendDay);
			}
		} else {
			checkIcon.gameObject.SetActive(reward.Day <= AttendanceController.LastAttendDay);
		}

		dayText.text = "day " + reward.Day;

		// Only the cell after the last claimed day can be claimed, and only if nothing was claimed
		// today. For example, with day 2 claimed yesterday, the day 3 cell gets the arrow.
		if (System.DateTime.Now.Date != AttendanceController.LastAttendDateTime.Date && reward.Day == AttendanceController.LastAttendDay + 1)
		{
			todayButton = this;

			arrowIcon.gameObject.SetActive(true);

			if (! arrow_animation_running)
			{
				StartCoroutine(Co_ArrowIconAnimation());
			}
		}
		else {
			// Clearing the flag lets a running bounce finish its current cycle; the coroutine then
			// puts the arrow back.
			arrow_animation_running = false;
			arrowIcon.gameObject.SetActive(false);
		}
	}

	private void OnButtonClick(KpButton b)
	{
		if (OnClick != null)
		{
			OnClick(reward);
		}
	}

	private bool arrow_animation_running;
	private Vector3 arrow_origin_pos;


	/// <summary>
	/// Each loop moves the arrow 0.15 units down over 0.5 s and back over 0.5 s. The flag is
	/// checked once per 1 s cycle.
	/// </summary>
	private IEnumerator Co_ArrowIconAnimation()
	{
		arrow_animation_running = true;

		// The start position is captured once so every bounce returns here and the final reset
		// (or OnDisable) lands on it.
		Vector3 pos = arrow_origin_pos = arrowIcon.transform.position;

		
		while (arrow_animation_running)
		{
			iTween.MoveTo ( 
			               arrowIcon.gameObject 
			               , iTween.Hash ( 
			               	"position"	, new Vector3(pos.x, pos.y - 0.15f, pos.z)
			                , "time" 	, 0.5f 
			                , "easetype", "easeOutQuad")
			               );
			yield return new WaitForSeconds(0.5f);

			iTween.MoveTo ( 
			               arrowIcon.gameObject 
			               , iTween.Hash ( 
			               	"position"	, new Vector3(pos.x, pos.y, pos.z)
			                , "time" 	, 0.5f 
			                , "easetype", "easeOutQuad")
			               );
			yield return new WaitForSeconds(0.5f);
		}

		arrowIcon.transform.position = pos;

		arrow_animation_running = false;
	}

}
