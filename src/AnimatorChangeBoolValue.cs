/*
 * On Awake, sets the named Animator bool to value when this object has an Animator.
 */
using UnityEngine;

public class AnimatorChangeBoolValue : MonoBehaviour
{
	public string nameBool;

	public bool value = true;

	public AnimatorChangeBoolValue()
	{
	}

	private void Awake()
	{
		if (base.GetComponent<Animator>() != null)
		{
			base.GetComponent<Animator>().SetBool(this.nameBool, this.value);
		}
	}
}
