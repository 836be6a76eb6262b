/*
 * Shows the detail screen for one monster and handles its actions: switching between the base and
 * evolved forms, selling extra copies for gold, setting the pet and viewing paid equipment.
 * ShowMonsterView stores the monster and swaps the stage background. It then initializes the food,
 * digest and evo controllers with that monster, refreshes each UI part and starts the digest
 * system. HideMonsterView stops the digest system and clears
 * CollectionSceneController.load_target_mon_id. Handlers are attached in OnEnable and detached in
 * OnDisable, which also hides the current background, while a coroutine started in Start bobs the
 * monster sprite for as long as the object lives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * 몬스터 상세 화면
 */
public class MonsterViewController : MonoBehaviour
{
    [Header("Scripts")]
    public CollectionSceneController collectionView;
    public FoodController foodController;       // 먹이주기 기능
    public DigestController digestController;   // 소화시키기 기능
    public EvoController evoController;         // 진화 기능

    [Header("Scene objects")]
    public GameObject monsterView;  // 펫 상세 화면

    [Header("- Monster")]
    public MonsterRect monRectButton1;              // 몬스터 직사각형 버튼 1
    public MonsterRect monRectButton2;              // 몬스터 직사각형 버튼 2
    public MonsterSpriteRenderer monSpriteRener;    // 몬스터 스프라이트 화면으로 출력 하기 위한 컨트롤러
    public MonsterSpriteRenderer evoMonSpriteRender;

    [Header("- Mon info")]
    public tk2dUIProgressBar levelBar;      // 레벨 프로그래스 바
    public tk2dTextMesh levelText;          // 텍스트:레벨
    public tk2dTextMesh expText;            // 텍스트:경험치
    public tk2dTextMesh optionDescText;     // 텍스트:몬스터 옵션 설명
    public tk2dTextMesh monCountText;       // 텍스트:몬스터 1개 이상 보유시 표시됨

    [Header("- Mon equip")]
    public EquipmentRect[] equipRects;   // 장비 직사각형 버튼들..
    public KpDialogBox equipDetailBox;

    [Header("- UI")]
    public tk2dTextMesh goldText;           // 텍스트:골드
    public tk2dTextMesh levelUpHelpText;
    public KpTypeWriter monMessageTypeWriter;
    public KpButton backButton;
    public KpButton petButton;
    public KpButton sellButton;                     // 버튼:펫 판매
    public tk2dSprite petButtonHeartIcon;

    [Header("- ETC")]
    public AudioClip sellSound;   // 펫 판매 사운드
    [Header("- ETC")]
    public AudioClip petFxSound;   // 펫으로 설정시 출력되는 사운드
    public ParticleSystem petFx;   // 펫으로 설정시 출력되는 심장 파티클

    /// <summary>
    /// Set by ShowMonsterView, and read by every refresh method and click handler, so they depend
    /// on ShowMonsterView having run first.
    /// </summary>
    private Monster monster;        // 출력되고 있는 몬스터
    /// <summary>
    /// Background for the shown monster's stage, kept so it can be turned off when another monster
    /// is shown or when this component is disabled.
    /// </summary>
    private GameObject stageBackground;   // 배경


    /**
     * 몬스터 상세 화면이 닫혔을 때 호출되는 델리게이트
     */
    public delegate void OnMonsterViewHideDelegate();
    public event OnMonsterViewHideDelegate OnMonsterViewHide;


    /////////////////////////////////////////////////////////////////


    /**
     * init
     */
    void OnEnable ()
    {
        // Rect button init
        monRectButton1.OnClick += OnMonsterRectButtonClick;
        monRectButton2.OnClick += OnMonsterRectButtonClick;

        sellButton.OnButtonClick += OnSellButtonClick;
        backButton.OnButtonClick += OnBackButtonClick;
        petButton.OnButtonClick += OnPetButtonClick;

        // 장비 검색을 위한 핸들러
        for ( int i=0; i<equipRects.Length; i++ )
            equipRects[i].OnClick += OnEquipRectClick;
    }

    /**
     * release
     */
    void OnDisable ()
    {
        monRectButton1.OnClick -= OnMonsterRectButtonClick;
        monRectButton2.OnClick -= OnMonsterRectButtonClick;

        sellButton.OnButtonClick -= OnSellButtonClick;
        backButton.OnButtonClick -= OnBackButtonClick;
        petButton.OnButtonClick -= OnPetButtonClick;

        for ( int i=0; i<equipRects.Length; i++ )
            equipRects[i].OnClick -= OnEquipRectClick;

        if ( stageBackground != null )
            stageBackground.SetActive(false);

    }

    void Start()
    {
        StartCoroutine(Co_FlyingMonsterAnimation());
    }


    /////////////////////////////////////////////////////////////////

    /**
     * 상세 화면 보이기 
     * @param _monster 몬스터 정보
     */
    public void ShowMonsterView ( Monster _monster )
    {
        // Tells the back-key listener that the detail view is now on screen.
        CollectionSceneBackKeyListener.ViewType = CollectionSceneBackKeyListener.ViewTypes.MONSTER_DETAIL;

        // 몬스터 정보 초기화
        monster = _monster;
        monSpriteRener.gameObject.SetActive(true);
        monSpriteRener.Show(monster.monster_id);
        evoMonSpriteRender.gameObject.SetActive(false);

        //몬스터 배경 교체
        if ( stageBackground != null )
        {
            // The previous background is turned off before the new one is fetched, so only the
            // current stage's background stays active.
            stageBackground.SetActive(false);
            stageBackground = null;
        }
        stageBackground = GameResourceManager.GetStage(monster.stage_id);
        stageBackground.SetActive(true);

        //몬스터 특성 적용
        foodController.Init(monster);
        digestController.Init(monster);
        evoController.Init(monster);


        // UI 초기화
        RefreshMonsterInfoUI();
        RefreshMonsterRectUI();
        RefreshMonsterCountUI();
        RefreshPetButton();
        goldText.text = KpExtendedInteger.ToCommaString(GameDB.GoldCount);
        // The level-up hint is hidden for evolved monsters, because they always show Lv.max.
        levelUpHelpText.gameObject.SetActive(! monster.IsEvoMonster);

        // 몬스터 상세 화면 보여주기
        monsterView.SetActive(true);
        // Equipment slots are numbered from 1, so rect i shows slot i+1.
        for ( int i=0; i<equipRects.Length; i++ )
            equipRects[i].Refresh(new Equipment(i+1));
        monMessageTypeWriter.Play(monster.monster_name + " : " + monster.Greet);
        // The digest system runs only while the view is shown, and HideMonsterView stops it.
        digestController.START_DigestSystem();
    }

    /**
     * 상세 화면 숨기기
     */
    public void HideMonsterView ()
    {
        monsterView.SetActive(false);
        digestController.STOP_DigestSystem();

        // load_target_mon_id가 지정되어 있으면.. 가이드 펫에서 넘어온거.. 컬렉션씬으로 갈 수 있도록 해준다.
        CollectionSceneController.load_target_mon_id = 0;
    }

    /**
     * 레벨 바 갱신
     */
    public void RefreshLevelBar ()
    {
        // Evolved monsters show Lv.max with the bar hidden whatever their Level is.
        if ( monster.IsEvoMonster )
        {
            levelText.text = "Lv.max";
            levelBar.gameObject.SetActive(false);
            return;
        }

        if ( monster.Level < GameConst.MAX_LEVEL )
        {
            levelText.text = "Lv." + monster.Level;
            levelBar.gameObject.SetActive(true);
            // The 1f factor forces float division: Exp 30 with a MAX_EXP of 120 gives 0.25, where
            // integer division would give 0.
            levelBar.Value = 1f*monster.Exp/GameConst.MAX_EXP;
            expText.text = "EXP " + monster.Exp + "/" + GameConst.MAX_EXP;
        }
        else
        {
            levelText.text = "Lv.max";
            levelBar.gameObject.SetActive(false);
        }
    }
   

    /**
     * 몬스터 정보 갱신
     */
    void RefreshMonsterInfoUI ()
    {
        RefreshLevelBar();

        // option
        string option_desc = KpLang.Get("IF_SET_PET") + " ";
        float opt_val = monster.option.CalcOptionValue();
        string base_str = KpLang.Get("EQUIP_OPT_" + monster.option.option_id + "_DESC");
        // Every underscore in the localized description is replaced by the computed value, so a
        // text of "+_%" with a value of 10 becomes "+10%".
        option_desc += base_str.Replace("_", opt_val.ToString());

        //발동 확률
        float opt_chance = monster.option.CalcOptionInvokeChance();
        // The chance is appended only when it is below 100, so options that always fire show no
        // percentage.
        if ( opt_chance < 100.0f )
            option_desc +=  " (" + KpLang.Get("INVOCATION_CHANCE") + " " + opt_chance + "%)";
        optionDescText.text = option_desc;
    }

    /** 
     * 몬스터 직사각형 버튼 UI 갱신
     */
    public void RefreshMonsterRectUI ()
    {
        // Button 1 always shows the base form and button 2 the evolved form. The evolved id is the
        // base id plus GameConst.EVO_ID_WEIGHT, so the other form is found by adding or
        // subtracting that weight.
        if ( ! monster.IsEvoMonster ) 
        {
            monRectButton1.Refresh(monster, true);
            monRectButton2.Refresh(new Monster(monster.monster_id + GameConst.EVO_ID_WEIGHT), true);
        }
        else 
        {
            monRectButton1.Refresh(new Monster(monster.monster_id - GameConst.EVO_ID_WEIGHT), true);
            monRectButton2.Refresh(monster, true);
        }
    }

    /**
     * 몬스터 보유수 갱신
     * monCountImage
     */
    void RefreshMonsterCountUI ()
    {
        // The label shows "x" and the count only when more than one copy is owned. With one copy
        // or none it is empty.
        monCountText.text = monster.CaptureCount > 1 ? "x" + monster.CaptureCount : string.Empty;
        RefreshMonsterSellButton();
    }

    public void RefreshMonsterSellButton ()
    {
        // Evolved monsters cannot be sold, so the button is hidden. Otherwise its label shows the
        // Monster.CalcPrice result with comma grouping.
        if ( monster.IsEvoMonster )
        {
            sellButton.gameObject.SetActive(false);
            return;
        }
        
        sellButton.gameObject.SetActive(true);
        sellButton.buttonNameText.text = KpLang.Get("SELL") + "\n" + KpExtendedInteger.ToCommaString(monster.CalcPrice()) + "G";
    }


    void RefreshPetButton ()
    {
        if ( Monster.PetId == monster.monster_id )
            petButtonHeartIcon.SetSprite("icon_heart");
        else
            petButtonHeartIcon.SetSprite("icon_empty_heart");
    }


    /**
     * 장비창 이벤트
     * @param equipment 장비 정보
     */
    void OnEquipRectClick ( Equipment equipment )
    {
       // Only paid equipment opens the detail box, and clicks on other slots do nothing. The
       // sprite name combines the equipment id with the option id.
       if ( equipment.paid )
        {
            equipDetailBox.Title = "+" + equipment.enchant_level + " " + equipment.equipment_name; // 강화 장비 이름도 레벨업해준다..
            equipDetailBox.Message = equipment.option.calculated_opt_info + "\n\n" + equipment.enchant_info;
            equipDetailBox.ContentImage.SetSprite("equip" + equipment.equipment_id + "_" + equipment.option.option_id);
            equipDetailBox.Show();
        }


    }

    /**
     * Rect버튼 클릭 이벤트
     * @param clickedMonster 클릭된 몬스터
     */
    void OnMonsterRectButtonClick ( Monster clickedMonster )
    {
        // Clicking the form already shown, or a form with no captures, does nothing. Otherwise the
        // whole view is rebuilt for the clicked form.
        bool sameMonster = (monster.monster_id == clickedMonster.monster_id);
        bool isCaptured = (clickedMonster.CaptureCount > 0);
        
        if ( !sameMonster && isCaptured )
            ShowMonsterView(clickedMonster);
    }

    /**
     * 백버튼 클릭시 호출 하는 함수
     */
    void OnBackButtonClick (KpButton button)
    {
        // If the view was opened for a target monster and a previous scene is recorded, back loads
        // that scene. Otherwise it returns to the collection view for the monster's stage, and
        // HideMonsterView clears load_target_mon_id so later back presses take this same path.
        if ( CollectionSceneController.load_target_mon_id > 0  && !KpExtendedString.NullOrEmpty(CollectionSceneController.prev_scene))
        {
            KpLevelLoader.Load(CollectionSceneController.prev_scene);
        }
        else
        {
            HideMonsterView();
            collectionView.ShowCollectionView(monster.stage_id);
        }

    }

    /**
     * 펫 판매 버튼 클릭시
     */
    void OnSellButtonClick (KpButton button)
    { 
        // At least one copy must remain, so selling requires CaptureCount to be above 1.
        if ( monster.CaptureCount > 1 )
        {
            SellMonster();
            return;
        }

        //1마리 이하일 경우 판매할 수 없다는 팝업 띄우기        
        KpToast toast = KpToast.GetInstance();
        toast.Message = KpLang.Get("CANNOT_SELL_MON_MSG");
        toast.Show();
    }

    /**
     * 몬스터 판매
     */
    void SellMonster ()
    {
        KpMusicPlayer.Instance.PlaySound(sellSound);

        // 몬스터 판매에 따른 처리 (데이터 갱신이랑 UI 갱신)
        int sell_price = monster.CalcPrice();
        // The price is computed once, before the count drops, and that same value is added to gold
        // and shown in the toast.
        GameDB.GoldCount += sell_price;
        monster.CaptureCount--;

        // Toast 메세지
        KpToast toast = KpToast.GetInstance();
        toast.Message = KpLang.Get("MON_SELL_MSG") + "\n" + "+" + sell_price + KpLang.Get("GOLD");
        toast.Show();

        // Refreshing the count also refreshes the sell button label and price.
        RefreshMonsterCountUI();
        RefreshMonsterRectUI();
        goldText.text = KpExtendedInteger.ToCommaString(GameDB.GoldCount);
    }

    /**
     * 펫 버튼 클릭시
     */
    void OnPetButtonClick (KpButton button)
    {
        // Choosing the current pet again only shows a toast. Otherwise PetId is replaced, 50 heart
        // particles are emitted and an analytics event records the new pet id.
        if ( Monster.PetId == monster.monster_id )
        {
            KpToast toast = KpToast.GetInstance();
            toast.Message = KpLang.Get("ALREADY_PET");
            toast.Show();
            return;
        }

        Monster.PetId = monster.monster_id;
        petFx.Emit(50);
        KpMusicPlayer.Instance.PlaySound(petFxSound);
        KpToast toastPetCompletedMessage = KpToast.GetInstance();
        toastPetCompletedMessage.Message = KpLang.Get("SET_AS_PET_SUCCESS");
        toastPetCompletedMessage.Show();
        RefreshPetButton();
        GA.API.Design.NewEvent("Pet:" + monster.monster_id);
    }


    IEnumerator Co_FlyingMonsterAnimation ()
    {
        // cnt counts the steps the sprite is above its start. It climbs from 0 to 21 and then
        // falls back to 0, moving 0.003 units every 0.03 seconds, so the sprite rises about 0.063
        // units and returns.
        int dir = 1;
        int cnt = 0;
        while(true)
        {
            if ( cnt > 20 )
                dir = -1;
            else if ( cnt <= 0 )
                dir = +1;
            monSpriteRener.transform.Translate(Vector3.up * 0.003f * dir);
            cnt += dir;
            yield return new WaitForSeconds(0.03f);
        }
    }

    void OnButtonClick (KpButton button)
    {
    }
}
