/*
 * Builds a ROW by COL grid of copies of a template object under this object. Make first calls
 * Clear to throw away any earlier grid, then stores each copy row by row in items, which Clear
 * later destroys.
 */
using UnityEngine;
 
public class KpGridBox : MonoBehaviour {	
	public int ROW;
	
	public int COL;
	
	public GameObject basic_item;
 
	public float margin;
	
	[HideInInspector]
	public GameObject[] items = null;
		
	/**
	 * 그리드 생성 펑션 
	 */
	public void Make()
	{
		Clear();
		// The template is shown while it is copied so that each copy starts active, and it is
		// hidden again at the end.
		basic_item.SetActive (true);
		
		// Slot i * COL + j holds row i, column j; with ROW 2 and COL 3, row 1 column 2 lands in
		// slot 5 and is named GridItem5.
		items = new GameObject[ROW * COL];
		
		var x_gap = KpExtendedMethod.GetAnyWidth(basic_item);
		var y_gap = KpExtendedMethod.GetAnyHeight(basic_item);

		for(var i = 0; i < ROW; ++i) {
			for (var j = 0; j < COL; ++j) {
				var item = (Instantiate(basic_item, basic_item.transform.position, Quaternion.identity) as GameObject);
				item.name = "GridItem" + (i * COL + j);
				item.transform.Translate(Vector3.right * (x_gap + margin) * j);
				item.transform.Translate(Vector3.down * (y_gap + margin) * i);
				item.transform.parent = gameObject.transform;
				
				items[i * COL + j] = item;
			}
		}
		basic_item.SetActive (false);
	}
	
	/**
	 * 생성된 그리드 제거 
	 */
	public void Clear()
	{
		if (items == null) 
			return;
		
		for(var i = 0; i < items.Length; ++i) {
			// Destroy takes effect at the end of the frame, so the old objects stay in the scene
			// until then.
			Destroy (items[i]);
			items[i] = null;
		}
		
		items = null;
	}
}
