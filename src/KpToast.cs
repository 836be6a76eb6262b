using UnityEngine;
using System.Collections;

/**
 * Toast등으로 화면에 팝업 메시지창을 띄우기 위한 toast 클래스. <br />
 * 
 * <사용방법>
 * 	1. KpToast 씬오브젝트의 defaultToast 속성을 true로 설정한다. <br />
 * 	2. KpToast 씬오브젝트의 메시지 text를 설정한다. <br />
 * 	3. KpToast.GetInstance().Show()로 창을 띄워준다. <br />
 */
public class KpToast : MonoBehaviour {
	private const float DEFAULT_SHOW_TIME = 1.5f;
	
	private static KpToast instance;
	
	public bool defaultToast;
	
	public GameObject view;
	public tk2dTextMesh messageText;
	
	/**
	 * 디폴트 토스트 인스턴스 얻기 
	 */
	public static KpToast GetInstance() {
		// The instance exists only while a toast with defaultToast is enabled.
		if (instance == null) {
			KpLog.DEPRECATED_Error("[KpToast] Can't find KpToast instance. Please create KpToast scene object first.");
		} else {
			// Every GetInstance call resets the message and show time, so set them after getting
			// the instance.
			instance.Init ();
			return instance;
		}
		
		return null;
	}
	
	// 메시지 
	public string Message {
		set {
			messageText.text = value;
		}
		get {
			return messageText.text;
		}
	}
	
	// 창이 보여지는 시간 (단위:초)
	public float ShowTime { get; set; }
	
	void OnEnable () {
		if (defaultToast) {
			// Enabling registers the toast and hides its view at once.
			instance = this;
		}

		view.SetActive (false);
	}
	
	void OnDisable () {
		if (defaultToast) {
			instance = null;
		}
	}
	
	
	public void Init() {
		ShowTime = DEFAULT_SHOW_TIME;
		Message = string.Empty;
	}
	
	/**
	 *  띄운다 
	 */
	public void Show() {
		// Calling Show again while a toast is on screen restarts the timer for the new message.
		StopAllCoroutines();
		StartCoroutine(Co_Show());
	}
	
	private IEnumerator Co_Show() {
		view.SetActive (true);			
		yield return new WaitForSeconds (ShowTime);
		view.SetActive (false);
	}
}
