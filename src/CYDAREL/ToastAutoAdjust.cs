using UnityEngine;

namespace CYDAREL
{
	public class ToastAutoAdjust : MonoBehaviour
	{
		public tk2dBaseSprite toastBox;
		
		private Vector3 origin_toastScale;
		private Renderer toastBoxRender;
		
		
		private void Awake()
		{
			origin_toastScale = toastBox.scale;
			toastBoxRender = toastBox.GetComponent<Renderer>();
		}
		
		
		public void Adjust()
		{	
			var originHeight = toastBoxRender.bounds.size.y;
			var neededHeight = GameObjectHelper.GetChildrenBounds(toastBox.gameObject).size.y;
			// The y scale grows by the ratio, so the box is as tall as its children.
			var ratio = neededHeight / originHeight;
			var newHeight = toastBox.scale.y * ratio;
			toastBox.scale = new Vector3(toastBox.scale.x, newHeight, 1.0f);
		}
		
		/// <summary>
		/// Restores the scale stored in Awake.
		/// </summary>
		public void RevertToOriginSize()
		{
			toastBox.scale = origin_toastScale;
		}
	}
}
