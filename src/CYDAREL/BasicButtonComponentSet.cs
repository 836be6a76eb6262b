using UnityEngine;

namespace CYDAREL {
	/** 일반적인 블럭 버튼에 다음 스크립트를 추가한다. 
	 * 1. 셰이드 모션
	 * 2. 확대/축소 모션
	 */
	[RequireComponent(typeof(ButtonSound))]
	[RequireComponent(typeof(ButtonMotion_Shadow))]
	[RequireComponent(typeof(ButtonMotion_Scale))]
	[RequireComponent(typeof(BoxCollider))]
	[RequireComponent(typeof(Button))]
	public class BasicButtonComponentSet : MonoBehaviour {

		/// <summary>
		/// A trigger collider still receives pointer hits but does not take part in physical
		/// collisions.
		/// </summary>
		public void SetIsTrigger() {
			BoxCollider collider = this.GetComponent<BoxCollider>();
			collider.isTrigger = true;
		}

	}
}
