/*
 * The object moves toward targetPosition's position and local rotation, using BhvMove's speed and
 * stopping rules. It begins in STAND unless autoStart is set. A positive delay passes first
 * through WAIT_TO_MOVE. On arrival it either snaps to the target and stands, or jumps back to its
 * DefaultTransform pose and keeps moving. IsFinished is true only in STAND.
 */
using UnityEngine;

public class BhvMoveToTarget : BhvMove
{
	public Transform targetPosition;
	public float delay = 0.0f;
	public bool autoStart = false;
	public bool restartAtTarget = false;

	protected enum E_STATES
	{
		STAND = 0,			// We do nothing.
		WAIT_TO_MOVE,		// We wait after eventual target loading.
		MOVE,				// We head to a given target.

		_NB_STATES,
	};

	public BhvMoveToTarget()
	{
		DeclareState( (int) E_STATES.STAND, StateStand );
		DeclareState( (int) E_STATES.WAIT_TO_MOVE, StateWaitToMove );
		DeclareState( (int) E_STATES.MOVE, StateMove );
		beginState = (int) E_STATES.STAND;
	}

	protected override void OnEnable()
	{
		// The begin state must be chosen before base.OnEnable.
		if( autoStart )//push in begin state
		{
			beginState = _ChooseBeginMoveState();
		}
		base.OnEnable();
	}

	public override void RestoreDefault()
	{
		base.RestoreDefault();
	}

	protected override void Update()
	{
		base.Update();
	}

	public bool IsFinished() 
	{
		if(GetState() == (int)E_STATES.STAND)
		{
			return true;
		}

		return false;
	}

	private int _ChooseBeginMoveState()
	{
		if( delay > 0.0f )
		{
			return (int)E_STATES.WAIT_TO_MOVE;
		}
		
		return (int) E_STATES.MOVE;
	}

	protected virtual void _RestartAtTarget() 
	{
		// The state stays MOVE, so the next frame heads for the target again, which makes the move
		// loop.
		this.transform.position = this.DefaultTransform().position;
		this.transform.localRotation = this.DefaultTransform().localRotation;
	}

	protected virtual void _GoToStand() 
	{
		// Needed to have no shift in last frame.
		this.transform.position = targetPosition.transform.position;

		// The rotation snaps only when angularSpeed is nonzero. With zero speed the rotation never
		// moves and MustMove ignores it.
		if(angularSpeed != 0.0f)
		{
			transform.localRotation = targetPosition.transform.localRotation;
		}

		SetState( (int)E_STATES.STAND );
	}

	// MACHINE STATES.
	private void StateStand(E_FSM_EVENT stateEvent)
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	private void StateWaitToMove(E_FSM_EVENT stateEvent)
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:

			// With >=, the move starts on the first frame whose elapsed time reaches delay.
			if( GetTimeElapsedInCurState() >= delay )
			{
				SetState( (int) E_STATES.MOVE );
			}

			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected virtual void StateMove(E_FSM_EVENT stateEvent)
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			_UpdateMoveToTarget(targetPosition.transform.position, targetPosition.transform.localRotation, false);
			
			if( !MustMove(targetPosition.transform.position, targetPosition.transform.localRotation, false ) )
			{
				if(restartAtTarget)
				{
					_RestartAtTarget();
				}
				else
				{
					_GoToStand();
				}
			}
		
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
