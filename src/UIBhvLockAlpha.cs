/*
 * Adds alpha fades to the base effects, on every active BhvInOutAlpha under this object, between
 * alphaLocked and alphaUnlocked. Which alpha counts as the "in" value depends on which is larger.
 * Locked and Unlocked jump instantly with zero duration, while Unlock animates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBhvLockAlpha : UIBhvLock 
{
	public float alphaLocked = 0.25f;
	public float alphaUnlocked = 1;

	public override void Locked()
	{
		base.Locked();

		BhvInOutAlpha[] arrays = GetComponentsInChildren<BhvInOutAlpha>();
		for(int i=0; i<arrays.Length; ++i)
		{
			// With the defaults 0.25 and 1, the else branch runs: both values are set to 0.25, so
			// going out with zero duration shows 0.25 at once.
			if(alphaLocked > alphaUnlocked)
			{
				arrays[i].gameObject.SetActive(true);
				arrays[i].valueIn = alphaLocked;
				arrays[i].GoingInDuration(0);
			}
			else
			{
				arrays[i].valueIn = alphaLocked;
				arrays[i].valueOut = alphaLocked;
				arrays[i].GoingOutDuration(0);
			}
		}
	}

	public override void Unlock()
	{
		base.Unlock();

		BhvInOutAlpha[] arrays = GetComponentsInChildren<BhvInOutAlpha>();
		// With the defaults, this animates in from 0.25 to 1. If alphaLocked were larger, it would
		// instead fade out from alphaLocked down to alphaUnlocked.
		for(int i=0; i<arrays.Length; ++i)
			if(alphaLocked > alphaUnlocked)
			{
				arrays[i].valueOut = alphaUnlocked;
				arrays[i].valueIn = alphaLocked;
				arrays[i].GoingOut();
			}
			else
			{
				arrays[i].gameObject.SetActive(true);
				arrays[i].valueOut = alphaLocked;
				arrays[i].valueIn = alphaUnlocked;
				arrays[i].GoingIn();
			}
	}

	public override void Unlocked()
	{
		base.Unlocked();

		BhvInOutAlpha[] arrays = GetComponentsInChildren<BhvInOutAlpha>();
		// The end state matches Unlock's final alpha, but it is reached with zero duration.
		for(int i=0; i<arrays.Length; ++i)
			if(alphaLocked > alphaUnlocked)
			{
				arrays[i].valueOut = alphaUnlocked;
				arrays[i].valueIn = alphaUnlocked;
				arrays[i].GoingOutDuration(0);
			}
			else
			{
				arrays[i].gameObject.SetActive(true);
				arrays[i].valueIn = alphaUnlocked;
				arrays[i].GoingInDuration(0);
			}
	}
}
