/*
 * Runs a state machine object inside a MonoBehaviour. Subclasses register state handlers and set
 * beginState in their constructors. Enabling requests beginState through RestoreDefault, while
 * disabling or quitting requests the invalid state. Update advances the machine with the frame
 * delta, and FixedUpdate forwards to it too. At destruction a warning is logged if the state is
 * not invalid.
 */
using UnityEngine;

public class BhvFSM : Bhv
{
    protected FSM fsm;
    protected int beginState;

    protected BhvFSM()
    {
        fsm = new FSM();
        // A subclass must set beginState in its constructor; otherwise OnEnable requests the
        // invalid state.
        beginState = FSM.stateInvalid;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        RestoreDefault();
    }

    protected virtual void OnApplicationQuit()
    {
        fsm.SetRequestedState(FSM.stateInvalid, false);
    }

    protected virtual void OnDisable()
    {
        fsm.SetRequestedState(FSM.stateInvalid, false);
    }

    protected virtual void OnDestroy()
    {
        if (GetState() != FSM.stateInvalid)
        {
            Debug.LogWarning("State must be invalid when destroy an object : " + this);
        }
    }

    public virtual void RestoreDefault()
    {
        // Passes true as the second argument, while SetState(int) passes false.
        fsm.SetRequestedState(beginState, true);
    }
    
    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {        
        fsm.Update(Time.deltaTime);
    }

    protected virtual void FixedUpdate()
    {
        fsm.FixedUpdate();
    }

    protected void SetState(int state)
    {
        fsm.SetRequestedState(state, false);
    }

    protected void SetStateNextUpdate(int state)
    {
        fsm.SetRequestedStateNextUpdate(state);
    }

    protected void SetState(int state, bool bforce)
    {
        fsm.SetRequestedState(state, bforce);
    }

    protected int GetState()
    {
        return (fsm.GetState());
    }

    protected int GetPreviousState()
    {
        return (fsm.GetPreviousState());
    }

    protected float GetTimeElapsedInCurState()
    {
        return (fsm.GetTimeElapsedInCurState());
    }

    protected void DeclareState(int state, FSMStateCall method)
    {
        fsm.DeclareState(state, method);
    }

    protected bool IsAnimComplete()
    {
        Animator anim = gameObject.GetComponent<Animator>();

        // An object without an Animator counts as complete straight away.
        if( anim == null )
        {
            return true;
        }

        // Complete means layer 0 has played past one full cycle, the state has had some time, and
        // no transition is running. The elapsed-time check stops a value left over from a previous
        // state being accepted on the first frame.
        if (GetTimeElapsedInCurState() > 0 && anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            if (!anim.IsInTransition(0))
            {
                return true;
            }
        }

        return false;
    }
}
