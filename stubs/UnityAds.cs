// Stand-in for Unity Ads (legacy UnityEngine.Advertisements API): own code written from the callers in src/,
// not the product's source. Plain: no ad service; ready once initialised, and every Show is reported as
// Finished to the caller's callback at once.
namespace UnityEngine.Advertisements {
	public enum ShowResult { Finished }

	public class ShowOptions { public System.Action<ShowResult> resultCallback; }

	public static class Advertisement {
		public static bool isInitialized;
		/// <summary>How many ads were shown (the host may reset it).</summary>
		public static int ShowCount;
		public static void Initialize(string gameId) { isInitialized = true; Debug.Log("[UnityAds] Initialize " + gameId); }
		public static bool IsReady() { return isInitialized; }
		public static void Show(string zoneId, ShowOptions options) {
			ShowCount++;
			Debug.Log("[UnityAds] Show " + zoneId);
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
