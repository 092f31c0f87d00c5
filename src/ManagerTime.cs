/*
 * Counts nested pause requests. DoPause raises the count and sets Time.timeScale to 0; UnPause
 * lowers it and restores 1 only once the count falls to zero or below, so two DoPause calls
 * followed by one UnPause keep time stopped. Listeners get true on each DoPause and false when the
 * count ends at or below zero, and disabling restores normal time.
 */
using UnityEngine;

public class ManagerTime : Manager
{
	private int pauseCount;

	private ManagerTime.PauseEventHandler OnChangePause;

	public ManagerTime()
	{
	}

	private void Awake()
	{
	}

	private void OnDisable()
	{
		Time.timeScale = 1f;
	}

	private void Update()
	{
	}

	public void AddOnChangePause(ManagerTime.PauseEventHandler pauseEventHandler)
	{
		this.OnChangePause += pauseEventHandler;
	}

	public void RemoveOnChangePause(ManagerTime.PauseEventHandler pauseEventHandler)
	{
		this.OnChangePause -= pauseEventHandler;
	}

	private void OnGUI()
	{
	}

	public void DoPause()
	{
		this.pauseCount++;
		if (this.pauseCount > 0)
		{
			Time.timeScale = 0f;
			if (this.OnChangePause != null)
			{
				this.OnChangePause(true);
			}
		}
	}

	public void UnPause()
	{
		this.pauseCount--;
		if (this.pauseCount <= 0)
		{
			Time.timeScale = 1f;
			if (this.OnChangePause != null)
			{
				this.OnChangePause(false);
			}
		}
	}

	public bool IsPaused()
	{
		return this.pauseCount > 0;
	}

	public delegate void PauseEventHandler(bool bPause);
}
