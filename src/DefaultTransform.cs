/*
 * Snapshots a transform's parent, scale, world and local position and rotation, plus a
 * RectTransform's anchored position, in Awake or through FillDefault. RestoreDefault writes the
 * snapshot back to its own transform or to one passed in. Restoring does nothing until a snapshot
 * exists.
 */
using UnityEngine;

public class DefaultTransform : MonoBehaviour
{
	/// <summary>
	/// Guards restores so zero-valued defaults and a null parent are never applied before a
	/// snapshot.
	/// </summary>
	private bool _bDefaultFilled;

	public DefaultTransform()
	{
	}

	public Vector3 localScale
	{
		get;
		private set;
	}

	public Vector3 position
	{
		get;
		private set;
	}

	public Vector3 localPosition
	{
		get;
		private set;
	}

	public Quaternion rotation
	{
		get;
		private set;
	}

	public Quaternion localRotation
	{
		get;
		private set;
	}

	public Vector3 anchoredPosition3D
	{
		get;
		private set;
	}

	public Transform transformParent
	{
		get;
		private set;
	}

	private void Awake()
	{
		this.FillDefault();
	}

	public void FillDefault()
	{
		this._bDefaultFilled = true;
		this.transformParent = base.transform.parent;
		this.localScale = base.transform.localScale;
		this.position = base.transform.position;
		this.localPosition = base.transform.localPosition;
		this.rotation = base.transform.rotation;
		this.localRotation = base.transform.localRotation;
		// anchoredPosition3D is captured only for UI objects; for others it keeps whatever value
		// it had.
		RectTransform component = base.GetComponent<RectTransform>();
		if (component != null)
		{
			this.anchoredPosition3D = component.anchoredPosition3D;
		}
	}

	public void RestoreDefault()
	{
		this._RestoreDefault(base.transform);
	}

	public void RestoreDefault(Transform transformToUpdate)
	{
		this._RestoreDefault(transformToUpdate);
	}

	private void _RestoreDefault(Transform transformToUpdate)
	{
		if (this._bDefaultFilled)
		{
			// The parent is set first so the local values that follow are relative to the recorded
			// parent.
			transformToUpdate.SetParent(this.transformParent);
			transformToUpdate.localScale = this.localScale;
			transformToUpdate.position = this.position;
			transformToUpdate.localPosition = this.localPosition;
			transformToUpdate.rotation = this.rotation;
			transformToUpdate.rotation = this.rotation;
			transformToUpdate.localRotation = this.localRotation;
			RectTransform component = transformToUpdate.gameObject.GetComponent<RectTransform>();
			if (component != null)
			{
				component.anchoredPosition3D = this.anchoredPosition3D;
			}
		}
	}
}
