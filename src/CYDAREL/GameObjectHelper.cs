/*
 * Measures the 2D box around the direct children of a GameObject, using estimated text bounds for
 * tk2dTextMesh children and renderer bounds for the others.
 */
using UnityEngine;

namespace CYDAREL
{
	public class GameObjectHelper : MonoBehaviour
	{
		public static MyBounds GetChildrenBounds(GameObject obj)
		{
			// With no measurable child, the result runs from 9999 to -9999, and MyBounds then
			// reports a size of 19998 on each axis.
			var min = new Vector2(9999, 9999);
			var max = new Vector2(-9999, -9999);
			
			foreach(Transform childTrans in obj.transform)
			{
				MyBounds curBounds = null;
				
				var childText = childTrans.GetComponent<tk2dTextMesh>();
				if(childText != null)
				{
					curBounds = TextMeshHelper.GetBounds(childText);
				}
				else
				{
					var childRenderer = childTrans.GetComponent<Renderer>();
					if(childRenderer != null)
					{
						var bounds = childRenderer.bounds;
						curBounds = new MyBounds( (Vector2)bounds.min, (Vector2)bounds.max );
					}
				}
				
				
				if(curBounds != null)
				{
					if(min.x > curBounds.min.x) min.x = curBounds.min.x;
					if(min.y > curBounds.min.y) min.y = curBounds.min.y;
					if(max.x < curBounds.max.x) max.x = curBounds.max.x;
					if(max.y < curBounds.max.y) max.y = curBounds.max.y;
				}
			}
			
			return new MyBounds(min, max);
		}
	}
}
