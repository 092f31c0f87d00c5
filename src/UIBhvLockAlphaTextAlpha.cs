/*
 * Gives one Text, which is found among the children when not assigned, its own alpha. It does this
 * by setting valueIn on that Text's BhvInOutAlpha: alphaTextLocked when locked, and alphaUnlocked
 * when unlocking or unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBhvLockAlphaTextAlpha : UIBhvLockAlpha 
{
	public Text textToLock;
	public float alphaTextLocked = 0.25f;

	void Awake()
	{
		if (textToLock == null)
		{
			textToLock = GetComponentInChildren<Text>();
		}
	}

	#region UIBhvLock
	public override void Locked()
	{
		// This runs after the base pass, which may already have set the same component, so
		// alphaTextLocked takes precedence. Here valueIn is only stored; no fade is started.
		base.Locked();
		if (textToLock && textToLock.GetComponent<BhvInOutAlpha>())
		{
			textToLock.GetComponent<BhvInOutAlpha>().valueIn = alphaTextLocked;
		}
	}
	
	public override void Unlock()
	{
		base.Unlock();
		if (textToLock && textToLock.GetComponent<BhvInOutAlpha>())
		{
			textToLock.GetComponent<BhvInOutAlpha>().valueIn = alphaUnlocked;
			// Unlike Locked and Unlocked, unlocking also starts the fade in.
			textToLock.GetComponent<BhvInOutAlpha>().GoingIn();
		}
	}

	public override void Unlocked()
	{
		base.Unlocked();
		if (textToLock && textToLock.GetComponent<BhvInOutAlpha>())
		{
			textToLock.GetComponent<BhvInOutAlpha>().valueIn = alphaUnlocked;
		}
	}
	#endregion
}
