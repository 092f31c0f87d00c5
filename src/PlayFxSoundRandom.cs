/*
 * Each Play re-picks uniformly among audioClipSfx, when it is set, and every entry of
 * arrayAudioClipAdd, returning null when both are empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class PlayFxSoundRandom : PlayFxSound
{
    public AudioClip[] arrayAudioClipAdd;

    protected override AudioClip GetAudioClip()
    {
        List<AudioClip> all = new List<AudioClip>();
        
        if (audioClipSfx != null)
            all.Add(audioClipSfx);

        all.AddRange(arrayAudioClipAdd);

        if (all.Count > 0)
            return all[UnityEngine.Random.Range(0, all.Count)];

        return null;
    }
}
