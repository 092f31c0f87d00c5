/*
 * Fires an animator trigger after a random time in the state. Entering the state draws a duration
 * between the min and max fields, and each update checks it.
 */
using System;
using UnityEngine;

public class AnimatorBhvWait : StateMachineBehaviour {

	public float minDurationBeforeWait = 5.0f;
	public float maxDurationBeforeWait = 20.0f;
	public string nameTrigger = "Wait";

	float curDurationBeforeWait = 0;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		curDurationBeforeWait = UnityEngine.Random.Range (minDurationBeforeWait, maxDurationBeforeWait);
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// normalizedTime times length is seconds spent in the state, e.g. 2.5 loops of a 4 s clip
		// gives 10 s; skipped while the trigger is already set or mid-transition.
		if (stateInfo.normalizedTime * stateInfo.length >= curDurationBeforeWait 
			&& !animator.GetBool (nameTrigger) && !animator.IsInTransition (layerIndex)) {
			animator.SetTrigger (nameTrigger);
		}
	}
}
