using UnityEngine;

namespace CYDAREL
{
	public class LocalNotification : MonoBehaviour
	{
		public static void AddNotification(long fireAfterSec, string tickerText, string contentTitle, string contentBody)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			LocalNotificationBinding.AddNotification(fireAfterSec, tickerText, contentTitle, contentBody);
			#endif
		}
	}
}
