/*
 * Base for modal dialogs: Show opens the window through WindowManager, then resizes and animates
 * it, and a button click passes that button's index to the subclass before closing. Every close,
 * whether by button, background tap or the window being disabled, runs StandBy, which clears the
 * messages and restores the original size. Button and disable handlers are attached in OnEnable
 * and removed in OnDisable, so they are never added twice.
 */
using UnityEngine;

namespace CYDAREL
{
	public abstract class Dialog : MonoBehaviour
	{
		public GameObject window;
		public tk2dTextMesh[] messageTexts;		// 1줄이면 messageTexts[0]을 이용, 2줄이면 [0],[1]을 이용
		public Button[] dialogButtons;
		public Button dialogBackgroundButton;
		public DisableEventListener windowDiableEventListener;
		public DialogAutoAdjust autoAdjust;
		public UIActiveMotion motion;
		
		
		public virtual void Awake()
		{
			// The window stays hidden until Show is called.
			window.SetActive(false);
			InitContents();
		}
		
		public virtual void OnEnable()
		{
			var maxIdx = dialogButtons.Length;
			for(var i=0; i<maxIdx; i++)
			{
				dialogButtons[i].OnClick += OnButtonClick;
			}
			dialogBackgroundButton.OnClick += OnBackgroundClick;
			windowDiableEventListener.On_Disable += OnWindowDisable;
		}

		public virtual void OnDisable()
		{
			var maxIdx = dialogButtons.Length;
			for(var i=0; i<maxIdx; i++)
			{
				dialogButtons[i].OnClick -= OnButtonClick;
			}
			dialogBackgroundButton.OnClick -= OnBackgroundClick;
			windowDiableEventListener.On_Disable -= OnWindowDisable;
		}

		public virtual void InitContents()
		{
			var maxIdx = messageTexts.Length;
			for(var i=0; i<maxIdx; i++)
			{
				messageTexts[i].text = string.Empty;
			}
		}
		
		/// <summary>
		/// idx must be a valid index into messageTexts; set messages before Show, because Show runs
		/// the size adjustment.
		/// </summary>
		public void SetMessage(int idx, string msg)
		{
			messageTexts[idx].text = msg;
		}
		
		
		public void Show()
		{
			WindowManager.OpenWindow(window);
			
			if(autoAdjust != null)
			{
				autoAdjust.Adjust();
			}
			
			if(motion != null)
			{
				motion.Play();
			}
		}
		
		public void Close()
		{
			WindowManager.CloseWindow(window);
			StandBy();
		}
		
		private void StandBy()
		{
			InitContents();
			
			if(autoAdjust != null)
			{
				autoAdjust.RevertToOriginSize();
			}
		}

		/// <summary>
		/// The subclass sees the index before Close resets the messages.
		/// </summary>
		private void OnButtonClick(Button clickedButton)
		{
			OnDialogButtonClick( FindIdx(clickedButton) );
			Close();
		}
		
		/// <summary>
		/// Returns -1 for a button that is not in dialogButtons.
		/// </summary>
		private int FindIdx(Button button)
		{
			var maxIdx = dialogButtons.Length;
			for(var i=0; i<maxIdx; i++)
			{
				if(button.Equals(dialogButtons[i]))
				{
					return i;
				}
			}		
			
			return -1;
		}
		
		private void OnBackgroundClick(Button clickedButton)
		{
			Close();
		}
		
		private void OnWindowDisable(GameObject disabledObject)
		{
			StandBy();
		}

		public abstract void OnDialogButtonClick(int clickedButtonIdx);
	}
}
