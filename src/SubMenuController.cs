/*
 * A menu screen that the parent MenusController opens and closes. Open and Close toggle an
 * attached Canvas, fade BhvInOut children in or out when autoFadeChildrens is set, and raise
 * OnOpen or OnClose. TransitionFrom and TransitionOnCloseTo fire the events of each Transition
 * whose list holds the neighbouring submenu. LaunchSubMenus(int) and ExitSubMenu send navigation
 * back through the MenusController found above this object.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class SubMenuController : BhvFSM
{
	#region Attributes
	// Variables
	public SubMenuController exitSubMenu;
	public SubMenuController[] arraySubMenus;
	
	public GameObject[] arrayGameObjectToActivate;

	public UnityEvent OnOpen;
	public UnityEvent OnClose;
	
	public Transition[] arrayTransition;
	public Transition[] arrayTransitionOnClose;
	
	[Serializable]
	public class Transition
	{
		public SubMenuController[] arraySubMenu;
		
		public UnityEvent OnTransition;
		
		/// <summary>
		/// Matches by reference, so a Transition with an empty slot also matches a null neighbour.
		/// </summary>
		public bool ContainSubMenu(SubMenuController subMenuControler)
		{
			for(int i = 0; i < arraySubMenu.Length; ++i)
			{
				if(arraySubMenu[i] == subMenuControler)
				{
					return true;
				}
			}

			return false;
		}
	}

	protected SubMenuController	curSubMenu;
	protected MenusController _menusController;

	public bool autoFadeChildrens = true;
	#endregion

	#region Protected & Private methods
	// Use this for initialization
	
	protected MenusController menusController
	{
		get
		{
			// Looks through this object and its parents; while nothing is found, the search
			// repeats on every access.
			if(_menusController == null)
			{
				_menusController = GetComponentInParent<MenusController>();
			}
			return _menusController;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
	}
	#endregion

	#region Public methods
	public virtual void Open()
	{
		Canvas canvas = GetComponent<Canvas>();
		if(canvas != null)
			canvas.enabled = true;

		if(autoFadeChildrens)
		{
			// Children on inactive objects are skipped, since includeInactive is not passed.
			BhvInOut[] arrayInOut = GetComponentsInChildren<BhvInOut>();
			foreach(BhvInOut inOutGO in arrayInOut)
			{
				inOutGO.GoingIn();
			}
		}

		OnOpen.Invoke();
        System.GC.Collect();
	}

	public void TransitionFrom(SubMenuController prevSubMenu)
	{
		for(int i = 0; i < arrayTransition.Length; ++i)
		{
			if(arrayTransition[i].ContainSubMenu(prevSubMenu))
			{
				arrayTransition[i].OnTransition.Invoke();
			}
		}
	}
	
	public void TransitionOnCloseTo(SubMenuController nextSubMenu)
	{
		for(int i = 0; i < arrayTransitionOnClose.Length; ++i)
		{
			if(arrayTransitionOnClose[i].ContainSubMenu(nextSubMenu))
			{
				arrayTransitionOnClose[i].OnTransition.Invoke();
			}
		}
	}

	public virtual void Close()
	{
		Canvas canvas = GetComponent<Canvas>();
		if(canvas != null)
			canvas.enabled = false;

		if(autoFadeChildrens)
		{
			BhvInOut[] arrayInOut = GetComponentsInChildren<BhvInOut>();
			foreach(BhvInOut inOutGO in arrayInOut)
			{
				inOutGO.GoingOut();
			}
		}
		
		OnClose.Invoke();
	}
	
	// Events
	public void LaunchSubMenus(int subMenuIndex)
	{
		// Out-of-range indices and empty slots are ignored: index 3 on a two-entry array does
		// nothing.
		if(subMenuIndex >= 0 && subMenuIndex < arraySubMenus.Length && arraySubMenus[subMenuIndex] != null)
		{
			menusController.LaunchSubMenus(arraySubMenus[subMenuIndex]);
		}
	}
	
	public virtual void ExitSubMenu(SubMenuController prevSubMenu)
	{
		// Order of preference: the configured exitSubMenu, then the submenu shown before this one,
		// then the menu root.
		if(exitSubMenu != null)
		{
			menusController.LaunchSubMenus(exitSubMenu);
		}
		else if(prevSubMenu != null)
		{
			menusController.LaunchSubMenus(prevSubMenu);
		}
		else
		{
			menusController.LaunchSubMenus(menusController.menuRoot);
		}
	}
	
	public virtual bool IsInSubMenu()
	{
		if(curSubMenu == null)
		{
			return false;
		}

		return true;
	}
	#endregion
}
