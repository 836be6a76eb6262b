// Stand-in for Unity's engine (UnityEngine): the host-facing part (Engine) and the machinery behind the stand-in:
// the frame loop, the script life cycle (by reflection), coroutines, Instantiate, Destroy and scene loading.
// Own code, written from the callers in src/ and the host's needs; no rendering, audio device or physics.
// Nothing in src/ calls Engine; the start program and the tests play Unity's part through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- host API ----
		public static float FrameTime = 1f / 30f;
		public static string PrefsPath = Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static readonly List<string> Log = new List<string>();
		// Exceptions thrown by scripts' messages and coroutines (also logged, as Unity does; the frame goes on).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static List<string> GUILabels { get; private set; } = new List<string>();
		public static string LoadedScene { get { return Application.loadedLevelName; } }

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT == null) DestroyGameObject(go);
			objects.Clear(); coroutines.Clear(); pendingDestroys.Clear();
			resources.Clear(); blanks.Clear(); scenes.Clear();
			scaledTime = unscaledTime = 0; timeScale = 1f; frameCount = 0; FrameTime = 1f / 30f;
			keysThisFrame.Clear(); pendingKeys.Clear(); clickThisFrame = pendingClick = null;
			GUILabels = new List<string>();
			pendingScene = null; Application.loadedLevelName = "";
			SystemLanguage = SystemLanguage.English;
			try { if (File.Exists(PrefsPath)) File.Delete(PrefsPath); } catch (IOException) { }
			PlayerPrefs.Forget();
			Log.Clear(); Exceptions.Clear();
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
		public static void RunSeconds(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }
		public static void ClickGUI(Vector2 point) { pendingClick = point; }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		// A GameObject registered here becomes a prefab asset: it leaves the scene (no life cycle, not found, kept across
		// scene loads) and Instantiate makes live copies. Build it inactive, register it, then SetActive(true).
		public static void RegisterResource(string path, Object obj)
		{
			resources[path] = obj;
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null || go.isAsset) return;
			if (go.transform.parentT != null) go.transform.SetParent(null, true);
			bool was = go.activeInHierarchy;
			go.isAsset = true;
			ActiveChanged(go, was);
		}

		// ---- state ----
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static double scaledTime, unscaledTime;
		internal static float timeScale = 1f;
		internal static int frameCount;
		internal static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
		internal static Vector2? clickThisFrame, pendingClick;
		internal static List<string> guiLabelsDrawing = new List<string>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingScene;

		// ---- the frame ----
		static void Frame()
		{
			// Each frame runs Start for components not yet started, then Update, coroutines and
			// OnGUI, then due destroys and any requested scene load; unlike Unity, no FixedUpdate
			// or LateUpdate is called, and each frame advances time by FrameTime rather than real
			// time.
			frameCount++;
			unscaledTime += FrameTime;
			scaledTime += FrameTime * timeScale;
			keysThisFrame = pendingKeys; pendingKeys = new HashSet<KeyCode>();
			clickThisFrame = pendingClick; pendingClick = null;
			var live = Live();
			foreach (var c in live) if (Due(c) && !c.started) { c.started = true; Call(c, "Start"); }
			foreach (var c in live) if (Due(c) && c.started) Call(c, "Update");
			AdvanceCoroutines();
			guiLabelsDrawing = new List<string>();
			foreach (var c in Live()) if (Due(c)) Call(c, "OnGUI");
			GUILabels = guiLabelsDrawing;
			keysThisFrame = new HashSet<KeyCode>(); clickThisFrame = null;
			EndOfFrame();
		}

		static List<Component> Live()
		{
			var list = new List<Component>();
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy) foreach (var c in go.components) if (!(c is Transform)) list.Add(c);
			return list;
		}
		static bool Due(Component c) { return !c.destroyed && c.awoken && c.LifeEnabled && c.gameObject.activeInHierarchy; }

		static void EndOfFrame()
		{
			while (true) {
				var due = pendingDestroys.FindIndex(p => p.Value <= scaledTime + 1e-7);
				if (due < 0) break;
				var obj = pendingDestroys[due].Key;
				pendingDestroys.RemoveAt(due);
				if (!obj.destroyed) DestroyNow(obj);
			}
			if (pendingScene == null) return;
			string name = pendingScene;
			pendingScene = null;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.keepOnLoad && !go.isAsset) DestroyGameObject(go);
			Application.loadedLevelName = name;
			// In Unity, loading a scene that cannot be found logs an error and keeps the current
			// scene. Here the old root objects are already destroyed and the name is set, and only
			// a warning is logged.
			if (scenes.TryGetValue(name, out var build)) build();
			else Debug.LogWarning("Scene '" + name + "' has no builder registered");
		}

		internal static AsyncOperation RequestScene(string name)
		{
			pendingScene = name;
			return new AsyncOperation();
		}

		// ---- messages by reflection ----
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MethodInfo FindMessage(Type type, string name)
		{
			if (messageCache.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var mi in t.GetMethods(Declared)) if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
			return messageCache[(type, name)] = m;
		}
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			MethodInfo fallback = null;
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var mi in t.GetMethods(Declared)) {
					if (mi.Name != name) continue;
					int n = mi.GetParameters().Length;
					if (n == (withArg ? 1 : 0)) return mi;
					if (n <= 1 && fallback == null) fallback = mi;
				}
			return fallback;
		}
		internal static object Call(Component c, string message)
		{
			var m = FindMessage(c.GetType(), message);
			return m == null ? null : Invoke(c, m, null);
		}
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			if (args == null && m.GetParameters().Length == 1) args = new object[] { null };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
		}
		static void Report(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

		// ---- activation ----
		internal static List<GameObject> Subtree(GameObject root, bool activeOnly)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g) { list.Add(g); foreach (var ch in g.transform.children.ToArray()) if (!activeOnly || ch.gameObject.selfActive) Walk(ch.gameObject); }
			Walk(root);
			return list;
		}

		internal static void Wake(Component c)
		{
			c.awoken = true;
			Call(c, "Awake");
			if (!c.destroyed && !c.enabledCalled && c.LifeEnabled && c.gameObject.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			var list = Subtree(go, true);
			if (now) {
				foreach (var g in list) {
					foreach (var c in g.components.ToArray()) {
						if (!g.activeInHierarchy) break;
						if (!c.awoken && !c.destroyed && !(c is Transform)) { c.awoken = true; Call(c, "Awake"); }
					}
					foreach (var c in g.components.ToArray())
						if (c.awoken && !c.enabledCalled && !c.destroyed && c.LifeEnabled && g.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
				}
			} else {
				foreach (var g in list) {
					foreach (var c in g.components.ToArray()) if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
					StopCoroutinesOn(g);
				}
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, t <= 0 ? double.MinValue : scaledTime + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}
		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			var list = Subtree(go, false);
			foreach (var g in list) {
				foreach (var c in g.components.ToArray()) if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
				StopCoroutinesOn(g);
			}
			foreach (var g in list) foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			foreach (var g in list) {
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			go.transform.parentT?.children.Remove(go.transform);
			go.transform.parentT = null;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
			if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			var y = co.routine.Current;
			co.resumeFrame = frameCount + 1;
			co.until = double.MinValue;
			co.waitFor = null;
			if (y is WaitForSeconds w) co.until = scaledTime + w.seconds;
			if (y is Coroutine inner && !inner.done) { co.waitFor = inner; inner.waiters.Add(co); }
		}
		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (var w in co.waiters.ToArray())
				if (!w.done && w.waitFor == co && w.owner.gameObject.activeInHierarchy) { w.waitFor = null; Advance(w); }
		}
		static void Stop(Coroutine co) { co.done = true; coroutines.Remove(co); }
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (var co in coroutines.ToArray()) if (co.owner == (object)mb && which(co)) Stop(co);
		}
		static void StopCoroutinesOn(GameObject g)
		{
			foreach (var co in coroutines.ToArray()) if (co.owner.gameObject == (object)g) Stop(co);
		}
		static void AdvanceCoroutines()
		{
			foreach (var co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Stop(co); continue; }
				if (frameCount < co.resumeFrame) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (scaledTime + 1e-7 < co.until) continue;
				co.waitFor = null;
				Advance(co);
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null) {
				var copy = (Object)CreateInstance(original.GetType());
				CopyFields(original, copy, typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			Transform s = src.transform, t = root.transform;
			foreach (var kv in new List<KeyValuePair<object, object>>(map)) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, typeof(Component), map);
			if (pos.HasValue) { t.position = pos.Value; t.eulerAngles = rot.HasValue ? rot.Value.eulerAngles : Vector3.zero; }
			else { t.localPos = s.position; t.localEuler = s.eulerAngles; }
			t.localScl = s.localScl;
			if (src.selfActive) root.SetActive(true);
			return original is Component ? (Object)map[original] : root;
		}
		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, parent != null && src.selfActive);
			map[src] = g; map[src.transform] = g.transform;
			if (parent != null) {
				g.transform.parentT = parent.transform; parent.transform.children.Add(g.transform);
				g.transform.localPos = src.transform.localPos; g.transform.localEuler = src.transform.localEuler; g.transform.localScl = src.transform.localScl;
			}
			foreach (var c in src.components) {
				if (c is Transform || c.destroyed) continue;
				var d = (Component)CreateInstance(c.GetType());
				d.gameObject = g;
				g.components.Add(d);
				map[c] = d;
			}
			foreach (var ch in src.transform.children) CloneTree(ch.gameObject, g, map);
			return g;
		}
		static object CreateInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
		// Copies the instance fields declared below `stop` (engine bookkeeping is [NonSerialized]); references to objects
		// inside the cloned tree point at the clones; arrays, lists and [Serializable] classes are copied; events are not.
		static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared)) {
					// Unity's Instantiate copies only serialized fields, which are public fields
					// or those marked SerializeField. Here every instance field not marked
					// NonSerialized is copied, private ones included.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
					if (CopyValue(f.GetValue(from), map, 0, out var v)) f.SetValue(to, v);
				}
		}
		static bool CopyValue(object v, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Delegate) return false;
			if (v is YieldInstruction) { result = null; return true; }
			if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
			var vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string || v is decimal || depth > 8) return true;
			if (vt.IsArray) {
				var a = (Array)v;
				var n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, depth + 1, out var e)) n.SetValue(e, i);
				result = n;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				var src = (IList)v; var n = (IList)Activator.CreateInstance(vt);
				foreach (var x in src) n.Add(CopyValue(x, map, depth + 1, out var e) ? e : null);
				result = n;
				return true;
			}
			bool own = vt.Assembly != typeof(object).Assembly && vt.Namespace != "UnityEngine";
			// A reference of a library type other than List, such as a Dictionary, is kept as the
			// same object, so the clone and the original share it; Unity does not serialize such
			// fields, so a Unity clone keeps its own initial value.
			if (vt.IsValueType ? !own : !(own && vt.IsDefined(typeof(SerializableAttribute), false))) return true;
			if (!vt.IsValueType && map.TryGetValue(v, out var seen)) { result = seen; return true; }
			var copy = RuntimeHelpers.GetUninitializedObject(vt);
			if (!vt.IsValueType) map[v] = copy;
			for (var t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && CopyValue(f.GetValue(v), map, depth + 1, out var fv)) f.SetValue(copy, fv);
			result = copy;
			return true;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}
}
