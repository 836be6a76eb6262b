using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * 열려 있는 윈도우들의 스택. <br />
 * 마지막으로 추가된 윈도우가 맨 위 윈도우이다.
 */
public static class KpWindowOpenListener {
	public static event Action<GameObject> OnAddWindow;
	public static event Action<GameObject> OnRemoveWindow;

	private static List<GameObject> windows = new List<GameObject>();

	/// <summary>
	/// A window already in the stack is moved to the top, so it is never listed twice.
	/// </summary>
	public static void AddWindow(GameObject window) {
		if (window == null) {
			return;
		}
		windows.Remove(window);
		windows.Add(window);

		if (OnAddWindow != null) {
			OnAddWindow(window);
		}
	}

	public static void RemoveWindow(GameObject window) {
		if (window == null) {
			return;
		}
		windows.Remove(window);

		if (OnRemoveWindow != null) {
			OnRemoveWindow(window);
		}
	}

	/// <summary>
	/// The top window, or null when none is open. Windows destroyed with their scene are dropped.
	/// </summary>
	public static GameObject GetOpenedWindow() {
		windows.RemoveAll(w => w == null);
		if (windows.Count == 0) {
			return null;
		}
		return windows[windows.Count - 1];
	}
}
