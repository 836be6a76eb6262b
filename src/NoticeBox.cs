/*
 * Shows a notice window once per app version. The version code the player dismissed is stored in
 * KpDB, and the window appears whenever the current version code differs from it. Pressing OK
 * stores the current version, hides the window and raises onNoticeBoxClose.
 */
using UnityEngine;

public class NoticeBox : MonoBehaviour {
	// Delegates
	public delegate void OnNoticeBoxCloseDelegate();

	// Events
	public OnNoticeBoxCloseDelegate onNoticeBoxClose;

	// Public Init
	// 외부참조 Public Prefab
	public GameObject window;
	public tk2dTextMesh titleText;
	public tk2dTextMesh messageText;
	public KpButton okButton;

	[Header("Test")]
	public bool testMode = false;

	// Public Static Properties
	public static string DoNotShowAgainNoticeId{
		get{ return KpDB.ReadString("do_not_show_notice_id"); }
		set{ KpDB.Write("do_not_show_notice_id", value); }
	}

	// Public Methods
	public bool IsAvailableShowNotice(){
		var db_notice_id = DoNotShowAgainNoticeId;
		var version_code = AppInfo.APP_VERSION_CODE.ToString();

		// 다시 보지 않기 한 구 버전이면 보이고 아니면 숨기고
		// 테스트모드에 테스트용 true를 넣었을 경우 무조건 표시
		if (AppInfo.IS_TEST_MODE && testMode || db_notice_id != version_code) {
			return true;
		} else {
			return false;
		}
	}
	

	public void ShowNotice(){
		if (IsAvailableShowNotice()) {
			KpLog.DEPRECATED_Info("[NoticeBox][ShowNotice] 공지를 보입니다.");
			window.SetActive(true);
			KpWindowOpenListener.AddWindow(gameObject);
			titleText.text = KpLang.Get("NOTICE_TITLE");
			// Backticks in the localized message become line breaks.
			messageText.text = KpLang.Get("NOTICE_MSG").Replace("`","\n");
		} else {
			KpLog.DEPRECATED_Info("[NoticeBox][ShowNotice] 공지를 보이지 않습니다.");
			window.SetActive(false);
		}
	}
	
	// MonoBehaviour Methods
	void OnEnable(){
		okButton.OnButtonClick += OnButtonClick;
	}
	
	void OnDisable(){
		okButton.OnButtonClick -= OnButtonClick;
	}
	
	// Event Handlers
	private void OnButtonClick(KpButton clickedButton){
		if (clickedButton == okButton ) {
			// Saving the version here is what keeps the notice hidden until the version code
			// changes.
			DoNotShowAgainNoticeId = AppInfo.APP_VERSION_CODE.ToString();
			window.SetActive(false);
			if (onNoticeBoxClose != null) {
				onNoticeBoxClose(); 
			}
		}
	}
}
