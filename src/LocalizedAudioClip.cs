/*
 * Swaps the clip on an AudioSource or PlayFxSound for the version in the current language, loading
 * it from Resources. The path is built by replacing the first two characters of the default path
 * with the current language code. When a CinemaDirector audio item is present, its timing is
 * resized to the new clip. The work runs in OnEnable during play mode only, and it reloads only
 * when the built path changes.
 */
using CinemaDirector;
using UnityEngine;

[ExecuteInEditMode]
public class LocalizedAudioClip : MonoBehaviour
{
    [ReadOnly]
    public string pathAudioClipDefault;
    [ReadOnly]
    public string pathAudioClipCurrent;

    private AudioClip _curAudioClip;
    private string _curPathAudioClip = string.Empty;

    /// <summary>
    /// The AudioSource clip takes priority, and the PlayFxSound clip is used only when the first is
    /// absent.
    /// </summary>
    private AudioClip GetAudioClip()
    {
        AudioSource component = base.GetComponent<AudioSource>();
        if ((component != null) && (component.clip != null))
        {
            return component.clip;
        }
        PlayFxSound sound = base.GetComponent<PlayFxSound>();
        if ((sound != null) && (sound.audioClipSfx != null))
        {
            return sound.audioClipSfx;
        }
        return null;
    }

    /// <summary>
    /// Only slots that already hold a clip are replaced, so an empty AudioSource or PlayFxSound
    /// stays empty. When both hold clips, both are updated.
    /// </summary>
    private void ApplyNewAudioClip(AudioClip newClip)
    {
        AudioSource component = base.GetComponent<AudioSource>();
        if ((component != null) && (component.clip != null))
        {
            component.clip = newClip;
        }
        PlayFxSound sound = base.GetComponent<PlayFxSound>();
        if ((sound != null) && (sound.audioClipSfx != null))
        {
            sound.audioClipSfx = newClip;
        }
        if (newClip != null)
        {
            CinemaDirector.CinemaAudio item = base.GetComponent<CinemaDirector.CinemaAudio>();
            if (item)
            {
                // The out time is shifted to match the new length, so the cue ends exactly when
                // the clip does.
                item.Duration = newClip.length;
                item.OutTime = item.InTime + newClip.length;
            }
        }
    }

    private void Awake()
    {
        this._UpdatePath();
    }

    private void Update()
    {
        this._UpdatePath();
    }

    private void _UpdatePath()
    {
    }

    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            // Removes two characters from the start of the default path and puts the current code
            // in their place. "en/Voice/intro" with code "fr" becomes "fr/Voice/intro". The
            // default path must be at least two characters long.
            this.pathAudioClipCurrent = this.pathAudioClipDefault.Remove(0, 2);
            this.pathAudioClipCurrent = this.pathAudioClipCurrent.Insert(0, AppController.appController.managerLocalization.GetCurLanguageCode());
            // The cached path prevents a reload when the component is re-enabled under the same
            // language.
            if (string.IsNullOrEmpty(this._curPathAudioClip) || (this.pathAudioClipCurrent != this._curPathAudioClip))
            {
                this._curPathAudioClip = this.pathAudioClipCurrent;
                AudioClip newClip = Resources.Load(this.pathAudioClipCurrent) as AudioClip;
                // A missing clip leaves the slots filled, so a later language can still replace it.
                if (newClip != null)
                {
                    this.ApplyNewAudioClip(newClip);
                }
            }
        }
    }
}
