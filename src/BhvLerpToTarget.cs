/*
 * Moves, rotates and scales this object toward a captured target pose with a Go tween, through a
 * three-state machine of IDLE, LERP_TO_TARGET and FINISHED. A pose comes from a Transform, from
 * explicit values or from the DefaultTransform component, and storing it rebuilds the shared tween
 * config with only the enabled channels. _LerpToTarget then either enters LERP_TO_TARGET, where
 * the tween, optional sound and particles start, or snaps the object when the duration is not
 * positive or the pose is already reached. Tween completion calls LerpFinished, which moves to
 * FINISHED. The config is recreated on each enable with no properties, so a pose must be set after
 * enabling before a lerp has anything to animate.
 */
using UnityEngine;

[RequireComponent(typeof(DefaultTransform))]
public class BhvLerpToTarget : BhvFSM
{
    protected enum E_STATES { IDLE, LERP_TO_TARGET, FINISHED, _NB_STATES };
    public float duration = 1.0f;
    public float delayBeforeStart = 0.0f;
    public Transform target;

    public bool lerpPosition = true;
    public bool lerpRotation = true;
    public bool lerpScale = true;

    public GoEaseType easeType;

    public int nbIterations = 1;
    public GoLoopType loopType = Go.defaultLoopType;

    public bool AutoStart;

    /// <summary>
    /// Selects local or world position for targets, defaults, the tween and the reached check;
    /// rotation and scale always use local values.
    /// </summary>
    public bool localPosition;
    
    public AudioClip soundLerpIn;
    public ParticleSystem vfxMove;

    /// <summary>
    /// Duration of the current lerp. The duration overloads set it, and RestoreDefault resets it to
    /// duration.
    /// </summary>
    private float curDuration;
    private GoTween goTween;

    /// <summary>
    /// Transform the current pose came from: null after an explicit pose, and this object's own
    /// transform after a lerp to default.
    /// </summary>
    private Transform curTarget;
    /// <summary>
    /// Snapshot of the pose taken when it was set; later movement of the target transform is not
    /// followed.
    /// </summary>
    private Vector3 _targetPosition;
    private Vector3 _targetScale;
    private Quaternion _targetRotation;

    protected GoTweenConfig _transformConfig { get; private set; }

    private DefaultTransform defaultTransform;

    /// <summary>
    /// Lazily cached lookup of the DefaultTransform component.
    /// </summary>
    private DefaultTransform DefaultTransform()
    {
        if (defaultTransform == null)
            defaultTransform = GetComponent<DefaultTransform>();
        return defaultTransform;
    }

    protected BhvLerpToTarget()
    {
        DeclareState((int)E_STATES.IDLE, StateIdle);
        DeclareState((int)E_STATES.LERP_TO_TARGET, StateLerpToTarget);
        DeclareState((int)E_STATES.FINISHED, StateFinished);
    }

    protected override void OnEnable()
    {
        // Rebuilt on every enable so inspector changes to delay, ease and iterations take effect;
        // the new config holds no tween properties until a pose is set.
        curDuration = duration;
        _transformConfig = new GoTweenConfig();
        _transformConfig.setDelay(delayBeforeStart);
        _transformConfig.setEaseType(easeType);
        _transformConfig.onComplete(t => LerpFinished());
        _transformConfig.setIterations(nbIterations, loopType);

        // Assigned before base.OnEnable runs, so the start state is already in place for that
        // call.
        beginState = (int)E_STATES.IDLE;

        base.OnEnable();

        // Auto start happens only with an assigned target; otherwise the object stays in IDLE.
        if(AutoStart && target != null)
        {
            LerpToTarget();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SetGoTween(null);
    }

    protected override void Start()
    {
        base.Start();
    }

    /**
     *  Default / Current
     */
    private Vector3 GetDefaultPosition()
    {
        // Without a DefaultTransform component the defaults fall back to the origin, identity
        // rotation and unit scale.
        DefaultTransform _defaultTransform = DefaultTransform();

        Vector3 myPos = Vector3.zero;
        if (_defaultTransform)
        {
            if (localPosition)
                myPos = _defaultTransform.localPosition;
            else
                myPos = _defaultTransform.position;
        }

        return myPos;
    }

    private Quaternion GetDefaultRotation()
    {
        DefaultTransform _defaultTransform = DefaultTransform();

        if (_defaultTransform)
            return _defaultTransform.localRotation;

        return Quaternion.identity;
    }

    private Vector3 GetDefaultScale()
    {
        DefaultTransform _defaultTransform = DefaultTransform();

        if (_defaultTransform)
            return _defaultTransform.localScale;

        return Vector3.one;
    }

    protected virtual void LerpFinished()
    {
        SetState((int)E_STATES.FINISHED);
    }

    /// <summary>
    /// Same target selection as LerpToTarget, but with a one-off duration.
    /// </summary>
    public void LerpToTargetDuration(float duration)
    {
        curDuration = duration;
        if (curTarget == null || curTarget == transform)
        {
            if (target != null)
            {
                curTarget = target;
            }
            else
            {
                curTarget = transform;
            }
        }
        SetTarget(curTarget);
        _LerpToTarget();
    }

    public void LerpToTarget()
    {
        curDuration = duration;
        // Keeps a target set earlier through SetTarget. Only when none is set, or the last lerp
        // went to default, does it fall back to the target field, and to this object itself when
        // that field is empty. Example: with the field empty, the pose equals the current
        // transform, _TargetReached succeeds and the state goes straight to FINISHED.
        if (curTarget==null || curTarget==transform)
        {
            if (target!=null)
            {
                curTarget = target;
            }else
            {
                curTarget = transform;
            }
        }
		SetTarget(curTarget);
        _LerpToTarget();
    }

    public void LerpToTarget(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        curDuration = duration;
        // Clearing curTarget makes a later LerpToTarget() fall back to the target field again.
        curTarget = null;
        _SetTarget(position, rotation, scale);
        _LerpToTarget();
    }

    public void LerpToDefault()
    {
        // Ignored when the last lerp already went to default, so repeated calls do not restart it;
        // the overload with a duration always restarts.
        if (curTarget != this.transform)
        {
            curDuration = duration;
            curTarget = this.transform;
            _SetTarget(GetDefaultPosition(), GetDefaultRotation(), GetDefaultScale());

            _LerpToTarget();
        }
    }

    public void LerpToDefault(float duration)
    {
        curDuration = duration;

        curTarget = this.transform;

        _SetTarget(GetDefaultPosition(), GetDefaultRotation(), GetDefaultScale());

        _LerpToTarget();
    }

    private bool _TargetReached()
    {
        // Only enabled channels are compared. Unity's == on Quaternion and Vector3 is approximate,
        // so tiny differences still count as reached.
        if (lerpRotation == true)
        {
            if (transform.localRotation != _targetRotation)
                return false;
        }

        if (lerpScale == true)
        {
            if (transform.localScale != _targetScale)
                return false;
        }

        if(lerpPosition == true)
        {
            if(localPosition)
            {
                if (transform.localPosition != _targetPosition)
                    return false;
            }
            else
            {
                if (transform.position != _targetPosition)
                    return false;
            }
        }

        return true;
    }

        private void _LerpToTarget()
        {
            // The tween starts only for a positive duration and an unreached pose. Otherwise the
            // enabled channels are written directly and the state jumps to FINISHED, so callers
            // reach the same end state either way.
            if (curDuration > 0.0f && !_TargetReached()){
                SetState((int)E_STATES.LERP_TO_TARGET, true);
            }
                
            else
            {
                if (lerpRotation == true)
                    transform.localRotation = _targetRotation;
                if (lerpScale == true)
                    transform.localScale = _targetScale;
                if (lerpPosition == true)
                {
                    if (localPosition)
                        transform.localPosition = _targetPosition;
                    else
                        transform.position = _targetPosition;
                }


                SetState((int)E_STATES.FINISHED, true);
            }
        }

        public bool IsFinished()
        {
            if (GetState() == (int)E_STATES.FINISHED)
                return true;
            return false;
        }

        /// <summary>
        /// Fraction of the current lerp already elapsed, taken from the tween's total elapsed time.
        /// Example: 0.5 s elapsed of a 2 s lerp gives 0.25. It is 0 when no tween is held and 1
        /// when the duration is not positive.
        /// </summary>
        public float GetRatio()
        {
            if (goTween != null)
            {
                if (curDuration > 0.0f)
                {
                    return goTween.totalElapsedTime / curDuration;
                }
                else
                {
                    return 1.0f;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Captures the target's local rotation and scale plus its local or world position. A null
        /// target only clears curTarget and leaves the previous pose and config in place.
        /// </summary>
        public void SetTarget(Transform target)
        {
            curTarget = target;
            if (curTarget != null)
            {
                Vector3 position;
                Quaternion rotation = curTarget.localRotation;
                Vector3 scale = curTarget.localScale;
                if (localPosition)
                    position = curTarget.localPosition;
                else
                    position = curTarget.position;

                _SetTarget(position, rotation, scale);
            }

        }

        private void _SetTarget(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            _targetPosition = position;
            _targetRotation = rotation;
            _targetScale = scale;
            _UpdateTransformConfig();
        }

        /// <summary>
        /// Any running tween is removed before the properties change. Properties are absolute, not
        /// relative, and disabled channels are left out so the tween never touches them. When the
        /// config is null, as before the first OnEnable, only the pose is stored.
        /// </summary>
        private void _UpdateTransformConfig()
        {
            SetGoTween(null);

            if (_transformConfig != null)
            {
                _transformConfig.clearProperties();
                if (lerpScale == true)
                    _transformConfig.scale(_targetScale, false);
                if (lerpPosition == true)
                {
                    if (localPosition)
                        _transformConfig.localPosition(_targetPosition, false);
                    else
                        _transformConfig.position(_targetPosition, false);
                }
                if (lerpRotation == true)
                    _transformConfig.localRotation(_targetRotation, false);
            }
        }

        /// <summary>
        /// Reset order: base first, then the tween is removed, duration and delay go back to the
        /// inspector values, and the pose is recaptured from the target field.
        /// </summary>
        public override void RestoreDefault()
        {
            base.RestoreDefault();

            SetGoTween(null);
            curDuration = duration;
            if (_transformConfig != null)
                _transformConfig.setDelay(delayBeforeStart);

            SetTarget(target);
        }

        /**
         *  private
         */
        private void SetGoTween(GoTween newGoTween)
        {
            if (goTween != newGoTween)
                Go.removeTween(goTween);
        
                goTween = newGoTween;
            }

        /// <summary>
        /// Only stored here; the config picks it up the next time LERP_TO_TARGET is entered.
        /// </summary>
        public void SetDelayBeforeStart(float delay)
        {
            delayBeforeStart = delay;
            }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Pause and Resume act on the held tween and do nothing when none exists.
        /// </summary>
        public void Pause()
        {
            if (goTween != null)
                goTween.pause();
        }

        public void Resume()
        {
            if (goTween != null)
                goTween.play();
        }

        /**
         *  States
         */
        protected void StateIdle(E_FSM_EVENT stateEvent)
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

        protected virtual void StateLerpToTarget(E_FSM_EVENT stateEvent)
        {
            switch (stateEvent)
            {
                case E_FSM_EVENT.FSM_ENTER:
                    {
                        if (_transformConfig != null)
                        {
                            // Re-applying the delay here is what makes SetDelayBeforeStart take
                            // effect.
                            _transformConfig.setDelay(delayBeforeStart);
                        }

                        if (soundLerpIn!=null)
                        {
                            // An AudioSource is added on demand, and an unset output is routed to
                            // the SFX mixer. Playback is delayed by the same delay as the tween,
                            // so sound and motion start together.
                            if (!GetComponent<AudioSource>())
                                gameObject.AddComponent<AudioSource>();

                            if (GetComponent<AudioSource>().outputAudioMixerGroup == null)
                            {
                                GetComponent<AudioSource>().outputAudioMixerGroup =
                                    AppController.appController.managerAudio.GetMixerByType(
                                        ManagerAudio.E_MIXER_TYPE.SFX);
                            }

                            GetComponent<AudioSource>().clip = soundLerpIn;
                            GetComponent<AudioSource>().playOnAwake = false;
                            GetComponent<AudioSource>().PlayDelayed(delayBeforeStart);
                        }

                        // The tween animates this object's transform over curDuration and is held
                        // so later calls can remove, pause or query it.
                        SetGoTween(new GoTween(transform, curDuration, _transformConfig, null));
                        Go.addTween(goTween);
                        if(vfxMove)
                        {
                            vfxMove.gameObject.SetActive(true);
                            vfxMove.Play();
                        }
                    }
                    break;
                case E_FSM_EVENT.FSM_UPDATE:
                    {
                    }
                    break;
                case E_FSM_EVENT.FSM_EXIT:
                    {
                        // Particles are stopped, but their object stays active.
                        if(vfxMove)
                        {
                            vfxMove.Stop();
                        }
                    }
                    break;
            }
        }

        protected virtual void StateFinished(E_FSM_EVENT stateEvent)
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
