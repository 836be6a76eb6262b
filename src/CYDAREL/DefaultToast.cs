/*
 * Lazily creates one shared Toast from the default toast prefab, keeps it across scene loads,
 * parents it to the main camera, and hands it out through Get.
 */
using UnityEngine;

namespace CYDAREL {
	public class DefaultToast : MonoBehaviour {

		private static Toast instance;

		public static Toast Get(){
			if (instance == null) {
				CreateDefaultToast();
			}
			return instance;
		}

		public static void CreateDefaultToast(){
			if (instance == null) {
				Object prefab = Resources.Load(GlobalEnvironment.DEFAULT_TOAST_PREFAB);
				GameObject obj = GameObject.Instantiate(prefab) as GameObject;
				GameObject.DontDestroyOnLoad(obj);
				obj.transform.parent = Camera.main.transform;
				instance = obj.GetComponent<Toast>();
			}
		}
	}
}
