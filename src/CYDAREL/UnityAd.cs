/*
 * Static wrapper over Unity Ads. Init initializes the SDK once with the Android game ID, Play
 * shows the reward zone, and one static handler is notified of completion. Each Play call
 * overwrites that handler, so only the latest caller hears back, and only when the result is
 * Finished. Calling IsReady or Play before Init logs an error but then carries on anyway.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace CYDAREL
{
    public class UnityAd : MonoBehaviour
    {
        const bool DEBUG = true;

        public delegate void AdFinished_Delegate();
        public static AdFinished_Delegate adFinished_Handler = null;

        /// <summary>
        /// Counts Play calls for logging and is incremented whether or not the ad finishes.
        /// </summary>
        public static int playCount = 0;

        static bool initOk = false;
        public static void Init()
        {
            if(!initOk)
            {
                Advertisement.Initialize(GlobalEnvironment.UNITY_AD_ANDROID_GAME_ID);

                initOk = true;
                Debug.Log(string.Format("{0}>> Init OK.", typeof(UnityAd).FullName));
            }
        }

        public static bool IsReady()
        {
            if (!initOk)
            {
                Debug.LogError("Please call 'Init()' first.");
            }
            return Advertisement.IsReady();
        }

        public static void Play(AdFinished_Delegate onAdFinished)
        {
            if (!initOk)
            {
                Debug.LogError("Please call 'Init()' first.");
            }
            adFinished_Handler = onAdFinished;

            playCount++;

            Debug.Log(string.Format("{0}>> Play AD! PlayCount={1}", typeof(UnityAd).FullName, playCount));

            ShowOptions option = new ShowOptions();
            // Show returns immediately; the outcome arrives later through this callback.
            option.resultCallback = OnReceive_UnityAdResult;
            Advertisement.Show(GlobalEnvironment.UNITY_AD_REWARD_ZONE_ID, option);
        }

        static void OnReceive_UnityAdResult(ShowResult result)
        {
            switch (result)
            {
                // Only Finished is handled; Skipped and Failed results fall through the switch
                // without calling the handler.
                case ShowResult.Finished:
                Debug.Log(string.Format("{0}>> The ad was successfully shown.", typeof(UnityAd).FullName));
                if (adFinished_Handler != null)
                {
                    adFinished_Handler();
                }
                break;
            }
        }
    }
}
