/*
 * Subclasses supply the BackgroundAnimation coroutine, which PlayBackgroundAnimation starts;
 * PlayBGM plays bgm through the shared music player.
 */
using System.Collections;

using UnityEngine;


public abstract class StageAnimationPlayer : MonoBehaviour
{
	public AudioClip bgm;

	protected abstract IEnumerator BackgroundAnimation ();

	public void PlayBGM ()
	{
		KpMusicPlayer.Instance.PlayMusic (bgm, true);
	}

	public void PlayBackgroundAnimation ()
	{
		print ("stage animation");
		StartCoroutine (BackgroundAnimation ());
	}
}
