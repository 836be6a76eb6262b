/*
 * Runs a two-step egg-touch tutorial. ShowIfCan uses a test override, the stored egg-break count
 * and a stored completion flag to decide whether to open the window or keep it closed. Each step
 * blocks the next button, types a localized message, sets the doctor's pose and starts a finger
 * animation; when typing ends, the button is enabled again and an indicator bounces. Clicking
 * after step 1 hides the window for three seconds and then shows step 2, while clicking after step
 * 2 stores the completion flag and closes. StartTutorial subscribes to the typewriter's completion
 * event and CloseTutorial unsubscribes, so the two calls belong in pairs.
 */
using UnityEngine;
using System.Collections;

public class EggTouchTutorial : MonoBehaviour {
  /// <summary>
  /// Steps are numbered 1 and 2; currentTutorialStep starts at 0 and NextTutorial increments it
  /// before showing a step.
  /// </summary>
  private const int TOTAL_TUTORIAL_STEP_COUNT = 2;

  public GameObject tutorialWindow;
  public TutorialDoctorEmotion doctorEmotion;
  public CYDAREL.TouchMeIndicator nextTutorialIndicator;
  public CYDAREL.TypeWriter messageWriter;
  public CYDAREL.Button nextTutorialButton; 
  public GameObject finger;

  [Header("Test")]
  public bool alwaysShowTutorialForTest;

  private int currentTutorialStep;

  //======================================================================
  // События Unity
  //======================================================================
  void OnEnable() {
    // This subscription lasts as long as the component is enabled, whether or not the tutorial
    // window is open.
    nextTutorialButton.ButtonClickEvent += OnButtonClick;
  }

  void OnDisable() {
    nextTutorialButton.ButtonClickEvent -= OnButtonClick;
  }

  //======================================================================
  // Общие
  //======================================================================
  public void ShowIfCan() {
    if (CanPlayTutorial()) {
      StartTutorial();
    } else {
      // Even when the tutorial cannot play, the window is explicitly hidden.
      CloseTutorial();
    }
  }

  public bool CanPlayTutorial() {
    // The test override wins on its own; otherwise the tutorial plays only while no egg has been
    // broken (count 0 or less) and the completion flag is not yet stored.
    return (AppInfo.IS_TEST_MODE && alwaysShowTutorialForTest)
        || (TutorialDB.ReadEggBreakCount() <= 0 && !ReadIsTutorialCompleted());
  }

  public void StartTutorial() {
    // Each call adds one subscription, and CloseTutorial removes one, so Start and Close should
    // alternate.
    messageWriter.OnComplete += OnTutorialMessageCompleted;
    tutorialWindow.SetActive(true);

    NextTutorial();
  }

  public void CloseTutorial() {
    messageWriter.OnComplete -= OnTutorialMessageCompleted;
    tutorialWindow.SetActive(false);
  }

  //======================================================================
  void OnTutorialMessageCompleted(CYDAREL.TypeWriter completedTypeWriter) {
    // Undoes the disable done in ShowTutorialByStep, so clicks stay blocked until the message has
    // finished typing.
    nextTutorialButton.SetButtonEnable(true); 
    nextTutorialIndicator.Play(CYDAREL.TouchMeIndicator.MotionDirection.VERTICAL); 
  }

  //======================================================================
  void NextTutorial() {
    // Trace: a step of 0 shows step 1, a step of 1 shows step 2, and a step of 2 closes the
    // tutorial instead of advancing.
    if (currentTutorialStep < TOTAL_TUTORIAL_STEP_COUNT) {
      currentTutorialStep++;
      ShowTutorialByStep(currentTutorialStep);
    } else {
      CloseTutorial();
    }
  }

  void ShowTutorialByStep(int step) {
    // Stays disabled until OnTutorialMessageCompleted runs for this step's message.
    nextTutorialButton.SetButtonEnable(false);
    nextTutorialIndicator.Hide();

    // The key is built from the step number; step 2 reads "EGG_TOUCH_TUTORIAL_MSG_2".
    string message = KpLang.Get("EGG_TOUCH_TUTORIAL_MSG_" + step);
    messageWriter.Play(message);

    // Steps other than 1 and 2 get only the message, with no pose change and no finger animation.
    switch (step) {
    case 1:
      doctorEmotion.Smile();
      doctorEmotion.Stand();
      break;
    case 2:
      doctorEmotion.Smile();
      doctorEmotion.GrabGlass();
      break;
    }

    switch (step) {
    case 1:
      StartCoroutine(_PlayFingerTouchAnimation());
      break;
    case 2:
      StartCoroutine(_PlayFingerRubAnimation());
      break;
    }
  }

  //======================================================================
  // Event handlers
  //======================================================================
  void OnButtonClick(CYDAREL.Button clickedButton) {
    if (clickedButton == nextTutorialButton) {
      // Step 1 advances after a delay; any other step is treated as the last one and completes the
      // tutorial.
      if (currentTutorialStep == 1) {
        StartCoroutine(_WaitAndNextTutorial()); 
      } else {
        // Once true is stored, CanPlayTutorial returns false on later runs unless the test
        // override is on.
        WriteIsTutorialCompleted(true);
        CloseTutorial();
      }
    }
  }

  //======================================================================
  // Coroutines
  //======================================================================
  IEnumerator _WaitAndNextTutorial() {
    // The window is hidden for 3 seconds and shown again before step 2 starts.
    tutorialWindow.SetActive(false);
    yield return new WaitForSeconds(3f);
    tutorialWindow.SetActive(true); 

    NextTutorial();
  }

  IEnumerator _PlayFingerTouchAnimation() {
    int dir = 1;
    // 24 ticks of 0.2 s take about 4.8 s; dir flips each tick, so the finger turns −30° and then
    // +30° about z, and after an even count it ends at its starting rotation.
    for (int i = 0; i < 24; i++) {
      yield return new WaitForSeconds(0.2f);
      dir = dir * (-1);
      finger.transform.Rotate(Vector3.forward * 30 * dir);
    }
  }

  IEnumerator _PlayFingerRubAnimation() { 
    // Puts the finger at a fixed x/y and keeps its current z.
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

    // 12 rounds of 0.3 s take 3.6 s; each round issues a ping-pong, linear iTween move toward
    // (2.6, −0.58).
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
    return KpDB.ReadBool("egg_touch_tutorial_completed", false);
  }

  void WriteIsTutorialCompleted(bool completed) {
    KpDB.Write("egg_touch_tutorial_completed", completed);
  }
} 
