/*
 * Plays one randomly chosen child effect at a time. Each Play goes through the base Play, whose
 * _Init reactivates all children and stops and clears the previous pick. It then picks a new child
 * uniformly.
 */
using System;
using UnityEngine;

public class PlayFxRandom : PlayFx
{
    public PlayFx[] arrayPlayFx;
    private PlayFx _curFxPlaying;

    protected override void _Init()
    {
        base._Init();

        for (int i = 0 ; i < arrayPlayFx.Length ; ++i)
        {
            arrayPlayFx[i].gameObject.SetActive(true);
        }

        Stop();
        _curFxPlaying = null;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Stop();
    }

    public override void Play()
    {
        base.Play();

        if (arrayPlayFx.Length > 0)
        {
            // The integer Range excludes its upper bound, so with three children the index is 0, 1
            // or 2.
            _curFxPlaying = arrayPlayFx[UnityEngine.Random.Range(0,arrayPlayFx.Length)];
        }

        // With an empty array _Init has already cleared the pick, so nothing plays.
        if (_curFxPlaying)
        {
            _curFxPlaying.Play();
        }
    }

    public override void SetRateOverTimeMultiplier(float ratio)
    {
        foreach (PlayFx playFx in arrayPlayFx)
        {
            if (playFx != null)
                playFx.SetRateOverTimeMultiplier(ratio);
        }
    }

    public override void Stop()
    {
        if(_curFxPlaying)
        {
            _curFxPlaying.Stop();
        }
    }

    public override bool IsPlaying()
    {
        if (_curFxPlaying)
            return _curFxPlaying.IsPlaying();
        else
            return base.IsPlaying();
    }

    public override bool IsEmitting()
    {
        if (_curFxPlaying)
            return _curFxPlaying.IsEmitting();
        else
            return base.IsEmitting();
    }
}
