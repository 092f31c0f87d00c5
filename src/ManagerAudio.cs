/*
 * Exposes the audio mixer groups by type and fades the master mix between two snapshots. It also
 * plays UI sounds on temporary child AudioSources, which Update destroys once they stop playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class ManagerAudio : Manager
{
    /// <summary>
    /// Indexed by E_MIXER_TYPE, so the elements must follow its order.
    /// </summary>
    public AudioMixerGroup[]			m_ArrayMixer;

	public AudioMixerSnapshot			volumeDownMaster		= null;
	public AudioMixerSnapshot			volumeUpMaster			= null;
	public float						durationMasterAudioFadeUp;

	private List<AudioSource>			_listAudioSourceUI		= new List<AudioSource>();

	public enum E_MIXER_TYPE
	{
		MASTER,
		SFX,
		VOICE,
		UI,
		MUSIC
	}

	public void Update()
	{
		_UpdateListAudioSource();
	}

	public void	OnDisable()
	{
		for(int i = 0; i < _listAudioSourceUI.Count; ++i)
		{
			// Destroys every remaining UI sound object.
			Object.Destroy (_listAudioSourceUI[i].gameObject);
			_listAudioSourceUI[i] = null;
		}
		_listAudioSourceUI.Clear();
	}
		 		
    public AudioMixerGroup GetMixerByType(E_MIXER_TYPE mixerType)
    {
        int index = (int)mixerType;
        // Example: UI is 3, so a four-element array returns m_ArrayMixer[3], while a three-element
        // array returns null.
        if (index >= 0 && index < m_ArrayMixer.Length)
            return m_ArrayMixer[index];
        return null;
    }

    public void		AudioFadeUp()
    {
		if (volumeUpMaster)
			volumeUpMaster.TransitionTo(durationMasterAudioFadeUp);
    }

	public void		AudioFadeDown(float fadeTime)
    {
		if (volumeDownMaster)
			volumeDownMaster.TransitionTo(fadeTime);
    }

	public void		PlayAudioClipUI(AudioClip audioClip)
	{
		if (audioClip)
		{
			GameObject newObject = new GameObject(audioClip.name);
			DontDestroyOnLoad(newObject);
			newObject.transform.SetParent (gameObject.transform);
			AudioSource newAudioSource = newObject.AddComponent<AudioSource>();
			_listAudioSourceUI.Add(newAudioSource);
			newAudioSource.clip = audioClip;
			newAudioSource.playOnAwake = false;
			newAudioSource.outputAudioMixerGroup = GetMixerByType (E_MIXER_TYPE.UI);
			// Keeps UI sounds audible while AudioListener.pause is set.
			newAudioSource.ignoreListenerPause = true;
			newAudioSource.Play();
		}
	}

	private void	_UpdateListAudioSource()
	{
		// Finished sources are collected first and removed afterwards, because removing inside the
		// index loop would skip the following element.
		List<AudioSource> listTodestroy = new List<AudioSource>();
		for(int i = 0; i < _listAudioSourceUI.Count; ++i)
		{
			if (_listAudioSourceUI[i].isPlaying == false)
			{
				listTodestroy.Add (_listAudioSourceUI[i]);
			}
		}
		for(int i = 0; i < listTodestroy.Count; ++i)
		{
			_listAudioSourceUI.Remove (listTodestroy[i]);
			Object.DestroyImmediate (listTodestroy[i].gameObject);
		}
	}
}
