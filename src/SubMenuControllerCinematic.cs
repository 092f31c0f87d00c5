/*
 * A submenu that plays a CinemaDirector cutscene while open and then moves to its first child
 * submenu. The cinematic object is shown on enable and hidden on disable, and the finished handler
 * is added in Open and removed in Close.
 */
using UnityEngine;
using CinemaDirector;

public class SubMenuControllerCinematic : SubMenuController
{
	#region Attributes
	// Variables
	public BhvPlayCinematic cinematic;
	#endregion
		
	#region Protected & Private methods
	private SubMenuControllerCinematic()
	{
	}

	// Use this for initialization
    
    protected override void OnEnable()
	{
		base.OnEnable();
		
		if(cinematic != null)
		{
			cinematic.gameObject.SetActive(true);
		}
	}
	
	protected override void OnDisable()
	{
		if(cinematic != null)
		{
			cinematic.gameObject.SetActive(false);
		}
	}
	
	public override void Open()
	{
		base.Open();
		
		if(cinematic != null)
		{
			cinematic.cinematicHandlerFinished += CutsceneFinished;
			cinematic.Play();
		}
        
	}
	
	public override void Close()
	{
		base.Close();
		
		if(cinematic != null)
		{
			cinematic.cinematicHandlerFinished -= CutsceneFinished;
			cinematic.Stop();
		}
	}
	
	protected override void Update()
	{
		base.Update();
	}
	#endregion

	#region Events
	void CutsceneFinished(object sender, CutsceneEventArgs e)
	{
		// Skips a finish that arrives after this object was deactivated; otherwise opens
		// arraySubMenus[0].
		if(gameObject.activeSelf)
		{
			LaunchSubMenus(0);
		}
	}
	
	#endregion
}
