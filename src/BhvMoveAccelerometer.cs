using UnityEngine;

public class BhvMoveAccelerometer : BhvMove {

	// Gyroscope.
	public GameObject m_FirstPosition = null; // Gyroscope move BOUNDS : First position
	public GameObject m_SecondPosition = null; // Gyroscope move BOUNDS : Second position
	
	public float m_fGyroMaxZeroZone = 0.01f; // Factor of min zero zone
	public float m_fFrictionAccelerationScale = 0.5f; // Factor of the acceleration modifier during friction of the movement
	public float m_fMaxInclinaisonRatio = 0.5f; // (GYROSCOPE accelerometer specific) Threshold of the maximum percent to have real inclinaison and maximum acceleration
	public float m_fAnimationInterpolationDuration = 0.25f; // (GYROSCOPE accelerometer specific) Duration of the animation interpolation
	public bool m_b2DMovement = false;

	// Animation.
	public Animator animator = null;
	public string animName = "BlendTree";
	public string animBlendMoveX = "velocityX";
	public string animBlendMoveZ = "velocityZ";
	public Vector3 animBlendMaxSpeed = new Vector3(-1, -1, -1); // -1 = not considered, take the movespeed

	protected float curLinearVelocityReal;

	protected int velocityZHash = -1;
	protected int velocityXHash = -1;

	protected enum E_STATES
	{
		MOVE = 0,
		
		_NB_ACCELEROMETER_STATES_,
	};

	protected BhvMoveAccelerometer()
	{
		DeclareState((int) E_STATES.MOVE, StateMove);
		
		beginState = (int)E_STATES.MOVE;
	}


	protected override void Awake()
	{
		// Hashes are taken before base.Awake, ahead of any state entry that may drive the
		// animator.
		velocityXHash = Animator.StringToHash(animBlendMoveX);
		velocityZHash = Animator.StringToHash(animBlendMoveZ);

		base.Awake();
	}
	
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Both bounds stay at the origin unless both bound objects are set.
	/// </summary>
	private void _ComputeClampPosition(out Vector3 vPos1, out Vector3 vPos2)
	{
		vPos1 = Vector3.zero;
		vPos2 = Vector3.zero;

		if(m_FirstPosition && m_SecondPosition)
		{
			vPos1 = m_FirstPosition.transform.position;
			vPos2 = m_SecondPosition.transform.position;
		}
	}

	private void _UpdateMoveGyroscope()
	{
		// The input manager's accelerometer value is refreshed for this object before it is read.
		AppController.appController.managerInput.UpdateAcceleromterValue(gameObject);

		// Retrieve signed x and z values (z is inverted)
		float moveX = AppController.appController.managerInput.accelerometerAcceleration.x;
		float moveZ = -AppController.appController.managerInput.accelerometerAcceleration.z;

		// Remove ZeroZone
		float absMoveX = Mathf.Max(Mathf.Abs(moveX) - m_fGyroMaxZeroZone, 0);
		float absMoveZ = Mathf.Max(Mathf.Abs(moveZ) - m_fGyroMaxZeroZone, 0);

		// Interpolate exponentially because the accelerometer naturally interpolate
		absMoveX = Service.Interval_LERP(absMoveX, 0.0f, 1.0f, 0.0f, 1.0f, GoEaseType.ExpoOut);
		absMoveZ = Service.Interval_LERP(absMoveZ, 0.0f, 1.0f, 0.0f, 1.0f, GoEaseType.ExpoOut);

		// Add sign
		moveX = Mathf.Sign(moveX) * absMoveX;
		moveZ = Mathf.Sign(moveZ) * absMoveZ;
		
		// Find the max value of the complete scale value of x and z, used as a maximum for the clamp of the movement preserving orientation
		float maxScaleX = Mathf.Max(m_fMaxInclinaisonRatio - m_fGyroMaxZeroZone, 0);
		float maxScaleZ = Mathf.Max(m_fMaxInclinaisonRatio - m_fGyroMaxZeroZone, 0);

		// Compute ratio of the maximum range threshold
		moveX = Service.Interval_LERP(moveX, -maxScaleX, maxScaleX, -1.0f, 1.0f);
		moveZ = Service.Interval_LERP(moveZ, -maxScaleZ, maxScaleZ, -1.0f, 1.0f);

		// Compute acceleration
		Vector3 nextMove = Camera.main.transform.right * moveX + Camera.main.transform.forward * moveZ;

		// Project if needed (Project on the segment limits)
		if(!m_b2DMovement && m_SecondPosition && m_FirstPosition)
		{
			Vector3 direction = m_SecondPosition.transform.position - m_FirstPosition.transform.position;
			direction.Normalize();
			nextMove = Vector3.Project(nextMove, direction);
		}

		// Compute my values
		float maxSpeedNextMove = nextMove.magnitude;
		Vector3 directionNextMove = nextMove.normalized;
		
		// Compute addition for the LinearSpeed (velocity direction)
		directionNextMove *= linearAcceleration;

		// Compute addition for LinearAcceleration (!velocity direction i mean - velocityDirection)
		Vector3 linearSpeedAaddition = -m_vCurVelocityDirection;

		// Scale linearSpeedAaddition value by acceleration, interpolate between the maximum move coordinate detected and linearSpeed
		float accelerationScale = Service.Interval_LERP(maxSpeedNextMove, 0, 1.0f, linearAcceleration * m_fFrictionAccelerationScale, 0.0f);
		linearSpeedAaddition *= accelerationScale;

		Vector3 movementAcceleration = (directionNextMove + linearSpeedAaddition) * Time.deltaTime;

		// Compute the temp velocity ( @WARNING WITHOUT Time.deltaTime )
		Vector3 nextLinearVelocityDirection  = m_vCurVelocityDirection * m_fCurLinearSpeed;

		// Apply nextMove changements direction to the temp velocity
		nextLinearVelocityDirection += movementAcceleration;

		// Compute the vector movement @WARNING INCLUDING Time.deltaTime
		if(Time.deltaTime > 0.0f)
		{
			// Apply the nextlinearVelocity to the current position
			Vector3 nextPosition = transform.position + (nextLinearVelocityDirection * Time.deltaTime);

			// Clamp the current position
			Vector3 pos1 = Vector3.zero;
			Vector3 pos2 = Vector3.zero;
			_ComputeClampPosition(out pos1, out pos2);

			if(!m_b2DMovement)
			{
				Vector3 direction = pos2 - pos1;
				direction.Normalize();
			
				// Project the nextPosition on the directional vector using the posArray to know the limits
				nextPosition = Service.Vector3_ProjectVertexOnVector(nextPosition, direction, pos1, pos2);
			}
			else 
			{
				// Clamp assumes each axis of the first bound is not greater than the same axis of
				// the second.
				nextPosition.x = Mathf.Clamp(nextPosition.x, pos1.x, pos2.x);
				nextPosition.y = Mathf.Clamp(nextPosition.y, pos1.y, pos2.y);
				nextPosition.z = Mathf.Clamp(nextPosition.z, pos1.z, pos2.z);
			}
			
			// Recompute nextPosition(with Time.deltaTime) and nextLinearVelocityDirection (without Time.deltaTime)
			nextLinearVelocityDirection = (nextPosition - transform.position) / Time.deltaTime; 
		}

		// Clamp the nextLinearSpeed to the maximum linearSpeed (if the vector is nice is not clamped)
		if(nextLinearVelocityDirection.magnitude > linearSpeed) 
		{
			nextLinearVelocityDirection = nextLinearVelocityDirection.normalized * linearSpeed;
		}

		// Compute the nextCurVelocityDirection and our nextLinearSpeed if the vector is not equal to 0
		if(nextLinearVelocityDirection != Vector3.zero)
		{
			m_vCurVelocityDirection = nextLinearVelocityDirection.normalized;
			m_fCurLinearSpeed = nextLinearVelocityDirection.magnitude;
		}
		else
		{
			m_fCurLinearSpeed = 0;
		}

		// Limit min
		if(nextLinearVelocityDirection.magnitude < linearSpeed * 0.033f) // 0.033f = 1/33, meaning that will be min once arrived @ 33% of the velocity
		{
			nextLinearVelocityDirection = Vector3.zero;
		}

		// Update animation velocity decoly
		curLinearVelocityReal = nextLinearVelocityDirection.magnitude;

		// Compute the movement addition I want to do
		Vector3 additionToActualPosition = nextLinearVelocityDirection * Time.deltaTime;


		// Apply my addition on the position
		transform.position = transform.position + additionToActualPosition;
	}

	protected float _ComputeMaxBlendSpeed(float valueSpecific)
	{
		if(valueSpecific >= 0)
		{
			return valueSpecific;
		}

		return linearSpeed;
	}

	protected virtual void _UpdateAnimation()
	{
		if(animator != null)
		{
			// Update X value if needed
			if(animBlendMoveX != string.Empty)
			{
				float blendX = 0;
				
				// Find the max range speed value on x
				float maxBlendSpeedX = _ComputeMaxBlendSpeed(animBlendMaxSpeed.x);

				// Blend values are velocity over the max blend speed, so they fall in -1..1 at that speed.
				blendX = Service.Interval_LERP(m_vCurVelocityDirection.x * curLinearVelocityReal / maxBlendSpeedX, -1, 1, -1, 1);

				animator.SetFloat(velocityXHash, blendX);
			}
			
			// Update Z value if needed
			if(animBlendMoveZ != string.Empty)
			{
				float blendZ = 0;

				// Find the max range speed value on z
				float maxBlendSpeedZ = _ComputeMaxBlendSpeed(animBlendMaxSpeed.z);

				blendZ = Service.Interval_LERP(m_vCurVelocityDirection.z * curLinearVelocityReal / maxBlendSpeedZ, -1, 1, -1, 1);

				animator.SetFloat(velocityZHash, blendZ);
			}
		}
	}

	private void OnGUI()
	{
	}

	// STATE MACHINE.
	private void StateMove( E_FSM_EVENT stateEvent )
	{
		switch( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:

			if(animName != string.Empty && animator != null)
			{
				animator.Play(animName, 0);
			}

			break;

		case E_FSM_EVENT.FSM_UPDATE:

			_UpdateMoveGyroscope();
			_UpdateAnimation();

			break;

		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
