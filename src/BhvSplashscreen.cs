/*
 * Runs the startup sequence that leads to the menu scene: an optional storage permission and
 * expansion-file download, a short wait, a splash video, then the menu load. OnEnable picks the
 * first state from three checks: whether an OBB file is used, whether write permission is granted,
 * and whether a download is still needed. A refused permission loops through a warning popup, a
 * short delay and a new request until it is accepted. Both popups send their close event to
 * ButtonValidWarning. Once the video reports finished, the menu scene is loaded with a
 * fade-to-black transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvSplashscreen : BhvFSM
{
	public float durationSplashscreen = 2.0f;

	public BhvInOut bhvFadeAlphaRalteTro;
	public BhvPlayVideo bhvPlayVideo;

	public GooglePlayDownloadObb	googlePlayDownloadObb;
	
	public UIPopup					popupWarning;
	public UIPopup					popupWarningRetry;
	
	// Permission
	private bool permissionAccepted;
	/// <summary>
	/// PermissionRequestCallback sets these flags; StateAskPermission resets both before each
	/// request and polls them on every update.
	/// </summary>
	private bool permissionRequestFinished;
	
	//-------------------------------------------------
	// FSM STATES
	//-------------------------------------------------

	private enum E_STATES
	{
		WARNING_POPUP,
		BEFORE_ASK_PERMISSION,
		ASK_PERMISSION,
		WARNING_POPUP_RETRY,
		DOWNLOAD_OBB_FILE,
		WAIT,
		SPLASH_SCREEN_RALTETRO,
		LOAD_NEXT_LEVEL,
	};

	//--------------------------------------------------

	private BhvSplashscreen() : base()
	{
		// Enregistrement des etats
		DeclareState((int)E_STATES.WARNING_POPUP, new FSMStateCall(StateWarningPopup));
		DeclareState((int)E_STATES.BEFORE_ASK_PERMISSION, new FSMStateCall(StateBeforeAskPermission));
		DeclareState((int)E_STATES.ASK_PERMISSION, new FSMStateCall(StateAskPermission));
		DeclareState((int)E_STATES.WARNING_POPUP_RETRY, new FSMStateCall(StateWarningPopupRetry));
		DeclareState((int)E_STATES.DOWNLOAD_OBB_FILE, new FSMStateCall(StateDownloadObbFile));
		DeclareState((int)E_STATES.WAIT, new FSMStateCall(StateWait));
		DeclareState((int)E_STATES.SPLASH_SCREEN_RALTETRO, new FSMStateCall(StateSplashScreenRalteTro));
		DeclareState((int)E_STATES.LOAD_NEXT_LEVEL, new FSMStateCall(StateLoadNextLevel));

		// Etat actif au lancement
		this.beginState = (int)E_STATES.WAIT;
	}

	//--------------------------------------------------

	protected override void OnEnable()
	{
		if(bhvPlayVideo)
		{
			// The video object stays inactive until the splash state activates it and starts
			// playback.
			bhvPlayVideo.gameObject.SetActive(false);
		}

		if(popupWarningRetry)
		{
			// Closing either popup moves the permission flow on through ButtonValidWarning.
			popupWarningRetry.OnClose.AddListener(ButtonValidWarning);
		}
		if(popupWarning)
		{
			popupWarning.OnClose.AddListener(ButtonValidWarning);
		}

		// No OBB goes straight to WAIT; OBB with permission downloads if still needed, otherwise
		// goes to WAIT; OBB without permission starts with the warning popup.
		if(GooglePlayDownloadObb.MustUseObbFile())
		{
			if(NoodlePermissionGranter.IsGrantedPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE))
			{
				if(GooglePlayDownloadObb.MustDownloadObbFile())
				{
					this.beginState = (int)E_STATES.DOWNLOAD_OBB_FILE;
				}
				else
				{
					this.beginState = (int)E_STATES.WAIT;
				}
			}
			else
			{
				this.beginState = (int)E_STATES.WARNING_POPUP;
			}
		}
		else
		{
			this.beginState = (int)E_STATES.WAIT;
		}		
		base.OnEnable();
	}

	//--------------------------------------------------

	protected override void Start()
	{
		base.Start();
	}

	//--------------------------------------------------

	protected override void Update()
	{
		base.Update();
	}

	private void PermissionRequestCallback(bool bValue)
	{
		// The result arrives asynchronously; the next ASK_PERMISSION update reads the flags
		// instead of acting on them here.
		permissionAccepted = bValue;
		permissionRequestFinished = true;
	}

	private void ButtonValidWarning()
	{
		// Ignored unless a warning popup state is active, so a close event at any other time does
		// not restart the flow.
		if(GetState() == (int)E_STATES.WARNING_POPUP || GetState() == (int)E_STATES.WARNING_POPUP_RETRY)
		{
			if(GetState() == (int)E_STATES.WARNING_POPUP_RETRY)
			{
				// After a refusal, Android reports no rationale to show once further requests
				// would be denied without a dialog; in that case StartWriteSettings is called with
				// the app's bundle identifier before asking again.
				if(NoodlePermissionGranter.ShouldShowRequestPermissionRationale(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE) == false)
				{
					NoodlePermissionGranter.StartWriteSettings(Application.bundleIdentifier);
				}
			}
			// Both popups lead back to a fresh permission request.
			SetState((int)E_STATES.BEFORE_ASK_PERMISSION);
		}
	}

	//--------------------------------------------------
	// FSM_STATE
	//--------------------------------------------------
	protected virtual void StateWarningPopup(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				if(popupWarning)
				{
					popupWarning.Open();
				}
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}
	protected virtual void StateBeforeAskPermission(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				// Waits 0.2 s after the popup closes before sending the request.
				if(GetTimeElapsedInCurState() > 0.2f)
				{
					SetState((int)E_STATES.ASK_PERMISSION);	
				}
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}
	protected virtual void StateAskPermission(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				// Subscribed on enter and removed on exit, so only answers that arrive while this
				// state is active are counted.
				NoodlePermissionGranter.PermissionRequestCallback += PermissionRequestCallback;
				// Both flags are reset before the request so that an earlier answer is not
				// mistaken for this one.
				permissionAccepted = false;
				permissionRequestFinished = false;
				NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				if(permissionRequestFinished)
				{
					if(permissionAccepted)
					{
						if(GooglePlayDownloadObb.MustDownloadObbFile())
						{
							SetState((int)E_STATES.DOWNLOAD_OBB_FILE);
						}
						else
						{
							SetState((int)E_STATES.WAIT);
						}
					}
					else
					{
						// A refusal opens the retry popup, and closing it leads back here through
						// BEFORE_ASK_PERMISSION.
						SetState((int)E_STATES.WARNING_POPUP_RETRY);
					}
				}						
				break;
			case E_FSM_EVENT.FSM_EXIT:
				NoodlePermissionGranter.PermissionRequestCallback -= PermissionRequestCallback;
				break;
		}
	}
	protected virtual void StateWarningPopupRetry(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				if(popupWarningRetry)
				{
					popupWarningRetry.Open();
				}
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}
	protected virtual void StateDownloadObbFile(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				if(googlePlayDownloadObb)
				{
					googlePlayDownloadObb.DownloadObbFile();
				}
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				// Retour Pause -> on relance le download
				if(googlePlayDownloadObb && googlePlayDownloadObb.downloadStarted == false)
				{
					SetState((int)E_STATES.DOWNLOAD_OBB_FILE, true);	
				}
				// Fin du download -> on passe dans le wait avant le splash screen
				else if(googlePlayDownloadObb == null || googlePlayDownloadObb.downloadFinished)
				{
					// A missing downloader is treated as finished, so the flow cannot stall in
					// this state.
					SetState((int)E_STATES.WAIT);	
					// Initialisation du Language manager après la fin du download de l'Obb
					if(AppController.appController && AppController.appController.managerLocalization)
					{
						AppController.appController.managerLocalization.InitLanguageManager();
					}
				}
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}
	protected virtual void StateWait(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				// A half-second pause before the splash starts; OnEnable can also begin here
				// directly when no OBB step is needed.
				if(GetTimeElapsedInCurState() > 0.5f)
				{
					SetState((int)E_STATES.SPLASH_SCREEN_RALTETRO);	
				}
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}
	protected virtual void StateSplashScreenRalteTro(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				// Both bhvFadeAlphaRalteTro and bhvPlayVideo must be assigned; unlike in OnEnable,
				// they are used here without a check.
				bhvFadeAlphaRalteTro.enabled = true;
				bhvFadeAlphaRalteTro.GoingIn();
				bhvPlayVideo.gameObject.SetActive(true);
				// Activating the object runs the video component's Awake (on first activation) and
				// OnEnable, so its player callbacks are attached before PlayVideo requests
				// loading.
				bhvPlayVideo.PlayVideo();
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				// PlayVideo from IDLE moves the video to LOAD, so this only turns true on END
				// (completion or error) or on a return to IDLE.
				if(bhvPlayVideo.IsFinished())
				{
					SetState((int)E_STATES.LOAD_NEXT_LEVEL);
				}

				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

	private void StateLoadNextLevel(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
			case E_FSM_EVENT.FSM_ENTER:
				// The transition type is set before the load is launched, so the menu load uses
				// the fade-to-black transition.
				AppController.appController.managerScene.SetTransitionType((int)ManagerScene.E_TRANSITION_TYPE.FADE_TO_BLACK);
				AppController.appController.LaunchLoading(-1, ManagerScene.SCENE_TAG_MENU, false, true);
				break;
			case E_FSM_EVENT.FSM_UPDATE:
				break;
			case E_FSM_EVENT.FSM_EXIT:
				break;
		}
	}

}
