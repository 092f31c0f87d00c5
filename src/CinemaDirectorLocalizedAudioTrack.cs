/*
 * Adds a LocalizedAudioClip component to each child CinemaAudio object that lacks one. When the
 * app controller and its audio manager exist, it also routes each child AudioSource that has no
 * mixer group to the VOICE mixer. ExecuteInEditMode makes this run in the editor too.
 */
using CinemaDirector;
using UnityEngine;

[ExecuteInEditMode]
public class CinemaDirectorLocalizedAudioTrack : MonoBehaviour
{
	public CinemaDirectorLocalizedAudioTrack()
	{
	}

	private void Awake()
	{
		CinemaAudio[] cinemaAudios = base.GetComponentsInChildren<CinemaAudio>();
		foreach (CinemaAudio cinemaAudio in cinemaAudios)
		{
			if (cinemaAudio.gameObject.GetComponent<LocalizedAudioClip>() == null)
			{
				cinemaAudio.gameObject.AddComponent<LocalizedAudioClip>();
			}
		}
		if (AppController.appController && AppController.appController.managerAudio)
		{
			AudioSource[] audioSources = base.GetComponentsInChildren<AudioSource>();
			for (int j = 0; j < audioSources.Length; j++)
			{
				AudioSource audioSource = audioSources[j];
				if (audioSource.outputAudioMixerGroup == null)
				{
					audioSource.outputAudioMixerGroup = AppController.appController.managerAudio.GetMixerByType(ManagerAudio.E_MIXER_TYPE.VOICE);
				}
			}
		}
	}
}
