/*
 * Lets a touch drag this object along the enabled axes, clamped between minPosition and
 * maxPosition, using EasyTouch events in world space. Touch start stores the offset from the touch
 * to the object, so the object does not jump to the finger, and each touch-down applies that
 * offset. Touch end reports the final touch and object positions. Every handler does nothing while
 * any WindowManager window is open.
 */
using UnityEngine;

namespace CYDAREL
{
	public class DragItem : MonoBehaviour
	{
		public delegate void OnDragStartDelegate(Vector2 touch, Vector2 itemPosition);
		public delegate void DragEndDelegate(Vector2 touch, Vector2 itemPosition);
		
		public DragItem.OnDragStartDelegate On_DragStart{ get; set; }
		public DragItem.DragEndDelegate On_DragEnd{ get; set; }
		
		
		private const float DRAG_SPEED = 0.01f;
		
		public bool horizontalDrag;
		public bool verticalDrag;
		public Vector2 minPosition, maxPosition;
	
		private Vector2 offset = new Vector2();
		
		private Transform transformCached;
		
		
		private void Awake()
		{
			transformCached = transform;
		}
		
		private void OnEnable()
		{
			EasyTouch.On_TouchStart += DragStart_Handler;
			EasyTouch.On_TouchDown += Drag_Handler;
			EasyTouch.On_TouchUp += DragEnd_Handler;
		}
		
		private void OnDisable()
		{
			EasyTouch.On_TouchStart -= DragStart_Handler;
			EasyTouch.On_TouchDown -= Drag_Handler;
			EasyTouch.On_TouchUp -= DragEnd_Handler;
		}
		
		private void DragStart_Handler(Gesture gesture)
		{
			if(WindowManager.WindowCount == 0)
			{
				var touchPosition = gesture.GetTouchToWorldPoint(0);
				
				// Example: with the object at x=2 and the touch at x=5, the offset is -3, so a
				// later touch at x=6 moves the object to 3.
				offset.x = transformCached.position.x - touchPosition.x;
				offset.y = transformCached.position.y - touchPosition.y;
				
				if(On_DragStart != null)
				{
					On_DragStart( new Vector2(touchPosition.x, touchPosition.y), new Vector2(transformCached.position.x, transformCached.position.y) );
				}
			}
		}
		
		private void Drag_Handler(Gesture gesture)
		{
			if(WindowManager.WindowCount == 0)
			{
				var touchPosition = gesture.GetTouchToWorldPoint(0);
				
				var newPos = new Vector3();
				// A disabled axis keeps its current coordinate, but the clamp below still applies
				// to it.
				newPos.x = horizontalDrag? touchPosition.x + offset.x : transformCached.position.x;
				newPos.y = verticalDrag? touchPosition.y + offset.y : transformCached.position.y;
				newPos.z = transformCached.position.z;
				
				// If min and max are both left at zero on an axis, the clamp pins the object to 0
				// there.
				if(newPos.x < minPosition.x) newPos.x = minPosition.x;
				if(newPos.x > maxPosition.x) newPos.x = maxPosition.x;
				if(newPos.y < minPosition.y) newPos.y = minPosition.y;
				if(newPos.y > maxPosition.y) newPos.y = maxPosition.y;
				
				transformCached.position = newPos;
			}
		}
		
		private void DragEnd_Handler(Gesture gesture)
		{
			if(WindowManager.WindowCount == 0)
			{
				var touchPosition = gesture.GetTouchToWorldPoint(0);
	
				if(On_DragEnd != null)
				{
					On_DragEnd( new Vector2(touchPosition.x, touchPosition.y), new Vector2(transformCached.position.x, transformCached.position.y) );
				}
			}
		}
	}
}
