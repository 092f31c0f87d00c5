/*
 * Binds the popup's validate button to launching the sub menu for one table.
 * ConfigurePopupWithTableId adds the listener, and disabling removes it and allows a new binding.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILockPopupTableProgressionConfig : MonoBehaviour {
	public SubMenuController 	subMenuToLaunch;
	public Button				buttonValid;

	int 						tableListener = -1;
	UnityAction					_listenerValid;

	void OnDisable() {
		if (buttonValid && _listenerValid != null) {
			buttonValid.onClick.RemoveListener (_listenerValid);
			_listenerValid = null;
		}
		tableListener = -1;
	}

	public void ConfigurePopupWithTableId(int table) {
		// tableListener -1 marks no binding, so repeated calls before a disable are ignored.
		if( buttonValid && tableListener == -1 ) {
			tableListener = table-1; // buttonId is between 1 and 9 => SubMenuControllerEduc04 need index from 0 to 8
			_listenerValid = delegate() {
				subMenuToLaunch.LaunchSubMenus(tableListener);
			};
			buttonValid.onClick.AddListener (_listenerValid);
		}
	}

}
