/*
 * Turns its GameObject off in Start, after Awake has run.
 */
using UnityEngine;

public class AutoDeactivate : MonoBehaviour
{
	public AutoDeactivate()
	{
	}

	private void Start()
	{
		base.gameObject.SetActive(false);
	}
}
