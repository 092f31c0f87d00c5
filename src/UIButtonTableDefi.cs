/*
 * Toggles one table in the parent defi sub menu and shows whether it is selected. On enable, the
 * selection visual snaps at once to the scene manager's list. On press, it animates according to
 * ButtonTableSwitch's result.
 */
using UnityEngine;

public class UIButtonTableDefi : MonoBehaviour {
	
	public int m_table;

	public BhvInOutAlpha	m_bhvInOutSelection;

	SubMenuControllerDefi _subMenuControllerDefi;

	void OnEnable () {
		_subMenuControllerDefi = GetComponentInParent<SubMenuControllerDefi> ();

		if (m_bhvInOutSelection) {
			if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Contains (m_table)) {
				m_bhvInOutSelection.GoingInDuration (0);
			} else {
				m_bhvInOutSelection.GoingOutDuration (0);
			}
		}
	}

	/// <summary>
	/// Does nothing when no parent SubMenuControllerDefi was found at enable.
	/// </summary>
	public void ButtonTableDefi() {
		if (_subMenuControllerDefi) {
			if (_subMenuControllerDefi.ButtonTableSwitch (m_table)) {
				m_bhvInOutSelection.GoingIn ();
			} else {
				m_bhvInOutSelection.GoingOut ();
			}
		}
	}
}
