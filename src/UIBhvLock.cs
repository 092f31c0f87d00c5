/*
 * Base lock visuals driven by lock states. Locked, and disabling, stop fxUnlocked. Unlock plays
 * both effects, and Unlocked plays only fxUnlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBhvLock : MonoBehaviour 
{
	public PlayFx			fxUnlock;
	public PlayFx			fxUnlocked;

	#region Unity

	void OnDisable()
	{
		if (fxUnlocked) {
			fxUnlocked.Stop();
		}
	}
	#endregion

	public virtual void Locked()
	{
		if (fxUnlocked) {
			fxUnlocked.Stop();
		}
	}

	public virtual void Unlock()
	{
		if (fxUnlock) {
			fxUnlock.Play();
		}
		if (fxUnlocked) {
			fxUnlocked.Play();
		}
	}

	public virtual void Unlocked()
	{
		if (fxUnlocked) {
			fxUnlocked.Play();
		}
	}
}
