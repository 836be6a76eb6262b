using UnityEngine;
using System.Collections.Generic;

namespace CYDAREL {
	/**
	 * tap parrot has global environment variables that was being used when application was started.
	 * this class has only static member variables and values that are fixed.
	 * 
	 * I want that user can't modify this environment for security and integridty of application.
	 */
	public class GlobalEnvironment : MonoBehaviour {

		/// <summary>
		/// 0. AdMob_Banner
		/// </summary>
		public static readonly bool TEST_BANNER_AD = true;
		
		/// <summary>
		/// Placeholder ad unit IDs. Only the Android values are meant to be replaced.
		/// </summary>
		public static readonly string ADMOB_BANNER_ID_FOR_ANDROID = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
		public static readonly string ADMOB_BANNER_ID_FOR_IOS = "i do not use this";
		public static readonly string ADMOB_BANNER_ID_FOR_UNEXPECTED_PLATFORM = "i do not use this";


		/// <summary>
		/// 1. AdMob_Interstitial
		/// </summary>
		public static readonly string ADMOB_INTERSTITIAL_ID_FOR_ANDROID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
		public static readonly string ADMOB_INTERSTITIAL_ID_FOR_IOS = "i do not use this";
		public static readonly string ADMOB_INTERSTITIAL_ID_FOR_UNEXPECTED_PLATFORM = "i do not use this";

		/** ad interstitial required before count per scene
		 * DEFAULT:2
		 * TAMAGO:4
		 */
		public static Dictionary<string, int> INTERSTITIAL_AD_REQUIRED_SKIP_COUNT_TABLE = new Dictionary<string, int> () {
			{ "DEFAULT", 2 },
			{ "TAMAGO", 4 }
		};

		/// <summary>
		/// Skip counts are looked up by key. "DEFAULT" gives 2 and "TAMAGO" gives 4.
		/// </summary>
		public static readonly string ANDROID_TESTING_DEVICE_ID = "YOUR_TEST_DEVICE_ID";



		/// <summary>
		/// 2. UnityAd
		/// </summary>
		public static readonly bool TEST_UNITY_AD = true;
		/// <summary>
		/// Rewarded video zone name. It must match the zone configured for the game on the ads
		/// service.
		/// </summary>
		public static readonly string UNITY_AD_ANDROID_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
		public static readonly string UNITY_AD_REWARD_ZONE_ID = "rewardedVideoZone";

		/** provider options for UnityAd
		 * 
		 * 하루에 제공 광고를 보여주는 회수를 25회로 제한한다.
		 * 
		 */
		public static readonly int UNITY_AD_PROVIDER_PLAY_LIMIT = 25;

		/** developer options for UnityAd
		 * 
		 * 하루에 개발자:용자(게임캐릭터)가 사용할 수 있는 광고 선택회수를 5회로 제한한다.
		 */
		public static readonly int UNITY_AD_DEVELOPER_PLAY_LIMIT = 5;

		/** The count unit is seconds.
		 * 
		 * 매번 광고를 건너뛰지 않고 선택해야한다. (약 10분마다 1회씩 제한되도록 설정한다.)
		 */
		public static readonly int UNITY_AD_DEVELOPER_COOL_TIME = 10 * 60;



		/// <summary>
		/// 3. etc...
		/// </summary>
		public static readonly bool USE_WIN_LOG = true;
		
		/** 공통 버튼 사운드 파일 */
		public static readonly string BUTTON_SOUND = "Audio/button";
		
		/* GUI 프리팹 */ 
		public static readonly string DEFAULT_YES_NO_DIALOG_PREFAB = "DefaultGUI/Default_YesNoDialog";
		public static readonly string DEFAULT_OK_DIALOG_PREFAB = "DefaultGUI/Default_OkDialog";
		public static readonly string DEFAULT_TOAST_PREFAB = "DefaultGUI/Default_Toast";
	}
}
