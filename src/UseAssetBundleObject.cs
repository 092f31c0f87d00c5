/*
 * Fetches a named object from an AssetBundleController whenever that controller becomes usable,
 * and listens only while this component is enabled. Subclasses choose the required type through
 * GetAssetBundleObjectType. They can override OnUseAssetBundle to apply the result, calling the
 * base method first.
 */
using UnityEngine;

public class UseAssetBundleObject : MonoBehaviour
{
	public AssetBundleController m_AssetBundleController;

	public string m_AssetBundleName;

	protected Object _assetBundleObject;

	protected virtual void OnEnable()
	{
		if(m_AssetBundleController)
		{
			// If the bundle is already usable, the controller calls OnUseAssetBundle right away.
			m_AssetBundleController.AddOnUseAssetBundleListener(OnUseAssetBundle);
		}
	}

	void OnDisable()
	{
		if(m_AssetBundleController)
		{
			m_AssetBundleController.RemoveOnUseAssetBundleListener(OnUseAssetBundle);
		}
	}

	protected virtual System.Type  GetAssetBundleObjectType()
	{
		return typeof(Object);
	}

	protected virtual void OnUseAssetBundle()
	{
		if(m_AssetBundleController)
		{
			// The result is null when no asset has this name and the exact requested type.
			_assetBundleObject = m_AssetBundleController.GetAssetBundleObject(m_AssetBundleName,GetAssetBundleObjectType());
		}
	}

	void Update ()
	{
	}
}
