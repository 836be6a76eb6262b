/*
 * Lazily builds one shared YesNoDialog from a resource prefab, kept across scene loads, and
 * returns it from Get.
 */
using UnityEngine;

namespace CYDAREL
{
	public class Default_YesNoDialog : MonoBehaviour
	{
		private static YesNoDialog instance;
		
		
		public static YesNoDialog Get()
		{
			if(instance == null)
			{
				CreateDefaultDialog();
			}
			
			return instance;
		}
		
		public static void CreateDefaultDialog()
		{
			// If the dialog object was destroyed, Unity's null check passes here, so the next call
			// builds a new one.
			if(instance == null)
			{
				var prefab = Resources.Load(GlobalEnvironment.DEFAULT_YES_NO_DIALOG_PREFAB);
				
				var newObj = Instantiate(prefab) as GameObject;
				DontDestroyOnLoad(newObj);
				newObj.transform.parent = Camera.main.transform;
				
				instance = newObj.GetComponent<YesNoDialog>();
			}
		}
	}
}
