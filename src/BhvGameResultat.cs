/*
 * A state machine drives the result screen: Launch enters WAIT, and each state's update moves on
 * after a fixed delay or once its behaviour reports finished, until FINISHED, which IsFinished
 * polls. Subclasses can override the ratio computations, the recap end test and each state
 * handler, or set _stateAfterResultatNote to change what follows the note. Every state reads
 * ControllerGame.controllerGame or AppControllerEduc04.appControllerEduc04 without a null check,
 * so both must be set before Launch.
 */
using UnityEngine;

/// <summary>
/// Result screen of a round: the score leaves and is added to the table's coins, then the note
/// (good answers over questions), then the recap of the table's operations.
/// </summary>
public class BhvGameResultat : BhvFSM {

	private enum E_STATES{
		WAIT = 0,
		DISAPPEAR_SCORE,
		RESULTAT_NOTE,
		RESULTAT_RECAP,
		FINISHED
	}

	public BhvPlayNoteResult					bhvPlayNoteResult;
	public BhvPlayResultatRecapByOperation		bhvPlayResultatRecapByOperation;
	public BhvPlayFxWithRatio					fxResultatNote;
	public BhvPlayFxWithRatio					fxResultatRecap;
	public UITextMoneyTable						textMoneyTable;

	/// <summary>
	/// Next state once the note is done; a subclass can point it at another declared state, for
	/// example FINISHED, to skip the recap.
	/// </summary>
	protected int								_stateAfterResultatNote = (int)E_STATES.RESULTAT_RECAP;

	/// <summary>
	/// The handlers are declared in the constructor so every state exists before Launch calls
	/// SetState; each E_STATES value maps to exactly one handler.
	/// </summary>
	protected 	BhvGameResultat(){
		DeclareState((int)E_STATES.WAIT, new FSMStateCall(StateWait));
		DeclareState((int)E_STATES.DISAPPEAR_SCORE, new FSMStateCall(StateDisappearScore));
		DeclareState((int)E_STATES.RESULTAT_NOTE, new FSMStateCall(StateResultatNote));
		DeclareState((int)E_STATES.RESULTAT_RECAP, new FSMStateCall(StateResultatRecap));
		DeclareState((int)E_STATES.FINISHED, new FSMStateCall(StateFinished));
	}

	public void Launch(){
		SetState((int)E_STATES.WAIT);
	}

	public bool IsFinished(){
		return GetState() == (int)E_STATES.FINISHED;
	}

	/// <summary>
	/// A missing recap behaviour counts as finished, so the screen still reaches FINISHED.
	/// </summary>
	protected virtual bool _IsResultatRecapFinished(){
		return bhvPlayResultatRecapByOperation == null || bhvPlayResultatRecapByOperation.IsFinished();
	}

	/// <summary>
	/// Zero questions returns 0 instead of dividing by zero; for example, 7 good answers out of 10
	/// questions gives 0.7 for fxResultatNote.
	/// </summary>
	protected virtual float _ComputeResultatNoteRatio(){
		if(ControllerGame.controllerGame.NbQuestions <= 0){
			return 0;
		}
		return (float)ControllerGame.controllerGame.NbGoodAnswer / ControllerGame.controllerGame.NbQuestions;
	}

	/// <summary>
	/// A game that is not a ControllerGamePlay has no table, so the recap fx gets 0.
	/// </summary>
	protected virtual float _ComputeResultatRecapRatio(){
		ControllerGamePlay controllerGamePlay = ControllerGame.controllerGame as ControllerGamePlay;
		if(controllerGamePlay){
			return AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeTableCurProgressionRatio(controllerGamePlay.table);
		}
		return 0;
	}

	protected virtual void StateWait(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(bhvPlayNoteResult){
				bhvPlayNoteResult.gameObject.SetActive(false);
			}
			if(bhvPlayResultatRecapByOperation){
				bhvPlayResultatRecapByOperation.gameObject.SetActive(false);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// The screen holds for half a second after Launch before the score starts leaving.
			if(GetTimeElapsedInCurState() > 0.5f){
				SetState((int)E_STATES.DISAPPEAR_SCORE);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	/// <summary>
	/// The round's score (what it added to beginScore) becomes coins of the played table, once per
	/// round, outside training and outside the challenge (which counts lives, not points).
	/// </summary>
	protected virtual void StateDisappearScore(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			ControllerGame controllerGame = ControllerGame.controllerGame;
			if(controllerGame.uiScore){
				controllerGame.uiScore.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
			}
			ControllerGamePlay controllerGamePlay = controllerGame as ControllerGamePlay;
			// roundScore is what this round added: beginScore 40 and curScore 52 give 12 coins,
			// while a zero or negative difference adds nothing.
			int roundScore = controllerGame.curScore - controllerGame.beginScore;
			if(controllerGamePlay && !AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining && roundScore > 0){
				AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.AddMoneyToTable(controllerGamePlay.table, roundScore);
				if(textMoneyTable){
					textMoneyTable.UpdateMoneyValue();
				}
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if(GetTimeElapsedInCurState() > 0.5f){
				SetState((int)E_STATES.RESULTAT_NOTE);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateResultatNote(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(bhvPlayNoteResult){
				bhvPlayNoteResult.gameObject.SetActive(true);
				bhvPlayNoteResult.Launch(ControllerGame.controllerGame.NbGoodAnswer, ControllerGame.controllerGame.NbQuestions);
			}
			if(fxResultatNote){
				fxResultatNote.Launch(_ComputeResultatNoteRatio());
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Without a note behaviour the state moves on at its first update.
			if(bhvPlayNoteResult == null || bhvPlayNoteResult.IsFinished()){
				SetState(_stateAfterResultatNote);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateResultatRecap(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(bhvPlayResultatRecapByOperation){
				bhvPlayResultatRecapByOperation.gameObject.SetActive(true);
				// The recap is told whether this round was training.
				bhvPlayResultatRecapByOperation.Launch(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining);
			}
			if(fxResultatRecap){
				fxResultatRecap.Launch(_ComputeResultatRecapRatio());
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if(_IsResultatRecapFinished()){
				SetState((int)E_STATES.FINISHED);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateFinished(E_FSM_EVENT stateEvent){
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
