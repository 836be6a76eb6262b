/*
 * xUnit tests for the two attendance screens, the calendar (AttendanceController, whose last day
 * and time are static fields) and the reward box (DailyRewardBox with AttendCheck, whose saves
 * AttendCheckDB holds), plus the setting window's music and sound switches. Calendar and Box wire
 * each screen's objects by hand under the GameTest scene, seed the last claimed day and how many
 * days ago it was, attach a player bar and toast, and activate the scene. The tests then click
 * cells, slots or buttons and check GameDB counts, the saved day and date, check marks, arrows,
 * sounds, effects and toast text. The two screens differ in places: the box keeps day 6 saved
 * after the last claim, pays 1 gem for it and names stones without a count.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AttendanceTests : GameTest
{
	/// <summary>
	/// Indexed by day minus one; Calendar pairs entry i with reward type i + 1.
	/// </summary>
	static readonly int[] Counts = { 1000, 3, 2, 1, 3, 5 };
	KpToast toast;
	UserInformationBar bar;

	/// <summary>
	/// xUnit builds a new instance for each test, so this setup runs before every test.
	/// </summary>
	public AttendanceTests()
	{
		// As after the load scene: the text language and the stage tables the player bar counts.
		CYDAREL.Lang.Init();
		GameConst.MakeConst();
	}

	/// <summary>
	/// The second AudioSource on the music player plays effect sounds (the first plays music), so
	/// its lastPlayed and playCount show which effect ran.
	/// </summary>
	static AudioSource SoundSource { get { return KpMusicPlayer.Instance.GetComponents<AudioSource>()[1]; } }

	/// <summary>
	/// Each call also stores the bar and a fresh default toast in fields, so a test reads toast and
	/// bar after building either screen.
	/// </summary>
	UserInformationBar Bar()
	{
		UserInformationBar b = PlayerBar(Scene);
		toast = DefaultToast(Scene);
		return bar = b;
	}

	/// <summary>The calendar (AttendanceController) with its six cells, rewards 1000 gold, 3 missiles, 2 digest potions, 1 evo potion, 3 stones, 5 gems.</summary>
	AttendanceController Calendar(int lastDay, int daysAgo)
	{
		// The static last day and time are set before the component exists, so they are in place
		// when the scene is activated.
		AttendanceController.LastAttendDay = lastDay;
		AttendanceController.LastAttendDateTime = DateTime.Now.AddDays(-daysAgo);
		AttendanceController c = Add<AttendanceController>(Scene, "Attendance");
		c.userInformationBar = Bar();
		c.windowOpenButon = Button(c.gameObject, "OpenButton");
		c.getTooltip = Go(c.gameObject, "OpenButton/GetTooltip");
		c.window = Go(c.gameObject, "Window");
		c.windowCloseButton = Button(c.window, "CloseButton");
		c.attendanceButtons = new AttendanceButton[6];
		c.rewards = new AttendanceController.AttendanceReward[6];
		for (int i = 0; i < 6; i++)
		{
			KpButton b = Button(c.window, "Day" + (i + 1));
			// Cells are 100 units apart on x, and the claim effect is expected at the claimed
			// cell, 50 units toward the camera: day 3 gives (200, 0, -50).
			b.transform.localPosition = new Vector3(i * 100, 0, 0);
			AttendanceButton cell = c.attendanceButtons[i] = b.gameObject.AddComponent<AttendanceButton>();
			cell.button = b;
			cell.imageContainer = Add<tk2dSprite>(b.gameObject, "Container");
			cell.rewardImage = Add<tk2dSprite>(b.gameObject, "Container/Image");
			cell.checkIcon = Add<tk2dSprite>(b.gameObject, "Check");
			cell.dayText = Text(b.gameObject, "DayText");
			cell.arrowIcon = Add<tk2dSprite>(b.gameObject, "Arrow");
			// For example day 3 is type 3 with count 2, which the first test sees granted as 2
			// Digest Potions.
			c.rewards[i] = new AttendanceController.AttendanceReward { Day = i + 1, RewardType = (AttendanceController.AttendanceRewardTypes)(i + 1), count = Counts[i] };
		}
		c.detailImageContainer = Add<tk2dSprite>(c.window, "Detail/Container");
		c.detailImage = Add<tk2dSprite>(c.window, "Detail/Container/Image");
		c.detailNameText = Text(c.window, "Detail/Name");
		c.detailDescText = Text(c.window, "Detail/Desc");
		c.attendSound = new AudioClip("attend");
		c.attendFx = Add<ParticleSystem>(c.window, "AttendFx");
		Activate(Scene);
		return c;
	}

	/// <summary>The reward box (DailyRewardBox, AttendCheck), its saves written by the scene's AttendCheckTestDBWriter.</summary>
	DailyRewardBox Box(int lastDay, int daysAgo)
	{
		// The writer seeds the saves only when test is set and the app is in test mode; the date
		// is written as invariant yyyy/MM/dd HH:mm:ss so it does not depend on the machine's
		// culture.
		AttendCheckTestDBWriter writer = Add<AttendCheckTestDBWriter>(Scene, "AttendCheckTestDBWriter");
		writer.test = true;
		writer.lastAttendCheckDay = lastDay;
		writer.lastAttendCheckDateTime = DateTime.Now.AddDays(-daysAgo).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		Add<AttendCheck>(Scene, "AttendCheck").userInformationBar = Bar();
		DailyRewardBox box = Add<DailyRewardBox>(Scene, "DailyRewardBox");
		box.openButton = Add<CYDAREL.Button>(box.gameObject, "OpenButton");
		box.tooltip = Go(box.gameObject, "OpenButton/Tooltip");
		box.window = Go(box.gameObject, "Window");
		box.closeButton = Add<CYDAREL.Button>(box.window, "CloseButton");
		box.boxOpenMotion = box.window.AddComponent<CYDAREL.UIActiveMotionScale>();
		box.boxOpenMotion.target = box.window;
		box.rewardSlots = new DailyRewardSlot[6];
		for (int i = 0; i < 6; i++)
		{
			DailyRewardSlot slot = box.rewardSlots[i] = Add<DailyRewardSlot>(box.window, "Slot" + (i + 1));
			// Slots are one world unit apart on x at y 1; the claim effect is expected at the
			// claimed slot, one unit toward the camera: slot 2 gives (1, 1, -1).
			slot.transform.position = new Vector3(i, 1, 0);
			slot.button = slot.gameObject.AddComponent<CYDAREL.Button>();
			slot.rewardImage = Add<tk2dSprite>(slot.gameObject, "Image");
			slot.attendCheckImage = Add<tk2dSprite>(slot.gameObject, "Check");
			slot.dayText = Text(slot.gameObject, "DayText");
		}
		box.selectedRewardImage = Add<tk2dSprite>(box.window, "Selected/Image");
		box.selectedRewardName = Text(box.window, "Selected/Name");
		box.selectedRewardDesc = Text(box.window, "Selected/Desc");
		box.attendCheckFx = Add<ParticleSystem>(box.window, "AttendCheckFx");
		box.attendCheckSound = "attend_check";
		Activate(Scene);
		return box;
	}

	/// <summary>
	/// Whether each day's check mark is shown, compared with Upto(n), which marks the first n days
	/// as claimed; Upto(0) is all false.
	/// </summary>
	static bool[] Checks(AttendanceController c) { return Array.ConvertAll(c.attendanceButtons, b => b.checkIcon.gameObject.activeSelf); }
	static bool[] Checks(DailyRewardBox box) { return Array.ConvertAll(box.rewardSlots, s => s.attendCheckImage.gameObject.activeSelf); }
	static bool[] Upto(int n) { bool[] a = new bool[6]; for (int i = 0; i < n; i++) a[i] = true; return a; }

	[Fact]
	public void ClaimingTheNextCalendarDayGrantsItSavesTheDayAndTellsThePlayer()
	{
		// Day 2 was claimed yesterday, so day 3 is due: only its arrow shows, and the detail
		// already shows its digest potion before any click.
		int potions = GameDB.DigestPotionCount;
		AttendanceController c = Calendar(2, 1);
		Assert.True(c.getTooltip.activeSelf);
		Assert.False(c.window.activeSelf);

		Click(c.windowOpenButon);
		Assert.True(c.window.activeSelf);
		Assert.Same(c.window, KpWindowOpenListener.GetOpenedWindow());
		Assert.Equal("day 4", c.attendanceButtons[3].dayText.text);
		Assert.Equal("evo_potion", c.attendanceButtons[3].rewardImage.spriteName);
		Assert.Equal(Upto(2), Checks(c));
		Assert.Equal(new[] { false, false, true, false, false, false }, Array.ConvertAll(c.attendanceButtons, b => b.arrowIcon.gameObject.activeSelf));
		Assert.Equal("Digest Potion", c.detailNameText.text);
		Assert.Equal("digest_potion", c.detailImage.spriteName);

		InCulture("th-TH", () => Click(c.attendanceButtons[2])); // claimed on a Thai device, read after a change of language
		Assert.Equal(potions + 2, GameDB.DigestPotionCount);
		Assert.Equal(3, AttendanceController.LastAttendDay);
		Assert.Equal(DateTime.Today, AttendanceController.LastAttendDateTime.Date);
		Assert.Equal(Upto(3), Checks(c));
		Assert.False(c.attendanceButtons[2].arrowIcon.gameObject.activeSelf);
		Assert.Same(c.attendSound, SoundSource.lastPlayed);
		Assert.Equal(10, c.attendFx.emitCount);
		Assert.Equal(new Vector3(200, 0, -50), c.attendFx.transform.localPosition);
		Assert.Equal(KpExtendedInteger.ToCommaString(GameDB.GoldCount), bar.goldText.text);
		Assert.True(toast.view.activeSelf);
		Assert.Equal("You got 2 Digest Potion!", toast.Message);
		Assert.False(c.getTooltip.activeSelf);
		// The analytics event is named after GameDB.GameVisitDay, not after the claimed calendar
		// day.
		Assert.Contains("AttendCheck:Day" + GameDB.GameVisitDay, GA.Events);

		Click(c.windowCloseButton);
		Assert.False(c.window.activeSelf);
		Assert.Equal(1, AdmobAd.LoadCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClickingTheNextRewardBoxSlotGrantsItSavesTheDayAndTellsThePlayer()
	{
		int missiles = GameDB.MissileCount;
		// Day 1 was claimed yesterday, so day 2 (3 missiles) is due; until the click the selection
		// shows day 1's gold.
		DailyRewardBox box = Box(1, 1);
		Assert.True(box.tooltip.activeSelf);

		Click(box.openButton);
		Engine.Step();
		Assert.True(box.window.activeSelf);
		Assert.Same(box.window, KpWindowOpenListener.GetOpenedWindow());
		Assert.Equal("Day2", box.rewardSlots[1].dayText.text);
		Assert.Equal(Upto(1), Checks(box));
		Assert.Equal("Gold", box.selectedRewardName.text);
		Assert.Equal("Count : 1000", box.selectedRewardDesc.text);

		InCulture("th-TH", () => Click(box.rewardSlots[1])); // claimed on a Thai device, read after a change of language
		Assert.Equal("Missile", box.selectedRewardName.text);
		Assert.Equal(missiles + 3, GameDB.MissileCount);
		Assert.Equal(2, AttendCheckDB.ReadLastAttendCheckDay());
		Assert.Equal(DateTime.Today, AttendCheckDB.ReadLastAttendCheckDateTime().Date);
		Assert.Equal(Upto(2), Checks(box));
		// The box plays its sound by name under Audio/, while the calendar plays its AudioClip
		// object.
		Assert.Equal("Audio/attend_check", SoundSource.lastPlayed.name);
		Assert.Equal(1, box.attendCheckFx.playCount);
		Assert.Equal(new Vector3(1, 1, -1), box.attendCheckFx.transform.position);
		Assert.True(toast.view.activeSelf);
		Assert.Equal("You got Missile x3!", toast.Message);
		Assert.False(box.tooltip.activeSelf);

		Click(box.closeButton);
		Assert.False(box.window.activeSelf);
		Assert.Equal(1, AdmobAd.LoadCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheTestWriterLeavesTheSavesAloneOutsideTestMode()
	{
		// Outside test mode the writer stores nothing: the day reads 0, the date reads its fixed
		// default, and the tooltip still invites a claim.
		AppInfo.IS_TEST_MODE = false;
		DailyRewardBox box = Box(3, 0);

		Assert.Equal(0, AttendCheckDB.ReadLastAttendCheckDay());
		Assert.Equal(new DateTime(2000, 1, 1), AttendCheckDB.ReadLastAttendCheckDateTime());
		Assert.True(box.tooltip.activeSelf);
	}

	[Theory]
	[InlineData(false, 0, 3)]
	[InlineData(false, 1, 5)]
	[InlineData(true, 0, 3)]
	[InlineData(true, 1, 5)]
	public void AClaimIsRefusedTheSameDayOrOutOfSequenceAndOnlyShowsTheReward(bool rewardBox, int daysAgo, int clickDay)
	{
		// Day 2 is the last claim. Zero days ago means today is already claimed, so even day 3 is
		// refused; one day ago makes day 3 due, so day 5 is out of sequence. Either way nothing is
		// granted, the saved day and date stay, no toast shows, and only the clicked reward is
		// displayed.
		int stones = GameDB.EnchantStoneCount, potions = GameDB.DigestPotionCount;
		tk2dTextMesh name;
		if (rewardBox)
		{
			DailyRewardBox box = Box(2, daysAgo);
			Click(box.openButton);
			Click(box.rewardSlots[clickDay - 1]);
			Assert.Equal(2, AttendCheckDB.ReadLastAttendCheckDay());
			Assert.Equal(Upto(2), Checks(box));
			// The tooltip stays shown only when a claim is still due, that is when the last claim
			// was a day ago.
			Assert.Equal(daysAgo == 1, box.tooltip.activeSelf);
			name = box.selectedRewardName;
		}
		else
		{
			AttendanceController c = Calendar(2, daysAgo);
			Click(c.windowOpenButon);
			Click(c.attendanceButtons[clickDay - 1]);
			Assert.Equal(2, AttendanceController.LastAttendDay);
			Assert.Equal(Upto(2), Checks(c));
			Assert.Equal(daysAgo == 1, c.getTooltip.activeSelf);
			name = c.detailNameText;
		}
		// For stones the calendar's detail adds " x3" while the box shows the name alone.
		Assert.Equal(clickDay == 3 ? "Digest Potion" : "Enchant Stone" + (rewardBox ? "" : " x3"), name.text);
		Assert.Equal(stones, GameDB.EnchantStoneCount);
		Assert.Equal(potions, GameDB.DigestPotionCount);
		Assert.Equal(DateTime.Today.AddDays(-daysAgo), (rewardBox ? AttendCheckDB.ReadLastAttendCheckDateTime() : AttendanceController.LastAttendDateTime).Date);
		Assert.False(toast.view.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheCalendarCycleWrapsAfterDaySixAndDayOneOpensTheNextDay()
	{
		int gems = GameDB.GemCount, gold = GameDB.GoldCount;
		// Claiming day 6 pays 5 gems and resets the calendar's day to 0 at once, while all six
		// checks stay shown until the window is reopened.
		AttendanceController c = Calendar(5, 1);
		Click(c.windowOpenButon);
		Click(c.attendanceButtons[5]);
		Assert.Equal(gems + 5, GameDB.GemCount);
		Assert.Equal(0, AttendanceController.LastAttendDay);
		Assert.Equal(Upto(6), Checks(c));

		// Making the last claim a day old and reopening clears the checks and puts the arrow on
		// day 1, which then pays 1000 gold and saves day 1.
		AttendanceController.LastAttendDateTime = DateTime.Now.AddDays(-1);
		Click(c.windowCloseButton);
		Click(c.windowOpenButon);
		Assert.Equal(Upto(0), Checks(c));
		Assert.True(c.attendanceButtons[0].arrowIcon.gameObject.activeSelf);
		Click(c.attendanceButtons[0]);
		Assert.Equal(gold + 1000, GameDB.GoldCount);
		Assert.Equal(1, AttendanceController.LastAttendDay);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheRewardBoxCycleWrapsAfterDaySixAndDayOneOpensTheNextDay()
	{
		int gems = GameDB.GemCount, gold = GameDB.GoldCount;
		// The box saves day 6 and pays 1 gem, and reopening the same day still shows all six
		// checks; only once the saved date is a day old does reopening clear them and let day 1
		// pay 1000 gold.
		DailyRewardBox box = Box(5, 1);
		Click(box.openButton);
		Click(box.rewardSlots[5]);
		Assert.Equal(gems + 1, GameDB.GemCount);
		Assert.Equal(6, AttendCheckDB.ReadLastAttendCheckDay());
		Click(box.closeButton);
		Click(box.openButton);
		Assert.Equal(Upto(6), Checks(box));

		AttendCheckDB.WriteLastAttendCheckDateTime(DateTime.Now.AddDays(-1));
		Click(box.closeButton);
		Click(box.openButton);
		Assert.Equal(Upto(0), Checks(box));
		Click(box.rewardSlots[0]);
		Assert.Equal(gold + 1000, GameDB.GoldCount);
		Assert.Equal(1, AttendCheckDB.ReadLastAttendCheckDay());
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(false, SystemLanguage.Korean, 3, "소화제 2개 획득!")]
	[InlineData(false, SystemLanguage.Korean, 1, "골드 1000G 획득!")]
	[InlineData(true, SystemLanguage.Korean, 2, "미사일 3개 획득!")]
	[InlineData(true, SystemLanguage.French, 1, "You got Gold 1000G!")]
	public void TheClaimToastUsesTheLanguagesWording(bool rewardBox, SystemLanguage language, int day, string message)
	{
		// Lang.Init is run again after the language changes so the wording follows it; French is
		// expected to give the English text. Each case seeds the day before, a day ago, so the
		// clicked day is due.
		Engine.SystemLanguage = language;
		CYDAREL.Lang.Init();
		if (rewardBox)
		{
			DailyRewardBox box = Box(day - 1, 1);
			Click(box.openButton);
			Click(box.rewardSlots[day - 1]);
		}
		else
		{
			AttendanceController c = Calendar(day - 1, 1);
			Click(c.windowOpenButon);
			Click(c.attendanceButtons[day - 1]);
		}
		Assert.Equal(message, toast.Message);
	}

	[Fact]
	public void TheSettingButtonsFlipTheSavedMusicAndSoundAndTheirLabels()
	{
		// The first AudioSource on the music player plays the music, so isPlaying shows whether
		// music is on.
		AudioSource music = KpMusicPlayer.Instance.GetComponents<AudioSource>()[0];
		KpMusicPlayer.Instance.PlayMusic(new AudioClip("bgm"), true);
		SettingWindow s = Add<SettingWindow>(Scene, "SettingWindow");
		s.settingButton = Button(s.gameObject, "SettingButton");
		s.window = Go(s.gameObject, "Window");
		s.window.SetActive(false);
		s.musicButton = Button(s.window, "MusicButton");
		s.soundButton = Button(s.window, "SoundButton");
		s.musicOnText = Go(s.window, "MusicButton/On");
		s.musicOffText = Go(s.window, "MusicButton/Off");
		s.soundOnText = Go(s.window, "SoundButton/On");
		s.soundOffText = Go(s.window, "SoundButton/Off");
		Activate(Scene);

		Click(s.settingButton);
		Assert.True(s.window.activeSelf);
		Assert.Same(s.window, KpWindowOpenListener.GetOpenedWindow());
		Assert.True(s.musicOnText.activeSelf && !s.musicOffText.activeSelf && s.soundOnText.activeSelf && !s.soundOffText.activeSelf);

		Click(s.musicButton);
		Assert.False(KpMusicPlayer.Instance.MusicOn);
		Assert.False(music.isPlaying);
		Assert.True(!s.musicOnText.activeSelf && s.musicOffText.activeSelf);

		Click(s.soundButton);
		// The sound switch is saved as the kp_sound_on flag, read here with true as its default.
		Assert.False(CYDAREL.DB.ReadBool("kp_sound_on", true));
		Assert.True(!s.soundOnText.activeSelf && s.soundOffText.activeSelf);
		// With sound off, turning music back on plays no effect sound; once sound is on again, the
		// next music click plays exactly one.
		int sounds = SoundSource.playCount;
		Click(s.musicButton);
		Assert.Equal(sounds, SoundSource.playCount);
		Assert.True(KpMusicPlayer.Instance.MusicOn);
		Assert.True(music.isPlaying);

		Click(s.soundButton);
		Click(s.musicButton);
		Assert.True(s.soundOnText.activeSelf && !s.soundOffText.activeSelf);
		Assert.Equal(sounds + 1, SoundSource.playCount);
		Assert.Empty(Engine.Exceptions);
	}
}
