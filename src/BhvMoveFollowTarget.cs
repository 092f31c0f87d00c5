using UnityEngine;

public class BhvMoveFollowTarget : BhvMove
{
    public Vector3 defaultPosition{get;private set;}
    public Quaternion defaultRotation{get;private set;}

    public Transform targetToFollow = null;
        
    public bool keepStartOffset = true;
    
    Vector3 offset;
    Vector3 oldTargetPosition;

    protected override void Awake()
    {
        base.Awake();

        defaultPosition = transform.position;
        defaultRotation = transform.localRotation;

        // targetToFollow must be set before Awake. The offset from the start pose is kept all the
        // time when keepStartOffset is set.
        offset = keepStartOffset ? this.transform.position - targetToFollow.position : Vector3.zero;
        oldTargetPosition = targetToFollow.position;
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

        // Compute my speed for magneto effect or temp update_movetotarget
        float magnetSpeed = 0;
        if(Time.deltaTime > 0)
        magnetSpeed = (oldTargetPosition - targetToFollow.position).magnitude / Time.deltaTime;
        
        // Compute my target position
        Vector3 targetPos = targetToFollow.position + offset;

        // A linearSpeed of 0 or less snaps to the target each frame. Otherwise the object chases
        // it, and once caught up it takes on the target's own speed to avoid lagging restarts.
        if(linearSpeed > 0)
        {
        // Use _UpdateMoveTotarget, if we have finished the update then put the curSpeedValue to the velocityMagnet else 0.0f
            if(_UpdateMoveToTarget(targetPos, transform.localRotation, false))
            {
                m_fCurLinearSpeed = magnetSpeed;
            }
        }
        else
        {
            // Set position
            transform.position = targetPos;
        }  

        // Stored last so the next frame measures the target's full displacement.
        oldTargetPosition = targetToFollow.position;
	}
}
