/*
 * Plays a named Animator state on layer 0 and reports when that state has run to its end, as a
 * small state machine built on BhvFSM. PlayAnim picks the name to play: the argument if it is not
 * empty, otherwise nameState. It then enters PLAY_ANIM, whose enter step calls Animator.Play. Each
 * update of PLAY_ANIM waits for a normalized time past 1 with no transition running, then returns
 * to IDLE, which replays nameDefaultState. IsFinished means "back in IDLE", and
 * GetCurStateDuration reads a clip length only while PLAY_ANIM is active.
 */
using UnityEngine;

public class BhvPlayAnim : BhvFSM
{
    private Animator animator;

    public string nameDefaultState = "Idle";

    public string nameState = string.Empty;

    /// <summary>
    /// Name that PLAY_ANIM actually plays; PlayAnim resolves it from the argument or nameState, so
    /// the public nameState field is never overwritten.
    /// </summary>
    private string curNameState = string.Empty;

    //--------------------------------------------------
    // FSM STATES
    //--------------------------------------------------

    protected enum E_STATES
    {
        IDLE,
        SET_TRIGGER,
        PLAY_ANIM,

    };

    //--------------------------------------------------

    public BhvPlayAnim()
        : base()
    {
        // Enregistrement des etats
        DeclareState((int)E_STATES.IDLE, new FSMStateCall(StateIdle));
        DeclareState((int)E_STATES.SET_TRIGGER, new FSMStateCall(StateSetTrigger));
        DeclareState((int)E_STATES.PLAY_ANIM, new FSMStateCall(StatePlayAnim));

        // Etat actif au lancement
        this.beginState = (int)E_STATES.IDLE;
    }

    //--------------------------------------------------

    public bool IsFinished()
    {
        // True before anything has been played, and true again once StatePlayAnim has gone back to
        // IDLE after the clip ended.
        return (GetState() == (int)E_STATES.IDLE);
    }

    //--------------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        // The GameObject must carry an Animator, because both enter steps call Play on this cached
        // reference.
        this.animator = gameObject.GetComponent<Animator>();
    }

    //--------------------------------------------------

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    //--------------------------------------------------

    protected override void Update()
    {
        base.Update();
    }

    //--------------------------------------------------

    public void PlayAnim(string newNameState)
    {
        // Starts from the inspector value nameState and lets a non-empty argument override it;
        // with nameState "Jump", PlayAnim("") plays Jump and PlayAnim("Run") plays Run.
        curNameState = nameState;

        if (newNameState != string.Empty)
        {
            curNameState = newNameState;
        }

        // When both names are empty, nothing is played and the current FSM state is kept.
        if (curNameState != string.Empty)
        {
            SetState((int)E_STATES.PLAY_ANIM);
        }
    }

    //--------------------------------------------------

    public float GetCurStateDuration()
    {
        float duration = 0;
        // Outside PLAY_ANIM the result stays 0.
        if (GetState() == (int)E_STATES.PLAY_ANIM)
        {
            var anim = GetComponent<Animator>();
            // During a cross-fade the current state info still describes the state being left, so
            // the length of the target state is reported instead.
            if (anim.IsInTransition(0))
            {
                duration = anim.GetNextAnimatorStateInfo(0).length;
            }
            else
            {
                duration = anim.GetCurrentAnimatorStateInfo(0).length;
            }
        }
        return duration;
    }

    //--------------------------------------------------
    // FSM_STATE
    //--------------------------------------------------

    protected virtual void StateIdle(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // An empty nameDefaultState leaves the Animator on whatever it was already
                // playing.
                if (nameDefaultState != string.Empty)
                {
                    animator.Play(nameDefaultState, 0);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateSetTrigger(E_FSM_EVENT stateEvent)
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

    protected virtual void StatePlayAnim(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (curNameState != string.Empty)
                {
                    animator.Play(curNameState, 0);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                // Nothing is checked until time has passed in this state, because Animator.Play
                // only takes effect on the Animator's next update; reading straight away would see
                // the previous state.
                if (GetTimeElapsedInCurState() > 0.0f)
                {
                    // normalizedTime counts loops (1.0 is one full pass, 1.5 is halfway through
                    // the second), so a looping clip also ends here after its first pass;
                    // requiring no transition keeps the state from ending while a blend is still
                    // under way.
                    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && animator.IsInTransition(0) == false)
                    {
                        SetState((int)E_STATES.IDLE);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

}
