/*
 * Drives the in-app purchase and restore UI as a state machine built on BhvFSM. Buttons call
 * ButtonPurchase or ButtonRestore, which act only from IDLE, register this controller with
 * AppController's managerIAP and start the store request. ManagerIAP reports back through
 * ProcessPurchase, PurchaseFailed, RestoreFinished and RestoreFailed, and each of these is ignored
 * unless the matching in-progress state is current. Progress states open a popup, call DoPause and
 * hide the buttons. Failure states show a localized error chosen by failure reason and return to
 * IDLE once the error popup is closed, and entering IDLE or disabling the component detaches it
 * from managerIAP.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SmartLocalization.Editor;
using UnityEngine.Events;

public class InAppController : BhvFSM
{

	/// <summary>
	/// Set in the constructor, so it refers to the most recently constructed instance.
	/// </summary>
	public static InAppController	inAppController						= null;

	public UIPopup					popupError							= null;
	public LocalizedText			localizedTextError					= null;
	public UIPopup					popupPurchaseInProgress				= null;
	public UIPopup					popupRestoreInProgress				= null;

	public Button					buttonBuy							= null;
	public Button					buttonRestore						= null;
	public Transform				transformButtonBuyUnique			= null;
	public Text						textInProgress						= null;

	public LiteTrailerController	playVideoController					= null;

	/// <summary>
	/// Callback supplied by the caller of ButtonPurchase or ButtonRestore, invoked on entering
	/// either success state.
	/// </summary>
	private UnityEvent				_OnCompleteSucceed					= null;

	/// <summary>
	/// Written by PurchaseFailed or RestoreFailed before the failure state is entered, then used to
	/// look up the error text key.
	/// </summary>
	private PurchaseFailureReason	purchaseFailureReason;

	/// <summary>
	/// Kept from ButtonPurchase until PURCHASE_IN_PROGRESS sends it to the store on entry, and
	/// cleared when that state exits.
	/// </summary>
	private string					_curProductIdToPurchase;

	private InAppController() : base()
	{
		// Each enum value is registered with its handler, which receives enter, update and exit
		// events; the machine begins in IDLE.
		DeclareState((int)E_STATES.IDLE,							StateIdle);
		DeclareState((int)E_STATES.BEFORE_PURCHASE_IN_PROGRESS,		StateBeforePurchaseInProgress);
		DeclareState((int)E_STATES.PURCHASE_IN_PROGRESS,			StatePurchaseInProgress);
		DeclareState((int)E_STATES.RESTORE_IN_PROGRESS,				StateRestoreInProgress);
		DeclareState((int)E_STATES.PURCHASE_SUCCEED,				StatePurchaseSucceed);
		DeclareState((int)E_STATES.RESTORE_SUCCED,					StateRestoreSucceed);
		DeclareState((int)E_STATES.PURCHASE_FAILED,					StatePurchaseFailed);
		DeclareState((int)E_STATES.RESTORE_FAILED,					StateRestoreFailed);
		beginState = (int)E_STATES.IDLE;
		inAppController = this;
	}

	override protected void	Start()
	{
		base.Start();
		if(popupError)
			popupError.OnClose.AddListener(CloseErrorPopup);
		// Restore is only offered on iPhone and macOS players; elsewhere the buy button takes the
		// position of transformButtonBuyUnique and the restore button is hidden.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
		{
			if(buttonBuy && transformButtonBuyUnique)
			{
				buttonBuy.transform.position = transformButtonBuyUnique.position;
			}
			if(buttonRestore)
				buttonRestore.gameObject.SetActive(false);
		}
		else
		{
			if(buttonRestore)
				buttonRestore.gameObject.SetActive(true);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Detaches from managerIAP so that store callbacks arriving after disable are not
		// forwarded here.
		if (AppController.appController && AppController.appController.managerIAP)
			AppController.appController.managerIAP.SetInAppController(null);
	}

	public void			ButtonPurchase(string productId, UnityEvent onComplete)
	{
		// Requests made outside IDLE are dropped, so a second tap during a purchase does nothing.
		if (GetState() == (int)E_STATES.IDLE)
		{
			_OnCompleteSucceed = onComplete;
			_curProductIdToPurchase = productId;
			// The purchase goes through BEFORE_PURCHASE_IN_PROGRESS, which moves to
			// PURCHASE_IN_PROGRESS on its first update, rather than starting directly.
			SetState ((int)E_STATES.BEFORE_PURCHASE_IN_PROGRESS);
		}
	}

	public void			ButtonRestore(UnityEvent onComplete)
	{
		if (GetState() == (int)E_STATES.IDLE)
		{
			_OnCompleteSucceed = onComplete;
			// The state is set and this controller registered before InitiateRestore, because
			// managerIAP may call RestoreFailed straight away (non-Apple platform or no Apple
			// extension), and that call is ignored unless RESTORE_IN_PROGRESS is current.
			SetState ((int)E_STATES.RESTORE_IN_PROGRESS);
			AppController.appController.managerIAP.SetInAppController(this);
			AppController.appController.managerIAP.InitiateRestore();
		}
	}

	public void			ProcessPurchase(PurchaseEventArgs args)
	{
		// Store results are honoured only while a purchase is in progress, and the transition is
		// requested with SetStateNextUpdate rather than SetState.
		if (GetState() == (int)E_STATES.PURCHASE_IN_PROGRESS)
			SetStateNextUpdate ((int)E_STATES.PURCHASE_SUCCEED);
	}

	public void			PurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		if (GetState() == (int)E_STATES.PURCHASE_IN_PROGRESS)
		{
			purchaseFailureReason = failureReason;
			SetStateNextUpdate ((int)E_STATES.PURCHASE_FAILED);
		}
	}

	public void			RestoreFinished()
	{
		if (GetState() == (int)E_STATES.RESTORE_IN_PROGRESS)
			SetStateNextUpdate ((int)E_STATES.RESTORE_SUCCED);
	}

	public void			RestoreFailed()
	{
		if (GetState() == (int)E_STATES.RESTORE_IN_PROGRESS)
		{
			// Restore failures carry no reason, so Unknown is the key used to select the error
			// text.
			purchaseFailureReason = PurchaseFailureReason.Unknown;
			SetStateNextUpdate ((int)E_STATES.RESTORE_FAILED);
		}
	}

	private void		CloseErrorPopup()
	{
		// Hooked to popupError.OnClose in Start, so closing the error popup returns to IDLE from
		// whatever state is current.
		SetState((int)E_STATES.IDLE);
	}

	private void		_UpdateButtonAndText(bool inProgress)
	{
		if (buttonRestore)
		{
			// Example: on Android with inProgress false, restore stays hidden, buy is shown and
			// the progress text is hidden; with inProgress true, buy is hidden and the text is
			// shown.
			bool active = !inProgress;
			if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
				active = false;
			buttonRestore.gameObject.SetActive(active);
		}
		if (buttonBuy)
			buttonBuy.gameObject.SetActive(!inProgress);
		if (textInProgress)
			textInProgress.gameObject.SetActive(inProgress);
	}

	/// <summary>
	/// Values double as the integer state ids passed to DeclareState, SetState and GetState.
	/// </summary>
	private enum E_STATES
	{
		IDLE,
		BEFORE_PURCHASE_IN_PROGRESS,
		PURCHASE_IN_PROGRESS,
		RESTORE_IN_PROGRESS,
		PURCHASE_SUCCEED,
		RESTORE_SUCCED,
		PURCHASE_FAILED,
		RESTORE_FAILED
	}

	//-------------------------------------------------------
	#region StateMachine Methods

	private void 	StateIdle(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Clears managerIAP's reference so later store callbacks no longer reach this
			// controller.
			AppController.appController.managerIAP.SetInAppController(null);
			_UpdateButtonAndText(false);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	private void 	StateBeforePurchaseInProgress(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			AppController.appController.DoPause();
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// The exit handler unpauses, and the next state's entry pauses again.
			SetState ((int)E_STATES.PURCHASE_IN_PROGRESS);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			_UpdateButtonAndText(false);
			AppController.appController.UnPause();
			break;
		}
	}

	private void 	StatePurchaseInProgress(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (popupPurchaseInProgress)
				popupPurchaseInProgress.Open();
			AppController.appController.DoPause();
			_UpdateButtonAndText(true);
			// Registration must come before InitiatePurchase, since the manager can report
			// PurchaseFailed synchronously when the product is missing or purchasing is not
			// initialized.
			AppController.appController.managerIAP.SetInAppController(this);
			AppController.appController.managerIAP.InitiatePurchase(_curProductIdToPurchase);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			// Clears the product id so a later purchase needs a new ButtonPurchase.
			_curProductIdToPurchase = string.Empty;
			if (popupPurchaseInProgress)
				popupPurchaseInProgress.Close();
			_UpdateButtonAndText(false);
			AppController.appController.UnPause();
			break;
		}
	}
	private void 	StateRestoreInProgress(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (popupRestoreInProgress)
				popupRestoreInProgress.Open();
			AppController.appController.DoPause();
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			if (popupRestoreInProgress)
				popupRestoreInProgress.Close();
			AppController.appController.UnPause();
			_UpdateButtonAndText(false);
			break;
		}
	}

	private void 	StatePurchaseSucceed(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Runs the caller's completion callback and keeps the buy and restore buttons hidden.
			_OnCompleteSucceed.Invoke();
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			_UpdateButtonAndText(false);
			break;
		}
	}
	private void 	StateRestoreSucceed(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			_OnCompleteSucceed.Invoke();
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			_UpdateButtonAndText(false);
			break;
		}
	}
	private void 	StatePurchaseFailed(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			AppController.appController.DoPause();
			popupError.Open();
			// FindTextError returns null when no entry matches the reason, and the popup then
			// keeps its current text.
			ManagerIAP.PurchaseFailureTextError error = AppController.appController.managerIAP.FindTextError(purchaseFailureReason);
			if (error != null && localizedTextError != null)
			{
				localizedTextError.SetNewText(error.textLocalizedKey);
			}
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Leaves for IDLE once the popup has been closed, or on the first update when there is
			// no popup.
			if (popupError == null || popupError.isOpen == false)
				SetState((int)E_STATES.IDLE);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.UnPause();
			_UpdateButtonAndText(false);
			break;
		}
	}
	private void 	StateRestoreFailed(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			AppController.appController.DoPause();
			popupError.Open();
			// Same lookup as for a purchase failure, here with the Unknown reason set by
			// RestoreFailed.
			ManagerIAP.PurchaseFailureTextError error = AppController.appController.managerIAP.FindTextError(purchaseFailureReason);
			if (error != null && localizedTextError != null)
			{
				localizedTextError.SetNewText(error.textLocalizedKey);
			}
			_UpdateButtonAndText(true);
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (popupError == null || popupError.isOpen == false)
				SetState((int)E_STATES.IDLE);
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.UnPause();
			_UpdateButtonAndText(false);
			break;
		}
	}

	#endregion

}
