/*
 * Loops a trailer as a state machine. LOAD_TRAILER loads the video and waits until it is ready,
 * then PLAY_CINEMATIC shows and plays the cinematic until it finishes. CHECK_REPLAY stops the
 * video and shows the replay button, and REPLAY unloads the video and starts over at LOAD_TRAILER.
 * Replay and PlayCinematic let outside callers jump into the loop, and a missing component makes
 * its waiting state pass through at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiteTrailerController : BhvFSM
{

	public BhvPlayCinematic	cinematic		= null;
	public BhvPlayVideo		playVideo		= null;
	public Button			buttonReplay	= null;

	private LiteTrailerController() : base()
	{
		DeclareState((int)E_STATES.LOAD_TRAILER,		StateLoadTrailer);
		DeclareState((int)E_STATES.PLAY_CINEMATIC,	StatePlayCinematic);
		DeclareState((int)E_STATES.CHECK_REPLAY,		StateCheckReplay);
		DeclareState((int)E_STATES.REPLAY,			StateReplay);
		beginState = (int)E_STATES.LOAD_TRAILER;
	}

	override protected void	OnEnable()
	{
		// Hides the replay button and the cinematic before the base OnEnable runs, so both start
		// hidden until their states show them.
		if (buttonReplay)
			buttonReplay.gameObject.SetActive(false);
		if (cinematic)
			cinematic.gameObject.SetActive(false);
		base.OnEnable();
	}

	public void			Replay()
	{
		SetState ((int)E_STATES.REPLAY);
	}

	public void			PlayCinematic()
	{
		// If the previous state was LOAD_TRAILER, loading is restarted instead of playing the
		// cinematic at once.
		if (GetPreviousState() == (int)E_STATES.LOAD_TRAILER)
			SetState ((int)E_STATES.LOAD_TRAILER);
		else
			SetState ((int)E_STATES.PLAY_CINEMATIC);
	}

	private enum E_STATES
	{
		LOAD_TRAILER,
		PLAY_CINEMATIC,
		CHECK_REPLAY,
		REPLAY
	}
    //-----------------------------------------
    #region StateMachine Methods

    private void StateLoadTrailer(E_FSM_EVENT stateEvent)
    {
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (playVideo)
				playVideo.LoadVideo();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// With no video component there is nothing to wait for, so the cinematic starts on the
			// first update.
			if (playVideo == null || playVideo.IsReady())
				SetState((int)E_STATES.PLAY_CINEMATIC);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
    }

	private void 	StatePlayCinematic(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (cinematic)
			{
				cinematic.gameObject.SetActive(true);
				cinematic.Play ();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (cinematic == null || cinematic.IsFinished())
				SetState((int)E_STATES.CHECK_REPLAY);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			if (cinematic)
				cinematic.gameObject.SetActive(false);
			break;
		}
	}

    private void StateCheckReplay(E_FSM_EVENT stateEvent)
    {
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (buttonReplay)
			{
				buttonReplay.gameObject.SetActive(true);
				// SendMessage with DontRequireReceiver lets the button and video objects react
				// through GoingIn or GoingOut handlers if they have them, and raises no error
				// otherwise.
				buttonReplay.SendMessage ("GoingIn", SendMessageOptions.DontRequireReceiver);
			}
			if (playVideo)
			{
				playVideo.StopVideo();
				playVideo.SendMessage ("GoingOut", SendMessageOptions.DontRequireReceiver);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Without a replay button the loop replays automatically; otherwise it waits here
			// until Replay is called.
			if (buttonReplay == null)
				SetState((int)E_STATES.REPLAY);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			if (buttonReplay)
				buttonReplay.gameObject.SetActive(false);
			break;
		}
	}
	private void StateReplay(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (playVideo)
				playVideo.UnloadVideo();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			SetState((int)E_STATES.LOAD_TRAILER);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

    #endregion
}
