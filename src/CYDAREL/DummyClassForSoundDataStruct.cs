/*
 * Defines SoundData, which pairs an audio clip with a global-sound flag; the empty MonoBehaviour
 * class adds no behaviour.
 */
using UnityEngine;

namespace CYDAREL
{
	// public 노출을 막기 위한 내부 구조체
	internal struct SoundData
	{
		public AudioClip	audioClip;
		public bool			isGlobalSound;
		
		public SoundData(AudioClip audioClip, bool isGlobalSound)
		{
			this.audioClip = audioClip;
			this.isGlobalSound = isGlobalSound;
		}
	}
}

public class DummyClassForSoundDataStruct : MonoBehaviour
{
}
