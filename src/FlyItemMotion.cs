/*
 * Moves a touchable item image across the screen from right to left, and hides it with an effect
 * when it is touched. SetFlyItem or NewGame park the image just past the camera's right edge
 * through _StandBy, which also measures the sprite width that Fly needs. Fly then tweens the image
 * linearly to just past the left edge in 1.5 seconds. The touch handler is attached only while the
 * component is enabled.
 */
using UnityEngine;
using System.Collections;

public class FlyItemMotion : MonoBehaviour
{
	private const float FLY_DURATION = 1.5f;

	public KpTouchableImage flyItemImage;
	public ParticleSystem touchFx;
	
	private float camLeftX;
	private float camRightX;
	private float imageSizeX;
	
	private FlyItemConst currFlyItem;

	void Awake()
	{
		// The camera edges are read once here, so a later camera move or resize is not reflected.
		var bounds = KpExtendedCamera.GetWorldBounds(Camera.main);
		camLeftX  = bounds.min.x;
		camRightX = bounds.max.x;
	}
	
	void OnEnable()
	{
		flyItemImage.OnTouch += _OnFlyItemImageTouch;
	}

	void OnDisable()
	{
		flyItemImage.OnTouch -= _OnFlyItemImageTouch;
	}

	public void NewGame()
	{
		iTween.Stop(flyItemImage.gameObject, "MoveTo");
		_StandBy();
	}

	public void SetFlyItem(FlyItemConst flyItem)
	{
		currFlyItem = flyItem;
		
		// None hides the image and skips repositioning.
		if (currFlyItem == FlyItemConst.None)
		{
			flyItemImage.Visible = false;
			return;
		}
		
		flyItemImage.Visible = true;
		if (currFlyItem == FlyItemConst.Missile)
		{
			flyItemImage.Sprite.SetSprite("flying_item_missile1");
		}
		else if (currFlyItem == FlyItemConst.Gold)
		{
			flyItemImage.Sprite.SetSprite("flying_item_gold");
		}
		else if (currFlyItem == FlyItemConst.Gift)
		{
			flyItemImage.Sprite.SetSprite("flying_item_gift");
		}
		
		_StandBy();
	}

	public void Fly()
	{
		Hashtable hash = new Hashtable();
		// The target x is half the image width beyond the left edge, so the item leaves the view
		// completely before it stops. imageSizeX comes from the last _StandBy.
		hash.Add("x", camLeftX - imageSizeX * 0.5f);
		hash.Add("time", FLY_DURATION);
		hash.Add("easetype", iTween.EaseType.linear);

		iTween.MoveTo(flyItemImage.gameObject, hash);
		flyItemImage.TouchEnabled = true;
	}

	void _OnFlyItemImageTouch(KpTouchableImage img, Vector2 touch)
	{
		iTween.Stop(flyItemImage.gameObject, "MoveTo");
		flyItemImage.Visible = false;
		flyItemImage.TouchEnabled = false;
		touchFx.Play();
	}
	
	void _StandBy()
	{
		// The width is measured again each time because SetFlyItem may have just changed the
		// sprite.
		imageSizeX = flyItemImage.Sprite.GetComponent<Renderer>().bounds.size.x;

		var pos = flyItemImage.transform.position;
		pos.x = camRightX + imageSizeX * 0.5f;
		flyItemImage.transform.position = pos;
	}
}
