/*
 * Drives a lock button's begin state and lock popup from the metagame manager's status for each
 * ButtonLockDesc. When the base state is not LOCKED, a locked run at the start of
 * arrayButtonLockDesc forces LOCKED, and otherwise entry 0's status picks the state. The lock
 * popup is the base one, or else the popup of the last entry in that leading locked run. Entering
 * the just-unlocked state can clear entry 0's just-unlocked flag.
 */
using System;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UIBhvButtonLockEduc04 : UIBhvButtonLock {
	[System.Serializable]
	public class ButtonLockDesc {
		public UIPopup popupLockProgression;
		public ManagerMetaGameEduc04.E_BUTTON_TYPE buttonType;
		public int buttonId = -1;
		public int buttonSubId = -1;
	}

	/// <summary>
	/// Order matters: the leading entries are read as a locked sequence, and entry 0 alone sets the
	/// unlocked state and the flag cleared on unlock.
	/// </summary>
	public ButtonLockDesc[] arrayButtonLockDesc;

	public bool	m_RemoveJustUnlockDescAfterSeen = true;

	protected override int _ComputeBeginState() {
		int index = base._ComputeBeginState ();
		if( index != (int)E_STATES.LOCKED ) {
			int idLock = _ComputeLastLockProgressionIndex();
			if( idLock >= 0 ) {
				return _ComputeStateFromButtonStatus(ManagerMetaGameEduc04.E_BUTTON_STATUS.LOCKED);
			} else {
				// With no leading lock, entry 0's status alone decides; an empty array keeps the
				// base index.
				if( arrayButtonLockDesc.Length > 0 ) {
					ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus( arrayButtonLockDesc[0].buttonType, arrayButtonLockDesc[0].buttonId, arrayButtonLockDesc[0].buttonSubId );
					return _ComputeStateFromButtonStatus(buttonStatus);
				}
			}
		}

		return index;
	}

	protected override UIPopup _ComputePopupLock() {
		UIPopup popup = null;

		if( popup == null ) {
			popup = base._ComputePopupLock ();
		}

		// Without a base popup, the popup of the last entry in the leading locked run is shown.
		if (popup == null) {
			int idLock = _ComputeLastLockProgressionIndex();
			if( idLock >= 0 ) {
				popup = arrayButtonLockDesc [idLock].popupLockProgression;
			}
		}

		return popup;
	}

	/// <summary>
	/// Walks backward, keeping the highest index of the current locked run and resetting to -1 on
	/// any other status. The result is the last index of the leading run, or -1 if entry 0 is not
	/// locked; e.g. LOCKED, LOCKED, UNLOCKED, LOCKED returns 1.
	/// </summary>
	int _ComputeLastLockProgressionIndex() {
		int idLock = -1;
		for (int i = arrayButtonLockDesc.Length; --i >= 0; ) {
			ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus( arrayButtonLockDesc[i].buttonType, arrayButtonLockDesc[i].buttonId, arrayButtonLockDesc[i].buttonSubId );
			if( buttonStatus == ManagerMetaGameEduc04.E_BUTTON_STATUS.LOCKED ) {
				if( idLock == -1 ) {
					idLock = i;
				}
			}  else {
				idLock = -1; // the last lock status must be first in array
			}
		}
		return idLock;
	}

	/// <summary>
	/// JUST_UNLOCKED maps to BEFORE_JUST_UNLOCK; every status other than LOCKED and JUST_UNLOCKED
	/// maps to UNLOCKED.
	/// </summary>
	protected int _ComputeStateFromButtonStatus(ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus) {
		switch (buttonStatus) {
		case ManagerMetaGameEduc04.E_BUTTON_STATUS.LOCKED :
			return (int)E_STATES.LOCKED;

		case ManagerMetaGameEduc04.E_BUTTON_STATUS.JUST_UNLOCKED :
			return (int)E_STATES.BEFORE_JUST_UNLOCK;
		}
		return (int)E_STATES.UNLOCKED;
	}

	/// <summary>
	/// Matches by popup reference and returns the first entry using it, or null for a null or
	/// unmatched popup.
	/// </summary>
	protected ButtonLockDesc _FindButtonLockDesc(UIPopup popupLockProgression) {
		if (popupLockProgression != null) {
			for (int i = 0; i < arrayButtonLockDesc.Length; i++) {
				if (arrayButtonLockDesc [i].popupLockProgression == popupLockProgression) {
					return arrayButtonLockDesc [i];
				}
			}
		}		
		return null;
	}

	protected override bool _CanUnlock () {
		// While this object's info popup is open, unlocking is held back.
		if (GetComponent<UIPopupInfosEduc04> () && GetComponent<UIPopupInfosEduc04> ().IsOpen ()) {
			return false;
		}
		return base._CanUnlock ();
	}

	protected override void StateJustUnlock(E_FSM_EVENT stateEvent) {
		base.StateJustUnlock (stateEvent);
		switch (stateEvent) {
		case E_FSM_EVENT.FSM_ENTER :
			// Entries beyond index 0 keep their just-unlocked flag.
			if (arrayButtonLockDesc.Length > 0 && m_RemoveJustUnlockDescAfterSeen) {
				AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc (false, arrayButtonLockDesc [0].buttonType, arrayButtonLockDesc [0].buttonId, arrayButtonLockDesc [0].buttonSubId);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE :
			break;
		case E_FSM_EVENT.FSM_EXIT :
			break;
		}
	}
}
