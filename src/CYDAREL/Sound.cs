using UnityEngine;
using System.Collections.Generic;

namespace CYDAREL {
	/// <summary>
	/// Sounds kept by resource path. Global sounds stay loaded across Init; the others are dropped
	/// by Init. Playing goes through KpMusicPlayer, so the sound setting is obeyed.
	/// </summary>
	public static class Sound {
		private static Dictionary<string, SoundData> sounds = new Dictionary<string, SoundData>();

		public static void Init() {
			var dropList = new List<string>();
			foreach (var pair in sounds) {
				if (!pair.Value.isGlobalSound) {
					dropList.Add(pair.Key);
				}
			}
			for (int i = 0; i < dropList.Count; ++i) {
				sounds.Remove(dropList[i]);
			}
		}

		/// <summary>
		/// Loading a path again keeps the clip; loading it as global makes it global.
		/// </summary>
		public static void Load(string path, bool isGlobalSound) {
			SoundData data;
			if (sounds.TryGetValue(path, out data) && data.audioClip != null) {
				if (isGlobalSound && !data.isGlobalSound) {
					sounds[path] = new SoundData(data.audioClip, true);
				}
				return;
			}

			var clip = Resources.Load<AudioClip>(path);
			if (clip == null) {
				Debug.LogError(string.Format("{0}>> Can not find sound : {1}", typeof(Sound).FullName, path));
				return;
			}
			sounds[path] = new SoundData(clip, isGlobalSound);
		}

		/// <summary>
		/// A path not loaded yet is loaded first, as a scene sound.
		/// </summary>
		public static void Play(string path) {
			SoundData data;
			if (!sounds.TryGetValue(path, out data) || data.audioClip == null) {
				Load(path, false);
				if (!sounds.TryGetValue(path, out data)) {
					return;
				}
			}
			KpMusicPlayer.Instance.PlaySound(data.audioClip);
		}

		public static void PlayButton() {
			Load(GlobalEnvironment.BUTTON_SOUND, true);
			Play(GlobalEnvironment.BUTTON_SOUND);
		}
	}
}
