/*
 * When enabled, writes the current profile's user name into the first child Text; without a Text
 * or a current profile nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfilName : MonoBehaviour {

	void OnEnable () {
		Text textComp = GetComponentInChildren<Text> ();
		if (textComp != null && AppController.appController.managerProfil.GetCurProfilInfos () != null) {
			textComp.text = AppController.appController.managerProfil.GetCurProfilInfos ().userName;
		}
	}
}
