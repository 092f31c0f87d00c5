/*
 * Tracks the active camera, moving rendering and the AudioListener from the old camera to the new
 * one; Awake and SceneLoaded select the camera tagged MainCamera.
 */
using UnityEngine;

public class ManagerCamera : Manager
{
	public Camera	curCamera { get; protected set; }

	private ManagerCamera() : base()
	{
		curCamera = null;
	}

	public void		SetCurCamera(Camera newCamera)
	{
		if (curCamera != null)
		{
			// Cameras rendering into a texture stay enabled and only lose their listener, which
			// keeps a single listener active.
			if (curCamera.targetTexture == null)
				curCamera.enabled = false;
			AudioListener audioListener = curCamera.GetComponent<AudioListener>();
			if (audioListener)
				audioListener.enabled = false;
		}

		curCamera = newCamera;
		if (curCamera != null)
		{
			if(curCamera.gameObject.activeSelf == false)
				curCamera.gameObject.SetActive(true);
			curCamera.enabled = true;
			AudioListener audioListener = curCamera.GetComponent<AudioListener>();
			if (audioListener)
				audioListener.enabled = true;
		}
		else
			Debug.LogWarning("cur camera is null, check the MainCamera Tag");
	}

	void	Awake()
	{
		SetCurCamera(Camera.main);
	}

	// Update is called once per frame
	void	Update ()
	{
	}

	public override void	SceneLoaded()
	{
		base.SceneLoaded ();
		SetCurCamera(Camera.main);
	}
}
