/*
 * Exercises the CYDAREL UI toolkit against the test engine. It covers shared dialogs and toasts
 * built from registered prefabs, the window list behind the back key, a log window, data-bound
 * texts, drag and swipe input, and button feedback. DialogPrefab assembles a dialog with message
 * lines, buttons, auto-sizing parts and a motion component, and registers it at a resource path so
 * the toolkit's Get methods can create it on demand. Each test builds its objects inactive,
 * activates the scene, drives input through clicks, key presses or touch events, and checks layout
 * numbers, callbacks and visibility.
 */
using System;
using System.Collections.Generic;
using CYDAREL;
using UnityEngine;
using Xunit;
using CyButton = CYDAREL.Button;

public class CydarelUiTests : GameTest
{
	/// <summary>
	/// Adds a toolkit button whose label is a text child named Name.
	/// </summary>
	static CyButton CyBtn(GameObject parent, string path)
	{
		CyButton button = Add<CyButton>(parent, path);
		button.buttonName = Text(button.gameObject, "Name");
		return button;
	}

	/// <summary>A "DefaultGUI/..." dialog prefab: two message lines over a content sprite between top and bottom sprites.</summary>
	static void DialogPrefab<T>(string path, int buttons) where T : Dialog
	{
		// The root is named after the part of the path after the first slash. It stays inactive
		// while it is built, so its components start only once the prefab is complete.
		GameObject root = new GameObject(path.Substring(path.IndexOf('/') + 1));
		root.SetActive(false);
		T dialog = root.AddComponent<T>();
		GameObject window = dialog.window = Go(root, "Window");
		dialog.messageTexts = new[] { Text(window, "Texts/Line0"), Text(window, "Texts/Line1") };
		dialog.messageTexts[0].transform.localPosition = new Vector3(0, 0.2f, 0);
		dialog.messageTexts[1].transform.localPosition = new Vector3(0, -0.3f, 0);
		dialog.dialogButtons = new CyButton[buttons];
		for (int i = 0; i < buttons; i++)
			dialog.dialogButtons[i] = CyBtn(window, "Button" + i);
		dialog.dialogBackgroundButton = CyBtn(window, "Background");
		dialog.windowDiableEventListener = window.AddComponent<DisableEventListener>();
		DialogAutoAdjust adjust = dialog.autoAdjust = root.AddComponent<DialogAutoAdjust>();
		adjust.contentArea = Add<tk2dSlicedSprite>(window, "Content");
		adjust.topArea = Add<tk2dSprite>(window, "Top");
		adjust.topArea.transform.localPosition = new Vector3(0, 1, 0);
		adjust.bottomArea = Add<tk2dSprite>(window, "Bottom");
		adjust.contentContainer = Go(window, "Texts");
		adjust.dialogCollider = window.AddComponent<BoxCollider>();
		UIActiveMotionScale motion = root.AddComponent<UIActiveMotionScale>();
		motion.target = window;
		dialog.motion = motion;
		Engine.RegisterResource(path, root);
		root.SetActive(true);
	}

	static Vector2 At(float x, float y)
	{
		// Converts a world point into the screen point that the touch events expect, using the
		// main camera.
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
	}

	static void Back()
	{
		// One Escape press, then one frame for the back key listener to handle it.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
	}

	[Fact]
	public void DefaultDialogsAreMadeOnceUnderTheCameraReportTheirButtonAndResetOnEveryClose()
	{
		DialogPrefab<YesNoDialog>(GlobalEnvironment.DEFAULT_YES_NO_DIALOG_PREFAB, 2);
		DialogPrefab<OkDialog>(GlobalEnvironment.DEFAULT_OK_DIALOG_PREFAB, 1);
		Activate(Scene);
		// Get creates one dialog from the prefab, parents it to the main camera and returns the
		// same instance until the scene changes.
		YesNoDialog dialog = Default_YesNoDialog.Get();
		Assert.Same(dialog, Default_YesNoDialog.Get());
		Assert.Same(Camera.main.transform, dialog.transform.parent);
		Assert.False(dialog.window.activeSelf);
		DialogAutoAdjust adjust = dialog.autoAdjust;
		var results = new List<string>();
		// The result comes before the close, while the message is still there.
		dialog.On_GetResult = yes => results.Add(yes + ":" + dialog.messageTexts[0].text);

		// Button 1 reports False and button 0 reports True. The background button closes without a
		// result, so only two results are recorded.
		foreach (CyButton press in new[] { dialog.dialogButtons[1], dialog.dialogButtons[0], dialog.dialogBackgroundButton })
		{
			dialog.SetMessage(0, "Hello\nWorld");
			dialog.SetMessage(1, "Bye");
			dialog.Show();
			Engine.Step();
			Assert.True(dialog.window.activeSelf);
			Assert.Equal(1, WindowManager.WindowCount);
			// Texts 0.8 high: content 0.8 * 0.85 + 1, the top and bottom against it, the collider over all three.
			Assert.Equal(1.68f, adjust.contentArea.scale.y, 3);
			// The top and bottom expected at ±1.34 are half of the 1.68 content plus 0.5, and the
			// collider's 3.68 is 1.68 plus 2.
			Assert.Equal(1.34f, adjust.topArea.transform.position.y, 3);
			Assert.Equal(-1.34f, adjust.bottomArea.transform.position.y, 3);
			Assert.Equal(3.68f, adjust.dialogCollider.size.y, 3);

			Click(press);

			// Every close, by any button, hides the window, removes it from the window list, and
			// returns the texts, content scale, top position and collider to their prefab values.
			Assert.False(dialog.window.activeSelf);
			Assert.Equal(0, WindowManager.WindowCount);
			Assert.Equal("", dialog.messageTexts[0].text + dialog.messageTexts[1].text);
			Assert.Equal(1f, adjust.contentArea.scale.y, 3);
			Assert.Equal(1f, adjust.topArea.transform.localPosition.y, 3);
			Assert.Equal(1f, adjust.dialogCollider.size.y, 3);
		}
		Assert.Equal(new[] { "False:Hello\nWorld", "True:Hello\nWorld" }, results);

		// A content sprite two units tall at scale 1 grows by the text's share of its height.
		adjust.contentArea.transform.localScale = new Vector3(1, 2, 1);
		dialog.SetMessage(0, "Hello\nWorld");
		dialog.SetMessage(1, "Bye");
		dialog.Show();
		// 0.8 × 0.85 / 2 + 1 gives 1.34. At two units that is 2.68 tall, so the top sits at 1.34 +
		// 0.5 = 1.84 and the collider at 2.68 + 2 = 4.68.
		Assert.Equal(1.34f, adjust.contentArea.scale.y, 3);
		Assert.Equal(1.84f, adjust.topArea.transform.position.y, 3);
		Assert.Equal(4.68f, adjust.dialogCollider.size.y, 3);
		Click(dialog.dialogButtons[0]);

		// The OK dialog reports through a callback with no argument and is reused in the same way.
		OkDialog ok = Default_OkDialog.Get();
		int oks = 0;
		ok.On_GetResult = () => oks++;
		ok.Show();
		Click(ok.dialogButtons[0]);
		Assert.Equal(1, oks);
		Assert.False(ok.window.activeSelf);
		Assert.Same(ok, Default_OkDialog.Get());

		// Under the camera it goes with the camera's scene; the next Get makes one under the new camera.
		Engine.RegisterScene("Next", () => Go(new GameObject("Scene2"), "Main Camera").AddComponent<Camera>());
		Application.LoadLevel("Next");
		Engine.Step();
		OkDialog next = Default_OkDialog.Get();
		Assert.True(next != null && next != ok);
		Assert.Same(Camera.main.transform, next.transform.parent);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheDefaultToastIsMadeOnceAndHidesOneAndAHalfSecondsAfterShow()
	{
		// The toast prefab is built like the dialogs: inactive, registered at the default toast
		// path, then activated.
		GameObject prefab = new GameObject("Default_Toast");
		prefab.SetActive(false);
		Toast toast = prefab.AddComponent<Toast>();
		toast.view = Go(prefab, "View");
		toast.message = Text(toast.view, "Box/Message");
		toast.autoAdjust = prefab.AddComponent<ToastAutoAdjust>();
		toast.autoAdjust.toastBox = Add<tk2dSlicedSprite>(toast.view, "Box");
		Engine.RegisterResource(GlobalEnvironment.DEFAULT_TOAST_PREFAB, prefab);
		prefab.SetActive(true);
		Activate(Scene);

		Toast shown = CYDAREL.DefaultToast.Get();
		Assert.Same(shown, CYDAREL.DefaultToast.Get());
		Assert.Same(Camera.main.transform, shown.transform.parent);
		Assert.False(shown.view.activeSelf);
		shown.SetMessage("Saved\nagain");

		shown.Show();
		// Two lines fit the box at 0.4 of its height. The toast is still shown at 1.4 seconds and
		// hidden by 1.6; the scale returns to 1, but the message text is kept.
		Assert.Equal(0.4f, shown.autoAdjust.toastBox.scale.y, 3);
		Engine.RunSeconds(1.4f);
		Assert.True(shown.view.activeSelf);
		Engine.RunSeconds(0.2f);
		Assert.False(shown.view.activeSelf);
		Assert.Equal(1f, shown.autoAdjust.toastBox.scale.y, 3);
		Assert.Equal("Saved\nagain", shown.message.text);

		shown.SetMessage("");
		shown.Show();
		shown.SetMessage("Saved\nagain");
		shown.Show();
		Assert.Equal(0.4f, shown.autoAdjust.toastBox.scale.y, 3); // fitted from the box's own size, not the empty toast's
		// A box two units tall at scale 1 takes half the scale for the same text.
		shown.autoAdjust.toastBox.transform.localScale = new Vector3(1, 2, 1);
		shown.Show();
		Assert.Equal(0.2f, shown.autoAdjust.toastBox.scale.y, 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackKeyClosesOnlyTheTopOpenWindowElseReportsThatNoneIsOpen()
	{
		DialogPrefab<YesNoDialog>(GlobalEnvironment.DEFAULT_YES_NO_DIALOG_PREFAB, 2);
		Add<AndroidBackKeyListener>(Scene, "BackKey");
		GameObject menu = Go(Scene, "Menu");
		Activate(Scene);
		int none = 0;
		AndroidBackKeyListener.On_NoOpenedWindow = () => none++;
		bool answered = false;
		// The menu is opened first and the dialog on top of it.
		WindowManager.OpenWindow(menu);
		YesNoDialog dialog = Default_YesNoDialog.Get();
		dialog.On_GetResult = yes => answered = true;
		dialog.SetMessage(0, "Quit?");
		dialog.Show();
		WindowManager.OpenWindow(menu);	// listed already: it stays under the dialog
		Assert.Equal(2, WindowManager.WindowCount);

		// The first Escape closes the dialog the way a button does, but without calling
		// On_GetResult. The second closes the menu, and the third finds no window and fires
		// On_NoOpenedWindow.
		Back();
		Assert.False(dialog.window.activeSelf);
		Assert.Equal("", dialog.messageTexts[0].text);
		Assert.Equal(1f, dialog.autoAdjust.contentArea.scale.y, 3);
		Assert.True(menu.activeSelf);
		Back();
		Assert.False(menu.activeSelf);
		Assert.Equal(0, none);
		Back();
		Assert.Equal(1, none);
		Assert.False(answered);
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());

		// A top window hidden by other means stays listed, and the back key reports no window.
		WindowManager.OpenWindow(menu);
		menu.SetActive(false);
		Back();
		Assert.Equal(2, none);
		Assert.Equal(1, WindowManager.WindowCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WinLogTakesTextOnlyWhileAnInstanceIsEnabledAndItsButtonTogglesTheWindow()
	{
		WinLog log = Add<WinLog>(Scene, "WinLog");
		log.window = Go(log.gameObject, "Window");
		log.logText = Text(log.window, "Text");
		log.openButton = CyBtn(log.gameObject, "Open");
		Activate(Scene);
		// The window starts hidden while its open button shows.
		Assert.False(log.window.activeSelf);
		Assert.True(log.openButton.gameObject.activeSelf);

		// The static methods write into the enabled instance's text.
		WinLog.AddLine("a");
		WinLog.Add("b");
		Assert.Equal("a\n\nb", log.logText.text);
		// The open button toggles the window, and its label switches between Log[X] and Log.
		Click(log.openButton);
		Assert.True(log.window.activeSelf);
		Assert.Equal("Log[X]", log.openButton.buttonName.text);
		Click(log.openButton);
		Assert.False(log.window.activeSelf);
		Assert.Equal("Log", log.openButton.buttonName.text);
		WinLog.Clear();
		Assert.Equal("", log.logText.text);

		// With the instance disabled, the static Enabled reports false and new lines are dropped.
		log.enabled = false;
		WinLog.AddLine("c");
		Assert.False(WinLog.Enabled);
		Assert.Equal("", log.logText.text);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Its text comes from a static field that the test changes between refreshes.
	/// </summary>
	class DataText : UserDataText
	{
		public static string value;
		public override string GetDataText() { return value; }
	}

	[Fact]
	public void RefreshAllRewritesTheEnabledUserDataTextsOnly()
	{
		DataText.value = "1";
		DataText shown = Add<DataText>(Scene, "Gold"), hidden = Add<DataText>(Scene, "Gems");
		Activate(Scene);
		// Activation writes the data text into the object's tk2dTextMesh.
		Assert.Equal("1", shown.GetComponent<tk2dTextMesh>().text);
		hidden.gameObject.SetActive(false);

		DataText.value = "2";
		// RefreshAll rewrites only the active instance; the inactive one keeps 1.
		UserDataText.RefreshAll();

		Assert.Equal("2", shown.GetComponent<tk2dTextMesh>().text);
		Assert.Equal("1", hidden.GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void DragKeepsTheGrabOffsetOnItsAxisWithinBoundsAndSwipeStepsOneLevelAtATime()
	{
		// A horizontal drag item at (1, 1) bounded to ±2 with a button on it, and an inactive
		// swipe item with three levels 5 units apart to the left.
		DragItem drag = Add<DragItem>(Scene, "Drag");
		drag.transform.position = new Vector3(1, 1, 0);
		drag.horizontalDrag = true;
		drag.minPosition = new Vector2(-2, -2);
		drag.maxPosition = new Vector2(2, 2);
		CyButton onDrag = Add<CyButton>(drag.gameObject, "Button");
		onDrag.childOfDragItem = true;
		SwipeItem swipe = Add<SwipeItem>(Scene, "Swipe");
		swipe.swipeLevel = 3;
		swipe.swipeDistance = new Vector2(-5, 0);
		swipe.gameObject.SetActive(false);
		Activate(Scene);
		var seen = new List<double>();
		drag.On_DragStart = (touch, item) => seen.AddRange(new[] { Math.Round(touch.x, 2), Math.Round(item.x, 2) });
		drag.On_DragEnd = (touch, item) => seen.AddRange(new[] { Math.Round(touch.x, 2), Math.Round(item.x, 2) });
		int clicks = 0;
		onDrag.OnClick += b => clicks++;

		// The touch starts 0.5 left of the item, and the item keeps that offset. Touch x 1 puts it
		// at 1.5, and the touch's y of 5 is ignored because the drag is horizontal. Touch x 3
		// would put it at 3.5, which is clamped to 2.
		EasyTouch.RaiseTouchStart(At(0.5f, 0));
		EasyTouch.RaiseTouchDown(At(1, 5), Vector2.zero);
		Assert.Equal(1.5f, drag.transform.position.x, 3);
		Assert.Equal(1f, drag.transform.position.y, 3);
		EasyTouch.RaiseTouchDown(At(3, 0), Vector2.zero);
		EasyTouch.RaiseTouchUp(At(3, 0));
		// Start and end each report the touch x, then the item x.
		Assert.Equal(new double[] { 0.5, 1, 3, 2 }, seen);
		// A button on the item clicks only when the finger did not move.
		onDrag.GetComponent<tk2dUIItem>().SimulateClick(new Vector2(4, 0));
		Click(onDrag);
		Assert.Equal(1, clicks);

		// From x 2: left 1 unit, left 0.2 (too short), left, left past the top level, right.
		swipe.gameObject.SetActive(true);
		// A left swipe steps 5 units per level: 0, -5, -10. The 0.2 move and the swipe past -10
		// leave x unchanged, and the right swipe goes back to -5.
		foreach (var (to, x) in new[] { (1f, -5f), (1.8f, -5f), (1f, -10f), (1f, -10f), (3f, -5f) })
		{
			EasyTouch.RaiseTouchStart(At(2, 0));
			EasyTouch.RaiseTouchUp(At(to, 0));
			Engine.Step(2);
			Assert.Equal(x, swipe.transform.position.x, 3);
		}

		// With a window open, touches reach neither item, so no drag callback fires and both
		// positions stay where they were.
		WindowManager.OpenWindow(Go(Scene, "Window"));
		seen.Clear();
		EasyTouch.RaiseTouchStart(At(2, 0));
		EasyTouch.RaiseTouchDown(At(-1, 0), Vector2.zero);
		EasyTouch.RaiseTouchUp(At(1, 0));
		Engine.Step(2);
		Assert.Empty(seen);
		Assert.Equal(2f, drag.transform.position.x, 3);
		Assert.Equal(-5f, swipe.transform.position.x, 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PressedButtonsShrinkAndDarkenReleaseRestoresAndClicksSoundAndMotionsRun()
	{
		// A plain sprite with the basic button set, a button with its own sound path, a sliced
		// sprite whose collider is fitted to it, and an inactive click-me hint.
		GameObject basic = Go(Scene, "Basic");
		tk2dSprite sprite = basic.AddComponent<tk2dSprite>();
		BasicButtonComponentSet set = basic.AddComponent<BasicButtonComponentSet>();
		ButtonSound custom = Add<ButtonSound>(Scene, "Custom");
		custom.soundPathOverride = "Audio/pop";
		ColliderAutoAdjust fit = Add<ColliderAutoAdjust>(Scene, "Fit");
		fit.gameObject.AddComponent<tk2dSlicedSprite>().scale = new Vector3(2, 3, 1);
		fit.GetComponent<BoxCollider2D>().offset = new Vector2(1, 1);
		ClickMeMotion hint = Add<ClickMeMotion>(Scene, "Hint");
		hint.gameObject.SetActive(false);
		Activate(Scene);

		// Pressed, the button shrinks to 0.9 and its sprite darkens to a red of 223. The click
		// restores scale 1 and white.
		basic.GetComponent<tk2dUIItem>().SimulateDown();
		Engine.Step(2);
		Assert.Equal(0.9f, basic.transform.localScale.x, 3);
		Assert.Equal(223, ((Color32)sprite.color).r);
		Click(basic.GetComponent<CyButton>());
		Engine.Step(2);
		Assert.Equal(1f, basic.transform.localScale.x, 3);
		Assert.Equal(Color.white, sprite.color);
		// Button sounds play on the music player's second AudioSource: first the default sound,
		// then the override path.
		AudioSource sound = KpMusicPlayer.Instance.GetComponents<AudioSource>()[1];
		Assert.Equal(GlobalEnvironment.BUTTON_SOUND, sound.lastPlayed.name);
		Click(custom);
		Assert.Equal("Audio/pop", sound.lastPlayed.name);
		// SetIsTrigger turns the button's 3D collider into a trigger.
		set.SetIsTrigger();
		Assert.True(basic.GetComponent<BoxCollider>().isTrigger);

		// The 2D collider takes the sliced sprite's 2×3 scale as its size, drops the (1, 1) offset
		// and becomes a trigger.
		fit.AdjustCollider();
		BoxCollider2D box = fit.GetComponent<BoxCollider2D>();
		Assert.Equal(new Vector2(2, 3), box.size);
		Assert.Equal(Vector2.zero, box.offset);
		Assert.True(box.isTrigger);

		// Ping-pongs 0.3 above its start; a Play while playing is ignored, Hide ends it.
		hint.Play(new Vector3(1, 2, 0));
		Engine.Step(2);
		Assert.True(hint.gameObject.activeSelf);
		Assert.Equal(2.3f, hint.transform.position.y, 3);
		hint.Play(Vector3.zero);
		Engine.Step(2);
		Assert.Equal(2.3f, hint.transform.position.y, 3);
		hint.Hide();
		Assert.False(hint.gameObject.activeSelf);
		// After Hide, a new Play starts from the given point, so y ends up 0.3 above 0.
		hint.Play(Vector3.zero);
		Engine.Step(2);
		Assert.Equal(0.3f, hint.transform.position.y, 3);
		Assert.Empty(Engine.Exceptions);
	}
}
