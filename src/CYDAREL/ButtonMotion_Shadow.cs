/*
 * Darkens the sprite to a grey tint while its tk2dUIItem is held down and restores white on
 * release, which gives the button a pressed shade.
 */
using UnityEngine;

namespace CYDAREL {
	/**
	 * 버튼 셰이드 모션을 구현한 컴포넌트
	 */
	[RequireComponent(typeof(tk2dUIItem))]
	public class ButtonMotion_Shadow : MonoBehaviour {
		
		private tk2dUIItem uiItem;
		private tk2dBaseSprite baseSprite;
		
		void Awake() {
			this.uiItem = this.GetComponent<tk2dUIItem>();
			this.baseSprite = SpriteHelper.GetBaseSprite(this.gameObject);
		}
		
		void OnEnable() {
			uiItem.OnDownUIItem += this.OnButtonDown;
			uiItem.OnUpUIItem += this.OnButtonUp;
		}
		
		void OnDisable() {
			uiItem.OnDownUIItem -= this.OnButtonDown;
			uiItem.OnUpUIItem -= this.OnButtonUp;
		}

		private void OnButtonDown(tk2dUIItem clickedUiItem) {
			// A value of 223 of 255 on each colour channel dims the sprite by about an eighth, and
			// alpha stays fully opaque.
			baseSprite.color = new Color32(223, 223, 223, 255);
		}
		
		private void OnButtonUp(tk2dUIItem clickedUiItem) {
			baseSprite.color = new Color32(255, 255, 255, 255);
		}
		
	}
}
