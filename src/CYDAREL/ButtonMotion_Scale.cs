/*
 * Shrinks the object to 90% in x and y over 0.2 seconds while its tk2dUIItem is pressed, and
 * bounces it back to full size on release, using iTween ScaleTo. Each motion first stops any
 * running ScaleTo and waits briefly, so a release during the shrink replaces it instead of
 * fighting it.
 */
using UnityEngine;
using System.Collections;

namespace CYDAREL {
	/**
	 * 버튼 확대/축소 모션을 구현한 컴포넌트
	 */
	[RequireComponent(typeof(tk2dUIItem))]
	public class ButtonMotion_Scale : MonoBehaviour {
		private const float MOTION_TIME = 0.2f;
		private const float SCALE = 0.9f;
		
		private tk2dUIItem uiItem;
		
		void Awake() {
			this.uiItem = this.GetComponent<tk2dUIItem>();
		}
		
		void OnEnable() {
			uiItem.OnDownUIItem += this.OnButtonDown;
			uiItem.OnUpUIItem += this.OnButtonUp;
			// Resetting to full size on enable covers an object disabled mid-press, where the
			// release scale-back never ran.
			this.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		void OnDisable() {
			uiItem.OnDownUIItem -= this.OnButtonDown;
			uiItem.OnUpUIItem -= this.OnButtonUp;
		}

		private void OnButtonDown(tk2dUIItem clickedUiItem) {
			this.StartCoroutine(ShrinkMotion());
		}

		private void OnButtonUp(tk2dUIItem clickedUiItem) {
			this.StartCoroutine(ReturnToOriginalScaleMotion());
		}

		private IEnumerator ShrinkMotion() {
			yield return this.StartCoroutine(StopTween());

			Hashtable t = new Hashtable();
			t.Add("time", MOTION_TIME);
			t.Add("x", SCALE);
			t.Add("y", SCALE);
			iTween.ScaleTo(this.gameObject, t);
		}

		private IEnumerator ReturnToOriginalScaleMotion() {
			yield return this.StartCoroutine(StopTween());

			Hashtable t = new Hashtable();
			t.Add("time", MOTION_TIME);
			t.Add("x", 1);
			t.Add("y", 1);
			t.Add("easetype", iTween.EaseType.easeOutBounce);
			iTween.ScaleTo(this.gameObject, t);
		}

		private IEnumerator StopTween() {
			iTween.Stop(this.gameObject, "ScaleTo");
			yield return new WaitForSeconds(0.01f);
		}

	}
}
