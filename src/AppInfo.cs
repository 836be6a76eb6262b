/*
 * Copies the inspector's version code, test flag and debug flag into static fields that other code
 * reads, and shows or hides the test-mode indicator. Until Load runs, both static flags stay true
 * and the version code stays 0.
 */
using UnityEngine;

public class AppInfo : MonoBehaviour {
	public static readonly string ANDROID_MARKET_URL = "market://details?id=kr.ralritra.new_tamon";
	public static int APP_VERSION_CODE;
	public static bool IS_TEST_MODE = true;
	public static bool DEBUG_MODE = true;

	[Header("[!WARNING!] App environment settings", order = 0)]
	public int appVersionCode;

	[Header("Must be FALSE for publish.", order = 2)] 
	[Space(10, order = 1)]
	public bool testMode;

	[Header("FALSE recommended for publish.", order = 4)] 
	[Space(10, order = 3)]
	public bool debugMode;

	[Header("Scene Objects", order = 6)]
	[Space(10, order = 5)]
	public GameObject testWarningIndicator;

	public void Load()
	{
		APP_VERSION_CODE = appVersionCode;
		IS_TEST_MODE = testMode;
		DEBUG_MODE = debugMode;
		
		KpLog.DEPRECATED_debug_mode = debugMode;

		KpLog.DEPRECATED_Info("* App Informations loaded.");

		if (IS_TEST_MODE)
		{
			KpLog.DEPRECATED_Warning("This is TEST mode.");
			testWarningIndicator.SetActive(true);
			// The indicator is kept through scene loads, so it stays on screen in later scenes.
			GameObject.DontDestroyOnLoad(testWarningIndicator);
		}
		else
		{
			testWarningIndicator.SetActive(false);
		}
	}
}
