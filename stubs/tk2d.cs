// Stand-in for 2D Toolkit (tk2d) by Unikron Software: own code written from the callers in src/, not the
// product's source. Plain: sprites remember their sprite name, colour and scale; text meshes remember their
// text and size their Renderer to it; UI items are pressed by the host; animations just end after clipTime.
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dBaseSprite : MonoBehaviour {
	Renderer rend;
	Vector3 _scale = new Vector3(1, 1, 1);
	public Color color = Color.white;
	public string spriteName;
	protected Renderer Rend { get { if (rend == null) rend = GetComponent<Renderer>(); return rend; } }
	/// <summary>The sprite's own scale; the Renderer's localSize follows it (a sprite is 1x1 unit at scale 1).</summary>
	public Vector3 scale {
		get { return _scale; }
		set { _scale = value; if (Rend != null) Rend.localSize = new Vector3(value.x, value.y, 0); }
	}
	public void SetSprite(string name) { spriteName = name; }
	/// <summary>Local bounds, as tk2d gives them: the sprite's size at its own scale, centred on the object, without the transform's scale.</summary>
	public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(_scale.x, _scale.y, 0)); }
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite { public Rect ClipRect = new Rect(0, 0, 1, 1); }

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour {
	public const float CharWidth = 0.1f, LineHeight = 0.2f;
	string _text = "";
	Renderer rend;
	void Awake() { text = _text; }
	public string text {
		get { return _text; }
		set {
			_text = value ?? "";
			if (rend == null) rend = GetComponent<Renderer>();
			if (rend != null) rend.localSize = GetEstimatedMeshBoundsForString(_text).size;
		}
	}
	public void SetText(string s) { text = s; }
	/// <summary>Local bounds centred on the object: CharWidth per character of the longest line, LineHeight per line.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string s) {
		if (string.IsNullOrEmpty(s)) return new Bounds(Vector3.zero, Vector3.zero);
		string[] lines = s.Split('\n');
		int longest = 0;
		foreach (string l in lines) if (l.Length > longest) longest = l.Length;
		return new Bounds(Vector3.zero, new Vector3(longest * CharWidth, lines.Length * LineHeight, 0));
	}
}

public struct tk2dUITouch { public Vector2 deltaPosition; }

public class tk2dUIItem : MonoBehaviour {
	public event System.Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem;
	public tk2dUITouch Touch;
	bool Usable { get { return enabled && gameObject.activeInHierarchy; } }
	// Host: press the item. Each returns false (and raises nothing) when the item is inactive or disabled.
	public bool SimulateDown() {
		if (!Usable) return false;
		Touch = new tk2dUITouch();
		if (OnDownUIItem != null) OnDownUIItem(this);
		return true;
	}
	/// <param name="delta">How far the finger moved while down (a drag when not zero).</param>
	public bool SimulateUp(Vector2 delta = default(Vector2)) {
		if (!Usable) return false;
		Touch.deltaPosition = delta;
		if (OnUpUIItem != null) OnUpUIItem(this);
		return true;
	}
	/// <summary>Down, up, then click, as tk2d raises them for a press released over the item.</summary>
	public bool SimulateClick(Vector2 delta = default(Vector2)) {
		if (!SimulateDown() || !SimulateUp(delta)) return false;
		if (Usable && OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}
}

public class tk2dUITweenItem : MonoBehaviour { }

public class tk2dUIProgressBar : MonoBehaviour {
	float _value;
	public float Value { get { return _value; } set { _value = System.Math.Clamp(value, 0f, 1f); } }
}

public class tk2dSpriteAnimationClip { }

public class tk2dSpriteAnimator : MonoBehaviour {
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	/// <summary>How long every clip plays before AnimationCompleted is called.</summary>
	public float clipTime = 0.5f;
	public tk2dSpriteAnimationClip CurrentClip;
	int playId;
	/// <summary>Starts the clip (replacing any playing one); AnimationCompleted(this, clip) follows after clipTime seconds.</summary>
	public void Play(string clipName) {
		CurrentClip = new tk2dSpriteAnimationClip();
		StartCoroutine(Run(++playId, CurrentClip));
	}
	IEnumerator Run(int id, tk2dSpriteAnimationClip clip) {
		yield return new WaitForSeconds(clipTime);
		if (id != playId) yield break;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}
}
