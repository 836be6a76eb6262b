using UnityEngine;

/**
 * 씬 로더. <br />
 * 씬 이름으로 다음 씬을 읽는다.
 */
public static class KpLevelLoader {
	/// <summary>
	/// Scenes are also left from a paused menu, so the next scene starts resumed.
	/// </summary>
	public static void Load(string sceneName) {
		KpLog.DEPRECATED_Info("* Load scene : " + sceneName);
		GameStatusManager.Resume();
		Application.LoadLevel(sceneName);
	}

	public static void LoadAsync(string sceneName) {
		KpLog.DEPRECATED_Info("* Load scene async : " + sceneName);
		Application.LoadLevelAsync(sceneName);
	}
}
