using UnityEngine;

/**
 * GameObject 확장 함수.
 */
public static class KpExtendedGameObject {
	/// <summary>
	/// The same rule as KpImageContainerDisplay.ScaleByContainer: the item's longer side is fitted to
	/// the shorter side of the container times scale, so a 40 by 20 item in a 30 by 50 container
	/// at scale 1 gets scale 0.75.
	/// </summary>
	public static void ScaleByContainer(this GameObject item, GameObject container, float scale) {
		var item_image_size = GetSize(item);
		var container_image_size = GetSize(container) * scale;

		var item_size = item_image_size.x > item_image_size.y? item_image_size.x : item_image_size.y;
		var container_size = container_image_size.x < container_image_size.y? container_image_size.x : container_image_size.y;
		if (item_size <= 0) {
			return;
		}
		var after_scale = container_size / item_size;

		item.transform.localScale = new Vector3(after_scale, after_scale, 1);
	}

	/// <summary>
	/// A sprite's own bounds (as KpImageContainerDisplay reads them), otherwise its measured size.
	/// </summary>
	private static Vector3 GetSize(GameObject go) {
		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null) {
			return sprite.GetBounds().size;
		}
		return new Vector3(KpExtendedMethod.GetAnyWidth(go), KpExtendedMethod.GetAnyHeight(go), 0);
	}
}
