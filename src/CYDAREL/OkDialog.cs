/*
 * A one-button dialog: its first button shows the localised OK text, and a click raises
 * On_GetResult if a handler is set.
 */
using UnityEngine;

namespace CYDAREL
{
	public class OkDialog : Dialog
	{
		public delegate void OnGetResultDelegate();
		
		public OkDialog.OnGetResultDelegate On_GetResult{ get; set; }
		
	
		public override void InitContents()
		{
			base.InitContents();
		
			dialogButtons[0].buttonName.text = Lang.Get("OK");
		}

		public override void OnDialogButtonClick(int clickedButtonIdx)
		{
			if(On_GetResult != null)
			{
				On_GetResult();
			}
		}
	}
}
