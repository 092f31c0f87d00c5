/*
 * The object moves along a spawn direction toward a randomly chosen target. Each entry into MOVE
 * picks a point between spawnPosition1 and spawnPosition2, jitters it along transform.up, and aims
 * spawnDistance ahead along spawnDirection's forward axis. It places the object at the spawn
 * position and then steers with _UpdateMoveToTarget. On arrival it waits and moves again,
 * re-requests MOVE, or snaps to the target and stands.
 */
using UnityEngine;

public class BhvMoveToRandomPosition : BhvMove
{
	public GameObject spawnPosition1;
	public GameObject spawnPosition2;
	public GameObject spawnDirection;
	public float spawnDistance = 10.0f;
	public float randomSpawnHeight;
	public bool restartAtTarget;
	public bool startAtRandomPosition;

	// Duration Attributes.
	public float durationToWait; // Wait duration
	public float randomAddDurationToWait;

	Vector3 targetPositon;
	Vector3 spawnPosition;

	protected float curDurationToWait;
	private enum E_STATES
	{	
		WAIT = 0,
		STAND,
		MOVE,
	};

	public BhvMoveToRandomPosition()
	{
		DeclareState((int) E_STATES.WAIT, StateWait);
		DeclareState((int) E_STATES.STAND, StateStand);
		DeclareState((int) E_STATES.MOVE, StateMove);

		beginState = (int)E_STATES.MOVE;
	}
	
	protected override void Awake()
	{
		// This must be set before base.Awake. With a wait time and no random start, the first move
		// waits. Otherwise it moves at once.
		if((durationToWait > 0.0f || randomAddDurationToWait > 0.0f) && startAtRandomPosition == false)
		{
			beginState = (int)E_STATES.WAIT;
		}
		else
		{
			beginState = (int)E_STATES.MOVE;
		}

		base.Awake();
	}

	protected override void Update()
	{
		base.Update();
	}

	void UpdateTargetPosition()
	{
		Vector3 initialPosition = transform.position;

		float randomPerc = Random.Range(0.0f,1.0f);
		initialPosition = Vector3.Lerp(spawnPosition1.transform.position, spawnPosition2.transform.position, randomPerc);
		// The height jitter is uniform in ±randomSpawnHeight along the object's own up axis.
		initialPosition += transform.up * Random.Range(-randomSpawnHeight, randomSpawnHeight);
		targetPositon = initialPosition + spawnDirection.transform.forward * spawnDistance;

		spawnPosition = transform.position;

		// On the first entry, with no previous state, the object starts where it is unless
		// startAtRandomPosition is set. Later entries restart at the random point.
		if(GetPreviousState()!=FSM.stateInvalid || startAtRandomPosition)
		{
			spawnPosition = initialPosition;
		}

		if(startAtRandomPosition && GetPreviousState()==FSM.stateInvalid)
		{
			// This spreads objects along the path on the first run. For example, spawnDistance 10
			// and a draw of 4 place the object 4 units in, 6 from its target.
			spawnPosition += spawnDirection.transform.forward * Random.Range(0.0f, spawnDistance);
		}
	}
	
	protected virtual float _ComputeCurDurationToWait()
	{
		return curDurationToWait;
	}
	
	protected virtual void StateWait( E_FSM_EVENT stateEvent )
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:

			// For example, durationToWait 2 and randomAddDurationToWait 1 give a wait between 2
			// and 3 seconds.
			curDurationToWait = durationToWait + Random.Range(0.0f, randomAddDurationToWait);
			
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:

			if(GetTimeElapsedInCurState() > _ComputeCurDurationToWait() )
			{
				SetState((int) E_STATES.MOVE);
			}

			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	void StateStand( E_FSM_EVENT stateEvent )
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
	
	protected virtual void StateMove( E_FSM_EVENT stateEvent )
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			
			UpdateTargetPosition();
			transform.position = spawnPosition;
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			_UpdateMoveToTarget(targetPositon, transform.localRotation, false);
			
			// Arrival is tested after this frame's step, using the same non-exact stop rule.
			if( !MustMove(targetPositon, transform.localRotation, false ) )
			{
				if(restartAtTarget)
				{
					if(durationToWait > 0.0f || randomAddDurationToWait > 0.0f)
					{
						SetState((int) E_STATES.WAIT);
					}
					else
					{
						// With no wait time set, MOVE is requested again instead of WAIT.
						fsm.SetRequestedState((int) E_STATES.MOVE, true);
					}
				}
				else
				{
					// Needed to have no shift in last frame.
					transform.position = targetPositon;
					transform.localRotation = transform.localRotation;

					SetState((int) E_STATES.STAND);
				}
			}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
