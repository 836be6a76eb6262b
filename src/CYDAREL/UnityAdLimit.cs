using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CYDAREL {
	/// <summary>
	/// Tracks rewarded-video plays against two caps: a provider cap on UnityAd.playCount and a
	/// developer cap on plays inside a sliding cool-time window. Play times are stored as one
	/// comma-separated string under "unity_ad_played_times".
	/// </summary>
	public class UnityAdLimit : MonoBehaviour {

		private const bool DEBUG = true;
		private const int TEST_PROVIDER_PLAY_LIMIT = 5;
		private const int TEST_DEVELOPER_PLAY_LIMIT = 2;
		private const int TEST_DEVELOPER_COOL_TIME = 10;

		/// <summary>
		/// When GlobalEnvironment.TEST_UNITY_AD is set, the small TEST_ constants replace the real
		/// limits so the caps can be reached quickly.
		/// </summary>
		public static int provider_PlayLimit {
			get {
				return GlobalEnvironment.TEST_UNITY_AD ? TEST_PROVIDER_PLAY_LIMIT : GlobalEnvironment.UNITY_AD_PROVIDER_PLAY_LIMIT;
			}
		}

		public static int developer_PlayLimit {
			get {
				return GlobalEnvironment.TEST_UNITY_AD ? TEST_DEVELOPER_PLAY_LIMIT : GlobalEnvironment.UNITY_AD_DEVELOPER_PLAY_LIMIT;
			}
		}

		public static int developer_CoolTime {
			get {
				return GlobalEnvironment.TEST_UNITY_AD ? TEST_DEVELOPER_COOL_TIME : GlobalEnvironment.UNITY_AD_DEVELOPER_COOL_TIME;
			}
		}


		/// <summary>
		/// True while UnityAd.playCount is still below the provider cap, for example 24 plays
		/// against a cap of 25.
		/// </summary>
		public static bool CheckProviderPlayLimit() {
			// Check unityAd's playCount has reached at dayLimitPlayCount.
			return UnityAd.playCount < provider_PlayLimit;
		}

		/// <summary>
		/// True while fewer than developer_PlayLimit plays fall inside the last developer_CoolTime
		/// seconds. With the real values, a fifth play within ten minutes makes this false.
		/// </summary>
		public static bool CheckDeveloperPlayLimit() {
			int playCountWhileLastCoolTime = GetPlayCount_WhileLastCoolTime();
			// cool time was already passed!! so return true
			return playCountWhileLastCoolTime < developer_PlayLimit;
		}
		
		/// <summary>
		/// Returns 0 while the developer limit is not reached. Otherwise it returns the seconds
		/// left until the oldest play counted against the limit leaves the window; for example, a
		/// cool time of 600 with 150 seconds elapsed gives 450. The list holds at least
		/// developer_PlayLimit entries on that branch because that many were counted.
		/// </summary>
		public static int GetRemainCoolTime() {
			int remainTimeForCoolTimeEnd = 0;

			// if each playCount was over developer limit, return calculated cool time.
			bool isPlayCountOverTheDeveloperLimit = !CheckDeveloperPlayLimit();
			// WritePlayTime always appends, so the developer_PlayLimit-th entry from the end is the
			// oldest play that keeps the limit reached.
			if (isPlayCountOverTheDeveloperLimit) {
				// get all saved times for each ad view
				List<DateTime> playTimeList = ReadPlayTimeList();
				// get the oldest saved played time among the last developer_PlayLimit plays
				DateTime oldestPlayedTime = playTimeList[playTimeList.Count - developer_PlayLimit];
				// get current time
				DateTime currentTime = DateTime.Now;

				// convert seconds from DateTime instance because of we can't calculate DateTime class each other.
				int elapsedSeconds = (int)(currentTime - oldestPlayedTime).TotalSeconds;

				// cool_time
				remainTimeForCoolTimeEnd = developer_CoolTime - elapsedSeconds;
			}

			return remainTimeForCoolTimeEnd;
		}

		/// <summary>
		/// Counts stored plays strictly newer than now minus developer_CoolTime. A play exactly on
		/// the boundary is not counted.
		/// </summary>
		private static int GetPlayCount_WhileLastCoolTime() {
			
			List<DateTime> playTimeList = ReadPlayTimeList();
			DateTime now = DateTime.Now;

			DateTime coolTimeBefore = now.AddSeconds(-developer_CoolTime);
			
			int playCountWhileLastCoolTime = 0;
			for (int i = 0; i < playTimeList.Count; ++i) {
				Debug.Log(String.Format(
					"{0}>> Get play count while last cool time. coolTimeBefore={1} < playTimeList[{2}]={3} -> {4}", 
					typeof(UnityAdLimit).FullName, 
					coolTimeBefore.ToShortTimeString(), 
					i, 
					playTimeList[i].ToShortTimeString(), 
					coolTimeBefore < playTimeList[i]
				     ));
				
				if (coolTimeBefore < playTimeList[i]) {
					playCountWhileLastCoolTime++;
				}
			}
			
			Debug.Log(String.Format("{0}>> PlayCount_WhileLastCoolTime={1}", typeof(UnityAdLimit).FullName, playCountWhileLastCoolTime));

			return playCountWhileLastCoolTime;
		}

		/// <summary>
		/// Appends a play time after trimming, so at most developer_PlayLimit entries are kept,
		/// which is enough to decide the sliding-window check.
		/// </summary>
		public static void WritePlayTime(DateTime playedTime) {
			// get current activity time list
			List<DateTime> list = ReadPlayTimeList();

			// remove oldest items for developer limit
			list = RemoveOldPlayTimes(list);

			// add new playTime item
			list.Add(playedTime);

			// Serialised with the invariant culture's short date and long time formats, then read
			// back with the invariant culture, so a change of the device's culture keeps them
			// readable; seconds are the finest precision kept.
			string parsedPlayedDate = Format(list);
			KpDB.Write("unity_ad_played_times", parsedPlayedDate);
			Debug.Log(String.Format("{0}>> Write Play Time. Value={1}", typeof(UnityAdLimit).FullName, parsedPlayedDate));
		}

		private static List<DateTime> ReadPlayTimeList() {
			string parsedPlayedDate = KpDB.ReadString("unity_ad_played_times");
			return Parse(parsedPlayedDate);
		}

		/// <summary>
		/// Keeps developer_PlayLimit - 1 newest entries so the append that follows makes exactly
		/// the limit. For example, 5 entries with a limit of 5 removes 1 entry, leaving 4.
		/// </summary>
		private static List<DateTime> RemoveOldPlayTimes(List<DateTime> list) {
			// remove old items for developers limit
			bool isPlayCountOverDeveloperLimit = list.Count >= developer_PlayLimit;
			if (isPlayCountOverDeveloperLimit) {
				int removeItemCount = list.Count - developer_PlayLimit + 1;
				for (int i = 0; i < removeItemCount; ++i) {
					list.RemoveAt(0);
				}
			}

			return list;
		}

		private static string Format(List<DateTime> list) {
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < list.Count; ++i) {
				builder.Append(String.Format("{0} {1}", list[i].ToString("d", CultureInfo.InvariantCulture), list[i].ToString("T", CultureInfo.InvariantCulture)));
				if (i < list.Count - 1) {
					builder.Append(",");
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// A null or empty string gives an empty list. An entry that the invariant culture cannot
		/// read was saved in the device's culture by an older version and is read in it. Any
		/// malformed entry makes DateTime.Parse throw.
		/// </summary>
		private static List<DateTime> Parse(string strList) {
			List<DateTime> list = new List<DateTime>();

			if (strList != null && strList.Length > 0) {
				string[] parsedStrList = strList.Split(',');
				for (int i = 0; i < parsedStrList.Length; ++i) {
					DateTime playTime;
					list.Add(DateTime.TryParse(parsedStrList[i], CultureInfo.InvariantCulture, DateTimeStyles.None, out playTime) ? playTime : DateTime.Parse(parsedStrList[i]));
				}
			}

			return list;
		}
	}
}
