/*
 * Shows overall collection progress as captured monsters over all monsters across stages. Every
 * live bar registers in a static list, so RefreshAll updates them all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionBar : MonoBehaviour 
{
	public tk2dUIProgressBar collectionBar;
	public tk2dTextMesh collectionBarText;

	#region Unity base methods

	private static List<CollectionBar> instanceList = new List<CollectionBar>(); 

	private void Awake()
	{
		instanceList.Add(this);
	}

	private void OnDestroy()
	{
		instanceList.Remove(this);
	}

	#endregion

	#region Public methods

	public void Refresh()
	{
		// A bar whose own object is inactive is skipped and keeps its old values.
		if (gameObject.activeSelf)
		{
			int capuredMonsterCount = Stage.GetAllStageCapturedMonsterCount();
			int allStageMonsterCount = Stage.GetAllStageAllMonsterCount();
			
			collectionBar.Value = 1.0f * capuredMonsterCount / allStageMonsterCount;
			collectionBarText.text = capuredMonsterCount + "/" + allStageMonsterCount;
		}
	}
	
	public static void RefreshAll()
	{
		for (int i = 0; i < instanceList.Count; i++) 
		{
			instanceList[i].Refresh();
		}
	}

	#endregion
}
