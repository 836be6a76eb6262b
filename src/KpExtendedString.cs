/**
 * string 확장 함수.
 */
public static class KpExtendedString {
	public static bool NullOrEmpty(this string str) {
		return string.IsNullOrEmpty(str);
	}
}
