/*
 * Plays a click sound for its tk2dUIItem: the button's own clip when soundPathOverride is set,
 * otherwise the shared button sound.
 */
using UnityEngine;

namespace CYDAREL {
	[RequireComponent(typeof(tk2dUIItem))]
	public class ButtonSound : MonoBehaviour {
		private tk2dUIItem uiItem;
		public string soundPathOverride;

		private bool soundOverride;

		void Awake() {
			this.uiItem = this.GetComponent<tk2dUIItem>();

			// A null or empty path means no override, and the override clip is loaded once, before
			// any click.
			this.soundOverride = soundPathOverride != null && soundPathOverride.Length > 0;
			if (soundOverride) {
				Sound.Load(soundPathOverride, false);
			}
		}

		void OnEnable() {
			uiItem.OnClickUIItem += this.OnButtonClick;
		}

		void OnDisable() {
			uiItem.OnClickUIItem -= this.OnButtonClick;
		}
		
		private void OnButtonClick(tk2dUIItem clickedUiItem) {
			if (soundOverride) {
				Sound.Play(soundPathOverride);
			}
			else {
				Sound.PlayButton();
			}
		}
	}
}
