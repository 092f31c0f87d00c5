/*
 * Forwards UI calls to the shared AppController instance: resetting part of the save data,
 * switching language, and pausing or resuming either the game or the audio listener. Each bool
 * setter maps true to the pause call and false to the matching resume call.
 */
using UnityEngine;

public class FunctionAppController : MonoBehaviour
{
	public FunctionAppController()
	{

	}

	public void ResetSpecificSaveData ()
	{
		// then reset the save data like the coin's count
		AppController.appController.managerSave.ResetSpecificSaveData ();
	}

	public void ChangeLanguage(string language)
	{
		//change language and fontset
		AppController.appController.managerLocalization.ChangeLanguage (language, true);
	}

	public void SetPause(bool pause)
	{
		if (pause == true)
		{
			AppController.appController.DoPause ();
		}
		else
		{
			AppController.appController.UnPause ();
		}
	}

	public void SetSoundPause(bool pause)
	{
		if (pause == true)
		{
			AppController.appController.AudioListenerDoPause ();
		}
		else
		{
			AppController.appController.AudioListenerUnPause ();
		}
	}
}
