/*
 * On Move(), the object travels along a MovingCurve from its current position to a target, and can
 * also tween its rotation over the same duration. On entering MOVE, it reads the target pose, or
 * its own pose if no target is set. It shifts that position along the gravity vector and starts
 * the curve. If updateRotation is set, it starts a Go tween whose completion sets
 * rotationFinished. Each update adds the curve's move to the position and snaps to the target on
 * the final sample. IsTargetReached needs the curve to be done, and also the rotation unless
 * updateRotation is off.
 */
using UnityEngine;

/***********************************************************************
Makes a curved movement toward a target, with an optional tweened rotation to the target rotation.
*/
public class BhvMoveOnCurve : BhvFSM {

	public float duration = 1.0f;
	public float amplitude = 0.3f;
	public Transform target;
	public Transform gravityAxis;
	public float relativeVerticalOffset = 0.0f;
	public bool updateRotation = true;
	public GoEaseType easeTypeRotation;

	private MovingCurve m_MovingCurve = null;
	private Quaternion rotTarget = new Quaternion();
	private Vector3 posTarget = new Vector3();
	private Quaternion defaultRotation = default(Quaternion);
	private Vector3 defaultPosition = default(Vector3);
	private bool rotationFinished = false;
	private GoTween goTween = null;
	protected GoTweenConfig _transformConfig{get;private set;}

	private enum E_STATES
	{
		IDLE = 0,
		MOVE = 1,
	}
	
	private BhvMoveOnCurve()
	{
		DeclareState((int) E_STATES.IDLE, StateIdle);
		DeclareState((int) E_STATES.MOVE, StateMove);
		
		beginState = (int) E_STATES.IDLE;
	}

	protected override void Awake() 
	{
		base.Awake();
		
		defaultRotation = transform.localRotation;
		defaultPosition = transform.position;

		m_MovingCurve = new MovingCurve();

		_transformConfig = new GoTweenConfig();
		// The ease type is read only here, so changing easeTypeRotation after Awake does not
		// affect the tween.
		_transformConfig.setEaseType(easeTypeRotation);
		_transformConfig.onComplete((t) => LerpRotationFinished() );
	}
	
	public override void RestoreDefault()
	{
		base.RestoreDefault();
		transform.localRotation = defaultRotation;
		transform.position = defaultPosition;
		// Clearing the flag makes IsTargetReached wait for a new rotation tween when
		// updateRotation is on.
		rotationFinished = false;
	}
	
	protected override void Update() 
	{
		base.Update();
	}

	public void Move()
	{
		SetState((int)E_STATES.MOVE, true);
	}
	
	public bool IsFinished()
	{
		if(IsTargetReached())
		{
			return true;
		}
		
		return false;
	}

	public float GetCurveRatio()
	{
		// This guards against a zero duration and returns 0 outside MOVE. For example, curTime
		// 0.25 with total 1.0 gives 0.25.
		if(GetState() == (int)E_STATES.MOVE && m_MovingCurve != null && m_MovingCurve.GetTotalDuration() > 0)
		{
			return m_MovingCurve.GetCurTime() / m_MovingCurve.GetTotalDuration();
		}

		return 0;
	}

	public bool IsTargetReached()
	{
		return m_MovingCurve.IsFinished() && (rotationFinished || !updateRotation);
	}

	Vector3 _ComputeGravityAxis()
	{
		// Set Gravity axis
		if(gravityAxis != null)
		{
			// A gravityAxis transform overrides the default MovingCurve.gravity, taking its up
			// direction scaled by MovingCurve.gravityValue.
			return gravityAxis.transform.up * MovingCurve.gravityValue;
		}
		return MovingCurve.gravity;
	}

	void _ComputePosRotTarget(ref Vector3 posTarget, ref Quaternion rotTarget)
	{
		posTarget = transform.position;
		rotTarget = transform.rotation;
		if(target != null)
		{
			posTarget = target.transform.position;
			rotTarget = target.transform.rotation;
		}
		// The offset is multiplied by the full gravity vector, so its distance scales with the
		// gravity length and is not in plain units.
		posTarget = posTarget + _ComputeGravityAxis() * relativeVerticalOffset;

	}

	void LerpRotationFinished()
	{
		rotationFinished = true;
	}
	
	// Use this for state machine management.
	#region STATE MACHINE FUNCTIONS
	
	private void SetGoTween(GoTween newGoTween)
	{
		if(goTween != newGoTween)
		{
			// A different earlier tween is removed from Go before the new one is stored, so
			// re-entering MOVE replaces the rotation tween instead of stacking it.
			Go.removeTween(goTween);
		}
		goTween = newGoTween;
	}

	private void StateIdle(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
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
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			
			posTarget = new Vector3();
			rotTarget = new Quaternion();
			_ComputePosRotTarget(ref posTarget, ref rotTarget);

			m_MovingCurve.Init(transform.position, posTarget, duration, amplitude, _ComputeGravityAxis(),true);
			
			if(updateRotation)
			{

				if (_transformConfig != null) {
					// Old properties are cleared so that only the current target rotation is
					// tweened.
					_transformConfig.clearProperties ();
					_transformConfig.rotation (rotTarget, false);
				}

				// The flag is reset before the tween starts, so a completion from the previous
				// move does not count.
				rotationFinished = false;
				SetGoTween(new GoTween(transform, duration, _transformConfig,null));
				Go.addTween(goTween);
			}

			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			if(m_MovingCurve.IsFinished())
			{
			}
			else if(!m_MovingCurve.IsLastValidSample())//if not finishing in this frame
			{
				m_MovingCurve.Update(Time.deltaTime);
				Vector3 absPositionOffset = m_MovingCurve.GetCurrentMove();
				// GetCurrentMove is an offset added to the current position, not an absolute
				// point.
				Vector3 absPos = absPositionOffset + transform.position;

				transform.position = absPos;

			}
			else // if it finishing in this frame
			{
				m_MovingCurve.Update(Time.deltaTime);
				// The final sample snaps exactly onto posTarget, so frame timing leaves no
				// leftover error.
				transform.position = posTarget;//end of lerping, reinforcing position in case of loosy timing
			}
			
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	#endregion
	
}
