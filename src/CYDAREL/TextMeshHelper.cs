/*
 * Shifts a tk2dTextMesh's estimated string bounds into world space by adding the object's
 * position; rotation and scale are not applied.
 */
using UnityEngine;

namespace CYDAREL
{
	public class TextMeshHelper : MonoBehaviour
	{
		public static MyBounds GetBounds(tk2dTextMesh tMesh)
		{
			var pos = tMesh.transform.position;
			Bounds bounds = tMesh.GetEstimatedMeshBoundsForString(tMesh.text);
			
			var minX = bounds.min.x + pos.x;
			var maxX = bounds.max.x + pos.x;
			var minY = bounds.min.y + pos.y;
			var maxY = bounds.max.y + pos.y;
			
			Vector2 min = new Vector2(minX, minY);
			Vector2 max = new Vector2(maxX, maxY);
		
			return new MyBounds(min, max);
		}
	}
}
