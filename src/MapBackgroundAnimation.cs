using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 지도씬에서 배경 연출을 처리하는 스크립트
 */
public class MapBackgroundAnimation : MonoBehaviour {

    /**
     * 물 배경
     */
    public GameObject waterBackImage;

    /**
     * init
     */
    void Start()
    {
        StartCoroutine(Co_PlaySceneAnimation());
    }

    /**
     * 배경 연출(x가 1.5보다 작으면 배경이 오른쪽으로 움직이고, 4보다 크면 배경이 왼쪽으로 움직인다.)
     */
    IEnumerator Co_PlaySceneAnimation ()
    {
        // The water moves 0.01 per frame and turns around outside 1.5 to 4.
        const float LEFT_X = 1.5f;
        const float RIGHT_X = 4f;
        int dir = 1;
        while ( true )
        {
            Vector3 pos = waterBackImage.transform.localPosition;
            pos.x += dir * 0.01f;
            waterBackImage.transform.localPosition = pos;
            if ( pos.x < LEFT_X ) 
                dir = +1;
            else if ( pos.x > RIGHT_X )
                dir = -1;
            yield return null;
        }
    }
}
