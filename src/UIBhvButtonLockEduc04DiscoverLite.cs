/*
 * Replaces the inherited status lookup with the fixed MENU_DISCOVER_CHIFFRE_4_LITE button. When
 * the base begin state is not LOCKED, that button's status alone decides, overriding the base
 * result. While that status is LOCKED, the lock popup is popupLockToDiscoverChiffre; otherwise it
 * is the base popup.
 */
using UnityEngine;

public class UIBhvButtonLockEduc04DiscoverLite : UIBhvButtonLockEduc04 {
	public UIPopup					popupLockToDiscoverChiffre;

	protected override int _ComputeBeginState() {
		int index = base._ComputeBeginState ();
		if (index != (int)E_STATES.LOCKED) {
			ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus( ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE_4_LITE, -1, -1);
			index = _ComputeStateFromButtonStatus (buttonStatus);
		}

		return index;
	}

	protected override UIPopup _ComputePopupLock() {
		UIPopup popup = null;

		ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus(ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE_4_LITE, -1, -1);
		if( buttonStatus == ManagerMetaGameEduc04.E_BUTTON_STATUS.LOCKED ) {
			popup = popupLockToDiscoverChiffre;
		}

		if (popup == null) { // check if table opening lock
			popup = base._ComputePopupLock ();
		}

		return popup;
	}

	protected override void StateJustUnlock(E_FSM_EVENT stateEvent) {
		base.StateJustUnlock (stateEvent);
		switch (stateEvent) {
		case E_FSM_EVENT.FSM_ENTER :
			// Runs after the base step, which may already have cleared entry 0's flag, so both
			// flags can be cleared on one entry.
			AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc( false, ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE_4_LITE, -1, -1);
			break;
		case E_FSM_EVENT.FSM_UPDATE :
			break;
		case E_FSM_EVENT.FSM_EXIT :
			break;
		}
	}
}
