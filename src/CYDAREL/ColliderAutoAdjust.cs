using UnityEngine;

namespace CYDAREL {
	/**
	 * 기본적으로 BoxCollider2D가 있으면 sprite와 동일한 크기로 auto fit 시키도록 한다.
	 */
	[RequireComponent(typeof(BoxCollider2D))]
	public class ColliderAutoAdjust : MonoBehaviour {

		/// <summary>
		/// Sizes the 2D collider to match the sprite bounds, centres it, and makes it a trigger.
		/// </summary>
		public void AdjustCollider() {
			// BoxCollider2D
			BoxCollider2D boxCollider2D = this.GetComponent<BoxCollider2D>();
			
			// Sprite
			tk2dBaseSprite sprite = SpriteHelper.GetBaseSprite(this.gameObject);
			
			Bounds spriteBounds = sprite.GetBounds();
			
			// modify bound as sprite bound
			boxCollider2D.size = spriteBounds.size;
			boxCollider2D.offset = spriteBounds.center;
			boxCollider2D.isTrigger = true;
		}

	}
}
