/*
 * Each frame in the MOVE state, the object slides along the forward axis of one transform and
 * turns about the up axis of another, at the speeds inherited from BhvMove. Awake records the
 * starting pose, and RestoreDefault puts it back.
 */
using UnityEngine;


public class BhvMoveDirectionRotation : BhvMove
{
	[Tooltip("Use Forward as move Axis")]
	public Transform moveDirection;
	[Tooltip("Use Up as rotation Axis")]
	public Transform moveRotation;

    public Vector3 defaultPosition{get;private set;}
    public Quaternion defaultRotation{get;private set;}
	private enum E_STATES
	{
		STAND = 0,
		MOVE,
	};

	private BhvMoveDirectionRotation()
	{
		DeclareState( (int)E_STATES.STAND, StateStand );
		DeclareState( (int)E_STATES.MOVE, StateMove );
		
		beginState = (int)E_STATES.MOVE;
	}

    /// <summary>
    /// The pose is captured before base.Awake, so it is the scene pose, not one changed by the base
    /// setup.
    /// </summary>
    protected override void Awake()
    {
        defaultPosition = transform.position;
        defaultRotation = transform.localRotation;
        base.Awake();
    }    

    public override void RestoreDefault()
    {
        base.RestoreDefault();
        transform.position = defaultPosition;
        transform.localRotation = defaultRotation;
    }
    
	protected override void Update()
	{
		base.Update();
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
	
	private void StateMove(E_FSM_EVENT stateEvent)
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:

			if(moveDirection != null)
			{
				// Move on direction forward
				_UpdateMoveOnDirection(moveDirection.forward);
			}

			if(moveRotation != null)
			{
				// Move on rotation forward
				_UpdateMoveOnRotation(moveRotation.up);
			}

			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
