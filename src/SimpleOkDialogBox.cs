/*
 * Shows a one-button message dialog. Show activates the window and registers it with
 * KpWindowOpenListener, and any OK click hides and unregisters it. Message reads and writes the
 * text mesh directly.
 */
using UnityEngine;

public class SimpleOkDialogBox : MonoBehaviour {
	// Public Init
	public GameObject window;
	public tk2dTextMesh messageText;
	public KpButton okButton;

	// Public Properties
	public string Message{
		get {
			return messageText.text;
		}
		set {
			messageText.text = value;
		}
	}

	// MonoBehaviour Methods
	void OnEnable(){
		okButton.OnButtonClick += OnButtonClick;
	}

	void OnDisable() {
		okButton.OnButtonClick -= OnButtonClick;
	}

	// Public Methods
	public void Show(){
		window.SetActive(true);
		KpWindowOpenListener.AddWindow(window);
	}

	// Event Handlers
	private void OnButtonClick(KpButton button){
		window.SetActive(false);
		KpWindowOpenListener.RemoveWindow(window);
	}
}
