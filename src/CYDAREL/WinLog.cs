/*
 * An on-screen log panel. The enabled instance registers itself as the static target, and Add,
 * AddLine and Clear write to its text only while USE_WIN_LOG is on and an instance is active. Its
 * open button toggles the panel and relabels itself.
 */
using UnityEngine;

namespace CYDAREL {
	public class WinLog : MonoBehaviour {
		private static WinLog currentInstance;

		public static bool Enabled { 
			get {
				return GlobalEnvironment.USE_WIN_LOG && (WinLog.currentInstance != null);
			}
		}

		public GameObject window;
		public tk2dTextMesh logText;
		public Button openButton;
		
		void OnEnable() {
			WinLog.currentInstance = this;
			openButton.OnClick += this.OnOpenButtonClick;
		}
		
		void OnDisable() {
			WinLog.currentInstance = null;
			openButton.OnClick -= this.OnOpenButtonClick;
		}
		
		void Start() {
			window.SetActive(false);
			// OnEnable has already set the instance, so this hides the button only when
			// USE_WIN_LOG is false.
			openButton.gameObject.SetActive(Enabled);
		}
		
		private void OnOpenButtonClick(Button button) {
			window.SetActive(!window.activeSelf);
			button.buttonName.text = window.activeSelf ? "Log[X]" : "Log";
		}
		
		public static void Add(string log) {
			if (Enabled) {
				WinLog.currentInstance.logText.text += log;
			}
		}
		
		public static void AddLine(string log) {
			if (Enabled) {
				Add(log + "\n\n");
			}
		}
		
		public static void Clear() {
			if (Enabled) {
				WinLog.currentInstance.logText.text = string.Empty;
			}
		}
	}
}
