using UnityEngine;
using UnityEngine.UI;


/**
 * 맵 화면 로직을 컨트롤 하는 컨트롤러
 */
public class MapSceneController : MonoBehaviour {

    /// <summary>
    /// Map scene: stage buttons, pet button, collection progress and test values for the economy.
    /// </summary>
    public NoticeBox noticeBox;
    public UserInformationBar userInformationBar;
    public MonsterRect petRectButton;
    public StageButton[] stageButtons;
    public tk2dUIProgressBar collectionBar;
    public tk2dTextMesh collectionBarText;
    public string backgroundMusic;
    public KpButton collectionBtn;

    [Header("Test")]
    public bool testMode = false;       // true 일 경우 앱버전이 TEST 일때 아래 값을 적용 함.
    public int testGold;
    public int testGem;



    void OnEnable ()
    {
        petRectButton.OnClick += OnPetRectClick;
        collectionBtn.OnButtonClick += OnButtonClick;
    }

    void OnDisable ()
    {
        petRectButton.OnClick -= OnPetRectClick;
        collectionBtn.OnButtonClick -= OnButtonClick;

    }

    /**
     * init 
     */
    void Start()
    {
        CYDAREL.GlobalEnvironmentInitializer.Init();

        //광고
        CYDAREL.SkippableInterstitialAd.SkipOrShow("DEFAULT");

        // 게임 리소스 로드
        GameConst.MakeConst();


        // 테스트 모드일 경우 머니 적용
        if ( AppInfo.IS_TEST_MODE && testMode )
        {
            // Test values replace the saved gold and gem counts, not add to them.
            GameDB.GoldCount = testGold;
            GameDB.GemCount = testGem;
        }

        // 유저 경제 상태 UI 초기화
        userInformationBar.Refresh();

        // 스테이지 버튼 UI 초기화
        for ( int i=0; i<stageButtons.Length; i++ )
        {
            // Handlers are attached before Refresh so each button has its stage and callback.
            stageButtons[i].OnStageButtonClick = OnStageButtonClick;
            stageButtons[i].Refresh();
        }

        // 도감 바 갱신
        RefreshCollectionBar();

        // BGM
        KpMusicPlayer.Instance.PlayMusic(backgroundMusic, true);

        // 공지
        noticeBox.ShowNotice();
    }

    /**
     * 스테이지 버튼을 클릭 했을 경우 콜백
     */
    void OnStageButtonClick (Stage stage)
    {
        // In test mode every stage can be entered, even locked ones.
        bool is_testing_play = (AppInfo.IS_TEST_MODE && testMode);
        
        if ( is_testing_play || stage.IsAvailable() )
        {
            TamagoSceneController.LoadScene(stage.stage_id);
        }
        else
        {
            KpDialogBox dialog = KpDialogBox.GetDefaultDialog();
            dialog.Layout = KpDialogBox.DialogLayout.OK;
            dialog.Title = KpLang.Get("LOCK_STAGE");
            dialog.Message = KpLang.Get("LOCK_STAGE_MSG");
            dialog.Show();
        }
    }

    /**
     * 버튼 클릭 핸들
     */
    void OnButtonClick (KpButton btn)
    {
        if ( btn == collectionBtn )
        {
            // Shown only on the first collection visit, when visit_count is still 0.
            if ( CollectionSceneController.visit_count == 0 )
            {
                // 최초에 1회는 도감 화면 진입때도 광고가 나올 수 있도록 landing 광고 출력 설정
                RalriTraLoadingAd.Show();
            }
            
            CollectionSceneController.LoadScene("MapScene", false);
        }
    }

    /**
     * 도감 바 갱신
     */
    public void RefreshCollectionBar ()
    {
        // Skipped while the map is inactive.
        if ( gameObject.activeSelf )
        {
            int captured_mon_count = Stage.GetAllStageCapturedMonsterCount();
            int all_mon_count = Stage.GetAllStageAllMonsterCount();
            // 1f forces a fractional result; 12 of 48 monsters gives 0.25 and "12/48". A count of
            // 0 monsters would give a non-finite value.
            collectionBar.Value = 1f*captured_mon_count/all_mon_count;
            collectionBarText.text = captured_mon_count + "/" + all_mon_count;
        }
    }

    /**
     * 펫 클릭시
     * @param mon 클릭된 펫
     */
    void OnPetRectClick ( Monster mon )
    {
        // The collection scene uses these to open this monster and to return to the map on back.
        CollectionSceneController.load_target_mon_id = mon.monster_id;
        CollectionSceneController.prev_scene = "MapScene";
        KpLevelLoader.Load("CollectionScene");
    }
}
