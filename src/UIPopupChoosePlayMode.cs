/*
 * Hands the table id to both play buttons before opening, so either one loads that table.
 */
using UnityEngine;

public class UIPopupChoosePlayMode : UIPopup {

	public UIButtonTablePlay			buttonTraining;
	public UIButtonTablePlay			buttonPlay;	

	public void Open(int tableId) {

		if (buttonTraining) {
			buttonTraining.m_table = tableId;
		}

		if (buttonPlay) {
			buttonPlay.m_table = tableId;
		}

		Open ();
	}
}
