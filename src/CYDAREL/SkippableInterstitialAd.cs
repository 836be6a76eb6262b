using UnityEngine;

namespace CYDAREL
{
    public class SkippableInterstitialAd
    {
        const bool DEBUG = true;

        static int currentSkipCount = 0;
        static bool adReady = false;

        static bool initOk = false;

        public static void Init()
        {
            if (!initOk) // 너무 추가하지 않도록
            {
                AdmobAdListener.OnInsterstitialAdLoaded += OnInterstitialAdLoaded;
                initOk = true;
            }
        }

        private static void OnInterstitialAdLoaded()
        {
            adReady = true;
        }

        public static bool SkipCountCheck(string zoneId)
        {
            int count = GlobalEnvironment.INTERSTITIAL_AD_REQUIRED_SKIP_COUNT_TABLE[zoneId];

            bool enableToShow = (count <= currentSkipCount);
            return enableToShow;
        }

        public static bool SkipOrShow(string zoneId)
        {
            bool check = SkipCountCheck(zoneId);
            if (check)
            {
                if (adReady)
                {
                    #if DEBUG
                    Debug.Log("Predefined-Events/Ad/SkippableInterstitialAd.SkipOrShow ShowInterstitialAd");
                    #endif
                    AdmobAd.Instance().ShowInterstitialAd();
                    currentSkipCount = 0;
                    adReady = false;
                }
                else
                {
                    #if DEBUG
                    Debug.Log("Predefined-Events/Ad/SkippableInterstitialAd.SkipOrShow Count");
                    #endif
                    LoadAd();
                }
            }
            else
            {
                #if DEBUG
                Debug.Log("Predefined-Events/Ad/SkippableInterstitialAd.SkipOrShow LoadAdOrNot");
                #endif
                Skip();
                LoadAdOrNot();
            }
            return check;
        }

        public static void Skip()
        {
            currentSkipCount++;

            #if DEBUG
            Debug.Log("Predefined-Events/Ad/SkippableInterstitialAd.Skip currentSkipCount++: " + currentSkipCount);
            #endif
        }

        static void LoadAd()
        {
            if (!adReady)
            {
                #if DEBUG
                Debug.Log("Predefined-Event/Ad/SkippableInterstitialAd.LoadAd");
                #endif
                AdmobAd.Instance().LoadInterstitialAd(true);
            }
        }

        /// <summary>
        /// 다음 Interstitial광고 달성 조건보다 세트가 부족할 경우 광고를 장전
        /// </summary>
        private static void LoadAdOrNot()
        {
            foreach (var pair in GlobalEnvironment.INTERSTITIAL_AD_REQUIRED_SKIP_COUNT_TABLE)
            {
                if (!adReady && currentSkipCount + 1 == pair.Value)
                {
                    LoadAd();
                    break;
                }
            }
        }
    }
}
