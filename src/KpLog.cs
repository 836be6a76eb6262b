using UnityEngine;

/**
 * 예전 로그 함수 모음. <br />
 * Info는 DEPRECATED_debug_mode가 켜져 있을 때만 남기고, Warning과 Error는 항상 남긴다.
 */
public static class KpLog {
	/// <summary>
	/// Set from AppInfo.Load; off by default, so Info lines are dropped until then.
	/// </summary>
	public static bool DEPRECATED_debug_mode = false;

	public static void DEPRECATED_Info(string msg) {
		if (DEPRECATED_debug_mode) {
			Debug.Log(msg);
		}
	}

	public static void DEPRECATED_Warning(string msg) {
		Debug.LogWarning(msg);
	}

	public static void DEPRECATED_Error(string msg) {
		Debug.LogError(msg);
	}
}
