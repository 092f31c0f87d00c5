/*
 * Plays a clip through an AudioSource on the same object, adding one if it is missing. _Init runs
 * on enable and on every Play. It routes the source to the manager's mixer for mixerType and
 * reloads the clip from GetAudioClip, which subclasses can override.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class PlayFxSound : PlayFx
{
    public AudioClip audioClipSfx;
    public float delay;
    public ManagerAudio.E_MIXER_TYPE mixerType = ManagerAudio.E_MIXER_TYPE.SFX;

    /// <summary>
    /// Looks the component up on every access instead of caching it.
    /// </summary>
    AudioSource source
    {
        get { return GetComponent<AudioSource>(); }
    }

    protected virtual AudioClip GetAudioClip()
    {
        return audioClipSfx;
    }

    protected override void _Init()
    {
        base._Init();

        if (GetComponent<AudioSource>() == null)
        {
            this.gameObject.AddComponent<AudioSource>();
            // removed outputAudioMixerGroup UI to enable sound when game is pause
        }
        // A mixer group already set on the source is kept.
        if (GetComponent<AudioSource>().outputAudioMixerGroup == null)
        {
            GetComponent<AudioSource>().outputAudioMixerGroup = AppController.appController.managerAudio.GetMixerByType(mixerType);
        }

        if (mixerType == ManagerAudio.E_MIXER_TYPE.UI)
        {
            // Lets UI sounds keep playing while the AudioListener is paused.
            source.ignoreListenerPause = true;
        }

        source.clip = GetAudioClip();
        source.playOnAwake = false;
    }


    public override void Play ()
    {
        base.Play ();

        // delay is in seconds.
        source.PlayDelayed(delay);
    }

    public override void Stop()
    {
        base.Stop();

        source.Stop();
    }

    public override bool IsPlaying()
    {
        if (source.isPlaying)
            return true;
        else
            return base.IsPlaying();
    }

    public override bool IsEmitting()
    {
        // Not tested
        {
            // case with loop when looping is off too
            if (source.time > 0f)
                return true;
        }

        return base.IsEmitting();
    }
}
