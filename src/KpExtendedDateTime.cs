using System;

/**
 * DateTime 확장 함수.
 */
public static class KpExtendedDateTime {
	/// <summary>
	/// Same calendar date, whatever the time of day.
	/// </summary>
	public static bool IsSameDay(this DateTime dateTime, DateTime other) {
		return dateTime.Date == other.Date;
	}
}
