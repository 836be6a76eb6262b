/*
 * A Unity MonoBehaviour with one static, parameterless banner request method.
 */
using UnityEngine;


namespace CYDAREL
{
    public class BannerAd : MonoBehaviour
    {
        public static void RequestBanner()
        {
            
        }
    }
}
