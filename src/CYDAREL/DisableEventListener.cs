using UnityEngine;

namespace CYDAREL {
	/// <summary>
	/// Forwards Unity's OnDisable to an assigned handler. A null handler is skipped.
	/// </summary>
	public class DisableEventListener : MonoBehaviour {

		/**
		 * 이 핸들러는 오브젝트를 사용하는 클래스에서 정의해야 함.
		 * 하위 오브젝트도 자신이 Disable 될 때 OnDisable 메시지를 받는다.
		 */
		public delegate void OnDisableHandler(GameObject disabledObject);
		
		/** 숨겨짐 핸들러 */
		public OnDisableHandler On_Disable { get; set; }

		public void OnDisable() {
			if (On_Disable != null) {
				On_Disable(this.gameObject);
			}
		}

	}
}
