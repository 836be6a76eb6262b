/*
 * Shows the logo view for about displaySecond seconds while the logos' alpha fades, then hides the
 * view and calls the given callback. Awake hides the view and publishes the instance.
 */
using UnityEngine;
using System.Collections;

public class CompanyLogoDisplay : MonoBehaviour 
{
	public delegate void OnDisplayDoneCallback();

	public static CompanyLogoDisplay instance;
	public GameObject view;
	public tk2dSprite[] logoImages;

	public float displaySecond = 1.0f;

	#region Unity base methods

	private void Awake()
	{
		instance = this;
		view.SetActive(false);
	}

	private void OnDestroy()
	{
		instance = null;
	}

	#endregion

	#region Public methods
	public void Show(OnDisplayDoneCallback callBack)
	{
		StartCoroutine(Co_FadeInOutLogoImages(callBack));
	}
	#endregion

	#region Private methods

	private IEnumerator Co_FadeInOutLogoImages(OnDisplayDoneCallback callBack)
	{
		view.SetActive(true);

		float FPS = 0.0166666675f;
		
		Color c1 = Color.white;
		Color c2 = Color.white;
		c1.a = 0;

		float t = 0;
		while (t < displaySecond) 
		{
			// Alpha is Time.time ping-ponged over displaySecond, divided by displaySecond. For
			// example, with displaySecond 1 and Time.time 1.5, alpha is 0.5.
			float lerp = Mathf.PingPong(Time.time, displaySecond) / displaySecond;
			for (int i = 0; i < logoImages.Length; i++) 
			{
				logoImages[i].color = Color.Lerp(c1, c2, lerp);
			}

			yield return new WaitForSeconds(FPS);
			t += FPS;
		}

		view.SetActive(false);

		if (callBack != null)
		{
			callBack();
		}
	}

	#endregion
}
