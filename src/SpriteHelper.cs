/*
 * Returns the first tk2d sprite component on a GameObject, checking plain, then sliced, then
 * clipped sprites, and logs an error and returns null when none is found.
 */
using UnityEngine;

public class SpriteHelper : MonoBehaviour
{
	public static tk2dBaseSprite GetBaseSprite(GameObject obj)
	{
		tk2dBaseSprite ret = null;
		
		var sprite = obj.GetComponent<tk2dSprite>();
		if(sprite != null)
		{
			ret = sprite;
		}
		else
		{
			var slicedSprite = obj.GetComponent<tk2dSlicedSprite>();
			if(slicedSprite != null)
			{
				ret = slicedSprite;
			}
			else
			{
				var clippedSprite = obj.GetComponent<tk2dClippedSprite>();
				if(clippedSprite != null)
				{
					ret = clippedSprite;
				}
				else
				{
					Debug.LogError( string.Format("{0}>> {1} has NOT any sprite.", typeof(SpriteHelper).FullName, obj.name) );
				}
			}
		}
		
		return ret;
	}
}
