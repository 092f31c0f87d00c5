using UnityEngine;

/// <summary>
/// Enter/leave state machine: IDLE, an optional delay, GOING_IN, IN, then an optional delay,
/// GOING_OUT, OUT. Subclasses animate during the GOING states and call GoingInFinished or
/// GoingOutFinished when done.
/// </summary>
public class BhvInOut : BhvFSM {

    public enum E_STATES {
        IDLE = 0,
        WAIT_GOING_IN,
        GOING_IN,
        IN,
        WAIT_GOING_OUT,
        GOING_OUT,
        OUT,
        _NB_STATES_
    }

    public E_STATES defaultState = E_STATES.IDLE;

    public AudioClip soundIn;
    public AudioClip soundOut;
    public ParticleSystem particleSystemIn;
    public ParticleSystem particleSystemOut;
    public float durationToDelayIn = 0.0f;
    public float durationToDelayOut = 0.0f;
    public bool inactiveOnOut = false;

    /// <summary>
    /// Constructor, init fsm states.
    /// </summary>
    public BhvInOut() {
        DeclareState((int)E_STATES.IDLE, new FSMStateCall(StateIdle));
        DeclareState((int)E_STATES.WAIT_GOING_IN, new FSMStateCall(StateWaitGoingIn));
        DeclareState((int)E_STATES.GOING_IN, new FSMStateCall(StateGoingIn));
        DeclareState((int)E_STATES.IN, new FSMStateCall(StateIn));
        DeclareState((int)E_STATES.WAIT_GOING_OUT, new FSMStateCall(StateWaitGoingOut));
        DeclareState((int)E_STATES.GOING_OUT, new FSMStateCall(StateGoingOut));
        DeclareState((int)E_STATES.OUT, new FSMStateCall(StateOut));
        beginState = (int)E_STATES.IDLE;
    }

    /// <summary>
    /// Test if component is at a GOING_IN or WAIT_GOING_IN state (true) or not (false).
    /// </summary>
    /// <returns>True if component is at a GOING_IN or WAIT_GOING_IN state, else false.</returns>
    public bool IsGoingIn() {
        if (GetState() == (int)E_STATES.GOING_IN || GetState() == (int)E_STATES.WAIT_GOING_IN)
            return true;
        return false;
    }

    /// <summary>
    /// Test if component is at a IN state (true) or not (false).
    /// </summary>
    /// <returns>True if component is at a IN state, else false.</returns>
    public bool IsIn() {
        if (GetState() == (int)E_STATES.IN)
            return true;
        return false;
    }

    /// <summary>
    /// Test if component is at a GOING_OUT or WAIT_GOING_OUT state (true) or not (false).
    /// </summary>
    /// <returns>True if component is at a GOING_OUT or WAIT_GOING_OUT state, else false.</returns>
    public bool IsGoingOut() {
        if (GetState() == (int)E_STATES.GOING_OUT || GetState() == (int)E_STATES.WAIT_GOING_OUT)
            return true;
        return false;
    }

    /// <summary>
    /// Test if component is at a OUT state (true) or not (false).
    /// </summary>
    /// <returns>True if component is at a OUT state, else false.</returns>
    public bool IsOut() {
        if (GetState() == (int)E_STATES.OUT)
            return true;
        return false;
    }

    /// <summary>
    /// Called to switch component from other states to GOING_IN or WAIT_GOING_IN states.
    /// </summary>
    public void GoingIn() {
        // Ignored outside play mode and while already entering or in.
        if (Application.isPlaying && CanGoingIn()) {
            // A zero or negative delay skips WAIT_GOING_IN and goes straight to the state chosen
            // by ChooseStateGoingIn.
            if (durationToDelayIn > 0)
                SetState((int)E_STATES.WAIT_GOING_IN);
            else
                ChooseStateGoingIn();
        }
    }

    /// <summary>
    /// Called to switch component from other states to GOING_OUT or WAIT_GOING_OUT states.
    /// </summary>
    public void GoingOut() {
        // Mirror of GoingIn for leaving.
        if (Application.isPlaying && CanGoingOut()) {
            if (durationToDelayOut > 0)
                SetState((int)E_STATES.WAIT_GOING_OUT);
            else
                ChooseStateGoingOut();
        }
    }

    public virtual float ComputeDurationToBeIn() {
        return durationToDelayIn;
    }

    /// <summary>
    /// Choose between GoingIn() or GoingOut().
    /// </summary>
    public void SwitchInOut() {
        if (Application.isPlaying) {
            if (CanGoingIn())
                GoingIn();
            else if (CanGoingOut())
                GoingOut();
        }
    }

    public void SetDelayInWithChildren(float value) {
        durationToDelayIn = value;
        // GetComponentsInChildren also returns this component, so it is set twice; the result is
        // the same.
        BhvInOut[] bhvInOuts = GetComponentsInChildren<BhvInOut>();
        if(bhvInOuts != null) {
            for (int i=0; i<bhvInOuts.Length; i++) {
                bhvInOuts[i].durationToDelayIn = value;
            }
        }
    }

    /// <summary>
    /// Method to override to customize the state where we are doing the GoingIn (in the inherited component).
    /// </summary>
    protected virtual void ChooseStateGoingIn() {
        SetState((int)E_STATES.GOING_IN);
    }

    /// <summary>
    /// Method to override to customize the state where we are doing the GoingOut (in the inherited component).
    /// </summary>
    protected virtual void ChooseStateGoingOut() {
        SetState((int)E_STATES.GOING_OUT);
    }

    /// <summary>
    /// Meant to be called by the animating subclass when its entry finishes; it does not check the
    /// current state.
    /// </summary>
    public void GoingInFinished() {
        SetState((int)E_STATES.IN);
    }

    public void GoingOutFinished() {
        SetState((int)E_STATES.OUT);
    }

    /// <summary>
    /// Method to override to set the rules about when we could go in.
    /// </summary>
    /// <returns>True if we can go from current states to GoingIn, else false.</returns>
    protected virtual bool CanGoingIn() {
        // Going in is allowed from IDLE, OUT and the going-out states, so an exit can be reversed
        // midway.
        if(!IsGoingIn() && !IsIn())
            return true;
        return false;
    }

    /// <summary>
    /// Method to override to set the rules about when we could go out.
    /// </summary>
    /// <returns>True if we can go from current states to GoingOut, else false.</returns>
    protected virtual bool CanGoingOut() {
        if (!IsGoingOut() && !IsOut())
            return true;
        return false;
    }

    protected override void OnEnable() {
        // An AudioSource is added only when a sound is assigned, and routed to the SFX mixer
        // unless a group is already set.
        if (soundIn != null || soundOut != null) {
            if (GetComponent<AudioSource>() == null)
                gameObject.AddComponent<AudioSource>();
            if (GetComponent<AudioSource>().outputAudioMixerGroup == null)
                GetComponent<AudioSource>().outputAudioMixerGroup = AppController.appController.managerAudio.GetMixerByType(ManagerAudio.E_MIXER_TYPE.SFX);
        }

        // Must come before base.OnEnable, which presumably starts the FSM from beginState, so the
        // inspector default wins over the constructor's IDLE.
        beginState = (int)defaultState;
        base.OnEnable();
    }

    public override void RestoreDefault() {
        base.RestoreDefault();
        if (particleSystemIn != null)
            particleSystemIn.gameObject.SetActive(false);
        if (particleSystemOut != null)
            particleSystemOut.gameObject.SetActive(false);
    }

    protected override void Update() {
        base.Update();
    }

    void _PlayParticleSystem(ParticleSystem particleSystem) {
        if (particleSystem != null) {
            // Activating the object already starts the system when playOnAwake is set; calling
            // Play only otherwise avoids a double start.
            if (!particleSystem.gameObject.activeSelf) {
                particleSystem.gameObject.SetActive(true);
                if (!particleSystem.main.playOnAwake)
                    particleSystem.Play();
            } else
                particleSystem.Play();            
        }
    }

    protected virtual void StateIdle(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateWaitGoingIn(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    // Strictly greater, so a delay equal to the elapsed time waits one more
                    // update.
                    if (GetTimeElapsedInCurState() > durationToDelayIn) {
                        SetState((int)E_STATES.GOING_IN);
                    }
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateGoingIn(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    if (soundIn != null && GetComponent<AudioSource>() != null)
                        GetComponent<AudioSource>().PlayOneShot(soundIn);
                    _PlayParticleSystem(particleSystemIn);
                    // Stops the opposite effect so in and out particles never overlap.
                    if (particleSystemOut != null)
                        particleSystemOut.Stop();
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateIn(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateWaitGoingOut(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    if (GetTimeElapsedInCurState() > durationToDelayOut) {
                        SetState((int)E_STATES.GOING_OUT);
                    }
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateGoingOut(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    if (soundOut != null && GetComponent<AudioSource>() != null)
                        GetComponent<AudioSource>().PlayOneShot(soundOut);
                    _PlayParticleSystem(particleSystemOut);
                    if (particleSystemIn != null)
                        particleSystemIn.Stop();
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }

    protected virtual void StateOut(E_FSM_EVENT stateEvent) {
        switch (stateEvent) {
            case E_FSM_EVENT.FSM_ENTER: {
                    // Disabling the object here fires OnDisable and ends further updates until it
                    // is re-enabled.
                    if (inactiveOnOut)
                        gameObject.SetActive(false);
                    break;
                }
            case E_FSM_EVENT.FSM_UPDATE: {
                    break;
                }
            case E_FSM_EVENT.FSM_EXIT: {
                    break;
                }
        }
    }
}
