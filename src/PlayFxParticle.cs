/*
 * Drives one particle system and lets callers scale its emission rate relative to the rate
 * recorded at the first init.
 */
using UnityEngine;

public class PlayFxParticle : PlayFx
{
    public ParticleSystem m_ParticleSystem;
    public float delay;
    private float _defaultRateOverTimeMultiplier = -1;

    protected override void _Init()
    {
        base._Init();

        if (m_ParticleSystem)
        {
            // -1 marks that no default has been recorded yet. Every later _Init, including the one
            // inside Play, restores the recorded default and so undoes any earlier scaling.
            if (_defaultRateOverTimeMultiplier == -1)
                _defaultRateOverTimeMultiplier = m_ParticleSystem.emission.rateOverTimeMultiplier;
            else
            {
                var em = m_ParticleSystem.emission;
                em.rateOverTimeMultiplier = _defaultRateOverTimeMultiplier;
            }
        }
    }

    public override void SetRateOverTimeMultiplier (float ratio)
    {
        if(m_ParticleSystem)
        {
            var em = m_ParticleSystem.emission;
            // Scales from the recorded default, not the current value: with a default of 10, ratio
            // 0.5 gives 5, and a later ratio of 2 gives 20.
            em.rateOverTimeMultiplier = _defaultRateOverTimeMultiplier * ratio;
        }
    }

    public override void Play ()
    {
        base.Play();

        if (m_ParticleSystem)
        {
            m_ParticleSystem.Play();
        }

    }

    public override void Stop ()
    {
        base.Stop();
        
        if (m_ParticleSystem)
        {
            m_ParticleSystem.Stop();
        }
    }

    public override bool IsPlaying()
    {
        if (m_ParticleSystem)
            return m_ParticleSystem.isPlaying;
        else
            return false;
    }

    public override bool IsEmitting()
    {
        if (m_ParticleSystem)
            return m_ParticleSystem.isEmitting;
        else
            return false;
    }
}
