/*
 * On enable, fills the draw element (taken from this object if unassigned) with the metagame's
 * highest recorded challenge level, unless that value is negative.
 */
using UnityEngine;

public class BhvCupProgression : MonoBehaviour {

	public UIDrawElement uiDraw;

	void OnEnable () {
		if(uiDraw == null){
			uiDraw = GetComponent<UIDrawElement >();
		}
		if(AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.maxLevelDefi >= 0){
			uiDraw.ResetToValue(AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.maxLevelDefi);
		}
	}

	void Update () {
	
	}
}
