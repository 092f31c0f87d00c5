/*
 * Switches a character between talking and standing animation while any referenced cutscene audio
 * source plays or any listed PlayFx emits. Update polls that check each frame but acts only on
 * changes, tracked by isTalking. Starting to talk fires the talk trigger, clears the stand bool
 * and turns lip sync on. Stopping sets the stand bool, clears the talk bool and turns lip sync
 * off. Enabling or disabling the component while it is talking resets only isTalking and lip sync,
 * leaving the Animator untouched.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent(typeof(BhvEyesBlinkUV))]
[RequireComponent(typeof(BhvFacialUV))]
[RequireComponent(typeof(Animator))]
public class BhvCharacterCinematic : MonoBehaviour
{
    public AudioTrack[] arrayAudioTrack;

    public PlayFx[] arrayPlayFx;

    /// <summary>
    /// These are Animator parameter names; a null or empty name skips that parameter. The talk name
    /// is fired with SetTrigger on entry and set with SetBool false on exit.
    /// </summary>
    public string triggerTalk = "Talk";
    public string triggerStand = "Stand";

    /// <summary>
    /// Set on the first frame audio or fx becomes active and cleared on the first frame none is, so
    /// each transition's animation calls happen once.
    /// </summary>
    private bool isTalking = false;

    void OnEnable()
    {
        if (isTalking)
        {
            isTalking = false;

            GetComponent<BhvFacialUV>().SetLipSync(false);
        }
    }

    void OnDisable()
    {
        if (isTalking)
        {
            isTalking = false;

            GetComponent<BhvFacialUV>().SetLipSync(false);
        }
    }

    private bool IsAudioTrackIsPlaying()
    {
        // Null tracks and null clips are skipped. The method returns at the first playing source
        // or emitting fx, so array order only affects how much gets checked.
        foreach (AudioTrack audioTrack in arrayAudioTrack)
        {
            if (audioTrack)
            {
                foreach (CinemaAudio audioClip in audioTrack.AudioClips)
                {
                    if (audioClip)
                    {

                        AudioSource source = audioClip.GetComponent<AudioSource>();

                        if (source && source.isPlaying)
                        {
                            return true;
                        }
                    }

                }
            }
        }

        foreach (PlayFx playfx in arrayPlayFx)
        {
            if (playfx && playfx.IsEmitting())
            {
                return true;
            }
        }

        return false;
    }

    void Update()
    {
        if (IsAudioTrackIsPlaying())
        {
            if (!isTalking)
            {
                isTalking = true;

                if (!string.IsNullOrEmpty(triggerTalk))
                {
                    GetComponent<Animator>().SetTrigger(triggerTalk);

                    // The stand bool is cleared on entry only when a talk trigger name is set,
                    // because this check sits inside the talk-trigger check.
                    if (!string.IsNullOrEmpty(triggerStand))
                    {
                        GetComponent<Animator>().SetBool(triggerStand, false);
                    }
                }

                GetComponent<BhvFacialUV>().SetLipSync(true);
            }
        }
        else
        {
            if (isTalking)
            {
                isTalking = false;

                if (!string.IsNullOrEmpty(triggerStand))
                {
                    GetComponent<Animator>().SetBool(triggerStand, true);
                }

                if (!string.IsNullOrEmpty(triggerTalk))
                {
                    GetComponent<Animator>().SetBool(triggerTalk, false);
                }

                GetComponent<BhvFacialUV>().SetLipSync(false);
            }
        }
    }
    
    public void EnableWithAnimation(string trigger)
    {
        // The object is activated before the trigger is set, so the call also works on a currently
        // inactive character.
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger(trigger);
    }

    public void LaunchAnimationTrigger(string trigger)
    {
        // The trigger fires only while audio or fx is active; at any other time the call does
        // nothing.
        if (IsAudioTrackIsPlaying())
        {
            GetComponent<Animator>().SetTrigger(trigger);

            if (!string.IsNullOrEmpty(triggerStand))
            {
                GetComponent<Animator>().SetBool(triggerStand, false);
            }
        }
    }
}
