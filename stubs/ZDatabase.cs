// Stand-in for ZDatabase (an encrypted PlayerPrefs store from the Unity Asset Store): own code written from
// the callers in src/, not the product's source. Values live in UnityEngine.PlayerPrefs; the Enc forms keep
// the value's invariant text AES-encrypted (fixed key held here, random IV stored in front) as Base64.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class ZDatabase {
	static ZDatabase _instance;
	public static ZDatabase instance { get { if (_instance == null) _instance = new ZDatabase(); return _instance; } }
	static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("ZDatabase stand-in key"));
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	static string F(float v) { return v.ToString("R", Inv); }
	static string V(Vector3 v) { return F(v.x) + "," + F(v.y) + "," + F(v.z); }
	static Vector3 ParseV(string s) {
		string[] p = (s ?? "").Split(',');
		float x, y, z;
		if (p.Length == 3 && float.TryParse(p[0], NumberStyles.Float, Inv, out x) && float.TryParse(p[1], NumberStyles.Float, Inv, out y)
			&& float.TryParse(p[2], NumberStyles.Float, Inv, out z)) return new Vector3(x, y, z);
		return Vector3.zero;
	}

	// Plain
	public void Write(string key, string val) { PlayerPrefs.SetString(key, val); }
	public void Write(string key, int val) { PlayerPrefs.SetInt(key, val); }
	public void Write(string key, float val) { PlayerPrefs.SetFloat(key, val); }
	public void Write(string key, Vector3 val) { PlayerPrefs.SetString(key, V(val)); }
	public string ReadString(string key) { return PlayerPrefs.GetString(key, ""); }
	public int ReadInt(string key, int def) { return PlayerPrefs.GetInt(key, def); }
	public float ReadFloat(string key, float def) { return PlayerPrefs.GetFloat(key, def); }
	public Vector3 ReadVector3(string key) { return ParseV(PlayerPrefs.GetString(key, "")); }

	// Encrypted
	static void Put(string key, string plain) {
		using (Aes aes = Aes.Create()) {
			aes.Key = Key;
			aes.GenerateIV();
			byte[] data = Encoding.UTF8.GetBytes(plain);
			byte[] enc = aes.EncryptCbc(data, aes.IV);
			byte[] all = new byte[aes.IV.Length + enc.Length];
			aes.IV.CopyTo(all, 0);
			enc.CopyTo(all, aes.IV.Length);
			PlayerPrefs.SetString(key, System.Convert.ToBase64String(all));
		}
	}
	/// <summary>The decrypted bytes, or null when the key is missing or does not hold an encrypted value.</summary>
	static byte[] GetBytes(string key) {
		if (!PlayerPrefs.HasKey(key)) return null;
		try {
			byte[] all = System.Convert.FromBase64String(PlayerPrefs.GetString(key, ""));
			using (Aes aes = Aes.Create()) {
				aes.Key = Key;
				byte[] iv = new byte[16];
				System.Array.Copy(all, iv, 16);
				return aes.DecryptCbc(new System.ReadOnlySpan<byte>(all, 16, all.Length - 16), iv);
			}
		} catch (System.Exception) { return null; }
	}
	static string Get(string key) { byte[] b = GetBytes(key); return b == null ? null : Encoding.UTF8.GetString(b); }

	public void WriteEnc(string key, string val) { Put(key, val ?? ""); }
	public void WriteEnc(string key, int val) { Put(key, val.ToString(Inv)); }
	public void WriteEnc(string key, float val) { Put(key, F(val)); }
	public void WriteEnc(string key, bool val) { Put(key, val ? "1" : "0"); }
	public void WriteEnc(string key, Vector3 val) { Put(key, V(val)); }
	public string ReadEncString(string key) { return Get(key) ?? ""; }
	public int ReadEncInt(string key, int def) { int v; return int.TryParse(Get(key), NumberStyles.Integer, Inv, out v) ? v : def; }
	public float ReadEncFloat(string key, float def) { float v; return float.TryParse(Get(key), NumberStyles.Float, Inv, out v) ? v : def; }
	public bool ReadEncBool(string key, bool def) { string s = Get(key); return s == null ? def : s == "1"; }
	public Vector3 ReadEncVector3(string key) { return ParseV(Get(key)); }
	/// <summary>The decrypted bytes of whatever was stored under key (for WriteEnc(key, string): the string's UTF-8 bytes); empty when missing.</summary>
	public byte[] ReadEncBytes(string key) { return GetBytes(key) ?? new byte[0]; }
}
