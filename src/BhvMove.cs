using UnityEngine;

[ RequireComponent(typeof(DefaultTransform)) ]
public class BhvMove : BhvFSM
{
	public float linearSpeed = 2.0f;	// Moving linear speed.
	public float angularSpeed = 0.0f;	// Moving angular speed.
	public float linearAcceleration = 2.0f; // Moving acceleration. If <= 0, target speed is linearSpeed.
	public bool slowAtTarget = true;	// Slow come to target by computing a maximum approche speed depending on remain distance to target.

	protected float m_fCurLinearSpeed = 0.0f;	// Current linear speed.
	
	protected Vector3 m_vCurVelocityDirection = Vector3.zero; // Current velocity direction, updated by _UpdateMoveToTarget() method.

	// Default transform.
	protected DefaultTransform defaultTransform = null;
	protected DefaultTransform DefaultTransform()
	{
		if(defaultTransform == null)
		{
			defaultTransform = GetComponent<DefaultTransform>();
		}
		return defaultTransform;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		m_fCurLinearSpeed = 0.0f;
		m_vCurVelocityDirection = new Vector3(0,0,0);
	}

	protected override void Update()
	{
		base.Update();
	}

	// Return true if moving needed to reach target regarding linear and angular movements.
	protected bool MustMove( Vector3 rTargetPos, Quaternion rotation, bool stopToExactTarget )
	{
		bool changePosture = MustMoveLinear( rTargetPos, stopToExactTarget );
		bool changeVec = MustMoveAngular( rotation, stopToExactTarget );

		return changeVec || changePosture;
	}

	// Compute and return true if new matrix are different from last matrix.
	private bool MustMoveLinear( Vector3 rTargetPos, bool stopToExactTarget )
	{
		bool bNeedMove = false;
		
		// Linear
		float speed = m_fCurLinearSpeed;
		// The step is floored at 0.001 so a stopped mover (speed 0) still has a nonzero arrival
		// tolerance instead of needing an exact hit.
		float deltaDist = Mathf.Max( Time.deltaTime * speed, 0.001f ); // Min dist is 0.1 centimeter

		// Compute dist from target
		float distFromTarget = ComputeDistFromTarget( rTargetPos );

		// Without the exact stop, the mover counts as arrived once it is closer than one frame's
		// step, which avoids jittering around the target.
		if( (!stopToExactTarget && distFromTarget >= deltaDist) || // Security distance to target
			(stopToExactTarget && distFromTarget >= Mathf.Epsilon) ) // No security, go to exact target
		{
			bNeedMove = true;
		}
		
		return bNeedMove;
	}
	
	// Compute and return true if new matrix are different from last matrix regarding rotation.
	private bool MustMoveAngular( Quaternion targetRotation, bool stopToExactTarget )
	{
		bool bNeedMove = false;
		
		if( angularSpeed != 0.0f )
		{
			// Angular
			float angularDistFromTarget = Quaternion.Angle(transform.rotation, targetRotation);
			
			// Same tolerance as the linear check: arrived when closer than one frame's rotation
			// step. With angularSpeed at 0, rotation is never checked.
			if( (!stopToExactTarget && angularDistFromTarget >= Time.deltaTime * Mathf.Abs(angularSpeed)) ||  // Security angle from target
				(stopToExactTarget && angularDistFromTarget >= Mathf.Epsilon) ) // No security, go to exact target
			{
				bNeedMove = true;
			}
		}
		
		return bNeedMove;
	}

	private float ComputeDistFromTarget( Vector3 rTargetPos )
	{
		float distFromTarget = ( rTargetPos-transform.position ).magnitude;
		distFromTarget = Mathf.Max(distFromTarget, 0);
		return distFromTarget;
	}

	protected virtual float ComputeTargetSpeed( Vector3 rTargetPos ) 
	{
		if(linearAcceleration > 0.0f && slowAtTarget )
		{
			float distFromTarget = ComputeDistFromTarget( rTargetPos );
			
			// Distance needed to brake from the current speed at linearAcceleration, v²/(2a). At
			// speed 4 and acceleration 2 it is 16/4 = 4 units, so the target speed drops to 0 once
			// the target is 4 units away or closer.
			float stopDist = (m_fCurLinearSpeed * m_fCurLinearSpeed) / (2.0f * linearAcceleration);
			if( stopDist >= distFromTarget )
			{
				return 0.0f;
			}
		}
		return linearSpeed;
	}

	private void UpdateLinearSpeed( float targetSpeed )
	{
		float reachingSpeed = m_fCurLinearSpeed;

		if(linearAcceleration > 0.0f)
		{
			// Accelerate/Decelerate speed to reach target
			reachingSpeed = Mathf.MoveTowards( reachingSpeed, targetSpeed, Time.deltaTime*linearAcceleration );
		}
		else
		{
			reachingSpeed = targetSpeed;
		}
		
		m_fCurLinearSpeed = reachingSpeed;
	}
	
	private Transform ShortestLerpFromTo( Transform rSourceMatrix, Transform rDestMatrix, float fRatio )
	{
		if(fRatio <= 0.0f)
		{
			return rSourceMatrix;
		}

		if(fRatio >= 1.0f)
		{
			return rDestMatrix;
		}
		
		Vector3 blendedPosition = Vector3.Lerp( rSourceMatrix.position, rDestMatrix.position, fRatio );

		Quaternion blendedRotation;
		Quaternion sourceRotation = rSourceMatrix.rotation;
		Quaternion targetRotation = rDestMatrix.rotation;

		blendedRotation = Quaternion.Slerp( sourceRotation, targetRotation, fRatio );
		
		Transform matrixReturn = this.transform;
		matrixReturn.rotation = blendedRotation;
		matrixReturn.position = blendedPosition;

		return matrixReturn;
	}
	
	// Return true if Matrix reached target.
	private bool SetToMatrix( Transform curMat, Transform targetMat, float angularStep, float linearStep )
	{
		// Set position
		Vector3 targetPosition = Vector3.MoveTowards( curMat.position, targetMat.position, linearStep );
		bool bPositionReached = ( linearStep == 0.0f || targetPosition == targetMat.position );


		// Set rotation
		Quaternion sourceRotation = curMat.rotation;
		Quaternion targetRotation = targetMat.rotation;

		float rotStep = Quaternion.Angle(sourceRotation, targetRotation);
		bool bVectorReached = false;
		
		Transform matrixReturn = this.transform;
		
		if( Mathf.Abs(angularStep) > 0.0f )
		{
			if( rotStep > Mathf.Abs(angularStep))
			{
				float actualAngle = rotStep - angularStep;
				float ratio = actualAngle / rotStep;
				matrixReturn = ShortestLerpFromTo(matrixReturn, targetMat, 1.0f - ratio );
				bVectorReached = false;
			}
			else
			{
				matrixReturn = targetMat;
				bVectorReached = true;
			}
		}
		
		// Set matrix to current Mat.
		curMat = matrixReturn;
		
		// Correct position.
		curMat.position = targetPosition;

		return (bVectorReached && bPositionReached);
	}

	protected bool _UpdateMoveToTarget( Vector3 targetPos, Quaternion targetRotation, bool stopToExactTarget )
	{
		// The speed is updated before the move checks, so this frame's step uses the new speed.
		UpdateLinearSpeed(ComputeTargetSpeed(targetPos));

		// Compute if will move or not
		bool linearUpdateRequired = MustMoveLinear( targetPos, stopToExactTarget );
		bool angularUpdateRequired = MustMoveAngular( targetRotation, stopToExactTarget );

		// With a Rigidbody the move goes through velocity and MoveRotation, so physics moves the
		// body. Without one the transform is stepped directly.
		if(GetComponent<Rigidbody>() != null)
		{
			// set rigidbody values
			GetComponent<Rigidbody>().velocity = (targetPos - transform.position).normalized * m_fCurLinearSpeed;
			GetComponent<Rigidbody>().MoveRotation(Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * angularSpeed));

			// store the velocity direction
			m_vCurVelocityDirection = GetComponent<Rigidbody>().velocity.normalized;
		}
		else
		{
			Vector3 previousPosition = transform.position;
			transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * m_fCurLinearSpeed);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * angularSpeed);

			// store the velocity direction
			m_vCurVelocityDirection = (transform.position - previousPosition).normalized;
		}

		// don't allow velocity to stay over zero when no update required
		if(linearUpdateRequired == false)
		{
			m_fCurLinearSpeed = 0.0f;
		}

		// True only when both the linear and the angular movement are within tolerance.
		return (!angularUpdateRequired && !linearUpdateRequired);
	}

	protected void _UpdateMoveOnDirection( Vector3 direction )
	{
		UpdateLinearSpeed(linearSpeed);

		// The direction is not normalized, so its length scales the speed.
		Vector3 move = direction * Time.deltaTime * m_fCurLinearSpeed;

		transform.position = transform.position + move;
	}

	protected void _UpdateMoveOnRotation( Vector3 rotationAxis)
	{
		// Applied in local space after the current rotation, at angularSpeed degrees per second.
		Quaternion rotation = Quaternion.AngleAxis(angularSpeed * Time.deltaTime, rotationAxis);

		transform.localRotation = transform.localRotation * rotation;
	}
}
