using UnityEngine;
using System;

/**
 * 일정 시간 뒤에 콜백을 부르는 타이머. <br />
 * isLooping이면 Stop 할 때까지 같은 간격으로 계속 부른다.
 */
public class KpTimer : MonoBehaviour {
	private Action callback;
	private float interval;
	private float remain;
	private bool looping;
	private bool running;

	/// <summary>
	/// Game time is counted, so the timer waits while the game is paused. A new call replaces the
	/// one running.
	/// </summary>
	public void CallMeAfter(float seconds, Action callback, bool isLooping = false) {
		this.callback = callback;
		this.interval = seconds;
		this.remain = seconds;
		this.looping = isLooping;
		this.running = true;
	}

	public void Stop() {
		running = false;
		callback = null;
	}

	void Update() {
		if (!running) {
			return;
		}
		remain -= Time.deltaTime;
		if (remain > 0) {
			return;
		}

		Action call = callback;
		if (looping && interval > 0) {
			remain += interval;
		}
		else {
			Stop();
		}
		if (call != null) {
			call();
		}
	}
}
