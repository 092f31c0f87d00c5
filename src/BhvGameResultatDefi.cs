/*
 * Specializes the game result screen for challenge mode. After the note state it inserts a recap
 * state that shows and launches the cup sequence. It waits for that sequence before the recap
 * counts as finished. A win forces the note ratio to 1 and sets the recap ratio from the level.
 * The wait state records a new best challenge level and resets the cup object's transform.
 */
using UnityEngine;

public class BhvGameResultatDefi : BhvGameResultat {

	/// <summary>
	/// Given the explicit id 7, which must stay distinct from every state id the base class
	/// declares.
	/// </summary>
	private enum E_STATES_DEFI{
		RESULTAT_RECAP = 7,
	}
		
	public BhvDefiResultatCup bhvDefiResultatCup;
	
	/// <summary>
	/// Declares the recap handler and points the base's post-note transition at it.
	/// </summary>
	private 	BhvGameResultatDefi(){
				DeclareState((int)E_STATES_DEFI.RESULTAT_RECAP, new FSMStateCall(StateResultatRecap));
				_stateAfterResultatNote = (int)E_STATES_DEFI.RESULTAT_RECAP;
	}	
		
	protected override void OnEnable(){
		base.OnEnable();
	}

	/// <summary>
	/// Adds the cup sequence as an extra condition; the base check is consulted only once the cup
	/// is finished or absent.
	/// </summary>
	protected override bool _IsResultatRecapFinished (){
		if(bhvDefiResultatCup && ! bhvDefiResultatCup.IsFinished()){
			return false;
		}
		return base._IsResultatRecapFinished();
	}

	/// <summary>
	/// A win always shows a full note, whatever the base would compute.
	/// </summary>
	protected override float _ComputeResultatNoteRatio (){
		if(ControllerGameDefi.controllerGameDefi.HasWin()){
			return 1;
		}
		return base._ComputeResultatNoteRatio();
	}

	/// <summary>
	/// On a win the recap ratio is level / 10, for example 6 selected tables gives 0.6.
	/// </summary>
	protected override float _ComputeResultatRecapRatio (){
		if(ControllerGameDefi.controllerGameDefi.HasWin()){
			return ControllerGameDefi.controllerGameDefi.GetLevel()/10.0f;
		}
		return base._ComputeResultatRecapRatio();
	}

	/// <summary>
	/// Base logic runs first, then the extra entry work.
	/// </summary>
	protected override void StateWait (E_FSM_EVENT stateEvent){
		base.StateWait(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(ControllerGameDefi.controllerGameDefi.HasWin()){
				int curLevel = ControllerGameDefi.controllerGameDefi.GetLevel();
				int maxLevel = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.maxLevelDefi;
				// Keeps only a higher level, e.g. current 3 over stored 2 becomes 3;
				// BhvCupProgression displays this value.
				if(curLevel > maxLevel){
					AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.maxLevelDefi = curLevel;
				}
			}
			if(bhvDefiResultatCup){
				// Returns the cup object to its default pose before it is reused.
				bhvDefiResultatCup.SendMessage("RestoreDefault", SendMessageOptions.DontRequireReceiver);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateDisappearScore (E_FSM_EVENT stateEvent){
		base.StateDisappearScore(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateResultatNote (E_FSM_EVENT stateEvent){
		base.StateResultatNote(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateResultatRecap (E_FSM_EVENT stateEvent){
		base.StateResultatRecap(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(bhvDefiResultatCup){
				// Activates the cup before Launch so its state machine runs.
				bhvDefiResultatCup.gameObject.SetActive(true);
				bhvDefiResultatCup.Launch();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateFinished (E_FSM_EVENT stateEvent){
		base.StateFinished(stateEvent);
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
