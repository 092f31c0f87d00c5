/*
 * Groups child effects and raw particle systems under one PlayFx. Init activates every child
 * object. Play runs that Init again through the base class and then plays each child, and Stop and
 * the queries fan out over both arrays.
 */
using UnityEngine;

public class PlayFxComposite : PlayFx
{
    public PlayFx[] arrayPlayFx;
    public ParticleSystem[] arrayParticleSystem;

    protected override void _Init()
    {
        base._Init();

        for (int i = 0 ; i < arrayPlayFx.Length; ++i)
        {
            arrayPlayFx[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < arrayParticleSystem.Length; ++i)
        {
            arrayParticleSystem[i].gameObject.SetActive(true);
        }
    }

    public override void Play ()
    {
        // Runs _Init first, so children disabled since the last play are reactivated before they
        // are played.
        base.Play();

        for (int i = 0; i < arrayPlayFx.Length; ++i)
        {
            arrayPlayFx[i].Play();
        }

        for (int i = 0; i < arrayParticleSystem.Length; ++i)
        {
            arrayParticleSystem[i].Play();
        }
    }

    public override void Stop ()
    {
        // Unlike Play, Stop does not call the base method.
        for (int i = 0; i < arrayPlayFx.Length; ++i)
        {
            arrayPlayFx[i].Stop();
        }

        for (int i = 0; i < arrayParticleSystem.Length; ++i)
        {
            arrayParticleSystem[i].Stop();
        }
    }

    public override bool IsPlaying()
    {
        for(int i = 0; i < arrayPlayFx.Length; ++i)
        {
            if (arrayPlayFx[i].IsPlaying())
                return true;
        }

        // Raw particle systems count as playing only while emitting, not while old particles are
        // still alive.
        for (int i = 0; i < arrayParticleSystem.Length; ++i)
        {
            if (arrayParticleSystem[i].isEmitting)
                return true;
        }

        return base.IsPlaying();
    }

    public override bool IsEmitting()
    {
        for (int i = 0; i < arrayPlayFx.Length; ++i)
        {
            if (arrayPlayFx[i].IsEmitting())
                return true;
        }

        for (int i = 0; i < arrayParticleSystem.Length; ++i)
        {
            if (arrayParticleSystem[i].isEmitting)
                return true;
        }

        return base.IsEmitting();
    }

    public override void SetRateOverTimeMultiplier(float ratio)
    {
        // Only the PlayFx children are scaled here; the raw particle systems keep their rate.
        foreach(PlayFx playFx in arrayPlayFx)
        {
            if(playFx!=null)
                playFx.SetRateOverTimeMultiplier(ratio);
        }
    }
}
