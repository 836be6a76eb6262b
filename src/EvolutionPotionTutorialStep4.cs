/*
 * A tutorial step that swaps the real evolution-potion button for a tutorial copy, grants one
 * potion, and shows "+ 1" fly text together with the new count. DisableTutorial restores the
 * original button and hides the fly text.
 */
using UnityEngine;
using System.Collections;

public class EvolutionPotionTutorialStep4 : CYDAREL.TutorialStep {
  public CYDAREL.FlyText evoPotionGiveFlyText;
  public GameObject originEvoPotionButton;
  public CYDAREL.Button tutorialEvoPotionButton;
  public tk2dTextMesh evoPotionCountText;

  public override void EnableTutorial() {
    base.EnableTutorial();

    originEvoPotionButton.SetActive(false);
    tutorialEvoPotionButton.gameObject.SetActive(true);
    // Shows the count before PlayTutorial adds the granted potion.
    evoPotionCountText.text = "x" + GameDB.EvoPotionCount;
  }

  public override void DisableTutorial() {
    base.DisableTutorial();

    originEvoPotionButton.SetActive(true);
    tutorialEvoPotionButton.gameObject.SetActive(false);
    evoPotionGiveFlyText.Hide();
  }

  public override void PlayTutorial() {
    EnableTutorial();

    // Each PlayTutorial call grants one potion; the text is refreshed afterwards, so a count of 2
    // is shown as "x3".
    GameDB.EvoPotionCount++;

    Hashtable flyOption = new Hashtable();
    flyOption.Add("fly_speed", 3f);
    flyOption.Add("hide_speed", 3f);
    evoPotionGiveFlyText.Fly("+ 1", flyOption);

    evoPotionCountText.text = "x" + GameDB.EvoPotionCount;

    ShowCharacter();
    PlayTutorialMessageTypewrite();
  }
}
