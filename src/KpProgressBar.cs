using UnityEngine;
using System.Collections;

/**
 * 헬스바 이용 방법.
 * 1. 스프라이트 이미지를 5장 준비한다 (out_box, out_handle, in_box, in_handle, in_handle_pressed) 
 * 2. 다음과 같이 프리팹을 만들어준다 ( out_handle 은 in_handle 위에 붙어야 한다 )
 * 	  Assets/Prefabs/UI/BarComponents/dmyContainer.prefab
 * 	  Assets/Prefabs/UI/BarComponents/dmyOutBox.prefab
 * 	  Assets/Prefabs/UI/BarComponents/dmyInBox.prefab
 * 	  Assets/Prefabs/UI/BarComponents/dmyOutHandle.prefab
 *    Assets/Prefabs/UI/BarComponents/dmyInHandle.prefab
 * 3. 각 오브젝트에 프팹을 드랍한다. (Component/KPLib UI/BarComponents 하단에 있는 컴포넌트를 추가 시키면 된다)
 * 
 * 4. 참고이미지 : 주황색 steps 이미지를 이용하여 PPT 에서 만딘것을 뽑은 것이다. 
 */

public class KpProgressBar : MonoBehaviour {
	public tk2dTextMesh value_text;	
	
	private tk2dUIProgressBar tk_bar;
	private readonly float ANIMATION_UNIT = 0.03f;

	void Awake() {
		tk_bar = GetComponent<tk2dUIProgressBar>();
	}
	
	// 게이지 바 값 세팅 
	public void SetValue(float part, float total, string text, bool play_anim = false) {
		// HOT FIX :  Null reference 체크 
		if (tk_bar == null) {
			tk_bar = GetComponent<tk2dUIProgressBar>();
		}
		
		// A zero total gives an empty bar rather than a division by zero.
		var val = total == 0 ? 0 : part / total;
		
		// A new value stops an animation still running, so it cannot snap the bar back to its
		// older target.
		StopAllCoroutines();
		if (play_anim) {
			StartCoroutine(_PlayAnim(val));
		} else {
			tk_bar.Value = val;
		}
		
		if (value_text != null) {
			if (text.Equals ("%")) {
				// "%" and "/" are format codes; any other string is shown as given. Example: 3 of
				// 4 shows "75%" or "3/4".
				value_text.SetText(Mathf.Round(val * 100) + "%");
			} else if (text.Equals ("/")) {
				value_text.SetText(part + "/" + total);
			} else {
				value_text.SetText(text);
			}
		}
	}
	
	private IEnumerator _PlayAnim(float val) {
		if (tk_bar.Value < val) {
			// The loop stops before passing the target, and the last step snaps exactly to it.
			while (tk_bar.Value + ANIMATION_UNIT < val) {
				tk_bar.Value += ANIMATION_UNIT;
				yield return new WaitForSeconds(GameConst.DEPRECATED_FPS);
			}
		} else if (tk_bar.Value > val) {
			while (tk_bar.Value - ANIMATION_UNIT > val) {
				tk_bar.Value -= ANIMATION_UNIT;
				yield return new WaitForSeconds(GameConst.DEPRECATED_FPS);
			}
		}

		tk_bar.Value = val;		
	}	
}
