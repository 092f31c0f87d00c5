using UnityEngine;

public class AnimatorBhvPlaySfx : StateMachineBehaviour {

	public AudioClip 	audioClip;
	public float		delay = 0;

	/// <summary>
	/// Adds PlayFxSound on first use; the single component is shared by every state on this
	/// animator.
	/// </summary>
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		PlayFxSound playFxSound = animator.GetComponent<PlayFxSound> ();
		if (playFxSound == null) {
			playFxSound = animator.gameObject.AddComponent<PlayFxSound> ();
		}
		playFxSound.audioClipSfx = audioClip;
		playFxSound.delay = delay;
		playFxSound.Play ();
	}

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Stops only if the clip playing is this state's, so a newer state's sound is not cut.
		PlayFxSound playFxSound = animator.GetComponent<PlayFxSound> ();
		if (playFxSound != null && playFxSound.audioClipSfx == audioClip) {
			playFxSound.Stop ();
		}
	}
}
