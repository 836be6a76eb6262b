/*
 * A two-button dialog: button 0 shows the localised YES text and button 1 shows NO, and a click
 * reports true or false through On_GetResult.
 */
using UnityEngine;

namespace CYDAREL
{
	public class YesNoDialog : Dialog
	{
		private const int YES_BUTTON_IDX = 0;
		private const int NO_BUTTON_IDX = 1;
		
		public delegate void OnGetResultDelegate(bool yes);
		
		public YesNoDialog.OnGetResultDelegate On_GetResult{ get; set; }
		
	
		public override void InitContents()
		{
			base.InitContents();
		
			dialogButtons[YES_BUTTON_IDX].buttonName.text = Lang.Get("YES");
			dialogButtons[NO_BUTTON_IDX].buttonName.text = Lang.Get("NO");
		}

		public override void OnDialogButtonClick(int clickedButtonIdx)
		{
			// Any other index, including -1 from an unmatched button, raises no result.
			switch(clickedButtonIdx)
			{
				case YES_BUTTON_IDX:
				if(On_GetResult != null)
				{
					On_GetResult(true);
				}
				break;
				
				case NO_BUTTON_IDX:
				if(On_GetResult != null)
				{
					On_GetResult(false);
				}
				break;
			}
		}
	}
}
