/*
 * State machine for a popup that can wait a set delay before reaching its popup state. The
 * constructor registers the three state handlers with BhvFSM. OnEnable picks the starting state
 * through the overridable _ComputeBeginState before the base enable runs, and
 * _ChooseOpenPopupState decides between WAIT and going straight to POPUP. StatePopup is virtual,
 * so subclasses define what the popup state does.
 */
using UnityEngine;

public class UIPopupInfos : BhvFSM
{
    protected enum E_STATES
    {
        IDLE = 0,
        WAIT = 1,
        POPUP = 2,
    }

	public float delay;

    protected UIPopupInfos()
    {
        DeclareState((int)E_STATES.IDLE, StateIdle);
        DeclareState((int)E_STATES.WAIT, StateWait);
        DeclareState((int)E_STATES.POPUP, StatePopup);
    }

    override protected void OnEnable()
    {
        // Assigned ahead of base.OnEnable so the value is already in place when the base enable
        // runs.
        beginState = _ComputeBeginState();
        base.OnEnable();
    }

	virtual protected int _ComputeBeginState()
    {
        return (int)E_STATES.IDLE;
    }

    protected int _ChooseOpenPopupState()
    {
        // A delay of zero or less skips the wait.
        if (delay > 0)
        {
            return (int)E_STATES.WAIT;
        }

        return (int)E_STATES.POPUP;
    }

    public bool IsIdle()
    {
        // A machine with no state yet (the invalid state) also counts as idle.
        if (GetState() == FSM.stateInvalid || GetState() == (int)E_STATES.IDLE)
            return true;

        return false;
    }

	void StateIdle(E_FSM_EVENT stateEvent)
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

    void StateWait(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;

            case E_FSM_EVENT.FSM_UPDATE:
                // Elapsed time in WAIT is checked on every update. With a delay of 1.5, the switch
                // to POPUP happens on the first update at or after 1.5.
                if (GetTimeElapsedInCurState() >= delay)
                {
                    SetState((int)E_STATES.POPUP);
                }
                break;

            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    virtual protected void StatePopup(E_FSM_EVENT stateEvent)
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
}
