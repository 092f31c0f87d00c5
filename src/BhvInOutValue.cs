/*
 * Drives a single float between an out value and an in value as the in/out state machine inherited
 * from BhvInOut moves through its waiting, going and settled states. Entering a going state starts
 * a tween that writes _currentValue by its property name and calls _ApplyValue on every step.
 * Entering IN or OUT snaps the value to its end point and applies it once more. Subclasses decide
 * what the float controls by overriding _ApplyValue, and _ComputeApplyValue offers the value
 * scaled by a relative reference. Only one tween is held at a time, and SetGoTween removes the
 * previous one whenever it is replaced or cleared.
 */
using UnityEngine;

public class BhvInOutValue : BhvInOut
{
    public enum E_DEFAULT_VALUE { OUT, IN, ONE, ZERO, CURRENT }

    public float valueIn = 1.0f;
    public float valueOut;

    public float durationGoingIn = 0.25f;
    public float durationGoingOut = 0.25f;

    public float durationIn = -1.0f;

    /// <summary>
    /// Picks the value RestoreDefault starts from; _ComputeDefaultValue maps each choice to a
    /// number.
    /// </summary>
    public E_DEFAULT_VALUE defaultValue = E_DEFAULT_VALUE.OUT;

    public GoUpdateType updateType;
        
    public GoEaseType easeTypeOut = GoEaseType.CubicIn;
    /// <summary>
    /// Backing storage for the cached configs; _ConfigIn and _ConfigOut build them on first use.
    /// </summary>
    protected GoTweenConfig _configOut { get; private set; }
    public GoEaseType easeTypeIn = GoEaseType.CubicOut;
    protected GoTweenConfig _configIn { get; private set; }


    /// <summary>
    /// The tweens find and write this property through the name string "_currentValue", so renaming
    /// it breaks both tweens.
    /// </summary>
    public float _currentValue { get; set; }

    /**
     *  Active values
     */
    public bool relativeToDefaultValue;

    private float _relativeValue = 0.0f;
    protected bool _relativeValueSet;
    /// <summary>
    /// Computed once on first read and then cached, so later changes to whatever
    /// _ComputeRelativeValue reads are not seen until _relativeValueSet is cleared.
    /// </summary>
    protected float _RelativeValue
    {
        get
        {
            if (!_relativeValueSet)
            {
                _relativeValue = _ComputeRelativeValue();
                _relativeValueSet = true;
            }

            return _relativeValue;
        }
    }

    protected float _defaultValue;

    private GoTween _goTween;

    /// <summary>
    /// Built once and cached, so valueIn, easeTypeIn and updateType are read only on first access
    /// and later changes do not reach this config. The tween targets valueIn as an absolute value,
    /// not an offset.
    /// </summary>
    protected GoTweenConfig _ConfigIn
    {
        get
        {
            if (_configIn == null)
            {
                _configIn = new GoTweenConfig().floatProp("_currentValue", valueIn, false);
                _configIn.setEaseType(easeTypeIn);
                _configIn.setUpdateType(updateType);
                _configIn.onComplete(t => GoingInFinished());
                _configIn.onUpdate(t => _ApplyValue());
            }

            return _configIn;
        }
    }

    /// <summary>
    /// Mirrors _ConfigIn toward valueOut, with the same caching rule; completion calls
    /// GoingOutFinished.
    /// </summary>
    protected GoTweenConfig _ConfigOut
    {
        get
        {
            if (_configOut == null)
            {
                _configOut = new GoTweenConfig().floatProp("_currentValue", valueOut, false);
                _configOut.setEaseType(easeTypeOut);
                _configOut.setUpdateType(updateType);
                _configOut.onComplete(t => GoingOutFinished());
                _configOut.onUpdate(t => _ApplyValue());
            }

            return _configOut;
        }
    }

    /// <summary>
    /// Working durations for the next transition. Temporary overrides from GoingInDuration and
    /// GoingOutDuration land here and go back to the inspector values when the matching going state
    /// exits.
    /// </summary>
    protected float curDurationGoingIn = 0.0f;
    protected float curDurationGoingOut = 0.0f;

    protected override void Awake()
    {
        curDurationGoingIn = durationGoingIn;
        curDurationGoingOut = durationGoingOut;

        base.Awake();
    }

    public override void RestoreDefault()
    {
        // The value is restored and applied first, then any running tween is removed so it cannot
        // overwrite the restored value on its next update.
        _defaultValue = _ComputeDefaultValue();
        _currentValue = _defaultValue;
        _ApplyValue();

        SetGoTween(null);

        base.RestoreDefault();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removing the tween stops it from driving _currentValue while the component is disabled.
        SetGoTween(null);
    }

    /// <summary>
    /// Runs one going-in transition with a custom duration and then restores the inspector
    /// duration. The override affects only what reads curDurationGoingIn during the GoingIn call,
    /// and nothing happens outside play mode.
    /// </summary>
    public void GoingInDuration(float value)
    {
        if (Application.isPlaying)
        {
            curDurationGoingIn = value;
            GoingIn();
            curDurationGoingIn = durationGoingIn;
        }
    }

    public virtual void GoingOutDuration(float value)
    {
        if (Application.isPlaying)
        {
            curDurationGoingOut = value;
            // Unlike GoingInDuration, the current tween is removed before GoingOut runs.
            SetGoTween(null);
            GoingOut();
            curDurationGoingOut = durationGoingOut;
        }
    }

    /// <summary>
    /// Sets and applies a value directly, without a tween; a tween that is still running writes
    /// over it on its next update.
    /// </summary>
    public void SetValue(float valueNew)
    {
        _currentValue = valueNew;
        _ApplyValue();
    }

    /**
       *  BhvInOut
       */
    public override float ComputeDurationToBeIn()
    {
        // Adds the in-transition time to the base duration, using durationGoingIn rather than any
        // temporary override.
        return base.ComputeDurationToBeIn() + durationGoingIn;
    }

	/// <summary>
	/// A zero duration or equal end values skip the tween and go straight to IN; any other
	/// duration, negative included, goes through GOING_IN. Example: duration 0.25, valueIn 1 and
	/// valueOut 0 give GOING_IN, while valueIn 1 and valueOut 1 give IN. ChooseStateGoingOut
	/// applies the same rule on the out side.
	/// </summary>
	protected override void ChooseStateGoingIn()
	{
        if(curDurationGoingIn != 0.0f)
		{
			if (valueIn == valueOut)
				SetState((int)E_STATES.IN);
			else
            	SetState((int)E_STATES.GOING_IN);
		}
        else
            SetState((int)E_STATES.IN);
	}
	
    protected override void ChooseStateGoingOut()
    {
        if(curDurationGoingOut != 0.0f)
		{
			if (valueIn == valueOut)
				SetState((int)E_STATES.OUT);
			else
            	SetState((int)E_STATES.GOING_OUT);
		}
        else
            SetState((int)E_STATES.OUT);
    }

    /// <summary>
    /// Hook for subclasses to push _currentValue onto whatever they control. It runs on each tween
    /// update and whenever the value is snapped, set or restored.
    /// </summary>
    protected virtual void _ApplyValue()
    {
    }

    /// <summary>
    /// Reference value used for relative scaling and for the CURRENT default; _RelativeValue caches
    /// it.
    /// </summary>
    protected virtual float _ComputeRelativeValue()
    {
        return valueIn;
    }

    protected virtual float _ComputeDefaultValue()
    {
        // Example: with defaultValue OUT and valueOut 0 the restored value is 0. CURRENT yields
        // _RelativeValue, which is valueIn unless overridden.
        switch (defaultValue)
        {
            case E_DEFAULT_VALUE.ONE:
                return 1.0f;
            case E_DEFAULT_VALUE.ZERO:
                return 0.0f;
            case E_DEFAULT_VALUE.OUT:
                return valueOut;
            case E_DEFAULT_VALUE.IN:
                return valueIn;
            case E_DEFAULT_VALUE.CURRENT:
                return _RelativeValue;
        }

        return 0.0f;
    }

    /// <summary>
    /// Example: _currentValue 0.5 with a relative value of 2 gives 1.0; without
    /// relativeToDefaultValue it returns 0.5.
    /// </summary>
    protected virtual float _ComputeApplyValue()
    {
        float val = _currentValue;
        if (relativeToDefaultValue)
            val *= _RelativeValue;

        return val;
    }

    /// <summary>
    /// Passing null clears the held tween; passing the tween already held keeps it running.
    /// </summary>
    protected void SetGoTween(GoTween newGoTween)
    {
        if (_goTween != newGoTween)
            Go.removeTween(_goTween);
			
		_goTween = newGoTween;
    }

    /// <summary>
    /// Reports that going in is possible whenever the value is not already at valueIn, even if the
    /// base would refuse.
    /// </summary>
    protected override bool CanGoingIn()
    {
        if (_currentValue != valueIn)
            return true;
        return base.CanGoingIn();
    }

    protected override bool CanGoingOut()
    {
        if (_currentValue != valueOut)
            return true;
        return base.CanGoingOut();
    }

    protected override void StateWaitGoingIn(E_FSM_EVENT stateEvent)
    {
        base.StateWaitGoingIn(stateEvent);
        switch (stateEvent)
        {
            // Stopping the tween during the wait holds the value where it is until GOING_IN starts
            // a new one.
            case E_FSM_EVENT.FSM_ENTER:
                {
                    //restart tween in case we have one
                    SetGoTween(null);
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

    protected override void StateGoingIn(E_FSM_EVENT stateEvent)
    {
        base.StateGoingIn(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    //restart tween in case we have one
                    if (_ConfigIn != null)
                    {
                        SetGoTween(new GoTween(this, curDurationGoingIn, _ConfigIn, null));
                        Go.addTween(_goTween);
                    }
                    else
                    {
                        Debug.LogWarning("_ConfigIn not set, check the active of the actor " + gameObject,
                            gameObject);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    // Clears the tween and drops any duration override, so the next transition
                    // uses durationGoingIn again.
                    SetGoTween(null);
                    curDurationGoingIn = durationGoingIn;
                }
                break;
        }
    }

    protected override void StateIn(E_FSM_EVENT stateEvent)
    {
        base.StateIn(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    // Snapping here guarantees the exact end value, including when
                    // ChooseStateGoingIn skipped the tween.
                    _currentValue = valueIn;
                    _ApplyValue();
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

    protected override void StateWaitGoingOut(E_FSM_EVENT stateEvent)
    {
        base.StateWaitGoingOut(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    //restart tween in case we have one
                    SetGoTween(null);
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

    protected override void StateGoingOut(E_FSM_EVENT stateEvent)
    {
        base.StateGoingOut(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    //restart tween in case we have one
                    if (_ConfigOut != null)
                    {
                        SetGoTween(new GoTween(this, curDurationGoingOut, _ConfigOut, null));
                        Go.addTween(_goTween);
                    }
                    else
                    {
                        Debug.LogWarning(
                            "_scaleConfigOut not set, check the active of the actor " + gameObject, gameObject);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    SetGoTween(null);
                    curDurationGoingOut = durationGoingOut;
                }
                break;
        }
    }

    protected override void StateOut(E_FSM_EVENT stateEvent)
    {
        base.StateOut(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    // Snaps to valueOut for the same reason as StateIn.
                    _currentValue = valueOut;
                    _ApplyValue();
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
