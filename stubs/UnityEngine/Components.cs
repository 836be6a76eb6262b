// Stand-in for Unity's engine (UnityEngine): renderers, colliders, camera, particles and audio, as plain data.
// Own code, written from the callers in src/; no rendering, audio device or physics.
using System;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip(string name) { this.name = name; }
	}

	// Bounds are centred on the object; size = lossyScale * localSize (tk2d sets localSize).
	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 localSize = new Vector3(1, 1, 0);
		public Bounds bounds { get { return new Bounds(transform.position, Engine.Abs(Vector3.Scale(transform.lossyScale, localSize))); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 LocalSize { get { return new Vector3(1, 1, 0); } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		public Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, LocalCenter), Engine.Abs(Vector3.Scale(transform.lossyScale, LocalSize))); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 0);
		public Vector3 center;
		internal override Vector3 LocalSize { get { return size; } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 LocalSize { get { return new Vector2(1, 1); } }
		public Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, offset), Engine.Abs(Vector3.Scale(transform.lossyScale, LocalSize))); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 LocalSize { get { return size; } }
	}

	// Orthographic; the screen is Screen.width x Screen.height pixels, 2 * orthographicSize units high.
	public class Camera : Behaviour
	{
		public float orthographicSize = 4.8f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
		public static Camera main
		{
			get {
				foreach (var go in Engine.objects.ToArray())
					if (go.activeInHierarchy) foreach (var c in go.components) if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				return null;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position; float u = UnitsPerPixel;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position; float u = UnitsPerPixel;
			return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
		}
	}

	// Remembers what it was asked to do.
	public class ParticleSystem : Component
	{
		public float startLifetime = 1f;
		public int playCount, emitCount;
		public void Play() { playCount++; }
		public void Emit(int count) { emitCount += count; }
	}

	// Plays nothing: remembers the clip it played last; a clip plays for clip.length (unscaled) seconds unless looping.
	public class AudioSource : Behaviour
	{
		public AudioClip clip, lastPlayed;
		public bool loop;
		public int playCount;
		bool playing;
		double startedAt;
		public bool isPlaying { get { return playing && (loop || clip == null || Engine.unscaledTime - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Engine.unscaledTime; lastPlayed = clip; playCount++; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastPlayed = c; playCount++; }
	}
}
