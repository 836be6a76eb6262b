using UnityEngine;

namespace CYDAREL {
	/**
	 * GameObject에 해당 스크립트를 추가하면 User는 해당 object를 Button으로 취급할 수 있다.
	 * 만약, DragObject의 하위 개체에 해당 스크립트를 추가한 경우, 사용자가 클릭 이벤트와 마우스 드래그 이벤트를 구별할 수 있어야 한다.
	 * 이벤트 구별을 위해 Touch, delta position을 참조하여 구별한다.
	 * 
	 * OnClick 이벤트는 드래깅 이벤트가 아닌 경우에 실행된다.
	 * 
	 * childOfDragItem:InGame_MessageBox,DragSelect 처럼 DragObject와 Childof를 가진 경우는 true, DragObject가 아니면 false!
	 */
	[RequireComponent(typeof(tk2dUIItem))]
	public class Button : MonoBehaviour {

		private const bool DEBUG = false;

		/// <summary>
		/// Set this when the button sits under a draggable object, so that drags are not reported
		/// as clicks.
		/// </summary>
		public bool childOfDragItem;
		public tk2dTextMesh buttonName;

		// 같은 프레임에서 OnUp => OnClick 순서로 호출되는 것을 활용하여 위치정보를 초기화한다.
		private Vector3 firstFingerPos;
		
		
		public event System.Action<Button> OnClick;
		public event System.Action<Button> OnDown;
		public event System.Action<Button> OnUp;
		
		
		private tk2dUIItem uiItem;
		
		void Awake() {
			this.uiItem = this.GetComponent<tk2dUIItem>();
		}
		
		void OnEnable() {
			uiItem.OnClickUIItem += this.OnUIItemClick;
			uiItem.OnDownUIItem += this.OnUIItemDown;
			uiItem.OnUpUIItem += this.OnUIItemUp;
		}
		
		void OnDisable() {
			uiItem.OnClickUIItem -= this.OnUIItemClick;
			uiItem.OnDownUIItem -= this.OnUIItemDown;
			uiItem.OnUpUIItem -= this.OnUIItemUp;
		}
		
		/// <summary>
		/// For a child of a drag item, the press counts as a click only when the touch delta is
		/// zero and the button has not moved since OnDown. Any drag suppresses OnClick.
		/// </summary>
		private void OnUIItemClick(tk2dUIItem clickedItem) {
			bool isClickEvent = true;

			// if my object is a sub-object of draggable item, ...
			if (childOfDragItem) {
				bool isMouseStanding = clickedItem.Touch.deltaPosition.Equals(Vector2.zero);
				bool isMyPositionFixed = this.transform.position.Equals(firstFingerPos);
				isClickEvent = isMouseStanding && isMyPositionFixed;
			}

			// do Click for Mouse_Up event only in not dragging event.
			if (isClickEvent && OnClick != null) {
				OnClick(this);
			}
		}
	
		/// <summary>
		/// Records the position at press time. OnUIItemClick compares against it later.
		/// </summary>
		private void OnUIItemDown(tk2dUIItem clickedItem) {
			firstFingerPos = this.transform.position;

			if (OnDown != null) {
				OnDown(this);
			}
		}
	
		private void OnUIItemUp(tk2dUIItem clickedItem) {
			if (OnUp != null) {
				OnUp(this);
			}
		}
	}
}
