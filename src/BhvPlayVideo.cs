/*
 * Drives a MediaPlayerCtrl through load, ready, play, pause and end as a BhvFSM, and ties it to
 * the game's global pause. Player callbacks move the machine: OnReady goes to READY, while OnEnd
 * and OnVideoError go to END. The public methods request the other moves and are ignored in states
 * where they don't apply. _autoPlayAfterLoad decides whether READY goes straight on to PLAY, and
 * _bPaused holds that back while the game is paused. Enabling or disabling the component unloads
 * any loaded media.
 */
using UnityEngine;

[RequireComponent(typeof(MediaPlayerCtrl))]
public class BhvPlayVideo : BhvFSM
{
    protected enum E_STATES
    {
        IDLE,
        LOAD,
        READY,
        PLAY,
        PAUSE,
        END,
    }

    private MediaPlayerCtrl _mediaPlayerCtrl;
    /// <summary>
    /// PlayVideo sets this; LoadVideo and entering IDLE clear it. READY only moves on to PLAY by
    /// itself when it is true.
    /// </summary>
    private bool _autoPlayAfterLoad;
    /// <summary>
    /// Mirrors the last global pause value, so READY does not start playing while the game is
    /// paused.
    /// </summary>
    private bool _bPaused;
    /// <summary>
    /// Records that the global pause interrupted a playing video, so only that video resumes when
    /// the pause ends.
    /// </summary>
    private bool _bPausedByGame;

    public BhvPlayVideo()
    {
        DeclareState((int)E_STATES.IDLE, new FSMStateCall(StateIdle));
        DeclareState((int)E_STATES.LOAD, new FSMStateCall(StateLoad));
        DeclareState((int)E_STATES.READY, new FSMStateCall(StateReady));
        DeclareState((int)E_STATES.PLAY, new FSMStateCall(StatePlay));
        DeclareState((int)E_STATES.PAUSE, new FSMStateCall(StatePause));
        DeclareState((int)E_STATES.END, new FSMStateCall(StateEnd));
        beginState = (int)E_STATES.IDLE;
    }

    public bool IsFinished()
    {
        // END is reached both by normal completion and by player errors, so callers see either one
        // as finished; IDLE covers a video never started or stopped.
        return (GetState() == (int)E_STATES.IDLE || GetState() == (int)E_STATES.END);
    }

    protected override void Awake()
    {
        _mediaPlayerCtrl = GetComponent<MediaPlayerCtrl>();
        // The callbacks are attached once for the component's lifetime and move the FSM from
        // outside its update loop.
        _mediaPlayerCtrl.OnReady += OnReady;
        _mediaPlayerCtrl.OnVideoFirstFrameReady += OnVideoFirstFrameReady;
        _mediaPlayerCtrl.OnEnd += OnEnd;
        _mediaPlayerCtrl.OnVideoError += OnVideoError;
        // Registered here and removed only in OnDestroy, so a disabled instance still receives
        // pause changes.
        AppController.appController.managerTime.AddOnChangePause(OnChangePause);
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Releases media still loaded from before the component was deactivated.
        if (_mediaPlayerCtrl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY)
        {
            _mediaPlayerCtrl.UnLoad();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_mediaPlayerCtrl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY)
        {
            _mediaPlayerCtrl.UnLoad();
        }
    }

    protected override void OnDestroy()
    {
        // The app controller or its time manager may already be destroyed when this object is torn
        // down; Unity's boolean test treats destroyed objects as false.
        if (AppController.appController && AppController.appController.managerTime)
        {
            AppController.appController.managerTime.RemoveOnChangePause(OnChangePause);
        }

        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void OnChangePause(bool bPause)
    {
		_bPaused = bPause;

        if (bPause)
        {
            // |= keeps a true from an earlier pause if pause is signalled twice: a first
            // pause(true) while playing sets it, and a second pause(true) while in PAUSE leaves it
            // set.
            _bPausedByGame |= IsPlaying();
            PauseVideo();
        }
        else
        {
            // Resumes only a video that this handler paused and that is still in PAUSE; a video
            // paused by its own caller stays paused, and the flag is cleared either way.
            if (_bPausedByGame && GetState() == (int)E_STATES.PAUSE)
            {
                PlayVideo();
            }
            _bPausedByGame = false;
        }
    }

    /// <summary>
    /// From LOAD or END this call does nothing; StopVideo returns to IDLE so that a finished video
    /// can be played again.
    /// </summary>
    public void PlayVideo()
    {
        // From IDLE the media is loaded first, and READY starts playback once OnReady arrives.
        if (GetState() == (int)E_STATES.IDLE)
        {
            _autoPlayAfterLoad = true;
            SetState((int)E_STATES.LOAD);

        }
        else if (GetState() == (int)E_STATES.READY)
        {
            SetState((int)E_STATES.PLAY);
        }
        else if (GetState() == (int)E_STATES.PAUSE)
        {
            if (GetPreviousState() == (int)E_STATES.LOAD)
            {
                // Case video was loaded but was paused before
                _autoPlayAfterLoad = true;
                SetState((int)E_STATES.LOAD);
            }
            else
            {
                SetState((int)E_STATES.PLAY);
            }
        }
        else if (GetState() == (int)E_STATES.PLAY)
        {
            // Already in PLAY: the player is only told to play again when it reports PAUSED.
            if (_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
            {
                _mediaPlayerCtrl.Play();
            }
        }
    }

    public void LoadVideo()
    {
        if (GetState() == (int)E_STATES.IDLE)
        {
            // Loads without playing; READY then waits until PlayVideo moves it to PLAY.
            _autoPlayAfterLoad = false;
            SetState((int)E_STATES.LOAD);
        }
    }

    public void UnloadVideo()
    {
        // The media is unloaded before IDLE is entered, and IDLE's enter step then calls Stop on
        // the player.
        if (_mediaPlayerCtrl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY)
        {
            _mediaPlayerCtrl.UnLoad();
        }

        SetState((int)E_STATES.IDLE);
    }

    public void StopVideo()
    {
        // Unlike UnloadVideo, this leaves the media loaded; IDLE's enter step stops the player and
        // clears the auto-play request.
        SetState((int)E_STATES.IDLE);
    }

    public void PauseVideo()
    {
        if (GetState() == (int)E_STATES.PLAY)
        {
            SetState((int)E_STATES.PAUSE);
        }
    }

    private void OnReady()
    {
        SetState((int)E_STATES.READY);
    }

    private void OnVideoFirstFrameReady()
    {
        // Fades the object in through an optional BhvInOutAlpha once a frame can be shown;
        // StatePlay also calls this directly when the first frame was ready before PLAY was
        // entered.
        if (GetComponent<BhvInOutAlpha>())
        {
            GetComponent<BhvInOutAlpha>().GoingIn();
        }
    }

    public bool IsPlaying()
    {
        if (GetState() == (int)E_STATES.PLAY)
        {
            return true;
        }

        return false;
    }

    public bool IsPaused()
    {
        if (GetState() == (int)E_STATES.PAUSE)
        {
            return true;
        }

        return false;
    }

    public bool IsReady()
    {
        if (GetState() == (int)E_STATES.READY)
        {
            return true;
        }

        return false;
    }

    private void OnEnd()
    {
        SetState((int)E_STATES.END);
    }

    private void OnVideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
    {
        // An error ends the video just like completion does, so anything waiting on IsFinished
        // moves on.
        SetState((int)E_STATES.END);
    }

    protected virtual void StateIdle(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // Clearing the request here means a later READY never auto-plays from an earlier
                // PlayVideo call.
                _autoPlayAfterLoad = false;
                _mediaPlayerCtrl.Stop();
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateLoad(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (_mediaPlayerCtrl != null)
                {
					// Reloads the file name already set on the player; the FSM stays in LOAD until
					// the OnReady callback arrives.
					_mediaPlayerCtrl.Load(_mediaPlayerCtrl.m_strFileName);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateReady(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                // Checked on every update, so a pending auto-play starts as soon as the global
                // pause is lifted.
                if (_autoPlayAfterLoad == true && !_bPaused)
                {
                    SetState((int)E_STATES.PLAY);
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StatePlay(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (_mediaPlayerCtrl != null)
                {
                    _mediaPlayerCtrl.Play();

                    // Covers a first frame that was already available on entering PLAY, such as
                    // after a pause, by running the same fade-in as the first-frame callback.
                    if (_mediaPlayerCtrl.IsFirstFrameReady() == true)
                    {
                        OnVideoFirstFrameReady();
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                // An error state seen during playback is treated as the end of the video.
                if (_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
                {
                    OnEnd();
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StatePause(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (_mediaPlayerCtrl != null)
                {
                    _mediaPlayerCtrl.Pause();
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected virtual void StateEnd(E_FSM_EVENT stateEvent)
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
