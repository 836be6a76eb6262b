using UnityEngine;

public class KpImageContainerDisplay : MonoBehaviour {	
	/// <summary>
	/// 진화된 이미지
	/// </summary>
	public tk2dSprite itemImage;
	
	/// <summary>
	/// 진화 이미지 컨테이너
	/// </summary>
	public tk2dSprite containerImage;
	
	public float scaleByContainer = 1;

	/// <summary>
	/// 장식품을 컨테이너에 맞추어 resize 하며, 장식품이 컨테이너 밖으로 나가서는 안된다. <br />
	/// 사용방법 : scene obj가 활성화 된 상태에서 함수 호출을 유지해야한다.
	/// </summary>
	public void ScaleByContainer() {		
		var item_image_size = itemImage.GetBounds().size;
		var container_image_size = containerImage.GetBounds().size * scaleByContainer;
		
		// The item's longer side is fitted to the container's shorter side, so the item stays
		// inside it whatever its orientation.
		var item_size = item_image_size.x > item_image_size.y? item_image_size.x : item_image_size.y;
		var container_size = container_image_size.x < container_image_size.y? container_image_size.x : container_image_size.y;
		// Example: an item 40 by 20 in a 30 by 50 container gets scale 30 / 40 = 0.75.
		var after_scale = container_size / item_size;
		
		itemImage.transform.localScale = new Vector3(after_scale, after_scale, 1);
	}
	
	public void SetScaleByContainerFactor(float factor) {
		this.scaleByContainer = factor;
	}
}
