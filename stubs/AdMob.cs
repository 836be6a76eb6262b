// Stand-in for an AdMob Unity plugin (AdmobAd / AdmobAdListener): own code written from the callers in src/,
// not the product's source. Plain: no ad network; a requested interstitial is loaded at once, and showing
// one is logged and counted.
using UnityEngine;

public class AdmobAdListener {
	public static event System.Action OnInsterstitialAdLoaded;
	internal static void RaiseInterstitialLoaded() { if (OnInsterstitialAdLoaded != null) OnInsterstitialAdLoaded(); }
}

public class AdmobAd {
	static readonly AdmobAd instance = new AdmobAd();
	/// <summary>Counters for the host (it may reset them).</summary>
	public static int LoadCount, ShowCount;
	public static AdmobAd Instance() { return instance; }
	public void LoadInterstitialAd(bool hideUntilShown) {
		LoadCount++;
		Debug.Log("[AdMob] LoadInterstitialAd");
		AdmobAdListener.RaiseInterstitialLoaded();
	}
	public void ShowInterstitialAd() {
		ShowCount++;
		Debug.Log("[AdMob] ShowInterstitialAd");
	}
}
