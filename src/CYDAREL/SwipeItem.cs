/*
 * Moves this object in steps between swipeLevel positions spaced by swipeDistance, either after a
 * horizontal swipe or through Move. Touch start records the finger position in world space. At
 * touch end, when no window is open, a horizontal travel greater than SWIPE_SPEED moves the object
 * one level. Each step stops any running MoveTo tween before starting a new one.
 */
using UnityEngine;
using System.Collections;

namespace CYDAREL
{
	public class SwipeItem : MonoBehaviour {
		private const bool DEBUG = false;
		private const float SWIPE_SPEED = 0.3f;
		
		public int swipeLevel; // 강제로 swipe할 수 있는 단계
		public Vector2 swipeDistance;
		
		private Vector2 firstFinger;
		private float minFingerDistance;
		private Camera cam;
		
		/// <summary>
		/// Levels run from 1 to swipeLevel, and level 1 maps to x and y of zero.
		/// </summary>
		private int currentSwipeLevel = 1;
	
		void Awake()
		{
			cam = Camera.main;
			minFingerDistance = SWIPE_SPEED;
		}
		
		private void OnEnable()
		{
			EasyTouch.On_TouchStart += TouchStart_Handler;
			EasyTouch.On_TouchUp += TouchEnd_Handler;
		}
		
		private void OnDisable()
		{
			EasyTouch.On_TouchStart -= TouchStart_Handler;
			EasyTouch.On_TouchUp -= TouchEnd_Handler;
		}

		private void TouchStart_Handler(Gesture gesture)
		{
			firstFinger = cam.ScreenToWorldPoint(gesture.position);
		}
	
		private void TouchEnd_Handler(Gesture gesture)
		{
			if(WindowManager.WindowCount == 0)
			{
				var lastFinger	= cam.ScreenToWorldPoint(gesture.position);
				var swipeLength	= Mathf.Abs(lastFinger.x - firstFinger.x);
			 
				if(swipeLength > minFingerDistance)
				{
					var bLeft = (lastFinger.x < firstFinger.x);		// 터치를 쓸어 들어왔다가 빠져나가는 방향 검사
					// Swiping left raises the level, and swiping right lowers it.
					var idx = bLeft? 1 : -1;
					Move(idx);
				}
			}
		}
		
		public void Move(int level)
		{
			StartCoroutine(_Move(level));
		}
		
		private IEnumerator _Move(int level)
		{
			// Example: with swipeLevel 3 and the current level at 3, Move(1) is refused, while
			// Move(-2) reaches level 1.
			var validDirection = (level > 0 && currentSwipeLevel + level <= swipeLevel) ||
								 (level < 0 && currentSwipeLevel + level >= 1);
			
			if(validDirection)
			{
				yield return StartCoroutine(_StopMove());
				
				currentSwipeLevel += level;
				var moveToX = swipeDistance.x * (currentSwipeLevel - 1);
				var moveToY = swipeDistance.y * (currentSwipeLevel - 1);
				
				var t = new Hashtable();
				t.Add("x", moveToX);
				t.Add("y", moveToY);
				t.Add("time", SWIPE_SPEED);
				t.Add("easetype", iTween.EaseType.easeOutQuint);
				
				iTween.MoveTo(gameObject, t);
			}
		}
		
		private IEnumerator _StopMove()
		{
			iTween.Stop(gameObject, "MoveTo");
			yield return new WaitForSeconds(0.01f);
		}
	}
}
