using System;
using CYDAREL;

/**
 * 보상형 UnityAd 창구. <br />
 * CYDAREL.UnityAd와 CYDAREL.UnityAdLimit을 그대로 부른다.
 */
public static class KpUnityAdManager {
	public delegate void OnAdFinishedDelegate();

	public static void Init() {
		UnityAd.Init();
	}

	public static bool IsReady() {
		return UnityAd.IsReady();
	}

	/// <summary>
	/// The callback runs only when the ad was watched to the end.
	/// </summary>
	public static void ShowRewardAd(OnAdFinishedDelegate onAdFinished) {
		UnityAd.Play(onAdFinished == null ? null : new UnityAd.AdFinished_Delegate(onAdFinished));
	}

	/// <summary>
	/// Seconds left before another ad may be watched; zero or less means now.
	/// </summary>
	public static int UpdateUnityAdCoolTime() {
		return UnityAdLimit.GetRemainCoolTime();
	}

	public static void WriteUnityAdPlayedTime(DateTime playedTime) {
		UnityAdLimit.WritePlayTime(playedTime);
	}
}
