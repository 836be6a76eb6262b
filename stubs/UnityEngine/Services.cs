// Stand-in for Unity's engine (UnityEngine): time, input, screen, application, logging, resources,
// PlayerPrefs, immediate-mode GUI and the coroutine yield instructions.
// Own code, written from the callers in src/; no rendering, audio device or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal double until = double.MinValue;
		internal Coroutine waitFor;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}
	public class AsyncOperation : YieldInstruction { }

	public static class Time
	{
		public static float time { get { return (float)Engine.scaledTime; } }
		public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
	}

	public enum KeyCode
	{
		Escape = 27, P = 112,
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysThisFrame.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 640 by 960 in this stub, unlike Unity, which reports the
		/// real window or device size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public enum SystemLanguage
	{
		English = 10, French = 14, Korean = 23,
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
		/// <summary>
		/// OpenURL only logs the address in this stub; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
	}

	public static class Debug
	{
		static void Write(string line) { Console.WriteLine(line); Engine.Log.Add(line); }
		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Write("Warning: " + (message?.ToString() ?? "Null")); }
		public static void LogError(object message) { Write("Error: " + (message?.ToString() ?? "Null")); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (Engine.resources.TryGetValue(path, out var obj) && obj != null) {
				if (type.IsInstanceOfType(obj)) return obj;
				if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return null;
			}
			// A Sprite or AudioClip path that was never registered gives a cached blank object
			// here, where Unity's Resources.Load gives null.
			if (type == typeof(Sprite) || type == typeof(AudioClip)) {
				if (!Engine.blanks.TryGetValue(type.Name + ":" + path, out var blank))
					Engine.blanks[type.Name + ":" + path] = blank = type == typeof(Sprite) ? new Sprite(path) : (Object)new AudioClip(path);
				return blank;
			}
			return null;
		}
	}

	// Kept in the file Engine.PrefsPath (one "kind<TAB>key<TAB>value" line per key), written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		internal static void Forget() { values = null; loadedFrom = null; }
		static Dictionary<string, object> Values
		{
			get {
				if (values != null && loadedFrom == Engine.PrefsPath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = Engine.PrefsPath;
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom, Encoding.UTF8)) {
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unesc(p[1]), v = Unesc(p[2]);
						if (p[0] == "i") values[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") values[k] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[k] = v;
					}
				return values;
			}
		}
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values) {
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
			}
			var dir = Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsPath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(Engine.PrefsPath, sb.ToString(), new UTF8Encoding(false));
		}
		/// <summary>
		/// Every Set rewrites the whole file at once, while Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	// Immediate-mode GUI: Button is true on the frame the host clicked inside its rect (GUI coordinates, top-left origin).
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			if (Engine.clickThisFrame is Vector2 p && position.Contains(p)) { Engine.clickThisFrame = null; return true; }
			return false;
		}
		/// <summary>
		/// Label only records the text for the host to read; nothing is drawn.
		/// </summary>
		public static void Label(Rect position, string text) { Engine.guiLabelsDrawing.Add(text); }
	}
}
