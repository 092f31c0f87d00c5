/*
 * Animates a displayed value toward a target. SetValue sets the target and picks a speed, and
 * LateUpdate steps _curDrawValue toward it each frame. _ApplyDrawValue then passes the old and new
 * values to subclasses that render them. ResetToValue jumps straight to a value and records it as
 * the default restored on each enable. The increase or decrease effects play while the drawn value
 * rises or falls.
 */
using UnityEngine;

public class UIDrawElement : MonoBehaviour
{
    public float timeMax;

    public float speedToIncreseNumber = 20;
    public PlayFx fxIncrease;
    public float speedToDecreaseNumber = 20;
    public PlayFx fxDecrease;

    protected float _curDrawValue;
    protected float _curTargetValue;
    float _curSpeedToUpdate;

    float _defaultValue;

    #region Unity
    virtual protected void Awake()
    {

    }

    virtual protected void OnEnable()
    {
        RestoreDefault();
    }

    virtual protected void RestoreDefault()
    {
        // _defaultValue starts at 0, so the first enable resets to 0 unless ResetToValue was
        // called earlier.
        ResetToValue(_defaultValue);
    }

    void LateUpdate()
    {
        float olddrawValue = _curDrawValue;
        if (_curSpeedToUpdate > 0)
        {

            // MoveTowards never overshoots, so the value lands exactly on the target.
            _curDrawValue = Mathf.MoveTowards(_curDrawValue, _curTargetValue, Time.deltaTime * _curSpeedToUpdate);
        }
        else
        {
            // A speed of zero or below makes the value snap straight to the target.
            _curDrawValue = _curTargetValue;
        }

        _ApplyDrawValue(olddrawValue, _curDrawValue);
    }
    #endregion

    public void ResetToValue(float fvalue)
    {
        _defaultValue = fvalue;
        _curDrawValue = fvalue;
        _curTargetValue = fvalue;
        _ApplyDrawValue(_curDrawValue, _curDrawValue);
    }

    public void SetValue(float fvalue)
    {
        _curTargetValue = fvalue;
        _UpdateCurSpeedFromCurAndTargetValue();
    }

    public void SetDrawValue(float fvalue)
    {
        _curDrawValue = fvalue;
        _UpdateCurSpeedFromCurAndTargetValue();
    }

    public bool IsTargetReach()
    {
        // Exact float equality works here because MoveTowards and the snap both set the target
        // value exactly.
        if (_curDrawValue == _curTargetValue)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the speed by direction, then with a positive timeMax raises it so the change
    /// finishes within timeMax seconds. For example, going from 0 to 100 at speed 20 with timeMax 2
    /// gives a time speed of 50, so it takes 2 s instead of 5.
    /// </summary>
    void _UpdateCurSpeedFromCurAndTargetValue()
    {
        float curSpeed = 0;
        if (_curDrawValue > _curTargetValue)
        {
            curSpeed = speedToDecreaseNumber;
        }
        else
        {
            curSpeed = speedToIncreseNumber;
        }
        _curSpeedToUpdate = curSpeed;
        if (_curSpeedToUpdate > 0)
        {
            float deltaValue = Mathf.Abs(_curTargetValue - _curDrawValue);
            float timeSpeed = 0;
            if (timeMax > 0)
            {
                timeSpeed = deltaValue / timeMax;
                _curSpeedToUpdate = Mathf.Max(curSpeed, timeSpeed);
            }
        }
    }

    virtual protected void _UpdateFx(float oldDrawValue, float curDrawValue)
    {
        if (fxIncrease && oldDrawValue < curDrawValue)
        {
            // The effect is started only if it is not already playing, so a rise over many frames
            // does not restart it every frame.
            if (fxIncrease.IsPlaying() == false)
            {
                fxIncrease.Play();
            }
        }
        if (fxDecrease && oldDrawValue > curDrawValue)
        {
            if (fxDecrease.IsPlaying() == false)
            {
                fxDecrease.Play();
            }
        }
    }

    virtual protected void _ApplyDrawValue(float oldDrawValue, float curDrawValue)
    {
        _UpdateFx(oldDrawValue, _curDrawValue);
    }
}
