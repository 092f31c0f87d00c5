/*
 * Keeps the first instance alive across scene loads and destroys any later duplicate; the
 * surviving object switches itself off in Start.
 */
using System;
using UnityEngine;

public class Common : MonoBehaviour
{
	private static Common s_Common;

	public Common()
	{
	}

	private void Awake()
	{
		if (Common.s_Common == null)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			Common.s_Common = this;
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		base.gameObject.SetActive(false);
	}
}
