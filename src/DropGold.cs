/*
 * Moves a falling collectible sprite downward in fixed steps until it is caught or passes below
 * the screen, and tests points against its collider box. Awake caches the sprite, the bottom limit
 * and the collider's offset and size. Init sets the step size and SetGoldType picks the sprite,
 * then Drop starts the fall coroutine. StopDrop sets the caught flag, which ends the loop and
 * keeps OnDropFinished from firing.
 */
using UnityEngine;
using System.Collections;
using System;

public class DropGold : MonoBehaviour
{
	public enum GoldTypes
	{
		GOLD = 1,
		SILVER,
		BRONZE
	}
	/// <summary>
	/// Counts the enum's names, so it is 3 here, while the ids run 1 to 3 because GOLD starts at 1.
	/// </summary>
	public static int GoldTypesCount { get { return Enum.GetNames(typeof(GoldTypes)).Length; } }
	
	public delegate void OnDropFinishedDelegate(DropGold dropGold);
	
	public OnDropFinishedDelegate OnDropFinished { get; set; }
	public int GoldTypeId { get { return goldTypeId; } }
	
	private tk2dSprite goldImage;
	private tk2dUIItem button;
	
	private int goldTypeId;
	
	private bool isCatched = false;
	private float dropBottomY;
	
	private float dropSpeed;
	
	private float goldImagePosZ;
	
	private Vector2 colliderOffset;
	private Vector2 colliderSize;

	void Awake()
	{
		goldImage = GetComponent<tk2dSprite>();
		button = GetComponent<tk2dUIItem>();
		
		float imgHeight = GetComponent<BoxCollider>().bounds.size.y;
		var screenSize = KpExtendedCamera.GetWorldBounds(Camera.main);
		// Half the collider height below the camera's lower edge, so the fall ends once the sprite
		// is fully off screen; a bottom of -5 and a height of 1 give -5.5.
		dropBottomY = screenSize.min.y - imgHeight * 0.5f;
		
		goldImagePosZ = goldImage.transform.position.z;
		
		Collider collidre = gameObject.GetComponent<Collider>();
		colliderOffset = new Vector2(
			collidre.transform.position.x - gameObject.transform.position.x,
			collidre.transform.position.y - gameObject.transform.position.y
		);
		colliderSize = collidre.bounds.size;
	}

	public void Init(float _dropSpeed)
	{
		dropSpeed = _dropSpeed;
	}
	
	public void SetGoldType(GoldTypes goldType)
	{
		goldTypeId = (int) goldType;
		goldImage.SetSprite("catch_gold" + goldTypeId);
	}
	
	public void Drop()
	{
		StartCoroutine(Co_Drop());
	}

	private IEnumerator Co_Drop()
	{
		isCatched = false;
		
		while (!isCatched && transform.position.y > dropBottomY) {
			// Each step moves dropSpeed world units and then waits 0.03 seconds, so the speed
			// depends on the step count and not on frame time.
			transform.Translate(Vector3.down * dropSpeed);
			yield return new WaitForSeconds(0.03f);
		}
		
        if (!isCatched && OnDropFinished != null) {
			OnDropFinished.Invoke(this);
		}
	}
	
	public void StopDrop()
	{
		isCatched = true;
	}
	
	public bool ColliderContains(Vector2 point)
	{
		float x = gameObject.transform.position.x;
		float y = gameObject.transform.position.y;
		
		// Box edges come from the cached offset and size: position (2, 3), offset (0, 0.5) and
		// size (1, 1) give x from 1.5 to 2.5 and y from 3 to 4, with the edges counted as inside.
		float left = x + colliderOffset.x - colliderSize.x * 0.5f;
		float right = x + colliderOffset.x + colliderSize.x * 0.5f;
		float down = y + colliderOffset.y - colliderSize.y * 0.5f;
		float up = y + colliderOffset.y + colliderSize.y * 0.5f;
		
		return (left <= point.x && point.x <= right) &&
			(down <= point.y && point.y <= up);
	}
}
