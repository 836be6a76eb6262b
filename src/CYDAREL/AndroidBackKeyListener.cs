/*
 * Turns the Escape key, which Unity reports for the Android back button, into closing the top
 * window through WindowManager, and raises the static On_NoOpenedWindow callback when nothing was
 * closed.
 */
using UnityEngine;

namespace CYDAREL {
	public class AndroidBackKeyListener : MonoBehaviour {
		private const bool DEBUG = true;

		public delegate void OnNoOpenedWindowEventHandler();
		public static OnNoOpenedWindowEventHandler On_NoOpenedWindow { get; set; }

		void Update() {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				BackKeyEventHandle();
			}
		}

		private void BackKeyEventHandle() {
			Debug.Log(string.Format("{0}>> back key was entered!", this.GetType().ToString()));

			// close top window for android back key event
			bool existingWindowToClose = WindowManager.CloseTopWindow();
			bool isNoOpenedWindow = !existingWindowToClose;

			// The handler is static and null until some code assigns it, so the check prevents a
			// NullReferenceException.
			if (isNoOpenedWindow && On_NoOpenedWindow != null) {
				On_NoOpenedWindow();
			}
		}
	}
}
