/*
 * Tracks open windows in one static list, in the order they were opened, and passes each open and
 * close on to KpWindowOpenListener. Other components read WindowCount to ignore touches while a
 * window is open, and CloseTopWindow closes the most recently listed window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAREL
{
	public class WindowManager : MonoBehaviour
	{
		private const bool DEBUG = true;
		
		private static List<GameObject> winList = new List<GameObject>();
		
		public static void OpenWindow(GameObject window)
		{
			window.SetActive(true);
			
			// A window that is opened again keeps its earlier place in the list, so it does not
			// become the top.
			if( !winList.Contains(window) )
			{
				winList.Add(window);
			}
			
			KpWindowOpenListener.AddWindow(window);

			Debug.Log( string.Format("{0}>> Add! current win list count={1}({2})", typeof(WindowManager).FullName, winList.Count, GetWindowNames()) );
		}
		
		public static void CloseWindow(GameObject window)
		{
			window.SetActive(false);
			
			if( winList.Contains(window) )
			{
				winList.Remove(window);
				
				Debug.Log( string.Format("{0}>> Remove! current win list count={1}({2})", typeof(WindowManager).FullName, winList.Count, GetWindowNames()) );
			}

			KpWindowOpenListener.RemoveWindow(window);
		}
		
		public static bool CloseTopWindow()
		{
			bool ret = false;
			
			if(winList.Count > 0)
			{
				var topWin = winList[winList.Count-1];
				// A top window that was made inactive some other way stays listed, and the call
				// returns false.
				if( topWin.activeSelf )
				{
					CloseWindow(topWin);
					ret = true;
				}
			}
			
			return ret;
		}
		
		public static void Clear()
		{
			winList.Clear();
			
			Debug.Log( string.Format("{0}>> Clear! current win list count={1}", typeof(WindowManager).FullName, winList.Count) );
		}
		
		public static int WindowCount
		{
			get
			{
				return winList.Count;
			}
		}
		
		private static string GetWindowNames()
		{
			var ret = string.Empty;

			var maxIdx = winList.Count;
			for(var i=0; i<maxIdx; i++)
			{
				ret += winList[i].name + " > ";
			}

			return ret;
		}
	}
}
