/*
 * Adds GetGameObject, which returns the bundle request's main asset as a GameObject once the use
 * state is reached.
 */
using UnityEngine;

public class AssetBundleControllerGameObject : AssetBundleController
{
	public AssetBundleControllerGameObject()
	{

	}

	public GameObject GetGameObject ()
	{
		if (GetState () == (int)E_STATES.USE_BUNDLE_ELEMENT
			&& downloadableAssetBundle != null
			&& downloadableAssetBundle.BundleRequest != null)
		{
			// The as cast yields null when the main asset is not a GameObject.
			return downloadableAssetBundle.BundleRequest.asset as GameObject;
		}
		return null;
	}

	protected override void StateUseBundleElement(E_FSM_EVENT stateEvent)
	{
		// Keep this base call so that listeners still fire on enter.
		base.StateUseBundleElement (stateEvent);

		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
