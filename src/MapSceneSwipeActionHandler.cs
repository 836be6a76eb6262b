/*
 * Moves the main camera sideways in response to EasyTouch swipe gestures and keeps its x position
 * between allowedCamLeftX and allowedCamRightX. A static reference to the last awakened instance
 * lets other code turn swiping on or off through SetSwipeEnable without holding a reference.
 * Swiping starts in the state given by enableSwipeOnAwake.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 지도 화면에서 스와이프로 카메라를 좌우로 움직이는 핸들러.
 * 카메라는 allowedCamLeftX ~ allowedCamRightX 범위 안에서만 움직인다.
 */
public class MapSceneSwipeActionHandler :  MonoBehaviour {

    public float allowedCamLeftX = 0f;
    public float allowedCamRightX = 5.43f;
    public bool enableSwipeOnAwake = false;
    public float swipeSensitivity = 0.01f;


    private static MapSceneSwipeActionHandler instance;
    private Camera cam;
    private bool swipeEnabled = false;


    void Awake ()
    {
        instance = this;
        cam = Camera.main;
        this.swipeEnabled = enableSwipeOnAwake;
    }

    void OnEnable ()
    {
        EasyTouch.On_Swipe += OnSwipe;
        KpWindowOpenListener.OnAddWindow += OnAddWindow;
        KpWindowOpenListener.OnRemoveWindow += OnRemoveWindow;
    }

    void OnDisable ()
    {
        EasyTouch.On_Swipe -= OnSwipe;
        KpWindowOpenListener.OnAddWindow -= OnAddWindow;
        KpWindowOpenListener.OnRemoveWindow -= OnRemoveWindow;

    }

    void OnDestroy ()
    {
        EasyTouch.On_Swipe -= OnSwipe;
        KpWindowOpenListener.OnAddWindow -= OnAddWindow;
        KpWindowOpenListener.OnRemoveWindow -= OnRemoveWindow;
        instance = null;
    }

    void OnSwipe (Gesture gesture)
    {
        if ( swipeEnabled )
        {
            // 화면 움직임 제어
            Vector3 camPos = cam.transform.position;
            // The swipe direction is inverted so the map follows the finger: a swipeVector.x of
            // 100 with sensitivity 0.01 moves the camera 1 unit left. The result is then clamped
            // to the allowed range, so swiping past either edge leaves the camera at that edge.
            camPos.x += gesture.swipeVector.x * -1 * swipeSensitivity;
            if ( camPos.x < allowedCamLeftX )
                camPos.x = allowedCamLeftX;
            else if ( camPos.x > allowedCamRightX )
                camPos.x = allowedCamRightX;
            cam.transform.position = camPos;
        }
    }

    void OnAddWindow (GameObject window)
    {
        
    }

    void OnRemoveWindow (GameObject window)
    {
        
    }




    /// <summary>
    /// Sets the flag on the instance stored by Awake. OnSwipe reads the flag, so the change takes
    /// effect from the next swipe event.
    /// </summary>
    public static void SetSwipeEnable (bool enable)
    {
        instance.swipeEnabled = enable;
    }



}
