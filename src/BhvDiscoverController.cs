/*
 * Runs a discovery scene as a state machine. It starts with the intro cutscene, whose finish event
 * shows a Next button. GotoNextState, called from that button, hides it and runs each
 * BhvGameDiscover step of the array in order. After the last step it marks the scene's number as
 * discovered and plays the end cutscene. Cutscenes and the button are hidden in Awake and shown
 * only by the state that uses them.
 */
using UnityEngine;

using UnityEngine.UI; 
using CinemaDirector;

public class BhvDiscoverController : BhvFSM {

	private enum E_STATES{
		CINEMATIC_INTRO = 0,
		CINEMATIC_INTRO_BUTTON,
		GAME,
		CINEMATIC_END
	}

	public Cutscene cineIntro;
	public Button buttonNext;

	public BhvGameDiscover[] arrayGameDiscoverStep;
	public Cutscene cineEnd;

	/// <summary>
	/// Index of the current step in arrayGameDiscoverStep; it only increases and is not reset.
	/// </summary>
	int curGameId;

	/// <summary>
	/// Maps each state id to its handler and makes the machine begin on the intro cutscene.
	/// </summary>
	private 	BhvDiscoverController(){
		DeclareState((int)E_STATES.CINEMATIC_INTRO, new FSMStateCall(StateCinematicIntro));
		DeclareState((int)E_STATES.CINEMATIC_INTRO_BUTTON, new FSMStateCall(StateCinematicIntroButton));
		DeclareState((int)E_STATES.GAME, new FSMStateCall(StateGame));
		DeclareState((int)E_STATES.CINEMATIC_END, new FSMStateCall(StateCinematicEnd));
		beginState = (int)E_STATES.CINEMATIC_INTRO;
	}		

	/// <summary>
	/// Subscribes to the intro's finish event before base.Awake, so the transition is in place
	/// before any state logic runs.
	/// </summary>
	protected override void Awake () {
		if(cineIntro){
			cineIntro.gameObject.SetActive(false);
			cineIntro.CutsceneFinished += CutsceneFinished;
		}
		if(cineEnd){
			cineEnd.gameObject.SetActive(false);
		}
		if(buttonNext){
			buttonNext.interactable = false;
			buttonNext.gameObject.SetActive(false);
		}
		base.Awake ();
	}

	protected override void Start () {
		base.Start ();
	}

	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// The intro cutscene ending is the only path out of CINEMATIC_INTRO when a cutscene is
	/// assigned.
	/// </summary>
	void CutsceneFinished(object sender, CutsceneEventArgs e) {
		SetState((int)E_STATES.CINEMATIC_INTRO_BUTTON);
	}

	/// <summary>
	/// Moves on to the first game step; the button's GoingOut plays its exit while interactable is
	/// turned off at once, so it cannot be pressed twice.
	/// </summary>
	public void GotoNextState(){
		if(buttonNext){
			buttonNext.GetComponent<BhvInOut>().GoingOut();
			buttonNext.interactable = false;
		}
		SetState((int)E_STATES.GAME);
	}

	void StateCinematicIntro (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(cineIntro){
				cineIntro.gameObject.SetActive(true);
				// Scrubs to just past zero, then pauses and plays, so each entry restarts the
				// cutscene from its beginning.
				cineIntro.ScrubToTime(0.0001f);
				cineIntro.Pause();
				cineIntro.Play();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// With no intro assigned, skips straight to the button.
			if(cineIntro == null){
				SetState((int)E_STATES.CINEMATIC_INTRO_BUTTON);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			if(cineIntro){
				cineIntro.gameObject.SetActive(false);
			}
			break;
		}
	}

	void StateCinematicIntroButton (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(buttonNext){
				buttonNext.gameObject.SetActive(true);
				buttonNext.interactable = true;
				buttonNext.GetComponent<BhvInOut>().GoingIn();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			if(buttonNext){
				buttonNext.gameObject.SetActive(false);
				buttonNext.interactable = false;
			}
			break;
		}
	}

	void StateGame (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			// A null entry launches nothing and is skipped on the next update.
			if(arrayGameDiscoverStep[curGameId] != null){
				arrayGameDiscoverStep[curGameId].LaunchGame();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// When the step ends, advances the index; while steps remain, GAME is requested again
			// with true so the next step's ENTER launch runs, otherwise the end cutscene starts.
			if(arrayGameDiscoverStep[curGameId] == null || arrayGameDiscoverStep[curGameId].IsFinished()){
				curGameId++;
				if(curGameId < arrayGameDiscoverStep.Length){
					SetState((int)E_STATES.GAME, true);
				}else{
					SetState((int)E_STATES.CINEMATIC_END);
				}
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateCinematicEnd (E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			// Records the current scene id as a discovered number before the closing cutscene
			// plays.
			AppControllerEduc04.appControllerEduc04.managerOperationEduc04.DiscoverChiffre(AppController.appController.managerScene.m_curSceneId);
			cineEnd.gameObject.SetActive(true);
			cineEnd.ScrubToTime(0.0001f);
			cineEnd.Pause();
			cineEnd.Play();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
