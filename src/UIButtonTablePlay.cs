/*
 * On press, stores the training flag on the scene manager, then loads the scene whose id is
 * m_table through a sibling LoadPage, if present.
 */
using UnityEngine;
using SmartLocalization;

public class UIButtonTablePlay : MonoBehaviour {

	public int m_table{ get; set; }

	public bool m_Training;

	void OnEnable() {
	}

	public void ButtonTablePlay() {
		AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining = m_Training;

		if (GetComponent<LoadPage> ()) {
			GetComponent<LoadPage> ().sceneIDToLoad = m_table;
			GetComponent<LoadPage> ().ButtonLoadPage ();
		}
	}
}
