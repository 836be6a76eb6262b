/*
 * Opens the settings window and toggles music and sound on the shared KpMusicPlayer. One click
 * handler tells the three buttons apart by reference. Each toggle flips the player's flag first
 * and then swaps the on and off labels to match the new value.
 */
using UnityEngine;

public class SettingWindow : MonoBehaviour {
	// Public Init
	public GameObject window;
	public KpButton settingButton;
	public KpButton musicButton;
	public KpButton soundButton;
	public GameObject musicOnText;
	public GameObject musicOffText;
	public GameObject soundOnText;
	public GameObject soundOffText;
	
	// MonoBehaviour Methods
	void OnEnable(){
		settingButton.OnButtonClick += OnButtonClick;
		musicButton.OnButtonClick += OnButtonClick;
		soundButton.OnButtonClick += OnButtonClick;
	}
	
	void OnDisable(){
		settingButton.OnButtonClick -= OnButtonClick;
		musicButton.OnButtonClick -= OnButtonClick;
		soundButton.OnButtonClick -= OnButtonClick;
	}

	/// <summary>
	/// Repeating the removals is harmless, since removing a handler that is no longer subscribed
	/// leaves the event unchanged.
	/// </summary>
	void OnDestroy(){
		settingButton.OnButtonClick -= OnButtonClick;
		musicButton.OnButtonClick -= OnButtonClick;
		soundButton.OnButtonClick -= OnButtonClick;
	}
	
	// Events
	private void OnButtonClick(KpButton button){
		if (button == settingButton) {
			ShowSettingBox();
		}else if(button == musicButton){
			KpMusicPlayer.Instance.MusicOn = !KpMusicPlayer.Instance.MusicOn;
			RefreshMusicButtonName();
		}else if(button == soundButton){
			KpMusicPlayer.Instance.SoundOn = !KpMusicPlayer.Instance.SoundOn;
			RefreshSoundButtonName();
		}
	}
	
	// Methods
	// 세팅 버튼 눌러주면 UI 보여주기
	private void ShowSettingBox(){
		// The labels are synced on every open, so they reflect changes made to KpMusicPlayer
		// elsewhere.
		KpWindowOpenListener.AddWindow(window);
		window.SetActive(true);
		RefreshMusicButtonName();
		RefreshSoundButtonName();
	}
	
	private void RefreshMusicButtonName(){
		bool b = KpMusicPlayer.Instance.MusicOn;
		musicOnText.SetActive(b);
		musicOffText.SetActive(!b);
	}
	
	private void RefreshSoundButtonName(){
		bool b = KpMusicPlayer.Instance.SoundOn;
		soundOnText.SetActive(b);
		soundOffText.SetActive(!b);
	}
}
