using UnityEngine;
using System.Collections.Generic;

/**
 * 배경음악과 효과음을 트는 플레이어. <br />
 * 처음 Instance를 부를 때 "KpMusicPlayer" 오브젝트를 만들고 씬이 바뀌어도 남긴다. <br />
 * 이름으로 틀 때는 Resources의 "Audio/" 폴더에서 읽는다 (예: "stage1" -> "Audio/stage1").
 */
public class KpMusicPlayer : MonoBehaviour {
	private const string AUDIO_RES_PATH = "Audio/";
	private const string MUSIC_ON_KEY = "kp_music_on";
	private const string SOUND_ON_KEY = "kp_sound_on";

	private static KpMusicPlayer instance;

	private AudioSource music;
	private AudioSource sound;
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static KpMusicPlayer Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("KpMusicPlayer");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<KpMusicPlayer>();
				instance.Prepare();
			}
			return instance;
		}
	}

	private void Prepare() {
		if (music == null) {
			music = gameObject.AddComponent<AudioSource>();
			sound = gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Saved setting, on by default. Turning it off stops the music; turning it on again replays the
	/// last music.
	/// </summary>
	public bool MusicOn {
		get {
			return KpDB.ReadBool(MUSIC_ON_KEY, true);
		}
		set {
			KpDB.Write(MUSIC_ON_KEY, value);
			if (!value) {
				music.Stop();
			}
			else if (music.clip != null && !music.isPlaying) {
				music.Play();
			}
		}
	}

	/// <summary>
	/// Saved setting, on by default. While off, PlaySound plays nothing.
	/// </summary>
	public bool SoundOn {
		get {
			return KpDB.ReadBool(SOUND_ON_KEY, true);
		}
		set {
			KpDB.Write(SOUND_ON_KEY, value);
			if (!value) {
				sound.Stop();
			}
		}
	}

	/// <summary>
	/// The clip becomes the current music even while music is off, so it plays once music is
	/// turned on. The same looping music already playing goes on without a restart.
	/// </summary>
	public void PlayMusic(AudioClip clip, bool loop) {
		if (clip == null) {
			return;
		}
		if (music.clip == clip && music.loop && loop && music.isPlaying) {
			return;
		}
		music.Stop();
		music.clip = clip;
		music.loop = loop;
		if (MusicOn) {
			music.Play();
		}
	}

	public void PlayMusic(string name, bool loop) {
		PlayMusic(GetClip(name), loop);
	}

	public void PlaySound(AudioClip clip) {
		if (clip == null || !SoundOn) {
			return;
		}
		sound.PlayOneShot(clip);
	}

	public void PlaySound(string name) {
		if (name == null || name.Length == 0) {
			return;
		}
		PlaySound(GetClip(name));
	}

	/// <summary>
	/// Loads the clip now, so playing it later does not wait for the load.
	/// </summary>
	public void PreLoad(string name) {
		GetClip(name);
	}

	private AudioClip GetClip(string name) {
		if (name == null || name.Length == 0) {
			return null;
		}
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip) || clip == null) {
			clip = Resources.Load<AudioClip>(AUDIO_RES_PATH + name);
			if (clip == null) {
				KpLog.DEPRECATED_Error("* Can not find audio : " + AUDIO_RES_PATH + name);
				return null;
			}
			clips[name] = clip;
		}
		return clip;
	}
}
