// Stand-in for EasyTouch (Hedgehog Team): own code written from the callers in src/, not the product's
// source. Plain: no input is read; the host raises the touch events, and the picked object is the one whose
// collider holds the touch's world point (the nearest to the camera when several do).
using UnityEngine;

public class Gesture {
	public Vector2 position, deltaPosition, swipeVector;
	public GameObject pickedObject;
	public Vector3 GetTouchToWorldPoint(float z) { return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z)); }
}

public class EasyTouch {
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event SwipeHandler On_Swipe;

	// Host: one finger. Positions are in screen pixels.
	public static Gesture RaiseTouchStart(Vector2 screenPos) {
		var g = Make(screenPos, Vector2.zero);
		if (On_TouchStart != null) On_TouchStart(g);
		return g;
	}
	/// <summary>The finger is held (EasyTouch raises this every frame while down); delta = movement since the last frame.</summary>
	public static Gesture RaiseTouchDown(Vector2 screenPos, Vector2 delta) {
		var g = Make(screenPos, delta);
		if (On_TouchDown != null) On_TouchDown(g);
		return g;
	}
	public static Gesture RaiseTouchUp(Vector2 screenPos) {
		var g = Make(screenPos, Vector2.zero);
		if (On_TouchUp != null) On_TouchUp(g);
		return g;
	}
	/// <summary>A swipe of swipeVector pixels, from the screen centre.</summary>
	public static Gesture RaiseSwipe(Vector2 swipeVector) {
		var g = Make(new Vector2(Screen.width / 2f, Screen.height / 2f), swipeVector);
		g.swipeVector = swipeVector;
		if (On_Swipe != null) On_Swipe(g);
		return g;
	}

	static Gesture Make(Vector2 screenPos, Vector2 delta) {
		var g = new Gesture { position = screenPos, deltaPosition = delta };
		if (Camera.main != null) g.pickedObject = Pick(Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0)));
		return g;
	}

	/// <summary>The active object with an enabled collider (3D or 2D) whose bounds hold p in x and y; the nearest to the camera (smallest z) wins.</summary>
	public static GameObject Pick(Vector3 p) {
		GameObject best = null;
		float bestZ = float.MaxValue;
		foreach (var c in Object.FindObjectsOfType<Collider>())
			Consider(c.gameObject, c.enabled, c.bounds, p, ref best, ref bestZ);
		foreach (var c in Object.FindObjectsOfType<Collider2D>())
			Consider(c.gameObject, c.enabled, c.bounds, p, ref best, ref bestZ);
		return best;
	}
	static void Consider(GameObject go, bool enabled, Bounds b, Vector3 p, ref GameObject best, ref float bestZ) {
		if (!enabled || !go.activeInHierarchy) return;
		if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) return;
		if (b.center.z < bestZ) { best = go; bestZ = b.center.z; }
	}
}
