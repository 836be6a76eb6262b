using UnityEngine;
using System.Collections;

namespace CYDAREL
{
	public class UIActiveMotionScale : UIActiveMotion
	{
		private const float MOTION_TIME = 0.3f;
		private const float OPEN_SCALE_FROM = 0.9f;
		
		private Vector3 originScale;
		
		private void Awake()
		{
			originScale = target.transform.localScale;
		}
		
		
		public override void Play()
		{
			StartCoroutine( _Play() );
		}
		
		private IEnumerator _Play()
		{
			// Stops a running tween and restores the normal scale, then waits one short delay, so
			// the new ScaleFrom does not end at a part-scaled state.
			iTween.Stop(target);
			target.transform.localScale = originScale;
			yield return new WaitForSeconds(0.01f);
		
			Hashtable t = new Hashtable();
			t.Add("time", MOTION_TIME);
			// Scales from 0.9 of the normal size back to the normal size over 0.3 seconds, with an
			// overshoot ease.
			t.Add("x", OPEN_SCALE_FROM);
			t.Add("y", OPEN_SCALE_FROM);
			t.Add("easetype", iTween.EaseType.easeOutBack);
	
			iTween.ScaleFrom(target, t);
		}
	}
}
