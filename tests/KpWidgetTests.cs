/*
 * xUnit tests that each build a small scene of game widgets with the GameTest helpers, wake it
 * with Activate, then drive it with clicks, raised touches and stepped engine time before checking
 * texts, sprites, active flags, the engine log and the sound sources. Fields are wired while the
 * scene root is still inactive, so Activate has to follow the wiring. Timed checks depend on
 * Engine.Step and Engine.RunSeconds advancing frames. After each test, Dispose fails it if any
 * script exception was recorded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test, so the GameTest constructor resets the engine, the
/// saves and the static fields before every test.
/// </summary>
public class KpWidgetTests : GameTest, System.IDisposable
{
	/// <summary>Script exceptions are caught like Unity does; none may occur.</summary>
	public void Dispose() { Assert.Empty(Engine.Exceptions); }

	/// <summary>
	/// The tests read index 1 as the sound-effect source; the stage test reads index 0 as the music
	/// source.
	/// </summary>
	static AudioSource SoundSource { get { return KpMusicPlayer.Instance.GetComponents<AudioSource>()[1]; } }

	/// <summary>
	/// A visited page appears only as a line in the engine log, so these checks look for that exact
	/// line.
	/// </summary>
	static bool Opened(string url) { return Engine.Log.Contains("OpenURL " + url); }

	[Fact]
	public void KpButtonPlaysItsSoundThenLoadsOpensClosesOrLinksAndReportsTheClick()
	{
		// The window starts inactive, so opening it is visible as a change in activeSelf.
		GameObject win = Go(Scene, "Window");
		win.SetActive(false);
		KpButton open = Button(Scene, "Open"), close = Button(Scene, "Close"), link = Button(Scene, "Link");
		KpButton back = Button(Scene, "Back"), load = Button(Scene, "Load");
		// The open button has both a target window and a URL. The checks below expect the window
		// to open but the URL never to be visited.
		open.openTargetWindow = win; open.goUrl = "http://open";
		close.closeTargetWindow = win;
		link.goUrl = "http://link";
		// This back button's URL is never visited either, according to the assertion that follows.
		back.isBackButton = true; back.goUrl = "http://back";
		// The load button has both a scene and a window. It is expected to leave the window
		// inactive and load the scene.
		load.loadSceneName = "MapScene"; load.openTargetWindow = win;
		// This button is added directly, with no ButtonNameText child, which the name check at the
		// end relies on.
		KpButton plain = Go(Scene, "Plain").AddComponent<KpButton>();
		List<KpButton> clicked = new List<KpButton>();
		// Only these five buttons report clicks, so the recorded list shows the order of clicks
		// and which ones were reported.
		foreach (KpButton b in new[] { open, close, link, back, load })
			b.OnButtonClick += clicked.Add;
		Activate(Scene);

		Click(open);
		Assert.True(win.activeSelf);
		// The window is registered by hand, so the close click can be seen to unregister it.
		KpWindowOpenListener.AddWindow(win);
		Click(close);
		Assert.False(win.activeSelf);
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());
		Click(link);
		Click(back);
		Assert.True(Opened("http://link"));
		Assert.False(Opened("http://open") || Opened("http://back"));

		// A disabled button plays no sound and is not reported. The play count stays at 4 (open,
		// close, link, back), and link appears once in the click list.
		link.SetButtonEnable(false);
		Click(link);
		Assert.False(link.GetComponent<tk2dUITweenItem>().enabled);
		Assert.Equal(4, SoundSource.playCount);
		Assert.Equal("Audio/button", SoundSource.lastPlayed.name);

		Click(load);
		Assert.False(win.activeSelf);
		Assert.Equal(new[] { open, close, link, back, load }, clicked);
		// The scene change takes effect only on the next frame.
		Engine.Step();
		Assert.Equal("MapScene", Engine.LoadedScene);

		// A button without a ButtonNameText child has no name to show.
		Assert.Equal("Unknown(Plain has not child named 'ButtonNameText')", plain.ButtonName);
		// Setting the name without the child must not throw, because Dispose asserts that no
		// exception was recorded.
		plain.ButtonName = "Plain";
	}

	[Fact]
	public void GridBoxClonesTheTemplateRowByRowSpacedBySizeAndMarginAndClearDestroysThem()
	{
		KpGridBox grid = Add<KpGridBox>(Scene, "Grid");
		grid.basic_item = Go(grid.gameObject, "Item");
		// With a 2×1 size and a 0.5 margin, columns are 2.5 apart and rows 1.5 apart. Item 5 sits
		// in row 1, column 2, so from (1,1) it lands at (1+2·2.5, 1−1·1.5) = (6, −0.5).
		grid.basic_item.AddComponent<Renderer>().localSize = new Vector3(2, 1, 0);
		grid.basic_item.transform.position = new Vector3(1, 1, 0);
		grid.ROW = 2; grid.COL = 3; grid.margin = 0.5f;
		Activate(Scene);

		// Make is called twice. After the Step, 7 children remain (the template plus 6 items), so
		// the first set of clones is gone.
		grid.Make();
		grid.Make();
		Engine.Step();

		Assert.Equal(7, grid.transform.childCount);
		GameObject item = grid.items[5];
		Assert.Equal("GridItem5", item.name);
		Assert.Equal(new Vector3(6, -0.5f, 0), item.transform.position);
		Assert.True(item.activeSelf);
		// The template itself stays hidden; only the clones are shown.
		Assert.False(grid.basic_item.activeSelf);
		grid.Clear();
		Engine.Step();
		Assert.Null(grid.items);
		// After Clear and a Step, only the template is left under the grid.
		Assert.Equal(1, grid.transform.childCount);
	}

	[Fact]
	public void ProgressBarShowsPercentFractionOrTextAndAnimatesInStepsToTheExactValue()
	{
		tk2dUIProgressBar tk = Add<tk2dUIProgressBar>(Scene, "Bar");
		KpProgressBar bar = tk.gameObject.AddComponent<KpProgressBar>();
		bar.value_text = Text(tk.gameObject, "Value");
		Activate(Scene);

		// 3 of 4 gives a value of 0.75, shown as "75%" in percent mode and as "3/4" in fraction
		// mode.
		bar.SetValue(3, 4, "%");
		Assert.Equal(0.75f, tk.Value);
		Assert.Equal("75%", bar.value_text.text);
		bar.SetValue(3, 4, "/");
		Assert.Equal("3/4", bar.value_text.text);
		// A maximum of 0 gives a value of 0, and the given string is shown as the text.
		bar.SetValue(5, 0, "Full");
		Assert.Equal(0f, tk.Value);
		Assert.Equal("Full", bar.value_text.text);

		// The animated call takes its first step at once, moving 0.03 toward the target (0 → 0.03
		// here, 0.5 → 0.47 below), and ends exactly on the target.
		bar.SetValue(1, 2, "%", true);
		Assert.Equal(0.03f, tk.Value, 4);
		Engine.RunSeconds(0.3f);
		Assert.InRange(tk.Value, 0.25f, 0.35f);
		Engine.RunSeconds(1f);
		Assert.Equal(0.5f, tk.Value);
		bar.SetValue(1, 10, "%", true);
		Assert.Equal(0.47f, tk.Value, 4);
		Engine.RunSeconds(1f);
		Assert.Equal(0.1f, tk.Value);

		// A new animation replaces the one still running.
		bar.SetValue(9, 10, "%", true);
		// After 0.15 s of rising toward 0.9, a new call toward 0.5 takes over; 1.5 s later the
		// value is exactly 0.5.
		Engine.RunSeconds(0.15f);
		bar.SetValue(1, 2, "%", true);
		Engine.RunSeconds(1.5f);
		Assert.Equal(0.5f, tk.Value);
	}

	/// <summary>
	/// Builds a radio button whose normal and clicked images are separate child objects toggled by
	/// selection.
	/// </summary>
	KpRadioButton Radio(string name)
	{
		KpRadioButton radio = Add<KpRadioButton>(Scene, name);
		radio.button = radio.gameObject.AddComponent<tk2dUIItem>();
		radio.image_normal = Go(radio.gameObject, "Normal");
		radio.image_click = Go(radio.gameObject, "Click");
		return radio;
	}

	[Fact]
	public void RadioButtonsKeepOneSelected()
	{
		KpRadioButton a = Radio("A"), b = Radio("B");
		Activate(Scene);
		// No radio button is selected before any click.
		Assert.False(a.image_click.activeSelf);

		// Clicking b after a returns a to its normal image, so only one button stays selected.
		Click(a.button);
		Click(b.button);

		Assert.True(a.image_normal.activeSelf);
		Assert.False(a.image_click.activeSelf);
		Assert.True(b.image_click.activeSelf);
		Assert.False(b.image_normal.activeSelf);
	}

	[Fact]
	public void LinkButtonsOpenTheirPages()
	{
		List<KpRandomMoreButton> mores = new List<KpRandomMoreButton>();
		// Eight randomly filled buttons, with the random state seeded to 1 by GameTest, give
		// repeatable draws for the icon-set check.
		for (int i = 0; i < 8; i++)
		{
			KpRandomMoreButton more = Add<KpRandomMoreButton>(Scene, "More" + i);
			more.button = more.gameObject.AddComponent<tk2dUIItem>();
			more.image_icon = Add<tk2dSprite>(more.gameObject, "Icon");
			mores.Add(more);
		}
		Button(Scene, "Community").gameObject.AddComponent<CommunityButton>();
		Activate(Scene);

		HashSet<string> icons = new HashSet<string>();
		foreach (KpRandomMoreButton more in mores)
		{
			Click(more.button);
			icons.Add(more.image_icon.spriteName);
			// Substring(5) drops the five-character "icon_" prefix, so each icon opens the store
			// page for the rest of its name.
			Assert.True(Opened("market://details?id=kr.ralritra." + more.image_icon.spriteName.Substring(5)));
		}
		Assert.Equal(new HashSet<string> { "icon_eggmon", "icon_makeup" }, icons);
		// Click takes any component, so the Transform found by name works here.
		Click(Scene.transform.Find("Community"));
		Assert.True(Opened("http://game.nanoo.so/TamagoMonster"));
	}

	[Fact]
	public void ShadowTextCopiesItsTextAndImagesFitTheirLongerSideToTheContainersShorterSide()
	{
		KpShadowText title = Add<KpShadowText>(Scene, "Title");
		title.shadowText = Text(title.gameObject, "Shadow");
		KpImageContainerDisplay display = Add<KpImageContainerDisplay>(Scene, "Display");
		display.itemImage = Add<tk2dSprite>(display.gameObject, "Item");
		display.containerImage = Add<tk2dSprite>(display.gameObject, "Container");
		// The item is 4×2 and the container 3×5. The longer item side, 4, is fitted to the shorter
		// container side, 3, giving a uniform 3/4 = 0.75.
		display.itemImage.scale = new Vector3(4, 2, 1);
		display.containerImage.scale = new Vector3(3, 5, 1);
		Activate(Scene);

		title.text = "Hi";
		Assert.Equal("Hi", title.shadowText.text);
		Assert.Equal("Hi", title.GetComponent<tk2dTextMesh>().text);

		display.ScaleByContainer();
		Assert.Equal(new Vector3(0.75f, 0.75f, 1), display.itemImage.transform.localScale);
		display.itemImage.scale = new Vector3(2, 4, 1);
		// With the item at 2×4 the fit is again 3/4. A factor of 2 doubles it to 1.5.
		display.SetScaleByContainerFactor(2);
		display.ScaleByContainer();
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), display.itemImage.transform.localScale);
	}

	[Fact]
	public void TouchableImageReportsOnlyEnabledTouchesInsideIt()
	{
		KpTouchableImage image = Add<KpTouchableImage>(Scene, "Image");
		image.transform.position = new Vector3(1, 1, 0);
		image.touchSound = new AudioClip("touch");
		Activate(Scene);
		List<Vector2> touches = new List<Vector2>();
		image.OnTouch = (img, touch) => touches.Add(touch);
		Camera cam = Camera.main;

		// Of the three enabled touches, only the first lies inside the image around (1,1). The
		// reported point is in world coordinates.
		EasyTouch.RaiseTouchStart(cam.WorldToScreenPoint(new Vector3(1.2f, 0.7f, 0)));
		EasyTouch.RaiseTouchStart(cam.WorldToScreenPoint(new Vector3(0.4f, 1, 0)));
		EasyTouch.RaiseTouchStart(cam.WorldToScreenPoint(new Vector3(1, 1.6f, 0)));
		// After touches are disabled, even a touch at the centre is not reported, and no sound
		// plays.
		image.TouchEnabled = false;
		EasyTouch.RaiseTouchStart(cam.WorldToScreenPoint(new Vector3(1, 1, 0)));

		Assert.Single(touches);
		Assert.Equal(1.2f, touches[0].x, 3);
		Assert.Equal(0.7f, touches[0].y, 3);
		Assert.Equal("touch", SoundSource.lastPlayed.name);
		Assert.Equal(1, SoundSource.playCount);
	}

	[Fact]
	public void TypeWriterTypesOneCharacterPerDelayAndANewerPlayCutsTheOlder()
	{
		KpTypeWriter writer = Add<KpTypeWriter>(Scene, "Writer");
		writer.text_mesh = Text(writer.gameObject, "Text");
		// The writer's own object is inactive when the scene wakes, yet the checks expect Play to
		// type into its text.
		writer.gameObject.SetActive(false);
		int done = 0;
		writer.on_play_done = () => done++;
		Activate(Scene);

		// The first character appears at once and each later one about 0.3 s after the previous.
		// The backtick is typed as a newline, and completion is reported one delay after the last
		// character.
		writer.Play("a`b");
		Assert.Equal("a", writer.text_mesh.text);
		Engine.RunSeconds(0.3f);
		Assert.Equal("a\n", writer.text_mesh.text);
		Engine.RunSeconds(0.3f);
		Assert.Equal("a\nb", writer.text_mesh.text);
		Assert.False(writer.IsPlayDone);
		Engine.RunSeconds(0.3f);
		Assert.True(writer.IsPlayDone);
		Assert.Equal(1, done);

		writer.Play("hello");
		Engine.RunSeconds(0.3f);
		// "xy" replaces "hello" partway through. The cut message never counts as done, so the done
		// count rises only to 2, for "xy".
		writer.Play("xy");
		Engine.RunSeconds(0.35f);
		Assert.False(writer.IsPlayDone); // the cut message neither ends nor reports
		Assert.Equal(1, done);
		Engine.RunSeconds(1f);
		Assert.Equal("xy", writer.text_mesh.text);
		Assert.Equal(2, done);
	}

	[Fact]
	public void ToastShowsForOneAndAHalfSecondsAndExistsOnlyWhileEnabled()
	{
		KpToast toast = DefaultToast(Scene);
		Activate(Scene);

		// The message is set through the instance, but the view stays hidden until Show.
		KpToast.GetInstance().Message = "Saved";
		Assert.False(toast.view.activeSelf);
		toast.Show();
		// The view is still shown at 1.4 s and hidden by 1.6 s, after which the message is empty.
		Engine.RunSeconds(1.4f);
		Assert.True(toast.view.activeSelf);
		Engine.RunSeconds(0.2f);
		Assert.False(toast.view.activeSelf);
		Assert.Same(toast, KpToast.GetInstance());
		Assert.Equal("", toast.Message);
		// Deactivating the toast's object removes it as the instance.
		toast.gameObject.SetActive(false);
		Assert.Null(KpToast.GetInstance());
	}

	[Fact]
	public void DefaultDialogClosesBeforeItsCallbackWhichMayShowItAgainAndForgetsTheCallback()
	{
		KpDialogBox dialog = DefaultDialog(Scene);
		// A second dialog with defaultDialog cleared is destroyed. Destroy takes effect only at
		// the Step, after which the first dialog is still the default.
		KpDialogBox popup = DefaultDialog(Go(Scene, "Popup"));
		popup.defaultDialog = false;
		Activate(Scene);
		Object.Destroy(popup.gameObject);
		Engine.Step();
		Assert.Same(dialog, KpDialogBox.GetDefaultDialog());

		List<bool> closes = new List<bool>();
		// The callback reopens the dialog with a new title, so the dialog has to be closed before
		// the callback runs for the reopened view to stay visible.
		dialog.OnClose = yes => {
			closes.Add(yes);
			dialog.Title = "Thanks";
			dialog.Show();
		};
		dialog.Show();
		Click(dialog.yesButton);
		Assert.True(dialog.view.activeSelf);
		Assert.Equal("Thanks", dialog.Title);
		Assert.True(GameStatusManager.IsPaused());
		// The second yes click closes the dialog without calling the callback again and unpauses
		// the game.
		Click(dialog.yesButton);
		Assert.Equal(new[] { true }, closes);
		Assert.False(dialog.view.activeSelf);
		Assert.False(GameStatusManager.IsPaused());
	}

	[Fact]
	public void MessageBoxesOpenAsRegisteredWindowsAndOkClosesThem()
	{
		// Lang must be initialised before Lang.Get is used in the expected message.
		CYDAREL.Lang.Init();
		SimpleOkDialogBox simple = Add<SimpleOkDialogBox>(Scene, "Simple");
		simple.window = Go(simple.gameObject, "Window");
		simple.messageText = Text(simple.window, "Message");
		simple.okButton = Button(simple.window, "Ok");
		simple.window.SetActive(false);
		NewMonsterCongratuBox congratu = Add<NewMonsterCongratuBox>(Scene, "Congratu");
		congratu.window = Go(congratu.gameObject, "Window");
		congratu.msgText = Text(congratu.window, "Msg");
		congratu.atkText1 = Text(congratu.window, "Atk1");
		congratu.atkText2 = Text(congratu.window, "Atk2");
		congratu.monRender = Add<MonsterSpriteRenderer>(congratu.window, "Mon");
		congratu.monRender.spriteRenderer = congratu.monRender.gameObject.AddComponent<SpriteRenderer>();
		congratu.window.SetActive(false);
		// Monsters 1 and 2 are marked captured and monster 2 is given level 5 before the box reads
		// them.
		Monster.SetCaptureCount(1, 1);
		Monster.SetCaptureCount(2, 1);
		CYDAREL.DB.Write("monster_level_2", 5);
		Activate(Scene);

		// The message is set after Show, and the window is still the one registered as opened.
		simple.Show();
		simple.Message = "Hello";
		Assert.True(simple.window.activeSelf);
		Assert.Same(simple.window, KpWindowOpenListener.GetOpenedWindow());
		Click(simple.okButton);
		Assert.False(simple.window.activeSelf);
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());

		congratu.Show(2);
		Assert.Equal("New friend " + CYDAREL.Lang.Get("MON2") + "! Now you hit eggs together!", congratu.msgText.text);
		Assert.Equal("ATK 2", congratu.atkText1.text);
		Assert.Equal("ATK 3", congratu.atkText2.text);
		Assert.Equal("MonsterSprites/mon2", congratu.monRender.spriteRenderer.sprite.name);
		Assert.Same(congratu.window, KpWindowOpenListener.GetOpenedWindow());
	}

	[Fact]
	public void RalriTraLoadingAdShowsEachSiblingGameOnceBeforeRepeating()
	{
		// This call comes before any ad object exists and must not throw.
		RalriTraLoadingAd.Show();
		RalriTraLoadingAd ad = Add<RalriTraLoadingAd>(Scene, "LoadingAd");
		ad.window = Go(ad.gameObject, "Window");
		ad.gameIcon = Add<tk2dSprite>(ad.window, "Icon");
		ad.gameName = Text(ad.window, "Name");
		Activate(Scene);
		Assert.False(ad.window.activeSelf);

		List<string> icons = new List<string>();
		// The first six calls give six distinct ids, 1, 2, 3, 5, 6 and 7, so no game repeats
		// before all have been shown once. Substring(10) drops the sprite-name prefix to leave the
		// id.
		for (int i = 0; i < 7; i++)
		{
			RalriTraLoadingAd.Show();
			icons.Add(ad.gameIcon.spriteName);
		}

		Assert.True(ad.window.activeSelf);
		// The name text belongs to the seventh icon shown.
		Assert.Equal(CYDAREL.Lang.Get("RALRITRA_GAME_" + icons[6].Substring(10)), ad.gameName.text);
		Assert.Equal(new[] { 1, 2, 3, 5, 6, 7 }, icons.Take(6).Select(s => int.Parse(s.Substring(10))).OrderBy(id => id));
	}

	[Fact]
	public void PetInfoBoxShowsThePetOnStart()
	{
		// The pet and its level are saved before Activate, so the box shows them on Start.
		Monster.PetId = 3;
		CYDAREL.DB.Write("monster_level_3", 10);
		PetInfoBox box = Add<PetInfoBox>(Scene, "PetInfo");
		box.monSpriteRenderer = Add<MonsterSpriteRenderer>(box.gameObject, "Mon");
		box.monSpriteRenderer.spriteRenderer = box.monSpriteRenderer.gameObject.AddComponent<SpriteRenderer>();
		box.levelText = Text(box.gameObject, "Level");
		box.statText = Text(box.gameObject, "Stat");
		Activate(Scene);

		Assert.Same(box, PetInfoBox.instance);
		Assert.Equal("MonsterSprites/mon3", box.monSpriteRenderer.spriteRenderer.sprite.name);
		Assert.Equal("Lv 10", box.levelText.text);
		Assert.Equal("ATK 3", box.statText.text);
	}

	[Fact]
	public void CollectionBarsAndButtonsShowTheCaptures()
	{
		GameConst.MakeConst();
		CollectionBar[] bars = new CollectionBar[2];
		for (int i = 0; i < 2; i++)
		{
			bars[i] = Add<CollectionBar>(Scene, "Bar" + i);
			bars[i].collectionBar = bars[i].gameObject.AddComponent<tk2dUIProgressBar>();
			bars[i].collectionBarText = Text(bars[i].gameObject, "Text");
		}
		CollectionMonsterButton[] buttons = new CollectionMonsterButton[2];
		for (int i = 0; i < 2; i++)
		{
			CollectionMonsterButton b = buttons[i] = Add<CollectionMonsterButton>(Scene, "Mon" + i);
			b.monsterImage = Add<tk2dSprite>(b.gameObject, "Image");
			b.questionImage = Add<tk2dSprite>(b.gameObject, "Question");
			b.evoLabel = Go(b.gameObject, "Evo");
			b.lvText = Text(b.gameObject, "Lv");
			b.countText = Text(b.gameObject, "Count");
			b.atkText = Text(b.gameObject, "Atk");
			b.button = Button(b.gameObject, "Button");
		}
		// Monster 1 has 3 captures at level 10; 1002 has one capture. The bar counts 1 of 70, so
		// 1002 is not counted.
		Monster.SetCaptureCount(1, 3);
		CYDAREL.DB.Write("monster_level_1", 10);
		Monster.SetCaptureCount(1002, 1);
		Activate(Scene);
		// The inactive bar is skipped by RefreshAll and keeps its empty text.
		bars[1].gameObject.SetActive(false);

		CollectionBar.RefreshAll();
		Assert.Equal("1/70", bars[0].collectionBarText.text);
		Assert.Equal(1f / 70, bars[0].collectionBar.Value, 5);
		Assert.Equal("", bars[1].collectionBarText.text);

		List<Monster> clicked = new List<Monster>();
		buttons[0].OnClick = clicked.Add;
		buttons[0].Refresh(new Monster(1));
		buttons[1].Refresh(new Monster(2));
		Click(buttons[0].button);
		Assert.Equal(1, clicked[0].monster_id);
		Assert.Equal(new[] { "mon1", "LvMAX", "x3", "ATK 3" }, new[] { buttons[0].monsterImage.spriteName, buttons[0].lvText.text, buttons[0].countText.text, buttons[0].atkText.text });
		Assert.Equal(Color.white, buttons[0].monsterImage.color);
		Assert.False(buttons[0].questionImage.gameObject.activeSelf);
		Assert.False(buttons[0].evoLabel.activeSelf);
		// An uncaptured monster shows blank texts, "ATK ?", a black image and the question mark.
		Assert.Equal(new[] { "", "", "ATK ?" }, new[] { buttons[1].lvText.text, buttons[1].countText.text, buttons[1].atkText.text });
		Assert.Equal(Color.black, buttons[1].monsterImage.color);
		Assert.True(buttons[1].questionImage.gameObject.activeSelf);

		// Monster 1002 shows its evolution label, with Lv1 and ATK 2.
		buttons[1].Refresh(new Monster(1002));
		Assert.Equal(new[] { "Lv1", "", "ATK 2" }, new[] { buttons[1].lvText.text, buttons[1].countText.text, buttons[1].atkText.text });
		Assert.True(buttons[1].evoLabel.activeSelf);
	}

	[Fact]
	public void CompanyLogoFadesForItsDisplayTimeThenCallsBack()
	{
		// Frames of 1/60 s keep the fade timing fine enough for the alpha and timing checks.
		Engine.FrameTime = 1f / 60f;
		CompanyLogoDisplay logo = Add<CompanyLogoDisplay>(Scene, "Logo");
		logo.view = Go(logo.gameObject, "View");
		logo.logoImages = new[] { Add<tk2dSprite>(logo.view, "Logo") };
		Activate(Scene);
		Assert.False(logo.view.activeSelf);
		int done = 0;

		logo.Show(() => done++);
		Engine.RunSeconds(0.5f);
		Assert.True(logo.view.activeSelf);
		// Halfway through, at 0.5 s, the logo's alpha is about 0.5.
		Assert.InRange(logo.logoImages[0].color.a, 0.4f, 0.6f);
		Engine.RunSeconds(0.45f);
		// The callback has not run at 0.95 s but has run once by 1.05 s, when the view is hidden.
		Assert.Equal(0, done);
		Engine.RunSeconds(0.1f);
		Assert.False(logo.view.activeSelf);
		Assert.Equal(1, done);
	}

	[Fact]
	public void StageBackgroundsPlayTheirMusicAndMotion()
	{
		Stage1Animation stage1 = Add<Stage1Animation>(Scene, "Stage1");
		stage1.bgm = new AudioClip("stage1");
		Transform wave = Add<Stage2PadoMove>(Scene, "Wave").transform;
		Activate(Scene);

		stage1.PlayBGM();
		stage1.PlayBackgroundAnimation();
		// Index 0 is read as the music source, which loops the stage's clip.
		AudioSource music = KpMusicPlayer.Instance.GetComponents<AudioSource>()[0];
		Assert.Same(stage1.bgm, music.clip);
		Assert.True(music.loop && music.isPlaying);

		List<int> turns = new List<int>();
		float x = wave.position.x;
		// Over 300 frames, each frame moves the wave between 0.01 and 0.03 in x, and it changes
		// direction at least three times.
		for (int i = 0; i < 300; i++)
		{
			Engine.Step();
			float step = wave.position.x - x;
			Assert.InRange(System.Math.Abs(step), 0.0099f, 0.0301f);
			int dir = step > 0 ? 1 : -1;
			if (turns.Count == 0 || turns[turns.Count - 1] != dir)
				turns.Add(dir);
			x = wave.position.x;
		}
		Assert.True(turns.Count >= 4);
	}
}
