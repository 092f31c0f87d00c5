/*
 * Adds nothing to AssetBundleController and behaves exactly like it.
 */
using UnityEngine;

public class AssetBundleControllerAdditiveScene : AssetBundleController
{
	public AssetBundleControllerAdditiveScene()
	{

	}
}
