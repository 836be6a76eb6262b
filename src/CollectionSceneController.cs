/*
 * Drives the monster collection scene. Callers set the static targets through LoadScene, which
 * then loads the scene. Start reads those targets and opens either a stage grid or one monster's
 * detail through MonsterViewController; it also shows an interstitial ad and a one-time notice
 * dialog. The grid shows one stage at a time: prev and next step through stage ids, and a toggle
 * switches between normal and evolved monster ids. OnDisable resets the stage and monster targets,
 * while prev_scene and the evolved flag keep their values.
 */
using UnityEngine;

public class CollectionSceneController : MonoBehaviour
{
	/// <summary>
	/// These statics outlive scene loads, which is how LoadScene hands its arguments to Start in
	/// the newly loaded scene.
	/// </summary>
	public static int load_target_stage_id;
	public static int load_target_mon_id;
	public static bool load_evo_collection;
	public static string prev_scene;

	[Header ("Scripts")]
	public MonsterViewController monsterViewController;

	[Header ("Scene objects")]
	public GameObject view;
	public tk2dUIProgressBar collectionBar;
	public tk2dTextMesh collectionBarText;
	public tk2dSprite stageImage;
	public tk2dTextMesh stageNameText;
    public KpButton exitButton;
	public KpButton prevButton;
	public KpButton nextButton;
	public KpButton evoCollectionButton;
	public MonsterRect[] monsterRects;
    public KpShadowText evoCollectionButtonName;
    public tk2dSprite evoCollectionButtonImage;

    [Header ("Test")]
    public bool testMode;

	Stage curr_stage;
    public static int visit_count = 0;

	public static void LoadScene (string prev_scene, bool load_evo_collection = false)
	{
		// Opens the stage 1 grid with no monster detail.
		LoadScene (1, 0, prev_scene, load_evo_collection);
	}

	public static void LoadScene (int stage_id, string prev_scene, bool load_evo_collection = false)
	{
		LoadScene (stage_id, 0, prev_scene, load_evo_collection);
	}

	/// <summary>
	/// A monster_id above 0 opens that monster's detail instead of the grid.
	/// </summary>
	public static void LoadScene (int stage_id, int monster_id, string prev_scene, bool load_evo_collection = false)
	{
		load_target_stage_id = stage_id;
		load_target_mon_id = monster_id;
		CollectionSceneController.prev_scene = prev_scene;
		CollectionSceneController.load_evo_collection = load_evo_collection;
		KpLevelLoader.Load ("CollectionScene");
	}

	void OnEnable ()
	{
		prevButton.OnButtonClick += OnButtonClick;
		nextButton.OnButtonClick += OnButtonClick;
		exitButton.OnButtonClick += OnButtonClick;
		evoCollectionButton.OnButtonClick += OnButtonClick;
		for (int i = 0; i < monsterRects.Length; i++) {
			monsterRects [i].OnClick += OnMonsterButtonClick;
		}
	}

	void OnDisable ()
	{
		prevButton.OnButtonClick -= OnButtonClick;
		nextButton.OnButtonClick -= OnButtonClick;
		exitButton.OnButtonClick -= OnButtonClick;
		evoCollectionButton.OnButtonClick -= OnButtonClick;
		for (int i = 0; i < monsterRects.Length; i++) {
			monsterRects [i].OnClick -= OnMonsterButtonClick;
		}
		// Resets to stage 1 and no monster, which Start uses unless LoadScene sets new values
		// first.
		load_target_stage_id = 1;
		load_target_mon_id = 0;
	}

	void Start ()
	{
        visit_count += 1;

		CYDAREL.SkippableInterstitialAd.SkipOrShow ("DEFAULT");
		
		GameConst.MakeConst ();
		GameResourceManager.PreLoadStages ();

		// Ids of 0 or below fall back to stage 1, and a missing prev_scene falls back to MapScene.
		if (load_target_stage_id <= 0) {
			load_target_stage_id = 1;
		}
		if (prev_scene.NullOrEmpty ()) {
			prev_scene = "MapScene";
		}

		// curr_stage is set even in detail mode, because going back from the detail shows this
		// stage's grid.
		curr_stage = Stage.stage_table [load_target_stage_id];
		if (load_target_mon_id > 0) { // 몬스터 상세보기
			monsterViewController.ShowMonsterView (new Monster (load_target_mon_id));
			HideCollectionView ();
		} else { // 모드뷰
			ShowCollectionView ();
			monsterViewController.HideMonsterView ();
		}
		ShowDoNotRemoveAppNotice ();
	}

	public void ShowCollectionView ()
	{
		ShowCollectionView (load_target_stage_id);
	}

	public void ShowCurrentStageCollectionView ()
	{
		ShowCollectionView (curr_stage.stage_id);
	}

	public void ShowCollectionView (int stage_id)
	{
		// Tells the back-key listener that Escape should now leave the scene.
		CollectionSceneBackKeyListener.ViewType = CollectionSceneBackKeyListener.ViewTypes.COLLECTION;
		curr_stage = Stage.stage_table [stage_id];
		view.SetActive (true);
		RefreshNavigationButtons ();
		RefreshStageInformations ();
		RefreshMonsterButtons ();
		RefreshCollectionBar ();
		RefreshEvoCollectionButton ();
	}

	public void HideCollectionView ()
	{
		view.SetActive (false);
	}

	void RefreshNavigationButtons ()
	{
		// Stage ids run from 1 to the table count; e.g. with 10 stages, stage 1 hides prev and
		// stage 10 hides next.
		prevButton.gameObject.SetActive (curr_stage.stage_id > 1);
		nextButton.gameObject.SetActive (curr_stage.stage_id < Stage.stage_table.Count);
	}

	void RefreshStageInformations ()
	{
		stageImage.SetSprite ("stage" + curr_stage.stage_id);
		stageNameText.text = curr_stage.stage_name;
	}

	void RefreshMonsterButtons ()
	{
		// Each rect takes the stage's monster at the same index, so every stage list needs at
		// least as many ids as there are rects.
		for (int i = 0; i < monsterRects.Length; i++) {
			int monID = curr_stage.monster_id_list [i];
			if (load_evo_collection) {
				// Evolved forms are addressed by adding GameConst.EVO_ID_WEIGHT to the base id.
				monID += GameConst.EVO_ID_WEIGHT;
			}
			Monster mon = new Monster (monID);
			monsterRects [i].Refresh (mon, false);
			// The evolved collection gets an orange background and the normal one white; a rect
			// without rectBackImage tints its own sliced sprite instead.
			Color bgColor = load_evo_collection ? (Color)new Color32 (0xb8, 0x6e, 0x00, 0xff) : (Color)new Color32 (0xff, 0xff, 0xff, 0xff);
			if (monsterRects [i].rectBackImage != null) {
				monsterRects [i].rectBackImage.color = bgColor;
			} else {
				monsterRects [i].gameObject.GetComponent<tk2dSlicedSprite>().color = bgColor;
			}
		}
	}
	
	void RefreshEvoCollectionButton ()
	{
		evoCollectionButtonName.text = load_evo_collection ? KpLang.Get ("NORMAL_COLLECTION") : KpLang.Get ("EVO_COLLECTION");
		// The button shows the label and image of the other collection, the one a click switches
		// to.
		string imgStr = load_evo_collection ?"mon1" :"mon1001";
		evoCollectionButtonImage.SetSprite (imgStr);
	}

	public void RefreshCollectionBar ()
	{
		// 프로그래스바와 텍스트 갱신
		if (gameObject.activeSelf) {
			int allStageCapturedMonsterCount = Stage.GetAllStageCapturedMonsterCount ();
			int allStageMonsterCount = Stage.GetAllStageAllMonsterCount ();
			// Fraction captured across all stages; e.g. 30 of 120 gives 0.25 and the text 30/120.
			collectionBar.Value = 1f * allStageCapturedMonsterCount / allStageMonsterCount;
			collectionBarText.text = allStageCapturedMonsterCount + "/" + allStageMonsterCount;
		}
	}

	void OnButtonClick (KpButton button)
	{
		if (button == prevButton) { // 이전 스테이지 보기
			if (curr_stage.stage_id > 1) {
				ShowCollectionView (curr_stage.stage_id - 1);
			}
		} else if (button == nextButton) { // 다음 스테이지 보기
			if (curr_stage.stage_id < Stage.stage_table.Count) {
				ShowCollectionView (curr_stage.stage_id + 1);
			}
		} else if (button == exitButton) {
			string load_scene = string.Empty;
			// prev_scene is cleared after use, so a later entry without LoadScene falls back to
			// MapScene.
			if (prev_scene == null || prev_scene.Length <= 0) {
				load_scene = "MapScene";
			} else {
				load_scene = prev_scene;
				prev_scene = string.Empty;
			}
			KpLevelLoader.Load (load_scene);
		} else if (button == evoCollectionButton) {
			// Toggling keeps the current stage; only the monster buttons and the toggle change.
			load_evo_collection = !load_evo_collection;
			RefreshMonsterButtons ();
			RefreshEvoCollectionButton ();
		}
	}

	void OnMonsterButtonClick (Monster monster)
	{
		// An uncaptured monster opens only in a test build with testMode on.
		if (monster.CaptureCount > 0 || AppInfo.IS_TEST_MODE && testMode) {
			HideCollectionView ();
			monsterViewController.ShowMonsterView (monster);
		}
	}
	
	void ShowDoNotRemoveAppNotice ()
	{
		bool ok = Read_DoNotRemoveAppNoticeCheck ();
		if (!ok) {
			KpDialogBox dialog = KpDialogBox.GetDefaultDialog ();
			dialog.Title = KpLang.Get ("DO_NOT_REMOVE_APP_TITLE");
			dialog.Message = KpLang.Get ("DO_NOT_REMOVE_APP_MESSAGE");
			dialog.OnClose = OnDoNotRemoveAppNoticeClose;
			dialog.Show ();
		}
	}
	
	bool Read_DoNotRemoveAppNoticeCheck ()
	{
		return KpDB.ReadBool ("do_not_remove_app_notice_check", false);
	}
	
	void Write_DoNotRemoveAppNoticeCheck (bool yes)
	{
		KpDB.Write ("do_not_remove_app_notice_check", yes);
	}
	
	/// <summary>
	/// The notice counts as seen only when the dialog closes with yes; any other close shows it
	/// again on the next Start.
	/// </summary>
	void OnDoNotRemoveAppNoticeClose (bool yes)
	{
		if (yes) {
			Write_DoNotRemoveAppNoticeCheck (true);
		}
	}
}
