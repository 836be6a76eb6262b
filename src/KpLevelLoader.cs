using UnityEngine;

/**
 * 씬 로더. <br />
 * 씬 이름으로 다음 씬을 읽는다.
 */
public static class KpLevelLoader {
	public static void Load(string sceneName) {
		KpLog.DEPRECATED_Info("* Load scene : " + sceneName);
		Application.LoadLevel(sceneName);
	}

	public static void LoadAsync(string sceneName) {
		KpLog.DEPRECATED_Info("* Load scene async : " + sceneName);
		Application.LoadLevelAsync(sceneName);
	}
}
