/*
 * Toggles pause through GameStatusManager each time the P key is pressed.
 */
using UnityEngine;

/**
 * 일시정지를 테스트하기 위한 클래스
 */
public class PauseTest : MonoBehaviour
{
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			if(!GameStatusManager.IsPaused())
			{
				GameStatusManager.Pause();
			}
			else if(GameStatusManager.IsPaused())
			{
				GameStatusManager.Resume();
			}
		}
	}
}
