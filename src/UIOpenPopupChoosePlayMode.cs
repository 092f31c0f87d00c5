/*
 * On press, opens the play-mode popup for the table in m_Table.
 */
using UnityEngine;

public class UIOpenPopupChoosePlayMode : MonoBehaviour {
	public UIPopupChoosePlayMode 		m_Popup;
	public int							m_Table = 1;

	public void ButtonOpenPopup() {
		if (m_Popup) {
			m_Popup.Open (m_Table);
		}
	}
}
