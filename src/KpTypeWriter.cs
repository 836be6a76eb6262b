/*
 * Reveals a message one character at a time on a text mesh, then marks playback done and calls
 * on_play_done.
 */
using UnityEngine;
using System;
using System.Collections;

public class KpTypeWriter : MonoBehaviour {
	
	public tk2dTextMesh text_mesh;
	
	public float type_writer_delay = 0.3f;
	
	private bool _is_play_done = false;
	public bool IsPlayDone {
		get {
			return _is_play_done;
		}
	}
	
	public OnPlayDone on_play_done;
	public delegate void OnPlayDone();
	
	private DateTime playTimestamp;
	private readonly string RETURN_INDICATOR = "`";
	
	public void Play(string msg) {
		gameObject.SetActive (true);
		msg = msg.Replace(RETURN_INDICATOR, "\n");
		// The start time tags this run; a later Play overwrites playTimestamp, so an older run
		// stops at its next step.
		StartCoroutine (_Play(msg, DateTime.Now));
	}
	
	public IEnumerator _Play(string msg, DateTime timestamp) {
		_is_play_done = false;
		
		playTimestamp = timestamp;
		
		// With msg "ab" the mesh shows "a", then "ab", one delay apart; an empty message finishes
		// at once.
		for (int i = 1; i <= msg.Length; i++) {
			if (playTimestamp != timestamp) {
				yield break;
			}
	
			text_mesh.SetText(msg.Substring(0, i));
			
			yield return new WaitForSeconds(type_writer_delay);
		}
		
		// Only a playback that ran to its end marks done and calls on_play_done.
		_is_play_done = true;
		
		if (on_play_done != null) {
			on_play_done();
		}
	}
}
