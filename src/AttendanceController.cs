/*
 * Runs the daily attendance reward: a window of day cells, a detail panel for the selected reward,
 * and a tooltip shown while today's reward is unclaimed. Progress is kept in KpDB as the last
 * claimed day and the date of that claim, through two static properties that AttendanceButton also
 * reads. Clicking a cell shows its detail, and grants the reward only if it is the next day and
 * the last claim was on an earlier date. Granting adds to a GameDB count, advances both saved
 * values, then refreshes the cells, info bar, toast and tooltip.
 */
using UnityEngine;
using System;
using System.Globalization;

public class AttendanceController : MonoBehaviour
{
	#region Types
	/// <summary>
	/// Explicit values keep rewards serialized in the inspector tied to the same type if members
	/// are reordered.
	/// </summary>
	public enum AttendanceRewardTypes
	{
		GOLD = 1,
		MISSILE = 2,
		DIGEST_POTION = 3,
		EVO_POTION = 4,
		ENCHANT_STONE = 5,
		GEM = 6
	};

	[System.Serializable] 
	public class AttendanceReward
	{
		public int Day;
		public AttendanceRewardTypes RewardType;
		/// <summary>
		/// Public so the inspector can set it; other code reads it through Count.
		/// </summary>
		public int count;
		public int Count
		{
			get { return count; }
		}
	};
	#endregion

	public UserInformationBar userInformationBar;
	public KpButton windowOpenButon;
	public KpButton windowCloseButton;
	public GameObject getTooltip;

	public GameObject window;
	public AttendanceButton[] attendanceButtons;
	public tk2dSprite detailImageContainer;
	public tk2dSprite detailImage;
	public tk2dTextMesh detailNameText;
	public tk2dTextMesh detailDescText;

	public AudioClip attendSound;
	public ParticleSystem attendFx;
	public AttendanceReward[] rewards;

	[Header("Test")]
	public bool testMode;
	public int testLastAttendDay;
	[Tooltip("format=2000/01/01 00:00:00")]
	public string testLastAttendDateTimeString;

	public static int LastAttendDay 
	{
		get { return KpDB.ReadInt("last_attend_day", 0); }
		set 
		{ 
			// Writing 6 or more stores 0, so after the sixth claim the next claimable day is day 1
			// again.
			if (value >= 6) value = 0;
			KpDB.Write("last_attend_day", value);

			KpLog.DEPRECATED_Info("*** Attend Day " + value);
		}
	}

	public static DateTime LastAttendDateTime
	{
		get
		{
			string dt = KpDB.ReadString("last_attend_datetime");
			if (dt != null && dt.Length > 0)
			{
				// A value an older version saved in the device's culture is read in that culture.
				DateTime saved;
				return DateTime.TryParse(dt, CultureInfo.InvariantCulture, DateTimeStyles.None, out saved) ? saved : DateTime.Parse(dt);
			} 
			else
			{
				// With no saved value, a fixed old date is returned, so a first launch counts as
				// not yet attended today.
				return DateTime.Parse("2000/01/01 00:00:00", CultureInfo.InvariantCulture);
			}
		}
		// This is written with the invariant culture's short date and long time formats, and the
		// getter parses it back with that culture, so a new device language reads it the same.
		set
		{
			string date = value.ToString("d", CultureInfo.InvariantCulture);
			string time = value.ToString("T", CultureInfo.InvariantCulture);
			KpDB.Write("last_attend_datetime", date + " " + time);

			KpLog.DEPRECATED_Info("*** Attend DateTime : " + date + " " + time);
		}
	}

	#region Unity base methods

	private void OnEnable()
	{
		windowOpenButon.OnButtonClick += OnWindowOpenButtonClick;
		windowCloseButton.OnButtonClick += OnWindowCloseButtonClick;

		for (int i = 0; i < attendanceButtons.Length; i++)
		{
			attendanceButtons[i].OnClick += OnAttendanceButtonClick;
		}
	}

	private void OnDisable()
	{
		windowOpenButon.OnButtonClick -= OnWindowOpenButtonClick;
		windowCloseButton.OnButtonClick -= OnWindowCloseButtonClick;

		for (int i = 0; i < attendanceButtons.Length; i++) 
		{
			attendanceButtons[i].OnClick -= OnAttendanceButtonClick;
		}
	}

	private void Start()
	{
		// Saved progress is overridden only when both the app-level test flag and this component's
		// flag are on. The test string is parsed in the device culture.
		if (AppInfo.IS_TEST_MODE && testMode)
		{
			LastAttendDay = testLastAttendDay;
			LastAttendDateTime = DateTime.Parse(testLastAttendDateTimeString);
		}

		window.SetActive(false);

		RefreshTooltip();
	}

	private void RefreshTooltip()
	{
		bool show_tooltip = ! LastAttendDateTime.IsSameDay(System.DateTime.Now);

		getTooltip.SetActive(show_tooltip);
	}

	#endregion

	#region UI Setting to current game state methods

	private void RefreshCheckButtonUI()
	{
		for (int i = 0; i < attendanceButtons.Length; i++) 
		{
			// Cells and rewards are paired by index, so rewards needs at least as many entries as
			// attendanceButtons.
			attendanceButtons[i].Refresh(rewards[i]);
		}
	}

	private void RefreshDetailUI(AttendanceReward reward)
	{
		if (reward.RewardType == AttendanceRewardTypes.GOLD) 
		{
			detailImage.SetSprite("attend_gold");

			detailNameText.text = KpLang.Get("GOLD");
			detailDescText.text = reward.Count + " " + KpLang.Get("GOLD");
		} 
		else if (reward.RewardType == AttendanceRewardTypes.MISSILE) 
		{
			detailImage.SetSprite("missile");

			detailNameText.text = KpLang.Get("MISSILE") + " x" + reward.Count;
			detailDescText.text = KpLang.Get("MISSILE_DESC");
		} 
		else if (reward.RewardType == AttendanceRewardTypes.DIGEST_POTION) 
		{
			detailImage.SetSprite("digest_potion");

			detailNameText.text = KpLang.Get("DIGEST_POTION");
			detailDescText.text = KpLang.Get("DIGEST_POTION_DESC");
		} 
		else if (reward.RewardType == AttendanceRewardTypes.EVO_POTION) 
		{
			detailImage.SetSprite("evo_potion");

			detailNameText.text = KpLang.Get("EVO_POTION");
			detailDescText.text = KpLang.Get("EVO_POTION_DESC");
		} 
		else if (reward.RewardType == AttendanceRewardTypes.ENCHANT_STONE) 
		{
			detailImage.SetSprite("icon_enchant_stone");

			detailNameText.text = KpLang.Get("ENCHANT_STONE") + " x" + reward.Count;
			detailDescText.text = KpLang.Get("ENCHANT_STONE_DESC");
		} 
		else if (reward.RewardType == AttendanceRewardTypes.GEM) 
		{
			detailImage.SetSprite("icon_gem");

			detailNameText.text = KpLang.Get("GEM");
			detailDescText.text = reward.Count + " " + KpLang.Get("GEM");
		}

		detailImage.gameObject.ScaleByContainer(detailImageContainer.gameObject, 0.7f);
	}

	#endregion

	#region Event callback methods

	private void ShowWindow()
	{
		window.SetActive(true);
		KpWindowOpenListener.AddWindow(window);

		RefreshCheckButtonUI();

		// If rewards are listed in day order from day 1, this index is the next day to claim. For
		// example, after two claims it is rewards[2], the day 3 reward.
		AttendanceReward reward = rewards[LastAttendDay];
		RefreshDetailUI(reward);
	}

	private void OnWindowOpenButtonClick(KpButton button)
	{
		ShowWindow();
	}

	private void OnWindowCloseButtonClick(KpButton button)
	{
		CYDAREL.SkippableInterstitialAd.SkipOrShow("DEFAULT");
		window.SetActive(false);
	}
	
	private void OnAttendanceButtonClick(AttendanceReward reward)
	{
		RefreshDetailUI(reward);

		// Cells that are not the next day are ignored. Repeat taps on today's cell are also
		// ignored, because the date check below fails once today's claim is saved.
		if (reward.Day == LastAttendDay + 1) 
		{
			if (LastAttendDateTime.Date < DateTime.Now.Date)
			{
				KpMusicPlayer.Instance.PlaySound(attendSound);
				
				// Day is 1-based and the cell array is 0-based. The burst is placed on the claimed
				// cell with its local z reduced by 50.
				Vector3 pos = attendanceButtons[reward.Day - 1].transform.localPosition;
				pos.z -= 50.0f;
				attendFx.transform.localPosition = pos;
				attendFx.Emit(10);

				if (reward.RewardType == AttendanceRewardTypes.GOLD)
				{
					GameDB.GoldCount += reward.Count;
				} 
				else if (reward.RewardType == AttendanceRewardTypes.MISSILE) 
				{
					GameDB.MissileCount += reward.Count;
				} 
				else if (reward.RewardType == AttendanceRewardTypes.DIGEST_POTION) 
				{
					GameDB.DigestPotionCount += reward.Count;
				} 
				else if (reward.RewardType == AttendanceRewardTypes.EVO_POTION) 
				{
					GameDB.EvoPotionCount += reward.Count;
				} 
				else if (reward.RewardType == AttendanceRewardTypes.ENCHANT_STONE) 
				{
					GameDB.EnchantStoneCount += reward.Count;
				} 
				else if (reward.RewardType == AttendanceRewardTypes.GEM) 
				{
					GameDB.GemCount += reward.Count;
				}

				// This goes through the setter, so claiming day 6 stores 0. Saving the current
				// time then blocks a second claim until the date changes.
				LastAttendDay++;
				LastAttendDateTime = DateTime.Now;

				RefreshCheckButtonUI();
				userInformationBar.Refresh();
				
				string rewardTypeString = KpLang.Get(reward.RewardType.ToString());
				string message = string.Empty;
				// Gold reads as type, count and G. Other types read as type, count and a unit word
				// in Korean, or as count then type otherwise. The text replaces each underscore in
				// the localized result message.
				if (reward.RewardType == AttendanceRewardTypes.GOLD)
				{
					message += rewardTypeString + " " + reward.Count + "G";
				}
				else {
					message += KpLang.IsKorean() ? rewardTypeString + " " + reward.Count + KpLang.Get("THING_UNIT_WORD")
												 : reward.Count + " " + rewardTypeString;
				}
				
				KpToast toast = KpToast.GetInstance();
				toast.Message = KpLang.Get("GET_RESULT_ITEM_MESSAGE").Replace("_", message);
				toast.Show();

				RefreshTooltip();

				// The analytics event is named with GameVisitDay, not with the attendance day just
				// claimed.
				GA.API.Design.NewEvent("AttendCheck:Day" + GameDB.GameVisitDay);
			}
		}
	}

	#endregion
}
