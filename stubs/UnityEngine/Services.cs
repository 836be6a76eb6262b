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
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal double until = double.MinValue, untilUnscaled = double.MinValue;
		internal Coroutine waitFor;
		internal AsyncOperation waitOp;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;
		public bool isDone { get { return finished; } }
		public float progress { get { return finished ? 1f : 0f; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.scaledTime; } }
		public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.scaledTime - Engine.levelLoadTime); } }
		public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysThisFrame.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keysThisFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static int touchCount { get { return 0; } }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22,
		Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36, Vietnamese = 39, Unknown = 42, ChineseSimplified = 40, ChineseTraditional = 41,
	}

	public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return Path.GetTempPath(); } }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
	}

	public static class Debug
	{
		static void Write(string line) { Console.WriteLine(line); Engine.Log.Add(line); }
		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: " + (message?.ToString() ?? "Null")); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + (message?.ToString() ?? "Null")); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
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
			if (type == typeof(Sprite) || type == typeof(AudioClip)) {
				if (!Engine.blanks.TryGetValue(type.Name + ":" + path, out var blank))
					Engine.blanks[type.Name + ":" + path] = blank = type == typeof(Sprite) ? new Sprite(path) : (Object)new AudioClip(path);
				return blank;
			}
			return null;
		}
		public static void UnloadUnusedAssets() { }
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
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	// Immediate-mode GUI: Button is true on the frame the host clicked inside its rect (GUI coordinates, top-left origin).
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Engine.guiButtonsDrawing.Add(text);
			if (Engine.clickThisFrame is Vector2 p && position.Contains(p)) { Engine.clickThisFrame = null; return true; }
			return false;
		}
		public static void Label(Rect position, string text) { Engine.guiLabelsDrawing.Add(text); }
		public static void Box(Rect position, string text) { Engine.guiLabelsDrawing.Add(text); }
	}
}
