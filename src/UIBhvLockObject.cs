/*
 * Swaps two optional objects to match the lock state. Locked shows only objectLock, and Unlocked
 * shows only objectUnlock. Unlock activates both, then sends them GoingOut and GoingIn so they can
 * transition together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBhvLockObject : UIBhvLock 
{
	public GameObject		objectLock;
	public GameObject		objectUnlock;

	public override void Locked()
	{
		base.Locked();
		if(objectLock)
		{
			objectLock.SetActive(true);
		}
		if(objectUnlock)
		{
			objectUnlock.SetActive(false);
		}
	}

	public override void Unlock()
	{
		base.Unlock();
		if( fxUnlock )
		{
			fxUnlock.Play();
		}
		if(objectLock)
		{
			objectLock.SetActive(true);
			// DontRequireReceiver means an object with no GoingOut handler is skipped without an
			// error.
			objectLock.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
		}
		if(objectUnlock)
		{
			objectUnlock.SetActive(true);
			objectUnlock.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override void Unlocked()
	{
		base.Unlocked();
		if(objectLock)
		{
			objectLock.SetActive(false);
		}
		if(objectUnlock)
		{
			objectUnlock.SetActive(true);
		}

	}
}
