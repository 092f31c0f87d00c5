/*
 * A score display driven by a state machine that idles in FINISHED until Launch. Launch sets the
 * shown number and fades in. It then lerps toward a target and raises fillOtherScoreHandler so
 * another display can take the value. Afterwards it counts its own number down to 0 and fades out.
 * Behaviours on the same object (DefaultTransform, BhvInOutAlpha, BhvLerpToTarget) are optional
 * except the lerp, which the lerp state waits on.
 */
using UnityEngine;

public class BhvScore : BhvFSM {

	private enum E_STATES{
		APPEAR = 0,
		LERP_TO_TARGET,
		FILL_OTHER_SCORE,
		DISAPPEAR,
		FINISHED
	}
	/// <summary>
	/// Signature of the event raised once per launch when the score reaches its target.
	/// </summary>
	public delegate void FillOtherScore();

	public UIDrawElementTextNumber drawNumber;

	protected 	BhvScore(){
		DeclareState((int)E_STATES.APPEAR, new FSMStateCall(StateAppear));
		DeclareState((int)E_STATES.LERP_TO_TARGET, new FSMStateCall(StateLerpToTarget));
		DeclareState((int)E_STATES.FILL_OTHER_SCORE, new FSMStateCall(StateFillOtherScore));
		DeclareState((int)E_STATES.DISAPPEAR, new FSMStateCall(StateDisappear));
		DeclareState((int)E_STATES.FINISHED, new FSMStateCall(StateFinished));
		// Starting in FINISHED keeps the display idle and reported finished until Launch.
		beginState = (int)E_STATES.FINISHED;
	}	

	public event FillOtherScore fillOtherScoreHandler;

	protected override void Start () {
		base.Start();
	}
	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// Virtual so subclasses can capture the value before the sequence starts.
	/// </summary>
	public virtual void Launch(int value){
		if(drawNumber){
			drawNumber.SetValue(value);
		}
		SetState((int)E_STATES.APPEAR);
	}

	public bool isFinished(){
		// An inactive object also counts as finished, so callers never wait on a hidden score.
		if(GetState() == (int)E_STATES.FINISHED || !gameObject.activeSelf){
			return true;
		}
		return false;
	}

	void StateAppear(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(GetComponent<DefaultTransform>()){
				GetComponent<DefaultTransform>().RestoreDefault();
			}
			BhvInOutAlpha bhvInAlpha = GetComponent<BhvInOutAlpha>();
			if(bhvInAlpha){
				bhvInAlpha.GoingIn();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			BhvInOutAlpha bhvInAlphaUpdte = GetComponent<BhvInOutAlpha>();
			// Without a fade component the display moves on at the first update.
			if(bhvInAlphaUpdte == null || bhvInAlphaUpdte.IsIn()){
				SetState((int)E_STATES.LERP_TO_TARGET);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateLerpToTarget(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			BhvLerpToTarget bhvLerp = GetComponent<BhvLerpToTarget>();
			if(bhvLerp){
				bhvLerp.LerpToTarget();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			BhvLerpToTarget bhvLerpUpdate = GetComponent<BhvLerpToTarget>();
			// Unlike the other states, this one advances only when a BhvLerpToTarget exists and
			// reports finished.
			if(bhvLerpUpdate && bhvLerpUpdate.IsFinished()){
				SetState((int)E_STATES.FILL_OTHER_SCORE);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateFillOtherScore(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			// Subscribers are notified before the number starts dropping to 0.
			fillOtherScoreHandler();
			if(drawNumber){
				drawNumber.SetValue(0);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Waits for the counter animation to reach 0 before fading out.
			if(drawNumber == null || drawNumber.IsTargetReach()){
				SetState((int)E_STATES.DISAPPEAR);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateDisappear(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			BhvInOutAlpha bhvInOut = GetComponent<BhvInOutAlpha>();
			if(bhvInOut){
				bhvInOut.GoingOut();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			BhvInOutAlpha bhvInOutUpdate = GetComponent<BhvInOutAlpha>();
			if(bhvInOutUpdate == null || bhvInOutUpdate.IsOut()){
				SetState((int)E_STATES.FINISHED);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}	
	
	void StateFinished(E_FSM_EVENT stateEvent){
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
