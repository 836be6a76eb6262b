using System;
using UnityEngine;
using UnityEngine.UI;

/**
 * 로딩 화면 로직을 담당하는 컨트롤러
 */
public class LoadSceneController : MonoBehaviour {

    /// <summary>
    /// Loading screen: the intro starts only after consent, and the next scene loads once both
    /// loading and the intro have finished.
    /// </summary>
    [Header("Setting")]
    public string nextScene;

    [Header("Scripts")]
    public AppInfo appInfo;   // 게임 버전 정보 읽기
    public LoadSceneTrailerPlayer trailerPlayer;    // 트레일러 / 인트로 플레이어용 스크립트
    
    public GameObject adAssentWindow;
    public KpButton adAssentButton;

    /**
     * 로딩이 완료 되었는지 체크
     */
    private bool isGameLoadingComplete = false;

    /**
     * 트레일러 플레이가 완료 되었는지 체크
     */
    private bool isTrailerPlayComplete = false;



    void OnEnable ()
    {
        adAssentButton.OnButtonClick += OnAdAssentButtonClick;
    }

    void OnDisable ()
    {
        adAssentButton.OnButtonClick -= OnAdAssentButtonClick;
    }

    /**
     * 게임 로딩 시작 (광고 동의 창 표시)
     */
    void Start()
    {
        // Start only reads version info and shows the consent window; everything else waits for
        // the button.
        CYDAREL.GlobalEnvironmentInitializer.Init();

        //게임 버전 정보 읽기
        appInfo.Load();

        //초기화
        isGameLoadingComplete = false;
        isTrailerPlayComplete = false;

        // The intro and data update happen only after this window is confirmed.
        adAssentWindow.SetActive(true);
    }

    void OnAdAssentButtonClick (KpButton btn)
    {
        adAssentWindow.SetActive(false);
        // 트레일러 시작
        trailerPlayer.PlayAsync();

        // 게임 리소스 로드
        GameConst.MakeConst();

        // GA refresh
        SendGAReport();

        // The report is sent before RevisionGameDB, because that call updates the last visit date;
        // after it, the same-day check would never pass.
        GameDBManager.RevisionGameDB();

        // 게임 로딩 완료 처리 (트레일러와 동시에 진행)
        OnGameLoadingComplete();
    }

    /**
     * GA 통계 보내기
     */
    void SendGAReport()
    {    
        // Statistics are sent at most once per calendar day.
        bool is_same_day = GameDB.LastGameVisitDateTime.IsSameDay(DateTime.Now);
        if ( ! is_same_day )
        {
            // 골드 보유 통계
            int gold = GameDB.GoldCount;
            if ( gold > 1000000 )
                GA.API.Design.NewEvent("Gold:>1,000,000");
            else if ( gold > 500000 )
                GA.API.Design.NewEvent("Gold:>500,000");
            else if ( gold > 100000 ) 
                GA.API.Design.NewEvent("Gold:>100,000");
            else if ( gold > 50000 ) 
                GA.API.Design.NewEvent("Gold:>50,000");
            else if ( gold > 10000 ) 
                GA.API.Design.NewEvent("Gold:>10,000");
            else if ( gold > 0 )
                GA.API.Design.NewEvent("Gold:>0");

            // 현재 도달한 스테이지
            int target_stage_id = Stage.stage_table.Count; // default
            // The reached stage is the one before the first unavailable stage; if all stages are
            // open it is the last stage.
            for ( int stage_id = 1; stage_id <= Stage.stage_table.Count; stage_id++ )
            {
                var stage = Stage.stage_table[stage_id];
                if ( ! stage.IsAvailable() )
                {
                    target_stage_id = stage.stage_id - 1;                    
                    break;
                }
            }
            GA.API.Design.NewEvent("StageOpen:" + target_stage_id);
        }        
    }


    /**
     * 게임 로딩 완료
     * 로딩이 끝났다는 것을 표시하고 트레일러가 끝나있으면 넘겨준다.
     */
    void OnGameLoadingComplete ()
    {
        // Whichever of this and OnTrailerPlayComplete runs second loads the next scene, so it
        // loads exactly once.
        isGameLoadingComplete = true;
        if ( isTrailerPlayComplete)
            KpLevelLoader.LoadAsync(nextScene);
    }

    /**
     * 트레일러 플레이가 완료 되었을 때 호출
     */
    public void OnTrailerPlayComplete() 
    {
        isTrailerPlayComplete = true;
        if ( isGameLoadingComplete )
            KpLevelLoader.LoadAsync(nextScene);
    }
}
