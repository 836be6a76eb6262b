/*
 * Keeps the game's status and pause flag in static fields shared by all callers. Pause and Resume
 * change Time.timeScale only on a real state change, so repeated calls neither stack nor log
 * twice. Status is tracked separately from pausing.
 */
using UnityEngine;

/**
 * 게임의 진행상태를 담당하는 매니저 클래스
 * Pause, Resume, Status 등의 기능을 구현함
 */
public class GameStatusManager
{
	public enum GameStatus { NONE = 0, INITIALIZING, TAMAGO_GAME, GOLD_GAME, ENDING };

	private static GameStatus current_status = GameStatus.NONE;

	private static bool is_paused = false;

	public static void Pause()
	{
		if(!is_paused)
		{
			is_paused = true;
			// A zero time scale also halts scaled waits such as WaitForSeconds.
			Time.timeScale = 0f;
			KpLog.DEPRECATED_Info("* Paused.");
		}
	}
	
	public static void Resume()
	{
		if(is_paused)
		{
			is_paused = false;
			Time.timeScale = 1f;
			KpLog.DEPRECATED_Info("* Resumed.");
		}
	}
	
	public static bool IsPaused()
	{
		return is_paused;
	}

	public static GameStatus GetStatus()
	{
		return current_status;
	}

	public static void SetStatus(GameStatus status)
	{
		current_status = status;
	}

	public static bool IsStatus(GameStatus status)
	{
		return current_status == status;
	}
}
