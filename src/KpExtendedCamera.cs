using UnityEngine;

/**
 * Camera 확장 함수.
 */
public static class KpExtendedCamera {
	/// <summary>
	/// The world rectangle an orthographic camera shows, centred on the camera. With size 4.8 and
	/// aspect 640/960 it is 6.4 wide and 9.6 high.
	/// </summary>
	public static Bounds GetWorldBounds(this Camera cam) {
		float height = cam.orthographicSize * 2f;
		float width = height * cam.aspect;
		return new Bounds(cam.transform.position, new Vector3(width, height, 0f));
	}
}
