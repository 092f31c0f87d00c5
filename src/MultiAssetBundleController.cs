/*
 * Stacks copies of bundle-provided GameObjects vertically under a parent, one copy per controller
 * as each controller becomes usable. It also grows the enclosing RectTransform's height to fit
 * them. Each controller slot is cleared after use, so its object is created only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiAssetBundleController : MonoBehaviour
{
	public Transform parentOfInstanciatedGameObject;
	public AssetBundleControllerGameObject[] arrayAssetBundleController;

	public float nbPixelBetweenButton;

	List<GameObject> listNewgameObject = new List<GameObject>();

	void Update ()
	{
		for (int i = 0; i < arrayAssetBundleController.Length; ++i)
		{
			if (arrayAssetBundleController[i] != null && arrayAssetBundleController[i].CanBeUsed () == true)
			{
				_CreateNewGameObject (arrayAssetBundleController [i].GetGameObject ());
				arrayAssetBundleController[i] = null;

				// GetComponentInParent also checks the parent object itself. The height is the
				// stacked size plus a margin at top and bottom. For example, two 100-high items
				// with spacing 10 give 220 + 20 = 240.
				RectTransform rect = parentOfInstanciatedGameObject.GetComponentInParent<RectTransform> ();
				Vector2 rectSize = rect.sizeDelta;
				rectSize.y = _ComputeListSize() + nbPixelBetweenButton*2;
				rect.sizeDelta = rectSize;
			}
		}
	}

	void _CreateNewGameObject (GameObject model)
	{
		GameObject newGO = Object.Instantiate (model, model.transform.position, model.transform.rotation, parentOfInstanciatedGameObject);
		newGO.SetActive (true);

		RectTransform rect = newGO.GetComponent<RectTransform> ();
		if (rect)
		{
			float listSize = _ComputeListSize ();
			float sizeButton = rect.sizeDelta.y * 0.5f;

			// Places the new item below those already stacked. For example, after one 100-high
			// item with spacing 10, a new 80-high item gets y = -110 - 40 - 10 = -160.
			float ypos = -listSize-sizeButton-nbPixelBetweenButton;
			Vector3 pos = rect.anchoredPosition3D;
			pos.y = ypos;
			rect.anchoredPosition3D = pos;
		}

		listNewgameObject.Add (newGO);
	}

	float _ComputeListSize ()
	{
		float size = 0f;
		if (listNewgameObject != null)
		{
			for (int i = 0; i < listNewgameObject.Count; ++i)
			{
				// Items without a RectTransform add neither height nor spacing.
				if (listNewgameObject [i].GetComponent<RectTransform>() != null)
				{
					size += listNewgameObject [i].GetComponent<RectTransform>().sizeDelta.y;
					size += nbPixelBetweenButton;
				}
			}
		}

		return size;
	}
}
