/*
 * Opens the community web page in the browser when the KpButton on the same GameObject is clicked.
 */
using UnityEngine;

public class CommunityButton : MonoBehaviour {
	KpButton button;

	void Awake()
	{
		button = GetComponent<KpButton>();
	}

	void OnEnable()
	{
		button.OnButtonClick += OnButtonClick;
	}

	void OnDisable()
	{
		button.OnButtonClick -= OnButtonClick;	
	}

	void OnButtonClick(KpButton clickedButton)
	{
		Application.OpenURL("http://game.nanoo.so/TamagoMonster");
	}
}
