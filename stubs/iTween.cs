// Stand-in for iTween (Bob Berkebile / Pixelplacement): own code written from the callers in src/, not the
// product's source. Plain: nothing is animated; a move or scale lands on its end value at once, a ScaleFrom
// leaves the object at its current scale, and Stop has nothing to stop.
using System.Collections;
using UnityEngine;

public class iTween {
	public enum EaseType { linear, easeInCirc, easeOutQuint, easeOutBack, easeOutBounce }
	public enum LoopType { pingPong }

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static Vector3 Target(Hashtable h, string whole, Vector3 v) {
		if (h.ContainsKey(whole)) return (Vector3)h[whole];
		if (h.ContainsKey("x")) v.x = System.Convert.ToSingle(h["x"]);
		if (h.ContainsKey("y")) v.y = System.Convert.ToSingle(h["y"]);
		if (h.ContainsKey("z")) v.z = System.Convert.ToSingle(h["z"]);
		return v;
	}

	/// <summary>Keys "position" or "x"/"y"/"z" (world, or local with "islocal" true).</summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		Transform t = target.transform;
		if (args.ContainsKey("islocal") && (bool)args["islocal"]) t.localPosition = Target(args, "position", t.localPosition);
		else t.position = Target(args, "position", t.position);
	}
	/// <summary>Keys "scale" or "x"/"y"/"z".</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { target.transform.localScale = Target(args, "scale", target.transform.localScale); }
	public static void ScaleFrom(GameObject target, Hashtable args) { }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { }
	public static void Stop(GameObject target) { }
	public static void Stop(GameObject target, string type) { }
}
