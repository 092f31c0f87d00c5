/*
 * A submenu whose exit depends on the profile: with both targets set, a valid profile goes to
 * exitSubMenu and an invalid one to exitSubMenuNoProfil; otherwise it returns to prevSubMenu.
 */
using UnityEngine;

public class SubMenuControllerProfil : SubMenuController 
{
	#region Attributes
	public SubMenuController exitSubMenuNoProfil;
	#endregion
		
	#region Public methods
	public override void ExitSubMenu(SubMenuController prevSubMenu)
	{
		
		if(exitSubMenu != null && exitSubMenuNoProfil != null)
		{
			if(AppController.appController.managerProfil.IsCurProfilValid())
			{
				menusController.LaunchSubMenus(exitSubMenu);
			}
			else
			{
				menusController.LaunchSubMenus(exitSubMenuNoProfil);
			}
		}
		else
		{
			menusController.LaunchSubMenus(prevSubMenu);
		}
	}
	#endregion
}
