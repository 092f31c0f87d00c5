/*
 * On entering the animator state, sets the bool parameter named by nameTrigger to false, unless
 * the name is empty.
 */
using System;
using UnityEngine;

public class AnimatorBhvClearTrigger : StateMachineBehaviour {
	
	public String 	nameTrigger = String.Empty;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if( !String.IsNullOrEmpty(nameTrigger) ) {
			animator.SetBool(nameTrigger, false);
		}
	}
}
