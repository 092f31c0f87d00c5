using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DownloadableAssetBundle : BhvFSM
{
	//enum state
	private enum E_STATE
	{
		IDLE,
		DOWNLOAD,
		WAIT_LOAD,
		LOAD,
		ERROR
	};
	//value read by the client
	public string m_url;
	public string m_bundleName;

	public string m_assetName;

	public int m_Version; //bundle path's name
	public int m_cacheVersion = -1; //cache's version => negatif = no cache

	public bool autoLoad = true;

	//value read by bundle
	AssetBundle _bundle;
	AssetBundleRequest _bundleRequest;
	AsyncOperation _sceneLoad;

	string _nameAssetToLoad;

	string _error;

	
	protected DownloadableAssetBundle()
	{
		DeclareState((int)E_STATE.IDLE, StateIdle);
		DeclareState((int)E_STATE.DOWNLOAD, StateDownload);
		DeclareState((int)E_STATE.WAIT_LOAD, StateWaitLoad);
		DeclareState((int)E_STATE.LOAD, StateLoad);
		DeclareState((int)E_STATE.ERROR, StateError);

		beginState = (int)(E_STATE.IDLE);
	}
	
	public AssetBundleRequest BundleRequest
	{
		get{return _bundleRequest;}
	}

	public string Error
	{
		get{return _error;}
	}

	public void LaunchDownload()
	{
		if (GetState () == (int)E_STATE.IDLE)
		{
			SetState ((int)E_STATE.DOWNLOAD);
		}
	}

	public void Stop()
	{
		SetState ((int)E_STATE.IDLE);
	}

	
	public bool IsDownloaded()
	{
		if (_bundle != null)
		{
			return true;
		}
		return false;
	}

	public void Load(string assetName)
	{
		_nameAssetToLoad = assetName;

		SetState ((int)E_STATE.LOAD);
	}

	public bool IsLoaded()
	{
		if ((_bundleRequest != null && _bundleRequest.isDone) || (_sceneLoad != null && _sceneLoad.isDone))
		{
			return true;
		}
		return false;
	}

	
	string _ComputeUrl()
	{
		// Return the connection adress with the bundle
		string _url = m_url;
		_url += "/";
		_url += Application.productName;
		_url += "/";
		_url += m_Version;
		_url += "/";
#if UNITY_ANDROID
		string _runtimePlatform = Application.platform.ToString ();
		_runtimePlatform = "Android";
		_url += _runtimePlatform;
#elif UNITY_IPHONE
		string _runtimePlatform = Application.platform.ToString ();
		_runtimePlatform = "IOS";
		_url += _runtimePlatform;
#else
		string _runtimePlatform = Application.platform.ToString ();
		_runtimePlatform = "Android";
		_url += _runtimePlatform;
#endif
		_url += "/";
		_url += m_bundleName.ToLower ();
		return _url;
	}

	IEnumerator Download()
	{
		// Start a download of the given URL
		using (WWW www = new WWW(_ComputeUrl()))
		{
			yield return www;
			if(www == null || www.error != null || www.assetBundle == null)
			{
				if(www.error != null)
				{
					_error = "WWW download had an error:" + www.error;
				}
				else
				{
					_error = "WWW download had an error: No Asset Bundle at adress :"+www.url;
				}
				SetState ((int)E_STATE.ERROR);
			}
			else
			{
				//retrieve the result
				_bundle = www.assetBundle;

				//next State: may be UseBundle Element or WaitForLoadAssetBundle
				SetState ((int)E_STATE.WAIT_LOAD);
			}
		}
	}

	IEnumerator DownloadAndCache()
	{
		// Wait for the Caching system to be ready
		while(!Caching.ready)
			yield return null;

		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using(WWW www = WWW.LoadFromCacheOrDownload (_ComputeUrl(), m_cacheVersion))
		{
			yield return www;
			if(www.error != null || www.assetBundle == null)
			{
				_error = "WWW download had an error:" + (www.error != null ? www.error : " No Asset Bundle at adress :" + www.url);
				SetState ((int)E_STATE.ERROR);
			}
			else
			{
				//retrieve the result
				_bundle = www.assetBundle;
				//next State: may be UseBundle Element or WaitForLoadAssetBundle
				SetState ((int)E_STATE.WAIT_LOAD);
			}
		}
	}

	public bool InError()
	{
		if (GetState () == (int)E_STATE.ERROR)
		{
			return true;
		}
		return false;
	}

	IEnumerator LoadAsset(string assetName)
	{
		if (_bundle != null && _bundle.isStreamedSceneAssetBundle == false)
		{
			if (string.IsNullOrEmpty (assetName))
			{
				_bundleRequest = _bundle.LoadAllAssetsAsync<Object> ();
			}
			else
			{
				_bundleRequest = _bundle.LoadAssetAsync<Object> (assetName);
			}
			yield return _bundleRequest;
		}
		else
		{
			//additive scene
			AsyncOperation ope = SceneManager.LoadSceneAsync(m_assetName, LoadSceneMode.Additive);
			_sceneLoad = ope;
			ope.allowSceneActivation = true;
			yield return ope;
		}
	}

	void Unload()
	{
		if (_bundle)
		{
			_bundle.Unload(true);
		}
	}

	// STATES
	void StateIdle (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			//stop download
			StopAllCoroutines();
			if (_bundle)
			{
				_bundle.Unload (false);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateDownload (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			//unload bundle if needed
			if (_bundle != null)
			{
				_bundle.Unload (true);
			}

			//launch download
			if(m_cacheVersion >= 0)
			{
				StartCoroutine(DownloadAndCache());
			}
			else
			{
				StartCoroutine(Download());
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
		
	}

	void StateWaitLoad (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if(autoLoad)
			{
				SetState ((int)E_STATE.LOAD);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	void StateLoad (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			_bundleRequest = null;
			_sceneLoad = null;
			StartCoroutine (LoadAsset(_nameAssetToLoad));
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			Unload();
			break;
		}
	}

	void StateError (E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			Debug.LogWarning(_error);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if(GetTimeElapsedInCurState() > 10)
			{
				SetState ((int)E_STATE.DOWNLOAD);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
