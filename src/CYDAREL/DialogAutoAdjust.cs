/*
 * Resizes a three-part dialog frame to fit its content. Adjust stretches the middle sprite
 * vertically to the children of contentContainer, then places the top and bottom sprites against
 * its new edges, and finally sizes the collider to span all three. The steps must run in this
 * order, because each one reads bounds set by the one before it. Awake records the original scale,
 * positions and collider size, so RevertToOriginSize can undo each change.
 */
using UnityEngine;

namespace CYDAREL
{
	[RequireComponent(typeof(Dialog))]
	public class DialogAutoAdjust : MonoBehaviour
	{
		public tk2dBaseSprite topArea, contentArea, bottomArea;
		public GameObject contentContainer;
		public BoxCollider dialogCollider;
		
		private Vector3 origin_ContentAreaScale, origin_TopAreaPosition, origin_BottomAreaPosition;
		private Vector2 origin_DialogColliderSize;
		
		private Renderer topAreaRender, contentAreaRender, bottomAreaRender;
		
		
		private void Awake()
		{
			origin_ContentAreaScale = contentArea.scale;
			origin_TopAreaPosition = topArea.transform.localPosition;
			origin_BottomAreaPosition = bottomArea.transform.localPosition;
			origin_DialogColliderSize = dialogCollider.size;
			
			topAreaRender = topArea.GetComponent<Renderer>();
			contentAreaRender = contentArea.GetComponent<Renderer>();
			bottomAreaRender = bottomArea.GetComponent<Renderer>();
		}
		
		
		public void Adjust()
		{
			AdjustContentArea();
			AdjustTopArea();
			AdjustBottomArea();
			AdjustDialogCollider();
		}
		
		public void RevertToOriginSize()
		{
			contentArea.scale = origin_ContentAreaScale;
			topArea.transform.localPosition = origin_TopAreaPosition;
			bottomArea.transform.localPosition = origin_BottomAreaPosition;
			dialogCollider.size = origin_DialogColliderSize;
		}

		private void AdjustContentArea()
		{
			var originHeight = contentAreaRender.bounds.size.y;
			var neededHeight = GameObjectHelper.GetChildrenBounds(contentContainer).size.y;
			var ratio = neededHeight / originHeight;
			// The scale that fits the text height, times 0.85, plus 1; for a sprite one unit tall
			// at scale 1, text 4 units tall gives a scale of 4.4.
			var newHeight = contentArea.scale.y * ratio * 0.85f + 1.0f;
			contentArea.scale = new Vector3(contentArea.scale.x, newHeight, 1.0f);
		}
		
		private void AdjustTopArea()
		{
			var contentTopY = contentAreaRender.bounds.max.y;
			var topAreaHeight = topAreaRender.bounds.size.y;
			var topAreaPos = topArea.transform.position;
			// Puts the top sprite's centre half its height above the content's top edge, so the
			// two edges touch when the sprite is centred on its transform.
			topAreaPos.y = contentTopY + topAreaHeight * 0.5f;
			topArea.transform.position = topAreaPos;
		}

		private void AdjustBottomArea()
		{
			var contentBottomY = contentAreaRender.bounds.min.y;
			var bottomAreaHeight = bottomAreaRender.bounds.size.y;
			var bottomAreaPos = bottomArea.transform.position;
			// Mirrors the top area, below the content's bottom edge.
			bottomAreaPos.y = contentBottomY - bottomAreaHeight * 0.5f;
			bottomArea.transform.position = bottomAreaPos;
		}
		
		private void AdjustDialogCollider()
		{
			var maxY = topAreaRender.bounds.max.y;
			var minY = bottomAreaRender.bounds.min.y;
			var minX = contentAreaRender.bounds.min.x;
			var maxX = contentAreaRender.bounds.max.x;
			// Only the collider's size changes, and its centre stays where it was; the width comes
			// from the content sprite alone.
			dialogCollider.size = new Vector2(maxX - minX, maxY - minY);
		}
	}
}
