/*
 * Before a lock popup shows, passes the matching ButtonLockDesc's buttonId to the popup's
 * table-progression config, if it has one.
 */
using UnityEngine;

public class UIBhvButtonLockEduc04PlayTable : UIBhvButtonLockEduc04 {
	
	protected override void ConfigurePopup(UIPopup popup) {
		base.ConfigurePopup (popup);

		if (popup) {
			UILockPopupTableProgressionConfig config = popup.GetComponent<UILockPopupTableProgressionConfig> ();
			if (config) {
				ButtonLockDesc buttonLockDesc = _FindButtonLockDesc (popup);
				if (buttonLockDesc != null) {
					config.ConfigurePopupWithTableId (buttonLockDesc.buttonId);	
				}
			}
		}
	}
}
