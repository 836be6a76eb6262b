/*
 * Base for an opening animation that Dialog.Show starts through Play.
 */
using UnityEngine;

namespace CYDAREL
{
	public abstract class UIActiveMotion : MonoBehaviour
	{
		public GameObject target;
		
		
		public abstract void Play();
	}
}
