using UnityEngine;

/**
 * TK2D용 다이얼로그창. 
 * 
 * <다이얼로그창 사용방법>
 * 	1. 창을 열기 직전에 다음 함수를 호출한다. 
 * 		KpDialogBox.GetDefaultDialog().DEPRECATED_OnResultReceive = onResultReceived;
 * 
 * 	2. 다음과 같이 OnResultReceived 함수를 구현한다. ** LayoutType이 YES_NO인 경우에만 YES, NO를 판단할 수 있다. 
 * 		private void onResultReceived(KpDialogBox.DialogResult result) {
 * 			switch (result) {
 * 				case KpDialogBox.DialogResult.YES:
 * 					// Y를 선택했을 때, 행동 
 * 					break;
 * 				case KpDialogBox.DialogResult.NO:
 * 					// N를 선택했을 때, 행동 
 * 					break;
 * 			}
 * 		}
 */
public class KpDialogBox : MonoBehaviour {

    public delegate void OnCloseDelegate(bool result);
    
	public bool defaultDialog;
	
	public GameObject view;
	
	public tk2dTextMesh titleText;
	public tk2dTextMesh messageText;
	public KpButton yesButton;
	public KpButton noButton;
	public tk2dSprite contentImage;
	
	// 창 닫힐 때 결과를 받는 이벤트 핸들러 
	public DEPRECATED_DialogResultDelegate DEPRECATED_OnResultReceive { get; set; }
    public delegate void DEPRECATED_DialogResultDelegate(DialogResult result);
    
    public OnCloseDelegate OnClose { get; set; }
    
	public enum DialogResult {
		YES,
		NO,
		OK
	}
	
	public enum DialogLayout {
		YES_NO,
		OK
	}
	
	private static KpDialogBox defaultDialogInstance;
	
	// 버튼배치를 리플레쉬 하기 위한 변수 
	private Vector3 yesButtonOriginalLocalPosition;
	
	private void Awake() {
		if (defaultDialog) {
			// Only one dialog should set defaultDialog; the last one to wake wins.
			defaultDialogInstance = this;
		}
		
		Init();
		
		// The view starts hidden, and Show is the only way to open it.
		view.SetActive(false);
	}
	
	/**
	 * 버튼이벤트 핸들러 설정 
	 */
	private void OnEnable() {
		if (yesButton != null)
			yesButton.OnButtonClick += OnButtonClick;
		
		if (noButton != null)
			noButton.OnButtonClick += OnButtonClick;
	}
	
	/**
	 * 버튼이벤트 핸들러 제거
	 */
	private void OnDisable() {
		if (yesButton != null)
			yesButton.OnButtonClick -= OnButtonClick;
		
		if (noButton != null)
			noButton.OnButtonClick -= OnButtonClick;
	}
	
	/**
	 * 버튼이벤트 핸들러 제거 
	 */
	private void OnDestroy() {
		if (yesButton != null)
			yesButton.OnButtonClick -= OnButtonClick;
		
		if (noButton != null)
			noButton.OnButtonClick -= OnButtonClick;
		
		// Only the default dialog itself clears the shared instance.
		if (defaultDialogInstance == this)
			defaultDialogInstance = null;
	}
	
	/**
	 * 제목 설정 
	 */
	public string Title { 
		set {
			titleText.text = value;
		}
		get {
			return titleText.text;
		}
	}
	
	/**
	 * 메시지 설정 
	 */
	public string Message {
		set {
			messageText.text = value;
		}
		get {
			return messageText.text;
		}
	}
	
	/**
	 * 이미지 설정
	 */
	public tk2dSprite ContentImage {
		set {
			contentImage = value;
		}
		get {
			return contentImage;
		}
	}

	/**
	 * 레이아웃 설정 
	 */
	public DialogLayout Layout { get; set; }
	
	/**
	 * 초기화 
	 */
	private void Init() {
		Layout = DialogLayout.OK;
		
		if (yesButton != null) {
			yesButtonOriginalLocalPosition = yesButton.transform.localPosition;
		}
	}
	
	/**
	 * 창을 보여준다. 
	 */
	public void Show() {
		// The z order must be set before the view joins the open-window list, or it would be
		// measured against itself.
		SetPositionToTop();
		RefreshLayout();
		
		view.SetActive(true);
		KpWindowOpenListener.AddWindow(view);
		// Each Show pauses the game and each Hide resumes it, so the two must stay paired.
		GameStatusManager.Pause();
	}
	
	/**
	 * 창을 감춘다. 
	 */
	private void Hide() {
		view.SetActive(false);
		KpWindowOpenListener.RemoveWindow(view);
		GameStatusManager.Resume();
	}
	
	/**
	 * 레이아웃 재배치. 
	 */
	private void RefreshLayout() {
		switch (Layout) {
		    // [Yes] [No] 
		    case DialogLayout.YES_NO:
			    // YES_NO puts the yes button back at its original spot.
			    yesButton.transform.localPosition = yesButtonOriginalLocalPosition;
			    if (noButton != null)
				    noButton.gameObject.SetActive(true);
			    break;
			
		    // [Yes] 
		    case DialogLayout.OK:
			    if (noButton != null)
				    noButton.gameObject.SetActive(false);
			    break;
		}
	}
	
	/**
	 * window-z-order에서 자신을 최상위로 끌어올림. 
	 */
	private void SetPositionToTop() {
		GameObject openedWindow = KpWindowOpenListener.GetOpenedWindow();
		if (openedWindow != null) {
			// The dialog is placed 10 units nearer the camera than the open window; for a window
			// at z 0 it sits at z -10.
			var diff = 10f; // 10pixel 
			var pos = view.transform.position;
			pos.z = openedWindow.transform.position.z - diff;
			view.transform.position = pos;
		}
	}
	
	/**
	 * 버튼 클릭시 이벤트 함수 
	 */
	private void OnButtonClick(KpButton clickedButton) {		
		// The view hides and the contents reset before the callbacks run, so a callback may show
		// the dialog again for a follow-up message.
		OnCloseDelegate onClose = OnClose;
		DEPRECATED_DialogResultDelegate onResultReceive = DEPRECATED_OnResultReceive;
		DialogLayout layout = Layout;
		Hide();
		ClearContents();
		
		if (clickedButton == yesButton) {
            // OnClose runs before the legacy callback.
            if (onClose != null) {
                onClose(true);
            }
            
			if (onResultReceive != null) {
				switch (layout) {
					case DialogLayout.YES_NO:
						onResultReceive(DialogResult.YES);
						break;
					
					// The yes button reports OK rather than YES in the OK layout.
					case DialogLayout.OK:
						onResultReceive(DialogResult.OK);
						break;
				}
			}
			
		} else if (clickedButton == noButton) {
            if (onClose != null) {
                onClose(false);
            }
            
			if (onResultReceive != null) {
				onResultReceive(DialogResult.NO);
			}
			
		}
	}
	
	/**
	 * 컨텐츠 초기화 
	 */
	private void ClearContents() {
		Title = string.Empty;
		Message = string.Empty;
		Layout = DialogLayout.OK;

        // The callbacks are cleared at every close and must be set again before each Show.
        DEPRECATED_OnResultReceive = null;
        OnClose = null;
	}
	
	/**
	 * 기본 다이얼로그 인스턴스를 반환한다.
	 */
	public static KpDialogBox GetDefaultDialog() {
		// Returns null with an error log when no dialog with defaultDialog has woken or the last
		// one was destroyed.
		if (defaultDialogInstance == null) {
			Debug.LogError("[KpDialog] Please KpDialogBox gameObject before use this method.");
			return null;
		} else {
			return defaultDialogInstance;
		}
	}
}
