/*
 * Base effect with empty hooks: enabling or playing reruns _Init, and the query methods return
 * false unless a subclass overrides them.
 */
using UnityEngine;

public class PlayFx : MonoBehaviour
{
    void OnEnable()
    {
        _Init();
    }

    protected virtual void OnDisable ()
    {
 
    }

    protected virtual void _Init()
    {

    }

    public virtual void Play()
    {
        _Init();
    }

    public virtual void Stop()
    {

    }

    public virtual bool IsPlaying()
    {
        return false;
    }

    public virtual bool IsEmitting()
    {
        return false;
    }

    public virtual void SetRateOverTimeMultiplier(float ratio)
    {

    }
}
