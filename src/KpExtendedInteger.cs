using System.Globalization;

/**
 * int 확장 함수.
 */
public static class KpExtendedInteger {
	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string ToCommaString(this int value) {
		return value.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Seconds as a clock: 599 gives "9:59", 3725 gives "1:02:05". Zero or less gives "0:00".
	/// </summary>
	public static string ToTimeString(int seconds) {
		if (seconds < 0) {
			seconds = 0;
		}
		int hour = seconds / 3600;
		int min = (seconds % 3600) / 60;
		int sec = seconds % 60;
		if (hour > 0) {
			return string.Format("{0}:{1:00}:{2:00}", hour, min, sec);
		}
		return string.Format("{0}:{1:00}", min, sec);
	}
}
