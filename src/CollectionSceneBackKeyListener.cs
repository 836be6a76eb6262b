/*
 * Handles the Escape key in the collection scene. An open window is closed first and the game is
 * resumed. Otherwise the static ViewType, set by the scene and monster view, decides between
 * leaving for the previous scene and going back from a monster detail to the stage grid.
 */
using UnityEngine;

public class CollectionSceneBackKeyListener : MonoBehaviour
{
	public enum ViewTypes
	{
		COLLECTION,
		MONSTER_DETAIL
	}

	public CollectionSceneController collectionSceneController;
	public MonsterViewController monsterViewController;

	public static ViewTypes ViewType {
		get;
		set;
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			GameObject openedWindow = KpWindowOpenListener.GetOpenedWindow ();
			if (openedWindow != null) {
				openedWindow.SetActive (false);
				KpWindowOpenListener.RemoveWindow (openedWindow);
				GameStatusManager.Resume ();
			} else {
				DoHandle ();
			}
		}
	}

	void DoHandle ()
	{
		if (ViewType == ViewTypes.COLLECTION) {
			KpLevelLoader.Load (CollectionSceneController.prev_scene);
		} else if (ViewType == ViewTypes.MONSTER_DETAIL && CollectionSceneController.load_target_mon_id > 0 && !CollectionSceneController.prev_scene.NullOrEmpty ()) {
			KpLevelLoader.Load (CollectionSceneController.prev_scene);
		} else {
			monsterViewController.HideMonsterView ();
			collectionSceneController.ShowCurrentStageCollectionView ();
		}
	}
}
