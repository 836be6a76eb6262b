/*
 * Starts the evolution-potion tutorial after the monster eats. It starts only if the current
 * monster has reached the maximum level and the tutorial manager reports the tutorial as not
 * completed, or always when the test override is on. While it runs, the collection scene's
 * back-key listener is turned off; the finish handler turns it back on and removes itself, so each
 * start leaves exactly one subscription behind until the tutorial finishes.
 */
using UnityEngine;

public class EvolutionPotionTutorial : MonoBehaviour {
  public MonsterViewController monsterScene;
  public FoodController foodController;
  public CYDAREL.TutorialManager tutorialManager;
  public CollectionSceneBackKeyListener collectionSceneBackKeyListener;

  [Header("Test")]
  public bool alwaysShowTutorialForTest;

  //======================================================================
  // Events handlers
  //======================================================================
  void OnEnable() {
    foodController.OnEatFood += OnEatFood;
  }

  void OnDisable() {
    foodController.OnEatFood -= OnEatFood;
  }

  void OnEatFood() {
    // The test override skips both the level check and the completion check.
    if (AppInfo.IS_TEST_MODE && alwaysShowTutorialForTest) {
      StartTutorial();
    } else {
      Monster currentMonster = monsterScene.GetCurrentMonster();
      if (currentMonster.Level >= GameConst.MAX_LEVEL
          && !tutorialManager.IsTutorialCompleted() 
      ) {
        StartTutorial();
      }
    }
  }

  void StartTutorial() {
    // Subscribed before the manager starts and removed in OnFinishTutorial.
    tutorialManager.TutorialFinishedEventHandler += OnFinishTutorial;

    collectionSceneBackKeyListener.SetEnableListen(false);
    tutorialManager.StartTutorial();
  }

  void OnFinishTutorial(CYDAREL.TutorialManager finishedTutorial) {
    tutorialManager.TutorialFinishedEventHandler -= OnFinishTutorial;

    collectionSceneBackKeyListener.SetEnableListen(true);
  }
}
