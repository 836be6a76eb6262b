/*
 * Runs a three-step tutorial about flying items. It may play when the test override is on, or when
 * the stored egg-break count is exactly 1 and this tutorial's completion flag is not stored. Steps
 * are dispatched by name to Tutorial1 through Tutorial3: the first two type a message and wait for
 * OK, and the third hides the window, spawns a gift, pauses it after 0.8 s and points the finger
 * at it. Touching the item during step 3 stores the completion flag and closes. The OK and touch
 * handlers follow the component's enable state, while the typewriter subscription follows
 * StartTutorial and CloseTutorial.
 */
using UnityEngine;
using System.Collections;

public class FlyItemTutorial : MonoBehaviour {
  private const int TOTAL_TUTORIAL_STEP_COUNT = 3;

  public FlyItemGen flyItemGen;
  public FlyItemMotion flyItemMotion;
  public KpTouchableImage flyItemImage;
  public GameObject tutorialWindow;
  public CYDAREL.TouchMeIndicator arrowIcon;
  public CYDAREL.TypeWriter messageWriter;
  public CYDAREL.Button tutorialOkButton; 
  public GameObject finger;
  public GameObject messageBox;

  [Header("Test")]
  public bool alwaysShowTutorialForTest;

  private int currentTutorialStep;

  //======================================================================
  // 이벤트 핸들러
  //======================================================================
  void OnEnable() {
    tutorialOkButton.ButtonClickEvent += OnButtonClick;
    flyItemImage.OnTouch += OnFlyItemTouch;
  }

  void OnDisable() {
    tutorialOkButton.ButtonClickEvent -= OnButtonClick;
    flyItemImage.OnTouch -= OnFlyItemTouch;
  }

  //======================================================================
  // 일반
  //======================================================================
  public bool ShowIfCan() {
    bool canPlay = CanPlayTutorial();
    if (canPlay) {
      StartTutorial();
    } else {
      CloseTutorial();
    }
    // Returns whether the tutorial started, so callers can branch on it.
    return canPlay;
  }

  public bool CanPlayTutorial() {
    return (AppInfo.IS_TEST_MODE && alwaysShowTutorialForTest)
        || (TutorialDB.ReadEggBreakCount() == 1 && !ReadIsTutorialCompleted());
  }

  public void StartTutorial() {
    messageWriter.OnComplete += OnTutorialMessageCompleted; 
    tutorialWindow.SetActive(true);
    // The finger stays hidden until step 3.
    finger.SetActive(false);

    DoNextTutorial();
  }

  public void CloseTutorial() {
    messageWriter.OnComplete -= OnTutorialMessageCompleted;
    tutorialWindow.SetActive(false); 
    finger.SetActive(false);
  }

  void CompleteTutorial() {
    WriteIsTutorialCompleted(true);
    CloseTutorial();
  }

  void OnTutorialMessageCompleted(CYDAREL.TypeWriter completedTypeWriter) {
    // At step 3 OK stays disabled, and only touching the item finishes the tutorial.
    if (currentTutorialStep != TOTAL_TUTORIAL_STEP_COUNT) {
      tutorialOkButton.SetButtonEnable(true);
    }
  }

  //======================================================================
  // Event handlers
  //======================================================================
  void OnButtonClick(CYDAREL.Button clickedButton) {
    if (clickedButton == tutorialOkButton) {
      DoNextTutorial(); 
    }
  }

  void OnFlyItemTouch(KpTouchableImage img, Vector2 touch) {
    // Only the gift of the last step completes the tutorial; other touches leave it to play.
    if (currentTutorialStep == TOTAL_TUTORIAL_STEP_COUNT) {
      CompleteTutorial(); 
    }
  }  

  //======================================================================
  void DoNextTutorial() {
    if (currentTutorialStep < TOTAL_TUTORIAL_STEP_COUNT) {
      tutorialOkButton.SetButtonEnable(false);
      currentTutorialStep++;

      // SendMessage looks up Tutorial1, Tutorial2 or Tutorial3 by name at runtime.
      SendMessage("Tutorial" + currentTutorialStep);
    }
  }

  void Tutorial1() {
    arrowIcon.Play(CYDAREL.TouchMeIndicator.MotionDirection.HORIZONTAL);
    messageWriter.Play(KpLang.Get("FLY_TUTORIAL_MSG_1"));
  }

  void Tutorial2() {
    messageWriter.Play(KpLang.Get("FLY_TUTORIAL_MSG_2"));
  }

  void Tutorial3() {
    StartCoroutine(_Tutorial3());
  }

  IEnumerator _Tutorial3() {
    arrowIcon.Hide(); 
    tutorialWindow.SetActive(false);
    // Touch is off for the 0.8 s between spawning and pausing, so the gift can only be touched
    // once it has stopped.
    flyItemImage.TouchEnabled = false;
    
    // The gift is spawned while the window is hidden.
    flyItemGen.GenThisItem(FlyItemConst.Gift);

    yield return new WaitForSeconds(0.8f);

    flyItemMotion.PauseFly();
    flyItemImage.TouchEnabled = true;

    tutorialWindow.SetActive(true); 
    finger.SetActive(true);
    StartCoroutine(_PlayFingerTouchAnimation());
    // Moves the message box down 3 units each time step 3 runs.
    messageBox.transform.Translate(Vector3.down * 3);
    messageWriter.Play(KpLang.Get("FLY_TUTORIAL_MSG_3")); 
  }
   
  //======================================================================
  IEnumerator _WaitAndNextTutorial() {
    // The window is hidden for 3 seconds, then shown again before the next step.
    tutorialWindow.SetActive(false);
    yield return new WaitForSeconds(3f);
    tutorialWindow.SetActive(true); 

    DoNextTutorial();
  }

  IEnumerator _PlayFingerTouchAnimation() {
    // The finger rocks ±30° about z for 24 ticks of 0.2 s and ends at its starting rotation.
    int dir = 1;
    for (int i = 0; i < 24; i++) {
      yield return new WaitForSeconds(0.2f);
      dir = dir * (-1);
      finger.transform.Rotate(Vector3.forward * 30 * dir);
    }
  }

  IEnumerator _PlayFingerRubAnimation() { 
    // Puts the finger at a fixed x/y and keeps its z, then plays 12 ping-pong moves of 0.3 s
    // toward (2.6, −0.58).
    Vector3 pos = finger.transform.position;
    pos.x = -1.26f;
    pos.y = -3.52f; 
    finger.transform.position = pos;

    float moveTime = 0.3f;

    Hashtable moveOption = new Hashtable();
    moveOption.Add("x", 2.6f);
    moveOption.Add("y", -0.58f);
    moveOption.Add("time", moveTime);
    moveOption.Add("looptype", iTween.LoopType.pingPong);
    moveOption.Add("easetype", iTween.EaseType.linear);

    for (int i = 0; i < 12; i++) {
      iTween.MoveTo(finger, moveOption);
      yield return new WaitForSeconds(moveTime);
    }
  }

  //======================================================================
  // Local storage
  //======================================================================
  bool ReadIsTutorialCompleted() {
    // Reads false when nothing has been stored yet.
    return KpDB.ReadBool("fly_item_tutorial_completed", false);
  }

  void WriteIsTutorialCompleted(bool completed) {
    KpDB.Write("fly_item_tutorial_completed", completed);
  }
}
