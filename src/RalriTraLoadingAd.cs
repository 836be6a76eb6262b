/*
 * Shows a randomly chosen game icon and name in a window. Game ids are drawn without repetition
 * from a static list that refills from GAME_IDS once it is empty, so each of the six ids appears
 * once per six calls. The static Show goes through the instance set in Awake and does nothing when
 * none exists.
 */
using UnityEngine;

public class RalriTraLoadingAd : MonoBehaviour {
	public GameObject window;
	
	public tk2dSprite gameIcon;
	public tk2dTextMesh gameName;
	
	private static RalriTraLoadingAd instance;
	
	private static readonly int[] GAME_IDS = new int[] { 1, 2, 3, 5, 6, 7 };
	private static System.Collections.Generic.List<int> choiceList = new System.Collections.Generic.List<int>();

	private void Awake() {
		instance = this;
		window.SetActive(false);
	}
	
	private void OnDestroy() {
		instance = null;
	}
	
	private void InstanceShow() {
		if (choiceList.Count == 0) {
			foreach (var val in GAME_IDS) {
				choiceList.Add(val);
			}
		}		
		
		// The int overload of Random.Range excludes its upper bound, so idx always indexes into
		// the list.
		int idx = Random.Range(0, choiceList.Count);
		int game_id = choiceList[idx];		
		choiceList.RemoveAt(idx);
		
		gameIcon.SetSprite("icon_game_" + game_id);
		gameName.text = KpLang.Get("RALRITRA_GAME_" + game_id);
		
		window.SetActive(true);
	}
	
	public static void Show() {
		if (instance != null) {
			instance.InstanceShow();
		}
	}
}
