/*
 * Button lock built on BhvFSM with four declared states. On every enable, the starting state is
 * recomputed: LOCKED when the lite lock applies, otherwise UNLOCKED. Clicks from a Button or
 * ButtonWithRenderer on the same object go to OnClick. While locked, OnClick opens a lock popup;
 * otherwise it raises eventButtonUnlock. The state handlers drive the optional UIBhvLock visuals,
 * and BEFORE_JUST_UNLOCK waits timeToWaitToUnlock seconds before entering JUST_UNLOCK.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBhvButtonLock : BhvFSM 
{
	protected enum E_STATES
	{
		LOCKED,
		BEFORE_JUST_UNLOCK,
		JUST_UNLOCK,
		UNLOCKED
	}
	
	public UIPopup				popupLockLite;
	public UIBhvLock			bhvLock;

	public string m_PopupTitleTextKey;
	public UnityEvent			eventButtonUnlock;
	public UnityEvent			OnButtonJustUnlocked;
	public float				timeToWaitToUnlock = 0.5f;
	
	
	/// <summary>
	/// Each handler is registered under its enum value as an int id, which is how SetState and
	/// GetState refer to states.
	/// </summary>
	protected UIBhvButtonLock() 
	{
		DeclareState((int)E_STATES.LOCKED, StateLocked);
		DeclareState((int)E_STATES.BEFORE_JUST_UNLOCK, StateBeforeJustUnlock);
		DeclareState((int)E_STATES.JUST_UNLOCK, StateJustUnlock);
		DeclareState((int)E_STATES.UNLOCKED, StateUnlocked);

	}

	#region Unity
    /// <summary>
    /// Click listeners are added before base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        Button button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(() =>
            {
                OnClick();
            });
        }

        ButtonWithRenderer bwr = GetComponent <ButtonWithRenderer>();
        if(bwr)
        {
            bwr.OnClick.AddListener(() =>
            {
                OnClick();
            });
        }

        base.Awake();

    }

	protected override void OnEnable ()
	{
		// Assigned before base.OnEnable, so the base class sees a value that reflects the current
		// lite status.
		beginState = _ComputeBeginState();
        base.OnEnable();
    }

	protected override void Update ()
	{	
		base.Update();
	}	
	#endregion

	/// <summary>
	/// Only LOCKED counts, so a click during BEFORE_JUST_UNLOCK or JUST_UNLOCK raises
	/// eventButtonUnlock.
	/// </summary>
	public bool IsLocked()
    {
        if (GetState() == (int)E_STATES.LOCKED)
        {
            return true;
        }
        return false;
    }

	void OnClick()
    {
        if (IsLocked())
        {
            // The popup may be null; ConfigurePopup is called before the null check and tests
            // popup itself.
            UIPopup popup = _ComputePopupLock();
            ConfigurePopup(popup);
            if (popup)
            {
                popup.Open();
            }
		}
		else
		{
			eventButtonUnlock.Invoke();
		}
	}

	virtual protected void ConfigurePopup(UIPopup popup)
    {
        // The title is set only when a key is given, and never on popupLockLite.
        if(!string.IsNullOrEmpty(m_PopupTitleTextKey) && popup && popup.m_Title && popup != popupLockLite)
        {
            popup.m_Title.SetNewText(m_PopupTitleTextKey);
        }
    }

	bool _IsLiteLocked()
	{
		// Both an assigned popupLockLite and a lite status from managerIAP are needed; without the
		// popup, the button never lite-locks.
		if (popupLockLite != null && AppController.appController.managerIAP.IsLite)
		{
			return true;
		}
		return false;
	}
	
	virtual protected UIPopup		_ComputePopupLock()
	{
        if (_IsLiteLocked())
        {
            return popupLockLite;
        }

		return null;
	}

	virtual protected int		_ComputeBeginState()
	{
		if (_IsLiteLocked())
		{
			return (int)E_STATES.LOCKED;
		}
		return (int)E_STATES.UNLOCKED;
	}

	virtual protected bool			_CanUnlock()
	{
		// The comparison is strict: with the default of 0.5, the state still waits at exactly 0.5
		// seconds and moves on at the next update past it.
		if (GetTimeElapsedInCurState() > timeToWaitToUnlock)
        {
            return true;
        }
        return false;
	}

	virtual protected void			StateLocked( E_FSM_EVENT stateEvent )
	{
		switch (stateEvent) 
		{ 
		case E_FSM_EVENT.FSM_ENTER:
			if( bhvLock )
			{
				bhvLock.Locked();
			}
			break; 
		case E_FSM_EVENT.FSM_UPDATE: 
			break; 
		case E_FSM_EVENT.FSM_EXIT: 
			break; 
		} 
	}

	virtual protected void			StateBeforeJustUnlock( E_FSM_EVENT stateEvent ) 
	{
		switch (stateEvent) 
		{ 
		case E_FSM_EVENT.FSM_ENTER: 
			if( bhvLock )
			{
				// The locked visuals stay in place during the wait that comes before unlocking.
				bhvLock.Locked();
			}
			break; 
		case E_FSM_EVENT.FSM_UPDATE: 
			if( _CanUnlock() ) 
			{ 
                SetState((int)E_STATES.JUST_UNLOCK); 
			} 
			break; 
		case E_FSM_EVENT.FSM_EXIT: 
			break; 
		}
	}

	virtual protected void			StateJustUnlock( E_FSM_EVENT stateEvent ) 
	{
		switch (stateEvent) 
		{ 
		case E_FSM_EVENT.FSM_ENTER: 
			if( bhvLock )
			{
				bhvLock.Unlock();
			}
			// Raised once, on entry, after the unlock effects start.
			OnButtonJustUnlocked.Invoke();
			break; 
		case E_FSM_EVENT.FSM_UPDATE: 
			break; 
		case E_FSM_EVENT.FSM_EXIT: 
			break; 
		}
	}

	virtual protected void			StateUnlocked( E_FSM_EVENT stateEvent ) 
	{
		switch (stateEvent) 
		{ 
		case E_FSM_EVENT.FSM_ENTER: 
			if( bhvLock )
			{
				bhvLock.Unlocked();
			}
			break; 
		case E_FSM_EVENT.FSM_UPDATE: 
			break; 
		case E_FSM_EVENT.FSM_EXIT: 
			break; 
		}
	}
}
