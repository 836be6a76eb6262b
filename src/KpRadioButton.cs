/*
 * Keeps one button of a group in its clicked image. The static clicked_button holds the current
 * one, and a click sets the previous button back to normal before taking its place.
 */
using UnityEngine;

public class KpRadioButton : MonoBehaviour {
	public tk2dUIItem button;
	
	public GameObject image_normal;	
	public GameObject image_click;	
	
	public static KpRadioButton clicked_button;
	
	void OnEnable() {
		button.OnClickUIItem += OnButtonClick;
		
		// Each enable shows the normal image, even for the button held in clicked_button.
		RefreshButtonImage(false);
	}
	
	void OnDisable() {
		button.OnClickUIItem -= OnButtonClick;
	}
	
	public void RefreshButtonImage(bool is_clicked) {
		image_normal.SetActive(!is_clicked);
		image_click.SetActive(is_clicked);
	}
	
	public void SetAsClickedSlot() {
		if (clicked_button != null)
			clicked_button.RefreshButtonImage(false);				
		
		clicked_button = this;		
		RefreshButtonImage(true);
	}
	
	private void OnButtonClick(tk2dUIItem ui_item) {
		SetAsClickedSlot();
	}
}
