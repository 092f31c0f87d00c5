/*
 * Switches the app language to languageId when the button is pressed.
 */
using UnityEngine;

public class UIButtonLanguage : MonoBehaviour {

	public string languageId;

	public void ButtonChangeLanguage() {
		AppController.appController.managerLocalization.ChangeLanguage (languageId, true);	
	}
}
