/*
 * Opens and closes a menu window, pausing the game while it is open and resuming it on close. All
 * buttons go through one click handler. The map and collection buttons load other scenes; the
 * collection button first passes the current stage and this scene's name. The music and sound
 * buttons toggle player flags and redraw their ON/OFF text and X image.
 */
using UnityEngine;

public class TamagoSceneMenuBox : MonoBehaviour {
	public GameObject window;
	public KpButton menuButton;
	public KpButton closeButton;
	public KpButton weaponButton;
	public KpButton luckyItemButton;
	public KpButton mapButton;
	public KpButton collectionButton;
	public KpButton musicButton;
	public KpButton soundButton;
	public KpButton vibrationButton;
	public tk2dSprite weaponImage;
	public tk2dSprite luckyItemImage;
	public GameObject musicXImage;
	public GameObject soundXImage;
	public GameObject vibrationXImage;
	public tk2dTextMesh musicText;
	public tk2dTextMesh soundText;

	/// <summary>
	/// The window starts hidden whatever its state in the scene.
	/// </summary>
	void Awake(){
		window.SetActive(false);
	}
	
	/// <summary>
	/// Each subscription is removed again in both OnDisable and OnDestroy.
	/// </summary>
	void OnEnable() {
		menuButton.OnButtonClick += OnButtonClick;
		closeButton.OnButtonClick += OnButtonClick;
		mapButton.OnButtonClick += OnButtonClick;
		collectionButton.OnButtonClick += OnButtonClick;
		musicButton.OnButtonClick += OnButtonClick;
		soundButton.OnButtonClick += OnButtonClick;
	}
	
	void OnDisable() {
		menuButton.OnButtonClick -= OnButtonClick;
		closeButton.OnButtonClick -= OnButtonClick;
		mapButton.OnButtonClick -= OnButtonClick;
		collectionButton.OnButtonClick -= OnButtonClick;
		musicButton.OnButtonClick -= OnButtonClick;
		soundButton.OnButtonClick -= OnButtonClick;
	}
	
	void OnDestroy() {
		menuButton.OnButtonClick -= OnButtonClick;
		closeButton.OnButtonClick -= OnButtonClick;
		mapButton.OnButtonClick -= OnButtonClick;
		collectionButton.OnButtonClick -= OnButtonClick;
		musicButton.OnButtonClick -= OnButtonClick;
		soundButton.OnButtonClick -= OnButtonClick;
	}
	
	/// <summary>
	/// Opening registers the window with KpWindowOpenListener and pauses the game; closing reverses
	/// both. The labels are refreshed on open so they match the current player settings.
	/// </summary>
	private void ShowMenuBox(bool show) {
		if (show) {
			window.SetActive(true);
			KpWindowOpenListener.AddWindow(window);
			RefreshMusicButton();
			RefreshSoundButton();
			GameStatusManager.Pause();
		}
		else {
			window.SetActive(false);
			KpWindowOpenListener.RemoveWindow(window);
			GameStatusManager.Resume();
		}
	}
	
	private void OnButtonClick(KpButton button) {
		if (button == menuButton) {
			ShowMenuBox(true);
		}
		else if (button == closeButton) {
			ShowMenuBox(false);
		}
		else if (button == mapButton) {
			KpLevelLoader.Load("MapScene");
		}
		else if (button == collectionButton) {
			// The target stage is read from TamagoSceneController.curr_stage, so that controller's
			// LoadGameEnvironment must already have run.
			CollectionSceneController.load_target_stage_id = TamagoSceneController.curr_stage.stage_id;
			CollectionSceneController.prev_scene = "TamagoScene";
			KpLevelLoader.Load("CollectionScene");
		}
		else if (button == musicButton) {
			KpMusicPlayer.Instance.MusicOn = !KpMusicPlayer.Instance.MusicOn;
			RefreshMusicButton();
		}
		else if (button == soundButton) {
			KpMusicPlayer.Instance.SoundOn = !KpMusicPlayer.Instance.SoundOn;
			RefreshSoundButton();
		}
	}
	
	private void RefreshMusicButton() {
		// The X image is shown while music is off.
		musicXImage.SetActive(!KpMusicPlayer.Instance.MusicOn);
		if (KpMusicPlayer.Instance.MusicOn) {
			musicText.text = "ON";
		}
		else {
			musicText.text = "OFF";
		}
	}

	private void RefreshSoundButton() {
		soundXImage.SetActive(!KpMusicPlayer.Instance.SoundOn);
		if (KpMusicPlayer.Instance.SoundOn) {
			soundText.text = "ON";
		}
		else {
			soundText.text = "OFF";
		}
	}
}
