/*
 * ButtonValid passes OnValidParentControl to the assigned ParentalControl's Open, and does nothing
 * when none is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonParentControl : MonoBehaviour
{
	public ParentalControl parentConrol;

	public UnityEvent OnValidParentControl;

	public ButtonParentControl()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ButtonValid()
	{
		if (this.parentConrol)
		{
			this.parentConrol.Open(this.OnValidParentControl);
		}
	}
}
