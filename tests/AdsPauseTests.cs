/*
 * xUnit tests that drive the game's ad limits, interstitial skip counts, pause key, load report,
 * reward simulation and ZDatabase example through the Engine host of the GameTest base. Each test
 * builds objects or saves, then clicks, presses keys or steps frames, and checks dialogs, provider
 * counters, log lines, GUI labels and stored values. The ad tests share the comma-separated play
 * times saved under unity_ad_played_times and the counters kept by Advertisement and AdmobAd.
 * xUnit calls Dispose after each test, so any script exception the engine caught fails that test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYDAREL;
using UnityEngine;
using Xunit;

public class AdsPauseTests : GameTest, IDisposable
{
	/// <summary>Script exceptions are caught like Unity does; none may occur.</summary>
	public void Dispose() { Assert.Empty(Engine.Exceptions); }

	/// <summary>The "DefaultGUI/Default_OkDialog" prefab: a hidden window with two message lines, an OK button and a background.</summary>
	static void RegisterOkDialogPrefab()
	{
		// The dialog's title and message texts become messageTexts[0] and [1], which the ad test
		// reads for the title and for the failure or wait text.
		GameObject root = new GameObject("Default_OkDialog");
		root.SetActive(false);
		OkDialog dialog = root.AddComponent<OkDialog>();
		dialog.window = Go(root, "Window");
		dialog.messageTexts = new[] { Text(dialog.window, "Title"), Text(dialog.window, "Message") };
		CYDAREL.Button ok = Add<CYDAREL.Button>(dialog.window, "OkButton");
		ok.buttonName = Text(ok.gameObject, "Name");
		dialog.dialogButtons = new[] { ok };
		dialog.dialogBackgroundButton = Add<CYDAREL.Button>(dialog.window, "Background");
		dialog.windowDiableEventListener = dialog.window.AddComponent<DisableEventListener>();
		Engine.RegisterResource(GlobalEnvironment.DEFAULT_OK_DIALOG_PREFAB, root);
		root.SetActive(true);
	}

	/// <summary>
	/// Each comma-separated entry is one stored ad play; its last space-separated part is the time
	/// of day.
	/// </summary>
	static string[] StoredPlayTimes { get { return CYDAREL.DB.ReadString("unity_ad_played_times").Split(','); } }

	[Fact]
	public void LimitedAdPlaysOnlyWhenReadyAndOutsideTheDeveloperCoolDown()
	{
		RegisterOkDialogPrefab();
		Activate(Scene);
		int finished = 0;

		// Before UnityAd.Init the ad is not ready, so Play opens the OK dialog with the
		// request-failure message and never calls back.
		LimitedUnityAdPlayer.Play(() => finished++);
		OkDialog dialog = Default_OkDialog.Get();
		Assert.True(dialog.window.activeSelf);
		Assert.Equal(Lang.Get("UNITY_AD_REQUEST_FAIL_MSG"), dialog.messageTexts[1].text);
		Assert.Equal(0, finished);
		dialog.dialogButtons[0].GetComponent<tk2dUIItem>().SimulateClick();
		Assert.False(dialog.window.activeSelf);

		// After Init two plays both finish, each stores one play time, and the dialog stays
		// hidden.
		UnityAd.Init();
		LimitedUnityAdPlayer.Play(() => finished++);
		LimitedUnityAdPlayer.Play(() => finished++);
		Assert.Equal(2, finished);
		Assert.Equal(2, StoredPlayTimes.Length);
		Assert.False(dialog.window.activeSelf);

		// A third play inside the cool-down is refused: the callback and provider show counts stay
		// at 2, and the dialog shows the ad title and the wait.
		LimitedUnityAdPlayer.Play(() => finished++);
		Assert.Equal(2, finished);
		Assert.Equal(2, UnityEngine.Advertisements.Advertisement.ShowCount);
		Assert.True(dialog.window.activeSelf);
		Assert.Equal(Lang.Get("UNITY_AD_TITLE"), dialog.messageTexts[0].text);
		// The underscore in the wait string is replaced by minutes:seconds; 0:10 and 0:09 are both
		// accepted because a second may pass between the stored play and this check.
		Assert.Contains(dialog.messageTexts[1].text, new[] { "0:10", "0:09" }.Select(t => Lang.Get("MINUTE_AFTER_CAN_WATCH_AD").Replace("_", t)));
		dialog.dialogBackgroundButton.GetComponent<tk2dUIItem>().SimulateClick();
		// With the provider marked uninitialised, the failure message wins over the cool-down
		// text, although the recent plays are still stored.
		UnityEngine.Advertisements.Advertisement.isInitialized = false;
		LimitedUnityAdPlayer.Play(() => finished++);
		Assert.Equal(Lang.Get("UNITY_AD_REQUEST_FAIL_MSG"), dialog.messageTexts[1].text);
	}

	[Fact]
	public void AdLimitsCapProviderPlaysAndPlaysInsideTheCoolTimeAndKeepOnlyTheNewestTimes()
	{
		UnityAd.Init();
		// Four provider plays stay inside the provider limit; the fifth reaches it, so
		// CheckProviderPlayLimit turns false.
		for (int i = 0; i < 4; i++)
			UnityAd.Play(null);
		Assert.True(UnityAdLimit.CheckProviderPlayLimit());
		UnityAd.Play(null);
		Assert.False(UnityAdLimit.CheckProviderPlayLimit());

		DateTime now = DateTime.Now;
		// Plays 30 s and 3 s ago still allow another play and leave no cool time.
		UnityAdLimit.WritePlayTime(now.AddSeconds(-30));
		UnityAdLimit.WritePlayTime(now.AddSeconds(-3));
		Assert.True(UnityAdLimit.CheckDeveloperPlayLimit());
		Assert.Equal(0, UnityAdLimit.GetRemainCoolTime());

		// Written in one culture, read after the device's culture changed.
		InCulture("ko-KR", () => {
			UnityAdLimit.WritePlayTime(now.AddSeconds(-5));
			UnityAdLimit.WritePlayTime(now.AddSeconds(-2));
		});
		InCulture("en-US", () => {
			Assert.False(UnityAdLimit.CheckDeveloperPlayLimit());
			// Counted from the older of the two plays in the window.
			Assert.InRange(UnityAdLimit.GetRemainCoolTime(), 4, 5);
			// Four times were written, yet only the two newest remain, the one from 5 s ago first;
			// its time of day is compared as invariant HH:mm:ss.
			Assert.Equal(2, StoredPlayTimes.Length);
			Assert.Equal(now.AddSeconds(-5).ToString("HH:mm:ss", CultureInfo.InvariantCulture), StoredPlayTimes[0].Split(' ').Last());
		});
	}

	[Theory]
	[InlineData("DEFAULT", 3)]
	[InlineData("TAMAGO", 5)]
	public void InterstitialShowsOnceTheZonesSkipCountIsReachedThenCountsAgain(string zone, int showingCall)
	{
		// DEFAULT shows on its third call and TAMAGO on its fifth; every earlier call skips, and
		// one ad stays loaded until the show.
		SkippableInterstitialAd.Init();
		List<bool> results = new List<bool>();
		for (int i = 1; i <= showingCall; i++)
		{
			results.Add(SkippableInterstitialAd.SkipOrShow(zone));
			Assert.Equal(1, AdmobAd.LoadCount);
			Assert.Equal(i == showingCall ? 1 : 0, AdmobAd.ShowCount);
		}
		Assert.Equal(Enumerable.Range(1, showingCall).Select(i => i == showingCall), results);
		// The call after the show skips again as the count restarts, and by then a second ad has
		// been loaded.
		Assert.False(SkippableInterstitialAd.SkipOrShow(zone));
		Assert.Equal(2, AdmobAd.LoadCount);
	}

	[Fact]
	public void InterstitialNotLoadedWhenDueIsLoadedInsteadOfShown()
	{
		// Without Init no ad is ready when DEFAULT's count is reached: nothing is shown,
		// SkipCountCheck still reports the count reached, and two loads have been requested.
		for (int i = 0; i < 3; i++)
			SkippableInterstitialAd.SkipOrShow("DEFAULT");

		Assert.True(SkippableInterstitialAd.SkipCountCheck("DEFAULT"));
		Assert.Equal(0, AdmobAd.ShowCount);
		Assert.Equal(2, AdmobAd.LoadCount);
	}

	[Fact]
	public void PKeyTogglesThePauseAndFreezesTimedWaits()
	{
		Go(Scene, "Pause").AddComponent<PauseTest>();
		KpToast toast = DefaultToast(Scene);
		Activate(Scene);
		KpToast.GetInstance().Show();

		// P is read on the stepped frame: it pauses with timeScale 0, and three seconds later the
		// toast is still shown because its timed hide does not advance.
		Engine.PressKey(KeyCode.P);
		Engine.Step();
		Assert.True(GameStatusManager.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Engine.RunSeconds(3f);
		Assert.True(toast.view.activeSelf);

		// A second P resumes at scale 1, and 1.5 s of play is then enough for the toast to hide.
		Engine.PressKey(KeyCode.P);
		Engine.Step();
		Assert.False(GameStatusManager.IsPaused());
		Assert.Equal(1f, Time.timeScale);
		Engine.RunSeconds(1.5f);
		Assert.False(toast.view.activeSelf);
	}

	[Fact]
	public void GameLoadManagerReportsTheLoadInDebugMode()
	{
		// The first Load runs with debug mode off and logs nothing, so the completion line must
		// appear exactly once.
		GameLoadManager.Load();
		KpLog.DEPRECATED_debug_mode = true;
		GameLoadManager.Load();

		Assert.Single(Engine.Log, "* Game resource loading is complete.");
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void RewardSimulationLogsTheSortedDrawCountsOnlyInTestModeWithDoTest(bool testMode, bool doTest)
	{
		// The report is logged only when both test mode and do_test are set; the two cases with
		// one of them false expect no log.
		AppInfo.IS_TEST_MODE = testMode;
		KpLog.DEPRECATED_debug_mode = true;
		TamagoRewardManager manager = Add<TamagoRewardManager>(Scene, "RewardManager");
		manager.do_test = doTest;
		manager.console_test_count = 200;
		manager.test_pet_id = 1;
		Activate(Scene);

		string log = Engine.Log.FirstOrDefault(l => l.StartsWith("********* Random tamago reward Console test"));
		Assert.Equal(testMode && doTest, log != null);
		if (log == null)
			return;
		// The offset 13 skips "Result is : \n", and each line is read as "name : count
		// (percent%)".
		string[] lines = log.Substring(log.IndexOf("Result is : \n") + 13).TrimEnd('\n').Split('\n');
		int[] counts = lines.Select(l => int.Parse(l.Split(" : ")[1].Split(' ')[0])).ToArray();
		Assert.True(counts.Length > 5);
		Assert.Equal(200, counts.Sum());
		Assert.Equal(counts.OrderByDescending(c => c), counts);
		// The first line's percentage is count / 200 * 100; for example 50 draws gives " : 50
		// (25%)".
		Assert.EndsWith(" : " + counts[0] + " (" + (counts[0] / 200f * 100f) + "%)", lines[0]);
	}

	[Fact]
	public void ZDBExampleButtonsShowThePlainAndEncryptedReadings()
	{
		Go(Scene, "ZDB").AddComponent<ZDBExample>();
		Activate(Scene);
		// Before any click no label is drawn, and the encrypted string is not stored as its plain
		// text.
		Assert.Empty(Engine.GUILabels);
		Assert.NotEqual("This is string 1, encrypted", PlayerPrefs.GetString("String1Enc"));

		string[] expected = {
			"String1: 'This is string 1'\r\nString1Enc: 'This is string 1, encrypted'",
			"Int1: '12345'\r\nInt1Enc: '54321'",
			"Float1: '12345.67'\r\nFloat1Enc: '76543.21'",
			"Vector3: '(10.0, 20.0, 30.0)'\r\nVector3Enc: '(10.0, 20.0, 30.0)'",
		};
		for (int i = 0; i < 4; i++)
		{
			// The buttons are expected 60 units apart from y 20, so i = 2 clicks (20, 140) and
			// only the float pair is then drawn.
			Engine.ClickGUI(new Vector2(20, 20 + 60 * i));
			Engine.Step();
			Assert.Equal(new[] { expected[i] }, Engine.GUILabels);
		}
	}
}
