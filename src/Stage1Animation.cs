/*
 * Stage-one animation whose background coroutine yields one frame, then ends.
 */
using UnityEngine;
using System.Collections;


public class Stage1Animation : StageAnimationPlayer {
	protected override IEnumerator BackgroundAnimation (){
		yield return null;
	}
}
