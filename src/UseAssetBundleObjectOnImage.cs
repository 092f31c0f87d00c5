/*
 * Puts the sprite with the configured name from the bundle onto an Image. When no Image is set, it
 * uses the one on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseAssetBundleObjectOnImage : UseAssetBundleObject
{
	public Image m_Image;

	protected override void OnEnable ()
	{
		if(m_Image == null)
		{
			m_Image = GetComponent<Image>();
		}
		// The Image is resolved before registering, because registering may call OnUseAssetBundle
		// immediately.
		base.OnEnable ();
	}

	protected override System.Type GetAssetBundleObjectType()
	{
		return typeof(Sprite);
	}

	protected override void OnUseAssetBundle()
	{
		base.OnUseAssetBundle ();
		if(m_Image)
		{
			// When no sprite was found this assigns null, which clears the image's sprite.
			m_Image.sprite = _assetBundleObject as Sprite;
		}
	}
}
