/*
 * Fades children in only when arriving from prevMenuToAutoFade, first broadcasting
 * GoingOutDuration 0 to them; autoFadeChildrens must be set before base.Open reads it.
 */
using SmartLocalization;
using UnityEngine;

public class SubMenuControllerMain : SubMenuController
{
	#region Attributes
	// Variables
	public SubMenuController prevMenuToAutoFade;
	#endregion
		
	#region Protected & Private methods
	
	public override void Open()
	{
		if(menusController.prevSubMenu == prevMenuToAutoFade)
		{
			gameObject.BroadcastMessage("GoingOutDuration", 0.0f, SendMessageOptions.DontRequireReceiver);
			autoFadeChildrens = true;
		}
		else
		{
			autoFadeChildrens = false;
		}
		
		base.Open();
	}
	#endregion
}
