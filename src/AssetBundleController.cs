/*
 * Drives a DownloadableAssetBundle through a three-state machine built on BhvFSM. It starts the
 * download, shows or hides the downloading and error objects while waiting, and moves to the use
 * state once loading has finished. Entering the use state fires the registered listeners, and a
 * listener added after that point is called at once. GetAssetBundleObject reads from the bundle's
 * asset load request and returns an object only while in the use state.
 */
using UnityEngine;

public class AssetBundleController : BhvFSM
{
	public delegate void UseAssetBundleEventHandler();

	protected enum E_STATES
	{
		BEFORE_DOWNLOAD_BUNDLE,
		DOWNLOAD_BUNDLE,
		USE_BUNDLE_ELEMENT,
	}

	public DownloadableAssetBundle downloadableAssetBundle;
	public GameObject downloading;
	public GameObject error;

	UseAssetBundleEventHandler onUseAssetBundle;

	protected AssetBundleController()
	{
		DeclareState((int)E_STATES.BEFORE_DOWNLOAD_BUNDLE, StateBeforeDownloadBundle);
		DeclareState((int)E_STATES.DOWNLOAD_BUNDLE, StateDownloadBundle);
		DeclareState((int)E_STATES.USE_BUNDLE_ELEMENT, StateUseBundleElement);

		beginState = (int)E_STATES.BEFORE_DOWNLOAD_BUNDLE;
	}

	protected override void Start()
	{
		// Start requests DOWNLOAD_BUNDLE directly instead of waiting for BEFORE_DOWNLOAD_BUNDLE's
		// update to request it.
		SetState((int)E_STATES.DOWNLOAD_BUNDLE);
	}

	public bool CanBeUsed()
	{
		if(GetState() == (int)E_STATES.USE_BUNDLE_ELEMENT)
		{
			return true;
		}

		return false;
	}

	public void  	AddOnUseAssetBundleListener(UseAssetBundleEventHandler call)
	{
		// The listener stays registered even when it is called immediately, so it also fires on
		// any later entry into USE_BUNDLE_ELEMENT.
		onUseAssetBundle += call;

		if(CanBeUsed() == true)
		{
			call();
		}
	}
	public void  	RemoveOnUseAssetBundleListener(UseAssetBundleEventHandler call)
	{
		onUseAssetBundle -= call;
	}




	public Object GetAssetBundleObject(string name, System.Type type)
	{
		// A match needs the exact runtime type and the name, so a subclass of the requested type
		// is not matched, and the first match wins. The method returns null outside the use state
		// or when nothing was loaded through an asset request, as happens with scene bundles.
		if (CanBeUsed () == true 
			&& downloadableAssetBundle != null 
			&& downloadableAssetBundle.BundleRequest != null
			&& downloadableAssetBundle.BundleRequest.allAssets != null)
		{
			for (int i = 0; i < downloadableAssetBundle.BundleRequest.allAssets.Length; ++i)
			{
				if (downloadableAssetBundle.BundleRequest.allAssets [i].GetType () == type
					&& downloadableAssetBundle.BundleRequest.allAssets[i].name == name)
				{
					return downloadableAssetBundle.BundleRequest.allAssets[i];
				}
			}
		}

		return null;
	}

	protected virtual bool IsDownloadBundleFinished()
	{
		if (downloadableAssetBundle == null || downloadableAssetBundle.IsDownloaded ())
		{
			return true;
		}
		return false;
	}
	protected virtual bool IsLoadingBundleFinished()
	{
		// A missing bundle counts as loaded, so a controller with no DownloadableAssetBundle goes
		// straight to the use state.
		if (downloadableAssetBundle == null || downloadableAssetBundle.IsLoaded ())
		{
			return true;
		}
		return false;
	}

	protected virtual void StateBeforeDownloadBundle (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			SetState((int)E_STATES.DOWNLOAD_BUNDLE);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateDownloadBundle (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// This only starts a download if the bundle is idle, because LaunchDownload ignores
			// calls made in any other state.
			if(downloadableAssetBundle)
			{
				downloadableAssetBundle.LaunchDownload ();
			}
			if(downloading != null)
			{
				downloading.SetActive(true);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// The error object follows the bundle's ERROR state on every update, so it hides again
			// once the bundle retries.
			if (error != null)
			{
				//in error?
				if (downloadableAssetBundle && downloadableAssetBundle.InError())
				{
					error.SetActive (true);
				}
				else
				{
					error.SetActive (false);
				}
			}

			// The state waits for loading, not only for downloading, so listeners find the assets
			// already loaded.
			if (IsLoadingBundleFinished())
			{
				SetState((int)E_STATES.USE_BUNDLE_ELEMENT);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:		
			if(downloading != null)
			{
				downloading.SetActive(false);
			}			
			break;
		}
	}

	protected virtual void StateUseBundleElement (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Listeners run once for each entry into this state.
			if(onUseAssetBundle != null)
			{
				onUseAssetBundle();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
