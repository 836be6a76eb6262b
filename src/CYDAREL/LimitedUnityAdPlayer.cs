/*
 * Plays a Unity reward ad only when the ad network reports one ready and the cooldown tracked by
 * UnityAdLimit has passed. When either check fails, it shows an OK dialog explaining why. The
 * caller's callback is kept in a static field and reached through OnUnityAdFinished, which is the
 * callback handed to UnityAd.Play. Once playback starts, the current time is written as the last
 * play time, and that time drives the next cooldown check.
 */
using UnityEngine;
using System;

namespace CYDAREL
{
    public class LimitedUnityAdPlayer : MonoBehaviour
    {
        public delegate void OnAdFinishedDelegate();

        static OnAdFinishedDelegate onAdFinished;

        public static void Play(OnAdFinishedDelegate onAdFinished)
        {
            LimitedUnityAdPlayer.onAdFinished = onAdFinished;

            //개발자가 제한한 시간이 지났는지 확인
            bool canPlayAd = CheckReadyAd() && CheckDeveloperLimit();
            // The && short-circuits: if no ad is ready, CheckDeveloperLimit and its dialog are
            // skipped, so one request shows at most one dialog.
            if (canPlayAd)
            {
                UnityAd.Play(OnUnityAdFinished);
                // The time is recorded when playback is requested, not on completion. A skipped ad
                // therefore still starts the cooldown, even though UnityAd never calls back for
                // it.
                UnityAdLimit.WritePlayTime(DateTime.Now);
            }
        }

        /// <summary>
        /// Bridge passed to UnityAd; forwards to the callback stored by the latest Play call, if
        /// that callback is non-null.
        /// </summary>
        static void OnUnityAdFinished()
        {
            if (onAdFinished != null)
            {
                onAdFinished();
            }
        }

        /// <summary>
        /// Follows the same dialog-on-failure pattern as CheckReadyAd, but asks UnityAdLimit
        /// whether the provider's play limit still allows an ad.
        /// </summary>
        static bool CheckProviderLimit()
        {
            bool canPlayAd = UnityAdLimit.CheckProviderPlayLimit();
            if (!canPlayAd)//광고 재생 불가
            {
                OkDialog okDial = Default_OkDialog.Get();
                okDial.SetMessage(0, Lang.Get("UNITY_AD_REQUEST_FAIL"));
                okDial.SetMessage(1, Lang.Get("UNITY_AD_REQUEST_FAIL_BECAUSE_PROVIDER_LIMIT"));
                okDial.Show();
            }

            return canPlayAd;
        }

        static bool CheckReadyAd()
        {
            bool ret = UnityAd.IsReady();
            if (!ret)//광고 재생 불가
            {
                OkDialog okDial = Default_OkDialog.Get();
                okDial.SetMessage(0, Lang.Get("UNITY_AD_REQUEST_FAIL"));
                okDial.SetMessage(1, Lang.Get("UNITY_AD_REQUEST_FAIL_MSG"));
                okDial.Show();
            }

            return ret;
        }

        /// <summary>
        /// Seconds left; zero or less means the cooldown has passed. "_" in the message becomes the
        /// formatted time.
        /// </summary>
        static bool CheckDeveloperLimit()
        {
            int remainSeconds = UnityAdLimit.GetRemainCoolTime();

            if (remainSeconds > 0)
            {
                OkDialog okDial = Default_OkDialog.Get();
                okDial.SetMessage(0, Lang.Get("UNITY_AD_TITLE"));
                okDial.SetMessage(1, Lang.Get("MINUTE_AFTER_CAN_WATCH_AD").Replace("_", KpExtendedInteger.ToTimeString(remainSeconds)));
                okDial.Show();
            }

            return (remainSeconds <= 0);
        }
    }
}
