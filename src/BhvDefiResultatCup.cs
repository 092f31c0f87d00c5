/*
 * Plays the challenge result sequence as a state machine that starts when Launch enters APPEAR. A
 * win shows the win text with the level number and resets the cup animation to 0; a loss shows
 * only the lose text. The panel then slides in. After 0.4 s a loss goes straight to FINISHED. A
 * win animates the cup up to the level, plays the congratulation effect for one second, then
 * finishes. Callers poll IsFinished to learn when the sequence is over.
 */
using UnityEngine;

using UnityEngine.UI; 

public class BhvDefiResultatCup : BhvFSM {

	/// <summary>
	/// Runs in declaration order; AFTER_APPEAR is the only state that branches, sending a loss
	/// directly to FINISHED.
	/// </summary>
	private enum E_STATES{
		APPEAR = 0,
		AFTER_APPEAR,
		APPEAR_CUP,
		FELICITATION,
		FINISHED
	}

	public Text textWin;
	public Text textLoose;


	public UIDrawElementAnimationsSpine drawElementAnimationsSpine;
	public PlayFx playFxFelicitation;

	/// <summary>
	/// Registers each state handler under its enum id, so the ids and handlers must stay paired.
	/// </summary>
	private 	BhvDefiResultatCup(){
		DeclareState((int)E_STATES.APPEAR, new FSMStateCall(StateAppear));
		DeclareState((int)E_STATES.AFTER_APPEAR, new FSMStateCall(StateAfterAppear));
		DeclareState((int)E_STATES.APPEAR_CUP, new FSMStateCall(StateAppearCup));
		DeclareState((int)E_STATES.FELICITATION, new FSMStateCall(StateFelicitation));
		DeclareState((int)E_STATES.FINISHED, new FSMStateCall(StateFinished));
	}	

	protected override void OnEnable(){
		base.OnEnable();
	}

	public void Launch(){
		SetState((int)E_STATES.APPEAR);
	}

	/// <summary>
	/// True only once the sequence has reached FINISHED, which has no exit transition, so it stays
	/// true until Launch is called again.
	/// </summary>
	public bool IsFinished(){
		if(GetState() == (int)E_STATES.FINISHED){
			return true;
		}
		return false;
	}

	void StateAppear (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(ControllerGameDefi.controllerGameDefi.HasWin()){
				if(textWin){
					textWin.gameObject.SetActive(true);
				}
				// Slot 0 of the win text receives the level, which is the number of selected
				// tables.
				UITextVariable uiText = textWin.GetComponentInChildren<UITextVariable >();
				if(uiText){
					uiText.SetVariable(0, ControllerGameDefi.controllerGameDefi.GetLevel().ToString());
				}
				if(textLoose){
					textLoose.gameObject.SetActive(false);
				}
				if(drawElementAnimationsSpine){
					drawElementAnimationsSpine.gameObject.SetActive(true);
					drawElementAnimationsSpine.ResetToValue(0);
				}
			}else{
				if(drawElementAnimationsSpine){
					drawElementAnimationsSpine.gameObject.SetActive(false);
				}
				if(textWin){
					textWin.gameObject.SetActive(false);
				}
				if(textLoose){
					textLoose.gameObject.SetActive(true);
				}
			}
			// Notifies any in/out components on this object, then starts the optional slide-in
			// lerp.
			SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
			if(GetComponent<BhvLerpToTarget>()){
				GetComponent<BhvLerpToTarget>().LerpToTarget();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Without a lerp component the state advances on its first update.
			if(GetComponent<BhvLerpToTarget >() == null || GetComponent<BhvLerpToTarget>().IsFinished()){
				SetState((int)E_STATES.AFTER_APPEAR);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateAfterAppear (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Holds for 0.4 s before branching on the result.
			if(GetTimeElapsedInCurState() > 0.4f){
				if(ControllerGameDefi.controllerGameDefi.HasWin()){
					SetState((int)E_STATES.APPEAR_CUP);
				}else{
					SetState((int)E_STATES.FINISHED);
				}
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateAppearCup (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(drawElementAnimationsSpine){
				// Animates the cup from 0 up to the level, for example 3 tables selected gives a
				// target of 3.
				drawElementAnimationsSpine.SetValue(ControllerGameDefi.controllerGameDefi.GetLevel());
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// A missing cup element skips the wait instead of blocking the sequence.
			if(drawElementAnimationsSpine == null || drawElementAnimationsSpine.IsTargetReach()){
				SetState((int)E_STATES.FELICITATION);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateFelicitation (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(playFxFelicitation){
				playFxFelicitation.Play();
				// Scales particle emission by level / 10, so a level of 4 gives a multiplier of
				// 0.4.
				playFxFelicitation.SetRateOverTimeMultiplier( ControllerGameDefi.controllerGameDefi.GetLevel()/10.0f );
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if(GetTimeElapsedInCurState() > 1.0f){
				SetState((int)E_STATES.FINISHED);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	/// <summary>
	/// Terminal state; IsFinished checks for it.
	/// </summary>
	void StateFinished (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
