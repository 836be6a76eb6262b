using UnityEngine;

/**
 * TK2D Button 에 tk2dUITweenItem 을 포함시킨 커스텀 버튼.
 */
[RequireComponent (typeof(tk2dUITweenItem))]
[RequireComponent (typeof(tk2dUIItem))]
[RequireComponent (typeof(BoxCollider))]
public class KpButton : MonoBehaviour {
	
	// 버튼이 클릭됐을 때 발생하는 이벤트 핸들러. 
	public event ButtonClickDelegate OnButtonClick; 
	public delegate void ButtonClickDelegate(KpButton clickedButton);
	
	private tk2dUIItem button;
	private tk2dUITweenItem tweenItem;
	public tk2dTextMesh buttonNameText;
	public string clickSound = "button";
	
	public string ButtonName {
		get {
			if (buttonNameText == null)
				buttonNameText = transform.Find("ButtonNameText")?.GetComponent<tk2dTextMesh>();
			if (buttonNameText != null)
				return buttonNameText.text;
			else
				return "Unknown(" + gameObject.name + " has not child named 'ButtonNameText')";
		}
		set {
			if (buttonNameText == null)
				buttonNameText = transform.Find("ButtonNameText")?.GetComponent<tk2dTextMesh>();
			if (buttonNameText != null)
				buttonNameText.text = value;
			else
				print("Unknown(" + gameObject.name + " has not child named 'ButtonNameText')");
		}
	}
	
	// go_url이 있으면 버튼 클릭시 해당 url로 이동, loadSceneName 이 설정되면, 버튼 클릭시 해당 씬으로 로딩 이동 후 아래 처리 무시 
	public string goUrl;
	[HideInInspector]
	public string loadSceneName;
	[HideInInspector]
	public string backSceneName;
	
	// 버튼 클릭 시에 오픈할 윈도우창 
	[HideInInspector]
	public GameObject openTargetWindow;
	// 버튼 클릭 시에 닫을 윈도우창 
	[HideInInspector]
	public GameObject closeTargetWindow;
	
	[HideInInspector]
	public bool isBackButton;
	
	private bool isButtonEnabled = true;
	
	void Awake() {
		button = GetComponent<tk2dUIItem>();
		tweenItem = GetComponent<tk2dUITweenItem>();
	}
	
	void OnEnable() {
		button.OnClickUIItem += OnClickUIItem;
	}
	
	void OnDisable() {
		button.OnClickUIItem -= OnClickUIItem;
	}
	
	void OnDestroy() {
		button.OnClickUIItem -= OnClickUIItem;
	}
	
	private void OnClickUIItem(tk2dUIItem item) {
		if (isButtonEnabled) {
			// 버튼 사운드 플레이 
			if (clickSound != null && clickSound != string.Empty) {
				KpMusicPlayer.Instance.PlaySound(clickSound);	
			}
			
			// 새로운 씬을 로드하는 버튼인 경우 
			if (loadSceneName.Length > 0) {
				KpLevelLoader.Load(loadSceneName);

			// 새로운 윈도우를 오픈하는 버튼인 경우 
			} else if (openTargetWindow != null) {
				openTargetWindow.SetActive(true);
				
			// 윈도우를 닫는 버튼인 경우 
			} else if (closeTargetWindow != null) {
				closeTargetWindow.SetActive(false);
				// Hiding alone is not enough; the window must also leave the open-window list, or
				// later dialogs stack against it.
				KpWindowOpenListener.RemoveWindow(closeTargetWindow);
			
			} else if (!isBackButton) {
				// go_url이 있을 경우, 클릭시 이동한다. 
				if (goUrl != null && goUrl.Length > 0)
					Application.OpenURL(goUrl);
			}
			
			// 버튼에 이벤트핸들러가 할당되어 있으면, 클릭시 이벤트 발생. 
			if (OnButtonClick != null) {
				OnButtonClick(this);
			}
		}
	}
	
	/**
	 * 버튼의 작동 여부 설정. 
	 * 
	 * <하위 버전 호환성을 위해 임시로 만듦. tk2dUIItem이 SetUIItemInactive, SetUIItemActive 플래그 수정으로 버튼 활성화기능을 
	 * 대체하려고 계획 중 tk_ui 버전 업그레이드 때문에 일단 따로 구현> 
	 **/
	public void SetButtonEnable(bool enable) {
		// While disabled, clicks still reach OnClickUIItem but do nothing; the tween is switched
		// off so the button gives no press feedback either.
		isButtonEnabled = enable;
		if (tweenItem != null) {
			tweenItem.enabled = enable;
		}
	}
}
