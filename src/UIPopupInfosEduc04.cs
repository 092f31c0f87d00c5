/*
 * Shows an info popup tied to one metagame button when that button is just unlocked. The begin
 * state opens it only if no other popup in arrayPopupNotUnlock is also just unlocked. Entering the
 * popup state fills the popup's text variables, opens it and can clear the flag.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UIPopupInfosEduc04 : UIPopupInfos {
	[System.Serializable]
	public class PopupInfosDesc {
		public UIPopup popup;
		public ManagerMetaGameEduc04.E_BUTTON_TYPE buttonType;
		public int buttonId = -1;
		public int buttonSubId = -1;
	}
		
	public PopupInfosDesc popupInfosDesc;

	public bool	m_RemoveJustUnlockDescAfterSeen = true;

	public UIPopupInfosEduc04[] arrayPopupNotUnlock;
		
	/// <summary>
	/// Works only from IDLE: recomputes the begin state and switches if it differs, so a later
	/// unlock can still open the popup.
	/// </summary>
	public void RestartIfJustUnlocked() {
		if( GetState () == (int)E_STATES.IDLE ) {
			int index = _ComputeBeginState();
			if( index != GetState () ) {
				SetState (index);
			}
		}
	}

	protected override int _ComputeBeginState() {
		if( GetButtonStatus() == ManagerMetaGameEduc04.E_BUTTON_STATUS.JUST_UNLOCKED ) {
			bool bAnotherJustUnlock = false;
			for (int iPopup = 0; iPopup < arrayPopupNotUnlock.Length; iPopup++) {
				// Skips itself, so the list may contain this popup.
				if( arrayPopupNotUnlock[iPopup] != this 
					&& arrayPopupNotUnlock[iPopup].GetButtonStatus() == ManagerMetaGameEduc04.E_BUTTON_STATUS.JUST_UNLOCKED) {
					bAnotherJustUnlock = true;
					break;
				}
			}

			// If another listed popup is also just unlocked, this one falls back to the base
			// state, so two such popups block each other.
			if( !bAnotherJustUnlock ) {
				return _ChooseOpenPopupState ();
			}
		}
		return base._ComputeBeginState ();
	}

	public ManagerMetaGameEduc04.E_BUTTON_STATUS GetButtonStatus() {
		ManagerMetaGameEduc04.E_BUTTON_STATUS buttonStatus = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus( popupInfosDesc.buttonType, popupInfosDesc.buttonId, popupInfosDesc.buttonSubId );
		return buttonStatus;
	}

	public bool IsOpen() {
		// Reports false when no popup is assigned.
		if (popupInfosDesc.popup && popupInfosDesc.popup.isOpen) {
			return true;
		}
		return false;
	}
		
	protected override void StatePopup(E_FSM_EVENT stateEvent) {
		base.StatePopup (stateEvent);
		switch (stateEvent) {
		case E_FSM_EVENT.FSM_ENTER :
			if (popupInfosDesc.popup) {
				// A negative buttonId leaves the texts alone. Otherwise every UITextVariable under
				// the popup gets the id as variable 0, e.g. buttonId 7 sets "7".
				if (popupInfosDesc.buttonId >= 0) {
					UITextVariable[] arrayTextVariable = popupInfosDesc.popup.GetComponentsInChildren<UITextVariable> ();
					for (int i = 0; i < arrayTextVariable.Length; i++) {
						arrayTextVariable [i].SetVariable (0, popupInfosDesc.buttonId.ToString ());
					}
				}
				popupInfosDesc.popup.Open ();
			}

			// Runs even when no popup is assigned.
			if (m_RemoveJustUnlockDescAfterSeen) {
				AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc(false, popupInfosDesc.buttonType, popupInfosDesc.buttonId, popupInfosDesc.buttonSubId);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE :
			break;
		case E_FSM_EVENT.FSM_EXIT :
			break;
		}
	}
}
