/*
 * Shows the result score as a short animation driven by a four-state machine. Launch writes the
 * good-answer and question counts into their texts and starts APPEAR. APPEAR plays a position
 * lerp, TURN plays a turn lerp while the two counts and the slash fade in. AFTER_TURN waits half a
 * second before FINISHED, which callers poll through IsFinished.
 */
using UnityEngine;
using System;

/// <summary>
/// Behavior showing the note of the result
/// </summary>
public class BhvPlayNoteResult : BhvFSM {

	//---------------------------------------------
	// Enum
	//---------------------------------------------

	private enum E_STATES
	{
		APPEAR = 0,
		TURN = 1,
		AFTER_TURN = 2,
		FINISHED = 3,
	}

	//---------------------------------------------
	// Member variables
	//---------------------------------------------
	public TextMesh textNbGoodResult;
	public TextMesh textNbOperations;
	public BhvInOutAlpha slashNote;
    public ParticleSystem vfxCardReturn;

	//---------------------------------------------
	// Constructors
	//---------------------------------------------

	private BhvPlayNoteResult() : base()
	{
		// initialize the states of the FSM
		this.DeclareState((int)E_STATES.APPEAR, this.StateAppear);
		// States are registered by their enum value so that SetState and GetState can work with
		// plain integers.
		this.DeclareState((int)E_STATES.TURN, this.StateTurn);
        this.DeclareState((int)E_STATES.AFTER_TURN, this.StateAfterTurn);
		this.DeclareState((int)E_STATES.FINISHED, this.StateFinished);
	}

    protected override void OnEnable()
    {
        base.OnEnable();
    }

	//---------------------------------------------
	// Methods
	//---------------------------------------------

	public void Launch(int nbGoodAnswer, int nbQuestions)
	{
        if (this.textNbOperations)
        {
            this.textNbOperations.text = nbQuestions.ToString();
        }
        if(this.textNbGoodResult)
        {
            this.textNbGoodResult.text = nbGoodAnswer.ToString();
        }

		this.SetState((int) E_STATES.APPEAR);
	}

	public bool IsFinished()
	{
		if (this.GetState() == (int)E_STATES.FINISHED)
		{
			return true;
		}

		return false;
	}

	public override void RestoreDefault() {
		// The DefaultTransform must be on the same object, and it is restored before the base
		// class's own restore runs.
		GetComponent<DefaultTransform>().RestoreDefault();
		base.RestoreDefault();
	}


    #region FSM

	private void StateAppear(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:

                // The lerp is looked up by its behaviour id, so the object can carry separate
                // position and turn lerps.
                BhvLerpToTarget bhvlerpAppear = Service.Bhv_GetWithId<BhvLerpToTarget>(this.gameObject, (int)E_MAIN_BEHAVIOR_ID.TARGET_POSITION);
                if (bhvlerpAppear)
                {
                    bhvlerpAppear.LerpToTarget();
                }

				break;

			case E_FSM_EVENT.FSM_UPDATE:
				
                BhvLerpToTarget lerptarget = Service.Bhv_GetWithId<BhvLerpToTarget>(this.gameObject, (int)E_MAIN_BEHAVIOR_ID.TARGET_POSITION);
                // Without a position lerp the state never advances, so the object needs one for
                // the animation to finish.
                if (lerptarget && lerptarget.IsFinished())
                {
                    this.SetState((int)E_STATES.TURN);
				}
				break;

			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

	private void StateTurn(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
                float delayTurn = 0f;

                BhvLerpToTarget bhvLerpTurn = Service.Bhv_GetWithId<BhvLerpToTarget>(this.gameObject, (int)E_MAIN_BEHAVIOR_ID.TURN);
                if (bhvLerpTurn)
                {
                    bhvLerpTurn.LerpToTarget();
                    // The fade-ins start at the middle of the turn. For example, a turn duration
                    // of 1 s delays each text and the slash by 0.5 s.
                    delayTurn = bhvLerpTurn.duration * 0.5f;
                }
                if (this.textNbOperations && this.textNbOperations.GetComponent<BhvInOutAlpha>())
                {
                    this.textNbOperations.GetComponent<BhvInOutAlpha>().durationToDelayIn = delayTurn;
                    this.textNbOperations.GetComponent<BhvInOutAlpha>().GoingIn();
                }
                if (this.textNbGoodResult && this.textNbGoodResult.GetComponent<BhvInOutAlpha>())
                {
                    this.textNbGoodResult.GetComponent<BhvInOutAlpha>().durationToDelayIn = delayTurn;
                    this.textNbGoodResult.GetComponent<BhvInOutAlpha>().GoingIn();
                }
                if (slashNote)
                {
                    this.slashNote.durationToDelayIn = delayTurn;
                    this.slashNote.GoingIn();
                }

                // vfx card return
                if(this.vfxCardReturn)
                {
                     this.vfxCardReturn.Play();
                }

			    break;

			case E_FSM_EVENT.FSM_UPDATE:
				
                BhvLerpToTarget bhvUpdate = Service.Bhv_GetWithId<BhvLerpToTarget>(this.gameObject, (int)E_MAIN_BEHAVIOR_ID.TURN);
                // As in APPEAR, a missing turn lerp leaves the machine stuck in TURN.
                if (bhvUpdate && bhvUpdate.IsFinished())
                {
                    this.SetState((int)E_STATES.AFTER_TURN);
				}

				break;

			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

    private void StateAfterTurn(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;

            case E_FSM_EVENT.FSM_UPDATE:
                
                // A fixed 0.5 s pause after the turn before IsFinished reports true.
                if (this.GetTimeElapsedInCurState() > 0.5f)
                {
                    this.SetState((int)E_STATES.FINISHED);
                }

                break;

            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

	private void StateFinished(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				break;

			case E_FSM_EVENT.FSM_UPDATE:
				break;

			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

	#endregion FSM
}
