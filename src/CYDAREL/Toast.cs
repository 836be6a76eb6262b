/*
 * Shows a short message for SHOW_TIME seconds: Show activates the view, fits the box to the text,
 * and starts a timer that hides the view and restores the box size.
 */
using UnityEngine;
using System.Collections;

namespace CYDAREL
{
	public class Toast : MonoBehaviour 
	{
		private const float SHOW_TIME = 1.5f;
		
		public GameObject view;
		public tk2dTextMesh message;
		public ToastAutoAdjust autoAdjust;
		
		
		private void Awake()
		{
			view.SetActive(false);
		}
		
		
		public void SetMessage(string msg)
		{
			message.text = msg;
		}
		
		public void Show()
		{
			view.SetActive(true);
			if(autoAdjust != null)
			{
				// Reverting first means each Adjust starts from the original scale.
				autoAdjust.RevertToOriginSize();
				autoAdjust.Adjust();
			}
			// Each Show restarts the timer, so an earlier timer cannot hide a message shown later.
			StopAllCoroutines();
			StartCoroutine( _WaitAndHide() );
		}
		
		private IEnumerator _WaitAndHide()
		{
			yield return new WaitForSeconds(SHOW_TIME);
			view.SetActive(false);
			if(autoAdjust != null)
			{
				autoAdjust.RevertToOriginSize();
			}
		}
	}
}
