/*
 * Shows a monster sprite loaded from Resources. When a background sprite is set, it scales the
 * sprite so its longer side matches the background's shorter side. Loaded sprites are cached in a
 * static pool shared by every instance, so each id is loaded at most once per run.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterSpriteRenderer : MonoBehaviour {
	// Public Init
	const string resourcePath = "MonsterSprites/mon";

	public SpriteRenderer spriteRenderer;

	[Header("Null value allowed.")]
	public tk2dSprite background;
	private Vector3 backgroundSize;

	[Header("If background is null, you don't have to care about this value.")]
	public float scaleByBackground = 1f;


	// Static Init
	private static Dictionary<int, Sprite> spritePool = new Dictionary<int, Sprite>();


	// Static Methods
	public static void AddPool(int monsterId)
	{
		if (spritePool.ContainsKey(monsterId)) {
			// already has key
			KpLog.DEPRECATED_Warning("[MonsterSpriteRenderer] Already has key(" + monsterId + ")");
		}
		else
        {
            // Resources.Load returns null when no asset exists at, for example,
            // "MonsterSprites/mon12", and that null is cached like any sprite.
            Sprite sprite = Resources.Load<Sprite>(resourcePath + monsterId);
            spritePool.Add(monsterId, sprite);

            KpLog.DEPRECATED_Info("[MonsterSpriteRenderer] Added mon" + monsterId + " sprite to pool.");
		}
	}


	// MonoBehaviour Methods
	void Awake() {
		if (background != null) {
			backgroundSize = background.GetBounds().size;
			// The background size is read once here, so later changes to background or
			// scaleByBackground have no effect.
			backgroundSize *= scaleByBackground;
		}
	}


	// Methods
	public void Show(int monsterId){
		Sprite s = null;
		if (spritePool.ContainsKey(monsterId)) {
			s = spritePool[monsterId];
		}
        // 유형 없으면 셋팅
		else {
			AddPool(monsterId);
			s = spritePool[monsterId];
		}

		spriteRenderer.sprite = s;

		ScaleByBackground();
	}

	/**
	 * 배경 사진에 맞춰 사이즈를 조정한다.
	 */
	private void ScaleByBackground(){
		if (background != null) {
			// Get
			var spriteBounds = spriteRenderer.bounds;
			Vector3 spriteSize = spriteBounds.size;

			// Calc
			float maxSpriteSizeVal = (spriteSize.x > spriteSize.y) ? spriteSize.x : spriteSize.y;
			float minBackgroundSizeVal = (backgroundSize.x < backgroundSize.y) ? backgroundSize.x : backgroundSize.y;
			
			// Example: a background of 2 by 3 with scale 1 gives 2, and sprite bounds of 4 by 1
			// give 4, so the scale is 0.5.
			float scale = minBackgroundSizeVal / maxSpriteSizeVal;
			
			// Set Scale
			spriteRenderer.transform.localScale = new Vector3(scale, scale, 1);
		}
	}

	public void SetColor(Color color){
		spriteRenderer.color = color;
	}
}
