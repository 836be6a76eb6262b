/*
 * Bobs an object up and down by 0.3 units from a given start position to prompt a tap, using a
 * looping ping-pong iTween MoveTo. Play ignores calls while a motion runs; Stop clears that flag
 * and halts the tween, and Hide also deactivates the object.
 */
using UnityEngine;
using System.Collections;

namespace CYDAREL {
	/**
	 * 유저에게 누르라고 시그널을 주기 위한 모션.
	 */
	public class ClickMeMotion : MonoBehaviour {

		private bool motionPlaying;

		public void Play(Vector3 initPos) {
			if (!motionPlaying) {
				this.motionPlaying = true;
				this.gameObject.SetActive(true);
				this.StartCoroutine(PlayMotion(initPos));
			}
		}

		public void Stop() {
			this.motionPlaying = false;
			if (this.gameObject.activeSelf) {
				// A coroutine cannot start on an inactive object, hence the activeSelf check.
				this.StartCoroutine(StopMotion());
			}
		}

		public void Hide() {
			this.Stop();
			this.gameObject.SetActive(false);
		}

		private IEnumerator PlayMotion(Vector3 initPos) {
			yield return this.StartCoroutine(StopMotion());

			this.transform.position = initPos;

			Hashtable t = new Hashtable();
			t.Add("y", initPos.y + 0.3f);
			t.Add("time", 0.3f);
			t.Add("easetype", iTween.EaseType.easeInCirc);
			t.Add("looptype", iTween.LoopType.pingPong);
			iTween.MoveTo(this.gameObject, t);
		}

		private IEnumerator StopMotion() {
			iTween.Stop(this.gameObject, "MoveTo");
			yield return new WaitForSeconds(0.01f);
		}

	}
}
