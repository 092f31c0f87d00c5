using UnityEngine;

/// <summary>
/// Shows a check (good) or a cross (wrong) mark at one of the transforms of a desc; a desc lists
/// the places for an answer of 1, 2, 3... digits.
/// </summary>
public class BhvCheckCross : MonoBehaviour
{
	[System.Serializable]
	public class CheckCrossDesc
	{
		public Transform[] arrayTransform;
	}

	public GameObject check;
	public GameObject cross;
	public CheckCrossDesc[] arrayDesc;

	/// <summary>
	/// Hides both marks.
	/// </summary>
	public void RestoreDefault()
	{
		DisappearCheckCross(true);
		DisappearCheckCross(false);
	}

	public void AppearCheckCross(bool bGood, int descIndex, int transformIndex)
	{
		gameObject.SetActive(true);
		GameObject mark = bGood ? check : cross;
		if (mark == null)
		{
			return;
		}
		if (transformIndex >= 0 && transformIndex < GetNbTransformInDesc(descIndex))
		{
			mark.transform.position = arrayDesc[descIndex].arrayTransform[transformIndex].position;
		}
		mark.SetActive(true);
		mark.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Hides the check (true) or the cross (false).
	/// </summary>
	public void DisappearCheckCross(bool bGood)
	{
		GameObject mark = bGood ? check : cross;
		if (mark)
		{
			mark.SetActive(false);
		}
	}

	public int GetNbTransformInDesc(int descIndex)
	{
		if (arrayDesc != null && descIndex >= 0 && descIndex < arrayDesc.Length && arrayDesc[descIndex].arrayTransform != null)
		{
			return arrayDesc[descIndex].arrayTransform.Length;
		}
		return 0;
	}
}
