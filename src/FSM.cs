/*
 * A finite state machine that maps integer state ids to handler delegates, which receive enter,
 * update, fixed-update and exit events. Callers declare states, then request one. A request made
 * outside Update changes state at once, running exit on the old state and then enter on the new
 * one. A request made while a state is updating is deferred to the end of that Update call. Update
 * also adds the given delta to the time spent in the current state.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class FSM
{
	/// <summary>
	/// Sentinel for "no state". Entering it runs no handler, which is how Stop halts the machine.
	/// </summary>
	public static int stateInvalid = -1; 

	int		m_CurrentState; 
	int		m_RequestedState; 
	int		m_PreviousState; 

	float	m_TimeElapsedInCurState; 

	bool	m_bIsInUpdate; 
	bool	m_bForcePlayState; 

	List<FSMMethod> m_StateList;

	// constructor
	public FSM()
	{
		m_CurrentState = stateInvalid; 
		m_RequestedState = stateInvalid; 
		m_PreviousState = stateInvalid; 

		m_bIsInUpdate = false; 
		m_bForcePlayState = false; 
		m_TimeElapsedInCurState = 0.0f; 
		m_StateList = new List<FSMMethod>();
	}
	// destructor
	~FSM()
	{

	}

	public void Update(float deltaTime) 
	{
		if(m_CurrentState != stateInvalid)
		{		
			// While this flag is set, SetRequestedState only records the request, so a state never
			// exits from inside its own update handler.
			m_bIsInUpdate = true; 
			_UpdateState(deltaTime); 
			m_bIsInUpdate = false; 
		}

		// Applies any transition requested during the update or through
		// SetRequestedStateNextUpdate.
		if((m_RequestedState != m_CurrentState) || m_bForcePlayState)
			_PlayState();       
	}

	public void FixedUpdate()
	{
		if(m_CurrentState != stateInvalid)
		{
			_FixedUpdateState();
		}
	}

	public void Stop()
	{
		// A forced request to the invalid state: the current state receives its exit event and no
		// new state is entered.
		SetRequestedState(stateInvalid,true);
	}
	public int  GetState()
	{	
		return m_CurrentState; 
	}

	public int  GetRequestedState()
	{	
		return m_RequestedState; 
	}

	public int  GetPreviousState() 
	{	
		return m_PreviousState; 
	}

	public void  SetRequestedState(int state)
	{			
		SetRequestedState(state,false); 
	}
	/// <summary>
	/// With bForcePlayState set, exit and enter run even when the requested state equals the
	/// current one, which restarts that state and its timer.
	/// </summary>
	public void SetRequestedState(int state, bool bForcePlayState)
	{	
		if (!m_bIsInUpdate) {
			_SetRequestedState (state, bForcePlayState);
			_PlayState ();
		} else {
			_SetRequestedState (state, bForcePlayState);
		}
	}

	public void  SetRequestedStateNextUpdate(int state)
	{	
		_SetRequestedState(state,false); 
	}

	/// <summary>
	/// Duplicate ids are not rejected, and lookup uses the first handler declared for an id.
	/// </summary>
	public void DeclareState(int state, FSMStateCall method)
	{
		m_StateList.Add(new FSMMethod(state,method));
	}

	// management of the state functions list 
	public int GetStatesCount()
	{
		return m_StateList.Count;
	}

	// private time member access methods 
	// mostly for debugging purposes 
	public float GetTimeElapsedInCurState()
	{
		return m_TimeElapsedInCurState; 
	}

	public void RestartTimeElapsedInCurState()
	{
		m_TimeElapsedInCurState = 0.0f; 
	}

	// return the function pointer to member function corresponding to given state
	FSMStateCall _GetFunctionFromState(int state)
	{
		// Callers invoke the returned handler without checking it, so every state that is
		// requested must be declared first.
		for (int i = 0; i < GetStatesCount(); ++i)
		{
			if(m_StateList[i].GetState() == state)
			{
				return m_StateList[i].GetMethod();
			}
		}

		return null;
	}

	void _PlayState()
	{
		// true if we just changed state, we apply 
		// the Exit/Enter policy 
		if((m_RequestedState != m_CurrentState) || m_bForcePlayState) 
		{
			_Exit(); 
			_Enter(); 
		}

		// after the state playing, the play request has 
		// been handled 
		m_bForcePlayState = false; 
	}

	void _Enter()
	{	
		m_TimeElapsedInCurState = 0.0f; 
		// The previous state is set before the enter handler runs, so GetPreviousState already
		// returns the exited state inside it.
		m_PreviousState = m_CurrentState; 
		m_CurrentState = m_RequestedState; 

		// we play the new state only if exist 
		if(m_CurrentState != stateInvalid)
		{
			FSMStateCall func = _GetFunctionFromState(m_CurrentState); 
			func(E_FSM_EVENT.FSM_ENTER); 
		}
	}

	void _UpdateState(float deltaTime)
	{
		FSMStateCall func = _GetFunctionFromState(m_CurrentState); 
		func(E_FSM_EVENT.FSM_UPDATE); 
		// The timer advances after the handler runs, so the first update of a state reads 0.
		m_TimeElapsedInCurState += deltaTime; 
	}

	void _FixedUpdateState()
	{
		FSMStateCall func = _GetFunctionFromState(m_CurrentState); 
		func(E_FSM_EVENT.FSM_UPDATE_FIXED); 
	}

	void _Exit()
	{	
		if(m_CurrentState != stateInvalid)
		{
			FSMStateCall func = _GetFunctionFromState(m_CurrentState); 
			func(E_FSM_EVENT.FSM_EXIT); 
		}
	}

	void _SetRequestedState(int state, bool bForcePlayState)
	{
		m_RequestedState = state; 
		m_bForcePlayState = bForcePlayState; 
	}
}
