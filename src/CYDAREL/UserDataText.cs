using UnityEngine;
using System.Collections.Generic;

namespace CYDAREL
{
	[RequireComponent(typeof(tk2dTextMesh))]
	public abstract class UserDataText : MonoBehaviour {
		private const bool DEBUG = false;
		
		// 현재 씬에 있는 UserDataText들을 추적해 두자.
		// 특정 데이터가 변경되었을 때,
		// 그 데이터를 이용해서 텍스트를 만드는 모든 UserDataText들을
		// 일일이 하나씩 찾아서 바꾸려면 메모리 추적하기 힘들 수 있다.
		public static List<UserDataText> instanceList = new List<UserDataText>();
		
		private tk2dTextMesh textMesh;
	
		private void Awake()
		{
			textMesh = GetComponent<tk2dTextMesh>();
		}
		
		private void OnEnable()
		{
			// Only enabled instances are listed, so RefreshAll skips disabled texts.
			instanceList.Add(this);
		}
		
		private void OnDisable()
		{
			instanceList.Remove(this);
		}
		
		private void Start ()
		{
			// Start runs after Awake, so textMesh is set before the first Refresh.
			Refresh();
		}
		
		public void Refresh()
		{
			textMesh.text = GetDataText();
		}
		
		/// <summary>
		/// Calls Refresh on every listed text after player data changes.
		/// </summary>
		public static void RefreshAll()
		{
			var maxIdx = instanceList.Count;
			for(var idx=0; idx<maxIdx; idx++)
			{
				instanceList[idx].Refresh();
			}
		}
		
		public abstract string GetDataText();
	}
}
