/*
 * A submenu that opens its UIProfilEdition with a null argument when shown and reacts to any
 * create, delete, cancel or validate event from it: a valid current profile opens a child submenu,
 * otherwise it exits. Listeners are added before base.OnEnable and removed after base.OnDisable.
 */
using UnityEngine;

public class SubMenuControllerProfilFirst : SubMenuController 
{
	#region Attributes
	public UIProfilEdition profilEdition;
	
	/// <summary>
	/// Private and not serialized, so it stays 0 and a valid profile opens arraySubMenus[0].
	/// </summary>
	int subMenuAfterCreateProfil;
	#endregion
		
	#region Protected & Private methods
	protected override void OnEnable()
	{
		if(profilEdition)
		{
			profilEdition.OnCreate.AddListener(CheckToGoToNextMenu);
			profilEdition.OnDelete.AddListener(CheckToGoToNextMenu);
			profilEdition.OnCancel.AddListener(CheckToGoToNextMenu);
			profilEdition.OnValid.AddListener(CheckToGoToNextMenu);
		}
		
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		if(profilEdition)
		{
			profilEdition.OnCreate.RemoveListener(CheckToGoToNextMenu);
			profilEdition.OnDelete.RemoveListener(CheckToGoToNextMenu);
			profilEdition.OnCancel.RemoveListener(CheckToGoToNextMenu);
			profilEdition.OnValid.RemoveListener(CheckToGoToNextMenu);
		}
	}
	#endregion

	#region Public methods
	public override void Open()
	{
		base.Open();
		
		if(profilEdition)
		{
			profilEdition.Open(null);
		}
	}
	#endregion

	#region Events
	void CheckToGoToNextMenu()
	{
		if(AppController.appController.managerProfil.IsCurProfilValid())
		{
			LaunchSubMenus(subMenuAfterCreateProfil);
		}
		else
		{
			menusController.ExitSubMenu();
		}
	}	
	#endregion
}
