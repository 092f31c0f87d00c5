using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the menu screens: exactly one SubMenuController is current at a time, and only the one
/// previous submenu is remembered.
/// </summary>
public class MenusController : MonoBehaviour 
{
	public static MenusController  menuController;
	public SubMenuController menuRoot;


	
	protected MenusController()
	{
		// Set on construction, so the static reference holds the last MenusController created.
		menuController = this;
	}

	public SubMenuController prevSubMenu
	{
		get;
		private set;
	}

	public SubMenuController curSubMenu
	{
		get;
		private set;
	}
	
	protected virtual void OnEnable()
	{
		// Deactivates every submenu and its objects, inactive ones included, so Start always opens
		// from a clean state with no history and no current submenu.
		prevSubMenu = null;
		curSubMenu = null;
		
		// Close all submenus
		SubMenuController[] arraySubMenus = GetComponentsInChildren<SubMenuController>(true);
		foreach(SubMenuController subMenu in arraySubMenus)
		{
			subMenu.gameObject.SetActive(false);
			for(int i = 0; i < subMenu.arrayGameObjectToActivate.Length; ++i)
			{
				if(subMenu.arrayGameObjectToActivate[i].gameObject)
				{
					subMenu.arrayGameObjectToActivate[i].gameObject.SetActive(false);
				}
			}
		}
	}

	// Use this for initialization
	protected virtual void Start() 
	{
		// Subclasses pick the start screen from the previous scene; a null result falls back to
		// menuRoot.
		SubMenuController subMenuToUse = _ComputeStartSubMenuFormPrevScene(AppController.appController.managerScene.m_prevSceneType, AppController.appController.managerScene.m_prevSceneId);
		if(subMenuToUse == null)
		{
			subMenuToUse = menuRoot;
		}

		LaunchSubMenus(subMenuToUse);
	}

	public void ExitSubMenu()
	{
		if(curSubMenu != null)
		{
			curSubMenu.ExitSubMenu(prevSubMenu);
		}
	}

	public void LaunchSubMenus(SubMenuController subMenu)
	{
		// Launching the submenu that is already current does nothing.
		if(curSubMenu != subMenu)
		{
			// Close current submenu
			if(curSubMenu != null)
			{
				if(curSubMenu)
				{
					// Call transition event
					curSubMenu.TransitionOnCloseTo(subMenu);
				}
				
				curSubMenu.Close();
				curSubMenu.gameObject.SetActive(false);
			}
			
			// Set sub menus
			prevSubMenu = curSubMenu;
			curSubMenu = subMenu;
			
			if(curSubMenu)
			{
				if(!curSubMenu.gameObject.activeSelf)
				{
					curSubMenu.gameObject.SetActive(true);
				}
		
				// Avoid GoingIn not been apply to specific GO because it's top GO is disabled
				if(!curSubMenu.gameObject.activeInHierarchy)
				{
					// activeSelf alone is not enough while an ancestor is off, so every parent is
					// activated too.
					Transform[] arrayFather = curSubMenu.gameObject.GetComponentsInParent<Transform>(true);
					foreach(Transform curFather in arrayFather)
					{
						curFather.gameObject.SetActive(true);
					}
				}
			}

			// Start Disabling GO of previous sub menu
			List<GameObject> listPrevGOToDisable = new List<GameObject>();
			List<GameObject> listCurGOToEnable   = new List<GameObject>();
			if(prevSubMenu != null)
			{
				listPrevGOToDisable.AddRange(prevSubMenu.arrayGameObjectToActivate);
			}
			if(curSubMenu != null)
			{
				listCurGOToEnable.AddRange(curSubMenu.arrayGameObjectToActivate);
			}
			
			// Check if the prev menu was also in the current one if so keep it
			List<GameObject> listTmpPreview = new List<GameObject>();
			listTmpPreview.AddRange(listPrevGOToDisable);
			// Objects used by both submenus are dropped from both lists, so they stay active and
			// get no second GoingIn. The loop walks a copy because the list is edited.
			foreach(GameObject prevGO in listTmpPreview)
			{
				if(listCurGOToEnable.Contains(prevGO))
				{
					listCurGOToEnable.Remove(prevGO);
					listPrevGOToDisable.Remove(prevGO);
				}
			}

			foreach(GameObject prevGO in listPrevGOToDisable)
			{
				prevGO.SetActive(false);
			}

			// Start Starting GO of current subMenus
			foreach(GameObject curGO in listCurGOToEnable)
			{
				curGO.SetActive(true);
			}
			
			if(curSubMenu)
			{
				// Transition events fire after the objects are enabled but before GoingIn and
				// Open.
				curSubMenu.TransitionFrom(prevSubMenu);
			}
			
			// This list is empty when curSubMenu is null, so curSubMenu is never read as null
			// here.
			foreach(GameObject curGO in listCurGOToEnable)
			{
				// Launch animation if situations
				if(curSubMenu.autoFadeChildrens)
				{
					// Broadcast reaches every descendant; SendMessage reaches only the object
					// itself.
					curGO.BroadcastMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					// Special SubMenus controlling TWEEN in animation
					curGO.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
				}
			}

			if(curSubMenu)
			{
				curSubMenu.Open();
			}
		}
	}

	protected virtual SubMenuController _ComputeStartSubMenuFormPrevScene(int prevSceneType, int prevSceneId)
	{
		return menuRoot;
	}
}
