/*
 * Picks one of the listed apps at random when woken, shows its icon, and opens its store link on
 * click.
 */
using UnityEngine;

/**
 * MORE 어플리케이션 보기 버튼 
 */
public class KpRandomMoreButton : MonoBehaviour {
	public tk2dUIItem button;
	public tk2dSprite image_icon;
	
	string[] app_identifiers = {"eggmon", "makeup"};
	string base_url = "market://details?id=kr.ralritra.";
	
	int curr_app_id;
	string curr_url;
	
	// Use this for initialization
	void Awake() {				
		// The upper bound is exclusive, so with two entries curr_app_id is 1 or 2, and index
		// curr_app_id - 1 is 0 or 1.
		curr_app_id = Random.Range(1, app_identifiers.Length + 1);
		curr_url = base_url + app_identifiers[curr_app_id - 1];
		image_icon.SetSprite ("icon_" + app_identifiers[curr_app_id - 1]);
	}
	
	void OnEnable() {
		button.OnClickUIItem += OnButtonClick;
	}
	
	void OnDisable() {
		button.OnClickUIItem -= OnButtonClick;
	}
	
	private void OnButtonClick(tk2dUIItem btn) {
		Application.OpenURL(curr_url);
	}
}
