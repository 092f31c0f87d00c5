/*
 * Base state machine for scene transitions, following IN_SCENE, TRANSITION_OUT_SCENE, OUT_SCENE,
 * TRANSITION_IN_SCENE and back to IN_SCENE. TransitionOutScene and TransitionInScene start each
 * half of the cycle. Each transition state moves on during its update once the matching
 * IsTransition…Finished hook returns true. CanLoad reports the OUT_SCENE point between the two
 * halves. Both hooks return false here, so a subclass must override them or the machine stays in
 * the transition states.
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvTransitionScene : BhvFSM
{

    //--------------------------------------------------
    // FSM STATES
    //--------------------------------------------------
    protected enum E_STATES
    {
        TRANSITION_OUT_SCENE,
        OUT_SCENE,
        TRANSITION_IN_SCENE,
        IN_SCENE
    };

    //--------------------------------------------------
    protected BhvTransitionScene()
        : base()
    {
        // Enregistrement des etats
        DeclareState((int)E_STATES.TRANSITION_OUT_SCENE, new FSMStateCall(StateTransitionOutScene));
        DeclareState((int)E_STATES.OUT_SCENE, new FSMStateCall(StateOutScene));
        DeclareState((int)E_STATES.TRANSITION_IN_SCENE, new FSMStateCall(StateTransitionInScene));
        DeclareState((int)E_STATES.IN_SCENE, new FSMStateCall(StateInScene));

        // Etat actif au lancement
        this.beginState = (int)E_STATES.IN_SCENE;
    }

    //--------------------------------------------------

    public void TransitionOutScene()
    {
        // Can be called from any state, including partway through a transition, because nothing
        // here checks the current state.
        SetState((int)E_STATES.TRANSITION_OUT_SCENE);
    }

    //--------------------------------------------------

    public void TransitionInScene()
    {
        SetState((int)E_STATES.TRANSITION_IN_SCENE);
    }

    //--------------------------------------------------

    public bool CanLoad()
    {
        // True only between the end of the out transition and the call to TransitionInScene.
        if (GetState() == (int)E_STATES.OUT_SCENE)
        {
            return true;
        }

        return false;
    }

    public bool IsInScene()
    {
        if (GetState() == (int)E_STATES.IN_SCENE)
        {
            return true;
        }

        return false;
    }

    //--------------------------------------------------

    protected virtual bool IsTransitionOutSceneFinished()
    {
        // This default keeps the machine in TRANSITION_OUT_SCENE indefinitely; a subclass reports
        // when its effect has finished.
        return false;
    }

    //--------------------------------------------------

    protected virtual bool IsTransitionInSceneFinished()
    {
        return false;
    }

    //--------------------------------------------------
    // FSM_STATE
    //--------------------------------------------------

    protected virtual void StateTransitionOutScene(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                if (IsTransitionOutSceneFinished())
                {
                    // Polled on every update of this state until the hook reports completion.
                    SetState((int)E_STATES.OUT_SCENE);
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateOutScene(E_FSM_EVENT stateEvent)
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

    protected virtual void StateTransitionInScene(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                if (IsTransitionInSceneFinished())
                {
                    SetState((int)E_STATES.IN_SCENE);
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateInScene(E_FSM_EVENT stateEvent)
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
