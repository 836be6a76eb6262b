/*
 * A 2D box: the two-point constructor derives size and centre from the corners, and the empty
 * constructor leaves every field zero.
 */
using UnityEngine;

namespace CYDAREL
{
	public class MyBounds
	{
		public Vector2 min, max, center, size;
		
		
		public MyBounds()
		{
		}
		
		public MyBounds(Vector2 min, Vector2 max)
		{
			this.min = min;
			this.max = max;
		
			var sizeX = Mathf.Abs(max.x - min.x);
			var sizeY = Mathf.Abs(max.y - min.y);
			size = new Vector2(sizeX, sizeY);
			center = new Vector2(min.x + sizeX * 0.5f, min.y + sizeY * 0.5f);
		}
	}
}
