using System;
using System.Globalization;

using UnityEngine;

public class AttendCheckDB : MonoBehaviour
{
	public static int ReadLastAttendCheckDay ()
	{
		int day = KpDB.ReadInt ("last_attend_day", 0);
		// Stored values outside 0 to the reward count are clamped, so 9 reads as 6 with six
		// rewards.
		day = Mathf.Clamp (day, 0, DailyRewardConst.TotalRewardCount);
		return day;
	}

	public static void WriteLastAttendCheckDay (int day)
	{
		day = Mathf.Clamp (day, 0, DailyRewardConst.TotalRewardCount);
		KpDB.Write ("last_attend_day", day);
	}

	public static DateTime ReadLastAttendCheckDateTime ()
	{
		string dateTimeString = KpDB.ReadString ("last_attend_datetime");
		// An empty or missing value falls back to a fixed past date, so a first visit never counts
		// as the same day.
		if (dateTimeString != null && dateTimeString.Length > 0) {
			// A value an older version saved in the device's culture is read in that culture.
			DateTime saved;
			return DateTime.TryParse (dateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out saved) ? saved : DateTime.Parse (dateTimeString);
		}
		return DateTime.Parse ("2000/01/01 00:00:00", CultureInfo.InvariantCulture);
	}

	public static void WriteLastAttendCheckDateTime (DateTime dateTime)
	{
		// Short date plus long time is written with the invariant culture, and the reader parses it
		// back with that culture, so a new device language reads it the same.
		string date = dateTime.ToString ("d", CultureInfo.InvariantCulture);
		string time = dateTime.ToString ("T", CultureInfo.InvariantCulture);
		KpDB.Write ("last_attend_datetime", date + " " + time);
	}
}
