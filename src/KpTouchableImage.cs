/*
 * Raises OnTouch when a touch starts inside this sprite's bounds. Awake caches the renderer and
 * the main camera, enabling subscribes to the touch-start event, and each touch is hit-tested only
 * while TouchEnabled is set.
 */
using UnityEngine;

/**
 * 터치이벤트를 갖는 이미지. 
 */
[RequireComponent(typeof(tk2dSprite))]
public class KpTouchableImage : MonoBehaviour {
	public delegate void OnTouchEvent(KpTouchableImage image, Vector2 touch);
	
	public AudioClip touchSound = null;
	
	private Renderer render;
	private Camera cam;
	private Vector2 touch;
	
	public bool touchEnableOnAwake = true;
	private bool _touchEnabled = false;
	
	public OnTouchEvent OnTouch { get; set; }
	
	public tk2dSprite Sprite { get; set; }
	
	/**
	 * 활성화 여부 
	 */
	public bool TouchEnabled {
		set {
			_touchEnabled = value;
		}
		get {
			return _touchEnabled;
		}
	}
	
	/**
	 * 가시화 여부. 
	 */
	public bool Visible {
		set {
			render.enabled = value;
		}
		get {
			return render.enabled;
		}
	}
	
	void Awake() {
		Sprite = GetComponent<tk2dSprite>();
		render = Sprite.GetComponent<Renderer>();
		cam = Camera.main;
		
		TouchEnabled = touchEnableOnAwake;
	}
	
	void OnEnable() {
		EasyTouch.On_TouchStart += CheckTouch;
	}

	void OnDisable() {
		EasyTouch.On_TouchStart -= CheckTouch;
	}
	
	private void CheckTouch(Gesture gesture) {
		if (TouchEnabled) {
			// The screen point goes through the camera cached in Awake, and only x and y are kept,
			// so depth plays no part in the hit test.
			touch = cam.ScreenToWorldPoint(gesture.position);		
			var mybounds = render.bounds;
			// Edges are half-open: a touch exactly on the left or bottom edge misses, and one on
			// the right or top edge hits.
			bool check = mybounds.min.x < touch.x && touch.x <= mybounds.max.x
				      && mybounds.min.y < touch.y && touch.y <= mybounds.max.y;
			
			if (check) {		
				// The sound plays before OnTouch, and only on a hit.
				if (touchSound != null)
					KpMusicPlayer.Instance.PlaySound(touchSound);
				
				if (OnTouch != null)
					OnTouch(this, touch);
			}
		}
	}
}
