/*
 * Runs a four-step notice that leads the player to feeding. It may play when the test override is
 * on, or when exactly two monsters have been captured across all stages and the feed tutorial is
 * not yet completed. StartTutorial records the captured monster id, pauses Android back-key
 * handling, hides the scene's collection button, and dispatches each step by name to ShowTutorial1
 * through ShowTutorial4. The OK button advances through steps 1 to 3; in step 4 the tutorial
 * collection button hands the flag and monster id to FeedTutorial's static state and then loads
 * the collection scene.
 */
using UnityEngine;

public class FeedNoticeTutorial : MonoBehaviour {
  private const int TOTAL_TUTORIAL_STEP_COUNT = 4;

  public GameObject tutorialWindow;
  public TutorialDoctorEmotion doctorEmotion;
  public CYDAREL.TouchMeIndicator nextTutorialIndicator;
  public CYDAREL.TouchMeIndicator finger;
  public CYDAREL.TypeWriter messageWriter;
  public GameObject messageBox;
  public CYDAREL.Button tutorialOkButton;

  public CYDAREL.Button collectionButtonForTutorial;
  public GameObject collectionButtonForScene;

  [Header("Test")]
  public bool alwaysShowTutorialForTest;

  private int currentTutorialStep;
  private int capturedMonsterId; // 이번에 잡힌 몬스터 ID

  //======================================================================
  // 이벤트 핸들러
  //======================================================================
  void OnEnable() {
    tutorialOkButton.ButtonClickEvent += OnButtonClick;
    collectionButtonForTutorial.ButtonClickEvent += OnButtonClick;
  }

  void OnDisable() {
    tutorialOkButton.ButtonClickEvent -= OnButtonClick;
    collectionButtonForTutorial.ButtonClickEvent -= OnButtonClick;
  }

  //======================================================================
  // 일반
  //======================================================================
  public bool CanPlayTutorial() {
    bool isTestAndAlwaysShow = AppInfo.IS_TEST_MODE && alwaysShowTutorialForTest;
    int totalStageCapturedMonsterNum = Stage.GetAllStageCapturedMonsterCount();
    bool isCompleted = FeedTutorial.ReadFeedTutorialCompleted();
    return isTestAndAlwaysShow
        || totalStageCapturedMonsterNum == 2 && !isCompleted;
  }

  public void StartTutorial(int capturedMonsterId) {
    this.capturedMonsterId = capturedMonsterId;
    KpAndroidBackKeyEventHandler.instance.PauseListen();
    collectionButtonForScene.SetActive(false);

    messageWriter.OnComplete += OnTutorialMessageCompleted;
    tutorialWindow.SetActive(true);
    messageBox.SetActive(true);
    finger.Hide();

    ShowNextTutorial();
  }

  public void CloseTutorial() {
    messageWriter.OnComplete -= OnTutorialMessageCompleted;
    tutorialWindow.SetActive(false);
  }

  void OnTutorialMessageCompleted(CYDAREL.TypeWriter completedTypeWriter) {
    // At step 4 the OK button stays disabled, so the only way on is the tutorial collection
    // button.
    if (currentTutorialStep < TOTAL_TUTORIAL_STEP_COUNT) {
      tutorialOkButton.SetButtonEnable(true);
      nextTutorialIndicator.Play(CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);
    }
  }

  void ShowNextTutorial() {
    if (currentTutorialStep < TOTAL_TUTORIAL_STEP_COUNT) {
      tutorialOkButton.SetButtonEnable(false);
      nextTutorialIndicator.Hide();

      currentTutorialStep++;
      // SendMessage resolves the method by name at runtime (step 3 calls ShowTutorial3), so
      // renaming a ShowTutorialN method breaks the dispatch without a compile error.
      SendMessage("ShowTutorial" + currentTutorialStep);
    }
  }

  void ShowTutorial1() {
    doctorEmotion.Smile();
    doctorEmotion.Stand();

    string message = KpLang.Get("FEED_NOTICE_TUTORIAL_MSG_1");

    messageWriter.Play(message);
  }

  void ShowTutorial2() {
    doctorEmotion.CloseEye();
    doctorEmotion.Stand();

    string message = KpLang.Get("FEED_NOTICE_TUTORIAL_MSG_2");

    messageWriter.Play(message);
  }

  void ShowTutorial3() {
    doctorEmotion.Smile();
    doctorEmotion.GrabGlass();

    string message = KpLang.Get("FEED_NOTICE_TUTORIAL_MSG_3");

    messageWriter.Play(message);
  }

  void ShowTutorial4() {
    doctorEmotion.NormEmotion();
    doctorEmotion.Stand();

    string message = KpLang.Get("FEED_NOTICE_TUTORIAL_MSG_4");

    messageWriter.Play(message);

    // The finger appears only in the last step, pointing at the collection button.
    finger.Play(CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL);

    collectionButtonForTutorial.gameObject.transform.Translate(Vector3.back * 5); // 알파값 적용된 UI는 아이콘 파일의 깊이값을 3으로 조정해도 전단으로 튀어나오지 않아서 아예 뒤로 밀어버림
  }

  //======================================================================
  // Event handlers
  //======================================================================
  void OnButtonClick(CYDAREL.Button clickedButton) {
    if (clickedButton == tutorialOkButton) {
      ShowNextTutorial();
    }
    else if (clickedButton == collectionButtonForTutorial) {
      // Stores the show flag and the monster id in FeedTutorial's static fields before the scene
      // changes.
      FeedTutorial.SetTutorialInfo(true, capturedMonsterId);
      // Passes the name of the currently loaded scene.
      CollectionSceneController.LoadScene(Application.loadedLevelName, false);
    } 
  }
} 
