/*
 * Plays a missile strike: it activates a free effect set, shakes the camera and plays a burst of
 * missile sounds. After 1.5 seconds it hides the effect, starts a rising "Hit!" label for the
 * stored power, and calls the completion callback. The shake, the sounds and the label run as
 * separate coroutines, so the callback fires before the label finishes.
 */
using UnityEngine;
using System.Collections;

public class MissileAnimation : MonoBehaviour 
{
	public delegate void OnAnimationCompleteDelegate();

	public tk2dTextMesh powerText;

	public GameObject[] missileFxSets;
	
	public AudioClip missileSound;

	private int missilePower = 0;
	
	public void Play(int missilePower, OnAnimationCompleteDelegate onComplete)
	{
		this.missilePower = missilePower;
		
		StartCoroutine(Co_PlayMissileAnimation(onComplete));
	}
	
	IEnumerator Co_PlayMissileAnimation(OnAnimationCompleteDelegate callback)
	{
		GameObject missileFx = null;
		// Takes the first inactive effect set, so overlapping plays use different sets.
		for(int i = 0; i < missileFxSets.Length; i++)
		{
			if(!missileFxSets[i].activeSelf)
			{
				missileFx = missileFxSets[i];
				break;
			}
		}
		
		missileFx.SetActive(true);
		
		StartCoroutine(CameraShake(0.3f, 34));
		// Plays five sounds 0.15 s apart, starting 0.3 s in.
		StartCoroutine(Co_PlayMissileSound(0.3f, 5, 0.15f));
		
		yield return new WaitForSeconds(1.5f);
		
		StartCoroutine(ShowPowerText());

		missileFx.SetActive(false);
		
		if(callback != null)
			callback();
	}
	
	IEnumerator Co_PlayMissileSound(float wait, int count, float delay)
	{
		yield return new WaitForSeconds(wait);

		for(int i = 0; i < count; i++)
		{
			KpMusicPlayer.Instance.PlaySound(missileSound);
			yield return new WaitForSeconds(delay);
		}
	}

	// 화면 흔들기 모션
	// wait : 흔들기 모션이 시작되기 전 대기시간
	// shakeCount : 흔들기 횟수. 홀수값으로 넘어오면 값을 1만큼 높여 짝수로 조정
	IEnumerator CameraShake(float wait, int shakeCount = 4)
	{
		yield return new WaitForSeconds(wait);
		
		if(shakeCount % 2 != 0)
			shakeCount++;
		
		// Moves the camera in alternating 0.3-unit steps, starting leftward. An even count leaves
		// the camera where it began.
		int dir = 1;
		for(int i = 0; i < shakeCount; i++)
		{
			dir = dir * -1;
			Camera.main.gameObject.transform.Translate(Vector3.right * 0.3f * dir);
			
			yield return new WaitForSeconds(0.02f);
		}
	}

	IEnumerator ShowPowerText()
	{
		powerText.gameObject.SetActive(true);
		powerText.text = missilePower + "Hit!";
		
		Vector3 originPos = powerText.gameObject.transform.position;

		// The label moves about 30 steps of 0.03 units over 0.3 seconds, then snaps back so the
		// next play starts at the same spot.
		float time = 0.3f;
		float t = 0f;
		while(t < time)
		{
			powerText.gameObject.transform.Translate(Vector3.up * 0.03f);
			yield return new WaitForSeconds(0.01f);

			t += 0.01f;
		}

		powerText.gameObject.transform.position = originPos;
		powerText.gameObject.SetActive(false);
	}
}
