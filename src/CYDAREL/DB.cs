/*
 * Static pass-throughs to the WriteEnc and ReadEnc methods of ZDatabase.instance for string,
 * float, int and bool values, plus an int-array reader.
 */
using UnityEngine;

namespace CYDAREL {
	public class DB : MonoBehaviour {
		public static void Write(string key, string val) {
			ZDatabase.instance.WriteEnc(key, val);
		}

		public static void Write(string key, float val) {
			ZDatabase.instance.WriteEnc(key, val);
		}

		public static void Write(string key, int val) {
			ZDatabase.instance.WriteEnc(key, val);
		}

		public static void Write(string key, bool val) {
			ZDatabase.instance.WriteEnc(key, val);
		}

		/// <summary>
		/// Only ReadInt has a default fallback of 0; ReadBool and ReadFloat require the caller to
		/// pass one.
		/// </summary>
		public static int ReadInt(string key, int default_val = 0) {
			return ZDatabase.instance.ReadEncInt(key, default_val);
		}

		public static bool ReadBool(string key, bool default_val) {
			return ZDatabase.instance.ReadEncBool(key, default_val);
		}

		public static float ReadFloat(string key, float default_val) {
			return ZDatabase.instance.ReadEncFloat(key, default_val);
		}

		public static string ReadString(string key) {
			return ZDatabase.instance.ReadEncString(key);
		}


		/// <summary>
		/// Each stored byte widens to one int, so every element of the result lies between 0 and
		/// 255.
		/// </summary>
		public static int[] ReadIntArray(string key) {
			byte[] readValue = ZDatabase.instance.ReadEncBytes(key);
			int[] res = new int[readValue.Length];

			for (int i = 0; i < readValue.Length; ++i) {
				res[i] = readValue[i];
			}

			return res;
		}
	}
}
