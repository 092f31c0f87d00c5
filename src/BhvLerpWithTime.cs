/*
 * Each frame pulls this object toward posDefault or posTarget, chosen by the current state, with a
 * blend ratio derived from the time spent in that state. The state machine only selects the
 * destination: the movement itself happens in Update, and ToggleMove or MoveToDefaultPos switch
 * destinations.
 */
using UnityEngine;

public class BhvLerpWithTime : BhvFSM
{
    private enum E_STATES { MOVE_TO_DEFAULT, MOVE_TO_TARGET }

    public GameObject posDefault;
    public GameObject posTarget;
    public AnimationCurve curve;

    public float duration = 1.0f;

    public BhvLerpWithTime()
    {
        DeclareState((int)E_STATES.MOVE_TO_DEFAULT, StateMoveToDefault);
        DeclareState((int)E_STATES.MOVE_TO_TARGET, StateMoveToTarget);

        beginState = (int)E_STATES.MOVE_TO_DEFAULT;
    }

    private Vector3 ComputeMovePos()
    {
        if (GetState()==(int)E_STATES.MOVE_TO_DEFAULT)
        {
            return posDefault.transform.position;
        }
        else
        {
            return posTarget.transform.position;
        }
    }

    /// <summary>
    /// The lerp starts from the current position each frame, so the motion eases out even without a
    /// curve. Example: duration 1 and 0.5 s in the state give ratio 0.5, which moves the object
    /// half the remaining distance that frame. Vector3.Lerp clamps the ratio, so once the duration
    /// has passed the object lands on the destination; a non-positive duration snaps it every
    /// frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        float ratio = 0.0f;

        if (duration > 0.0f)
        {
            if (curve!=null)
                ratio = curve.Evaluate(GetTimeElapsedInCurState() / duration);
            else
                ratio = GetTimeElapsedInCurState() / duration;
        }
        else
        {
            ratio = 1.0f;
        }

        transform.position = Vector3.Lerp(transform.position, ComputeMovePos(), ratio);
    }

    public void ToggleMove()
    {
        if (GetState()==(int)E_STATES.MOVE_TO_DEFAULT)
        {
            SetState((int)E_STATES.MOVE_TO_TARGET);
        }
        else
        {
            SetState((int)E_STATES.MOVE_TO_DEFAULT);
        }
    }

    public void MoveToDefaultPos()
    {
        SetState((int)E_STATES.MOVE_TO_DEFAULT);
    }

    protected virtual void StateMoveToDefault(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {

                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {

                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }

    protected virtual void StateMoveToTarget(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {

                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
}
