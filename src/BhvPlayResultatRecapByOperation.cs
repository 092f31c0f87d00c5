/*
 * Plays the end-of-session recap with one progression gauge per operand, gauge i standing for
 * right operand i+1. APPEAR lerps the panel in and sets each gauge to its progression from the
 * start of the session. After a 0.4 s pause, the state machine moves gauge by gauge to the current
 * progression. It skips gauges that are already at their target and waits durationBetweenGauge
 * after each gauge that animated. It then pauses 0.5 s before FINISHED.
 */
using UnityEngine;
using System;

/// <summary>
/// Behavior showing the progression gauge of each operation
/// </summary>
public class BhvPlayResultatRecapByOperation : BhvFSM {

	//---------------------------------------------
	// Enum
	//---------------------------------------------

	private enum E_STATES
	{
		APPEAR = 0,
		AFTER_APPEAR = 1,
		INCREASE_OPERATION = 2,
		WAIT_NEXT_OPERATION = 3,
		WAIT_FINISHED = 4,
		FINISHED = 5,
	}

	//---------------------------------------------
	// Member variables
	//---------------------------------------------

	public UIDrawElementImagesGauge[] arrayGauge;
    public GameObject trainingFront;

    /// <summary>
    /// Pause in seconds after one gauge reaches its target before the next gauge is handled.
    /// </summary>
    public float durationBetweenGauge = 0.3f;

    /// <summary>
    /// Gauge currently being animated; it only returns to 0 in OnEnable, so replaying from the
    /// first gauge needs the object to be re-enabled.
    /// </summary>
    private int _curGaugeIndex = 0;

	//---------------------------------------------
	// Constructors
	//---------------------------------------------

	private BhvPlayResultatRecapByOperation() : base()
	{
		// initialize the states of the FSM
		this.DeclareState((int)E_STATES.APPEAR, this.StateAppear);
		this.DeclareState((int)E_STATES.AFTER_APPEAR, this.StateAfterAppear);
        this.DeclareState((int)E_STATES.INCREASE_OPERATION, this.StateIncreaseOperation);
		this.DeclareState((int)E_STATES.WAIT_NEXT_OPERATION, this.StateWaitNextOperation);
        this.DeclareState((int)E_STATES.WAIT_FINISHED, this.StateWaitFinished);
		this.DeclareState((int)E_STATES.FINISHED, this.StateFinished);
	}

    protected override void OnEnable()
    {
        base.OnEnable();

        this._curGaugeIndex = 0;
    }

	//---------------------------------------------
	// Methods
	//---------------------------------------------

	public void Launch(bool bTraining)
	{
        if (bTraining)
        {
            // trainingFront is used without a null check, so it must be assigned before Launch is
            // called.
            this.trainingFront.SetActive(true);
        }
        else
        {
            this.trainingFront.SetActive(false);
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
	#region FSM

	private void StateAppear(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:

                this.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);

			    if(this.GetComponent<BhvLerpToTarget>())
			    {
			        this.GetComponent<BhvLerpToTarget>().LerpToTarget();
			    }

                // reset all graduation
                for(int igraduation = 0 ; igraduation < this.arrayGauge.Length ; igraduation++)
                {
                    // Looks up the session-start record whose right operand matches this gauge.
                    // When there is none, the gauge starts at 0.
                    OperationDesc.OperationDescInfos find = ControllerGamePlay.controllerGamePlay.ListBeginOperationDescInfos.Find(x => x.valueChiffreRight == igraduation+1);

                    float progressionRatio = 0f;

                    if(find != null)
                    {
                        progressionRatio = find.ComputeCurLevelProgressionRatio();
                    }

                    this.arrayGauge[igraduation].ResetToValue(progressionRatio);
                }

				break;

			case E_FSM_EVENT.FSM_UPDATE:
                // Unlike BhvPlayNoteResult, a missing lerp does not block here; the state moves on
                // immediately.
                if (this.GetComponent<BhvLerpToTarget>() == null || this.GetComponent<BhvLerpToTarget>().IsFinished())
                {
                    this.SetState((int)E_STATES.AFTER_APPEAR);
				}
				break;

			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}


	private void StateAfterAppear(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:

			    break;

			case E_FSM_EVENT.FSM_UPDATE:

                if (this.GetTimeElapsedInCurState() > 0.4f)
                {
                    this.SetState((int)E_STATES.WAIT_NEXT_OPERATION);
                }

				break;

			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

    /// <summary>
    /// Each entry assigns the current gauge its target value. A gauge already at its target is
    /// passed over at once, and the loop stops at the first gauge that still has to move.
    /// </summary>
    private void StateWaitNextOperation(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                while(this._curGaugeIndex < this.arrayGauge.Length && this._curGaugeIndex >= 0)
                {
                    // The operation is looked up in the current table with right operand
                    // _curGaugeIndex + 1. When none is found, the gauge keeps its reset value and
                    // is judged as it stands.
                    OperationDesc findOperation = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc(ControllerGamePlay.controllerGamePlay.table,  this._curGaugeIndex +1);
                    if(findOperation)
                    {
                        this.arrayGauge[this._curGaugeIndex].SetValue(findOperation.ComputeLevelProgressionRatio());
                    }

                    if(this.arrayGauge[this._curGaugeIndex].IsTargetReach())
                    {
                        this._curGaugeIndex++;
                    }
                    else
                    {
                        break;
                    }
                }
                break;

            case E_FSM_EVENT.FSM_UPDATE:
                // When re-entered after INCREASE_OPERATION, the gauge that just finished is still
                // current. The entry loop then sees it at its target and advances. For example,
                // with 3 gauges where only gauge 1 changes: gauge 0 is skipped, gauge 1 animates,
                // then after the pause index 2 is handled.
                if(this._curGaugeIndex < this.arrayGauge.Length && this._curGaugeIndex >= 0)
                {
                    if(this.arrayGauge[this._curGaugeIndex].IsTargetReach())
                    {
                        this.SetState((int)E_STATES.INCREASE_OPERATION);
                    }
                }
                else
                {
                    this.SetState((int)E_STATES.WAIT_FINISHED);
                }

                break;

            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    private void StateIncreaseOperation(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:

                break;

            case E_FSM_EVENT.FSM_UPDATE:
                // Return to WAIT_NEXT_OPERATION, whose entry step moves on to the next gauge.
                if (this.GetTimeElapsedInCurState() > this.durationBetweenGauge)
                {
                    this.SetState((int)E_STATES.WAIT_NEXT_OPERATION);
                }

                break;

            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    private void StateWaitFinished(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:

                break;

            case E_FSM_EVENT.FSM_UPDATE:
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
