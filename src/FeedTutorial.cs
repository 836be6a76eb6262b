/*
 * Guides the player through feeding the captured monster in the collection scene. The static flag
 * and monster id set by SetTutorialInfo decide, together with the stored completion flag, whether
 * CanShowTutorial allows the tutorial and which slot is highlighted. StartTutorial swaps the feed
 * buttons, adds handlers that CloseTutorial removes, and disables the collection box's slots. In
 * step 1 the finger points at the captured slot; clicking that slot opens the monster view and
 * grants gold in step 2; Next leads to step 3, and the feed button to step 4, where the food box
 * opens with No hidden. Each eaten food returns to step 3 with the hunger bar blinking until the
 * feed count reaches its maximum, after which the tutorial closes and starts DigestTutorial.
 */
using UnityEngine;
using System.Collections;

public class FeedTutorial : MonoBehaviour {
  private const int TOTAL_TUTORIAL_STEP_COUNT = 5;
  private const int GIVE_GOLD_COUNT = 1000;

  /// <summary>
  /// Static fields keep their values across scene loads; this one is false until SetTutorialInfo
  /// sets it.
  /// </summary>
  private static bool showTutorial;
  /// <summary>
  /// Falls back to monster id 1 if SetTutorialInfo is never called.
  /// </summary>
  private static int capturedMonsterId = 1;

  public GameObject tutorialWindow;
  public TutorialDoctorEmotion doctorEmotion;
  public CYDAREL.TouchMeIndicator nextTutorialIndicator;
  public CYDAREL.TouchMeIndicator finger;
  public CYDAREL.TouchMeIndicator hungerBarIndicator;
  public CYDAREL.TypeWriter messageWriter;
  public GameObject messageBox;
  public CYDAREL.Button nextTutorialButton;

  public CYDAREL.Button feedButtonForTutorial;
  public GameObject feedButtonForScene;

  public CollectionSceneBackKeyListener collectionSceneBackKeyListener;
  public MonsterSlot[] monsterSlots;
  public tk2dTextMesh goldText;
  public CYDAREL.FlyText goldFlyText;
  public string goldGiveSound;
  public CollectionSceneController collectionScene;
  public MonsterViewController monsterScene;
  public FoodController foodController;
  public GameObject foodBoxNoButton;
  public KpButton foodBoxYesButton;
  public DigestTutorial digestTutorial;
  public GameObject hungerBar;
  public MonsterCollectionBox collectionBox;

  [Header("Test")]
  public bool alwaysShowTutorialForTest;

  private int currentTutorialStep;
  private MonsterSlot capturedMonsterSlot;
  private Monster currentMonster;

  //======================================================================
  void Awake() {
    CYDAREL.Sound.Load(goldGiveSound, false); // 실제로 사용처가 많은 효과음이라 다른 곳에서 이미 로딩했을 수도 있기 때문에, 튜토리얼 파일에서는 언로딩하지 않는다.
  }

  //======================================================================
  MonsterSlot FindMonsterSlotByMonsterId(int monsterId) {
    // A linear scan where the first slot with the id wins; it returns null when no slot holds the
    // id, which CloseTutorial checks for.
    for (int i = 0; i < monsterSlots.Length; i++) {
      if (monsterSlots[i].GetMonsterId() == monsterId) {
        return monsterSlots[i];
      }
    }
    return null;
  }

  //======================================================================
  // Общие
  //======================================================================
  public bool CanShowTutorial() {
    bool isTestAndAlwaysShow = AppInfo.IS_TEST_MODE && alwaysShowTutorialForTest;
    bool isCompleted = ReadFeedTutorialCompleted();
    // && binds tighter than ||: the test override alone is enough, otherwise the static flag must
    // be set and completion not yet stored.
    return isTestAndAlwaysShow
        || showTutorial && !isCompleted;
  }

  public void StartTutorial() {
    collectionSceneBackKeyListener.SetEnableListen(false);
    feedButtonForScene.SetActive(false);
    feedButtonForTutorial.gameObject.SetActive(true);

    nextTutorialButton.ButtonClickEvent += OnButtonClick;
    feedButtonForTutorial.ButtonClickEvent += OnButtonClick;
    foodBoxYesButton.OnButtonClick += OnFoodBoxYesButtonClick;

    nextTutorialButton.SetButtonEnable(false); // 효과음 재생이 완료될 때까지 버튼 누르지 못하게 막는다.
    messageWriter.OnComplete += OnTutorialMessageCompleted;
    foodController.OnEatFood += OnEatFood;

    // The slot comes from the static id, so SetTutorialInfo must run before this for a specific
    // monster.
    capturedMonsterSlot = FindMonsterSlotByMonsterId(capturedMonsterId);
    capturedMonsterSlot.SlotClickEvent += OnMonsterSlotClick;
    // Slot input is turned back on in CloseTutorial.
    collectionBox.SetMonsterSlotEnable(false);

    int monsterId = capturedMonsterSlot.GetMonsterId();
    // This Monster's FeedCount is what OnEatFood checks to decide between looping and finishing.
    currentMonster = new Monster(monsterId);
    tutorialWindow.SetActive(true);
    hungerBarIndicator.gameObject.SetActive(false);

    ShowNextTutorial();
  }

  public void CloseTutorial() {
    feedButtonForScene.SetActive(true);
    feedButtonForTutorial.gameObject.SetActive(false);

    messageWriter.OnComplete -= OnTutorialMessageCompleted;
    foodController.OnEatFood -= OnEatFood;
    nextTutorialButton.ButtonClickEvent -= OnButtonClick;
    feedButtonForTutorial.ButtonClickEvent -= OnButtonClick;
    foodBoxYesButton.OnButtonClick -= OnFoodBoxYesButtonClick;

    // Looks the slot up again by id instead of reusing the stored field.
    capturedMonsterSlot = FindMonsterSlotByMonsterId(capturedMonsterId);
    if (capturedMonsterSlot != null) {
      capturedMonsterSlot.SlotClickEvent -= OnMonsterSlotClick;
    }
    collectionBox.SetMonsterSlotEnable(true);

    tutorialWindow.SetActive(false);
  }

  void OnTutorialMessageCompleted(CYDAREL.TypeWriter completedTypeWriter) {
    // Only step 2 advances through the Next button; the other steps advance through a slot click,
    // the feed button or eating.
    if (currentTutorialStep == 2) {
      nextTutorialButton.SetButtonEnable(true);
      nextTutorialIndicator.Play(CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
    }
  }

  void ShowNextTutorial() {
    if (currentTutorialStep < TOTAL_TUTORIAL_STEP_COUNT) {
      nextTutorialIndicator.Hide();

      currentTutorialStep++;
      SendMessage("ShowTutorial" + currentTutorialStep);
    }
  }


  void ShowTutorial1() {
    // Each step sets its number itself, because only step 1 is reached through ShowNextTutorial
    // and the rest are called directly.
    currentTutorialStep = 1;
    messageBox.SetActive(false);

    Vector3 capturedMonsterSlotPos = capturedMonsterSlot.gameObject.transform.position;
    Vector3 moveToFront = new Vector3(capturedMonsterSlotPos.x, capturedMonsterSlotPos.y,
        transform.position.z - 5); // 알파값이 적용된 UI들은 배경 등 애니메이션이 담긴 카메라 깊이보다 전에 위치해있어야 터치가 가능하다.
    capturedMonsterSlot.gameObject.transform.position = moveToFront;

    // The finger sits 0.3 to the right of the slot and 1 above it, at z − 6, one unit past the
    // slot's z − 5.
    Vector3 fingerPos = new Vector3(capturedMonsterSlotPos.x + 0.3f, capturedMonsterSlotPos.y + 1, 
        transform.position.z - 6);
    finger.Play(fingerPos, CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
  }

  //----------------------------------------------------------------------
  void OnMonsterSlotClick(MonsterSlot clickedSlot) {
    // Only the captured monster's slot has this handler attached.
    ShowTutorial2();
  }

  void ShowTutorial2() {
    currentTutorialStep = 2;
    collectionScene.HideCollectionView();
    monsterScene.ShowMonsterView(currentMonster);

    messageBox.SetActive(true);

    // Adds GIVE_GOLD_COUNT each time this step runs and refreshes the gold label.
    GameDB.GoldCount += GIVE_GOLD_COUNT;
    goldText.text = KpExtendedInteger.ToCommaString(GameDB.GoldCount);
    CYDAREL.Sound.Play(goldGiveSound);
    Hashtable goldFlyOption = new Hashtable();
    goldFlyOption.Add("fly_speed", 3f);
    goldFlyOption.Add("hide_speed", 3f);
    goldFlyText.Fly("+" + GIVE_GOLD_COUNT + "G", goldFlyOption);

    doctorEmotion.Smile();
    doctorEmotion.Stand();
 
    string message = KpLang.Get("FEED_TUTORIAL_STEP_2_MSG");
    // Every underscore in the localized text is replaced with the amount formatted by
    // ToCommaString.
    message = message.Replace("_", KpExtendedInteger.ToCommaString(GIVE_GOLD_COUNT));
    messageWriter.Play(message);

    // The finger is offset from the feed button by +0.3 x, +1 y and −1 z; steps 3 and 4 use the
    // same offset.
    Vector3 feedButtonPos = feedButtonForTutorial.gameObject.transform.position;
    feedButtonPos.x += 0.3f;
    feedButtonPos.y++;
    feedButtonPos.z--;
    finger.Play(feedButtonPos, CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
  }

  void ShowTutorial3() {
    currentTutorialStep = 3;

    // Shows the tutorial feed button again, since step 4 swapped it back to the scene's button.
    feedButtonForTutorial.gameObject.SetActive(true);
    feedButtonForScene.SetActive(false);

    Vector3 feedButtonPos = feedButtonForTutorial.gameObject.transform.position;
    feedButtonPos.x += 0.3f;
    feedButtonPos.y++;
    feedButtonPos.z--;
    finger.Play(feedButtonPos, CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
  }

  void ShowTutorial4() {
    currentTutorialStep = 4;
    messageBox.SetActive(false);
    finger.Hide();

    feedButtonForTutorial.gameObject.SetActive(false);
    // The scene's feed button is restored while the food box is open.
    feedButtonForScene.SetActive(true);

    foodController.OpenFoodBox();
    // With No hidden, Yes is the only choice left in the food box.
    foodBoxNoButton.SetActive(false);

    Vector3 yesButtonPos = foodBoxYesButton.transform.position;
    yesButtonPos.x += 0.3f;
    yesButtonPos.y++;
    yesButtonPos.z--;
    finger.Play(yesButtonPos, CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
  }

  void OnFoodBoxYesButtonClick(KpButton clickedButton) {
    // Only the finger is hidden here; the next step comes from OnEatFood.
    finger.Hide();
  }

  void OnEatFood() {
    // Below MAX_FEED_COUNT the flow loops back to step 3 to feed again; at or above it, control
    // passes to the digest tutorial.
    if (currentMonster.FeedCount < GameConst.MAX_FEED_COUNT) {
      ShowTutorial3();
      StartCoroutine(_PlayHungerBarBlink());
    } else {
      // Closing first removes this tutorial's handlers before DigestTutorial starts.
      CloseTutorial();
      digestTutorial.StartTutorial();
    } 
  }

  //======================================================================
  void OnButtonClick(CYDAREL.Button clickedButton) {
    if (clickedButton == nextTutorialButton) {
      ShowTutorial3();
    } else if (clickedButton == feedButtonForTutorial) {
      ShowTutorial4();
    }
  }
 
  //======================================================================
  IEnumerator _PlayHungerBarBlink() {
    hungerBarIndicator.gameObject.SetActive(true);
    // The bar is moved 400 units along −z while blinking and moved back by the same amount at the
    // end.
    hungerBar.transform.Translate(Vector3.back * 400);
    bool show = true;
    // 20 toggles at 0.15 s take 3 s, starting from visible; the indicator is then forced hidden
    // whatever the last toggle left.
    for (int i = 0; i < 20; i++) {
      hungerBarIndicator.gameObject.SetActive(show);
      show = !show;     
      yield return new WaitForSeconds(0.15f);
    }
    hungerBarIndicator.gameObject.SetActive(false);
    hungerBar.transform.Translate(Vector3.forward * 400);
  }

  //======================================================================
  public static void SetTutorialInfo(bool show, int capturedMonsterId) {
    // Called from FeedNoticeTutorial just before it loads the collection scene.
    showTutorial = show;
    FeedTutorial.capturedMonsterId = capturedMonsterId;
  }

  //======================================================================
  // Local storage
  //======================================================================
  public static bool ReadFeedTutorialCompleted() {
    // Reads false when nothing is stored; FeedNoticeTutorial also reads this flag.
    return KpDB.ReadBool("feed_tutorial_completed", false);
  }

  public static void WriteFeedTutorialCompleted(bool completed) {
    KpDB.Write("feed_tutorial_completed", completed);
  }
} 
