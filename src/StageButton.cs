/*
 * Drives one stage button on the map. Awake looks up its child labels, gauge and lock objects by
 * path. Refresh reads the stage id from the object name and shows that stage's number, name, lock
 * state and capture progress. Clicks are passed to the OnStageButtonClick callback with the stage
 * loaded by the most recent Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 스테이지 버튼 스크립트
 */
public class StageButton : MonoBehaviour {

    
    /**
     * 버튼 클릭 델리게이트
     */
    public delegate void OnStageButtonClickDelegate ( Stage stage );
    public OnStageButtonClickDelegate OnStageButtonClick { get; set; }   


    private KpButton stageButton;
    private tk2dTextMesh stageNumberText;
    private tk2dTextMesh stageNameText;
    private tk2dTextMesh achievementGaugeBarText;
    private tk2dUIProgressBar achievementGaugeBar;
    private GameObject iconLock;
    private GameObject disabledButtonImage;

    private Stage stage;

    void Awake ()
    {
        // Children are found by fixed paths, so these strings must match the prefab hierarchy.
        stageButton = transform.Find("StageButton").GetComponent<KpButton>();
        if ( stageButton == null ) Debug.LogError("stageButton is NULL");
        stageNumberText = transform.Find("Informations/StageNumberText").GetComponent<tk2dTextMesh>();
        if ( stageNumberText == null ) Debug.LogError("stageNumberText is NULL");
        stageNameText = transform.Find("Informations/StageNameText").GetComponent<tk2dTextMesh>();
        if ( stageNameText == null ) Debug.LogError("stageNameText is NULL");
        achievementGaugeBarText = transform.Find("Informations/AchievementGaugeBar/AchievementGaugeBarText").GetComponent<tk2dTextMesh>();
        if ( achievementGaugeBarText == null ) Debug.LogError("achievementGaugeBarText is NULL");
        achievementGaugeBar = transform.Find("Informations/AchievementGaugeBar").GetComponent<tk2dUIProgressBar>();
        if ( achievementGaugeBar == null ) Debug.LogError("achievementGaugeBar is NULL");
        iconLock = transform.Find("Informations/IconLock").gameObject;
        if ( iconLock == null ) Debug.LogError("iconLock is NULL");
        disabledButtonImage = transform.Find("StageButton/DisabledButtonImage").gameObject;
        if ( disabledButtonImage == null ) Debug.LogError("disabledButtonImage is NULL");
    }

    void OnEnable ()
    {
        stageButton.OnButtonClick += OnButtonClick;
    }

    void OnDisable ()
    {
        stageButton.OnButtonClick -= OnButtonClick;
    }

    void OnDestroy ()
    {
        stageButton.OnButtonClick -= OnButtonClick;
    }

    /**
     * 버튼 갱신하기
     */
    public void Refresh ()
    {
        // 스테이지 정보 갱신
        int stage_id = int.Parse(gameObject.name.Replace("Stage",string.Empty));
        // The id comes from the object name with "Stage" removed, so "Stage3" gives 3, which then
        // indexes stage_table.
        stage = Stage.stage_table[stage_id];
        stageNumberText.text = "Stage " + stage.stage_id;
        stageNameText.text = stage.stage_name;

        bool is_available = stage.IsAvailable();

        // Locked stages show the lock icon and the disabled image and hide the gauge. Available
        // stages hide both and show the gauge.
        iconLock.SetActive( ! is_available);
        disabledButtonImage.SetActive( ! is_available);
        achievementGaugeBar.gameObject.SetActive(is_available);   //인덱스화면에서 잠겨져 있으면 업적 Gage바 없애버리기
        
        if ( is_available )
        {
            // Progress is the captured count over the size of the stage's monster list, so 4 of 10
            // gives 0.4 and the label "4/10".
            achievementGaugeBar.Value = 1f*stage.GetCapturedMonsterCount()/stage.monster_id_list.Count;
            achievementGaugeBarText.text = stage.GetCapturedMonsterCount() + "/" + stage.monster_id_list.Count;
        }
    }

    /**
     * 버튼 클릭 핸들러
     * @param button 클릭된 버튼
     */
    void OnButtonClick ( KpButton button )
    {
        // A click with no callback set is ignored, and stage stays null until Refresh has run.
        if ( OnStageButtonClick != null )
            OnStageButtonClick(stage);
    }

}
