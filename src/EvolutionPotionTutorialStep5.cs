/*
 * A tutorial step that opens the evolution-potion dialog with its No button hidden and a pointer
 * on Yes. The step finishes only when Yes is clicked; that handler is added in EnableTutorial and
 * removed in DisableTutorial, which also shows No again.
 */
using UnityEngine;

public class EvolutionPotionTutorialStep5 : CYDAREL.TutorialStep {
  public KpButton dialogNoButton;
  public KpButton dialogYesButton;

  public EvoController evoController;

  public override void EnableTutorial() {
    base.EnableTutorial();

    dialogYesButton.OnButtonClick += OnEvoDialogYesButtonClick;
  }

  public override void DisableTutorial() {
    base.DisableTutorial();

    dialogNoButton.gameObject.SetActive(true);
    dialogYesButton.OnButtonClick -= OnEvoDialogYesButtonClick;
  }

  public override void PlayTutorial() {
    EnableTutorial();

    evoController.OpenEvoPotionBox();
    dialogNoButton.gameObject.SetActive(false);
    // The pointer sits 0.5 units to the right of the Yes button.
    targetPointer.Play(dialogYesButton.gameObject, new Vector3(0.5f, 0f, 0f));
  }

  // dialogYesButton을 눌러야만 튜토리얼 완료된다.
  void OnEvoDialogYesButtonClick(KpButton clickedButton) {
    FinishTutorialStep();
  }
}
