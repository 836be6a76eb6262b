/*
 * Initializes SkippableInterstitialAd, Sound and Lang, and clears WindowManager, in one call.
 */
using UnityEngine;

namespace CYDAREL {
	public class GlobalEnvironmentInitializer : MonoBehaviour {

		public static void Init () {
		
			SkippableInterstitialAd.Init();
			Sound.Init();
			Lang.Init();
			WindowManager.Clear();
		}
	}
}
