/*
 * Drags an object by touch and either snaps it to a destination or flies it back, using a
 * five-state machine on BhvFSM. The states are idle, dragged, dropped (returning to the idle
 * pose), travelling to the destination, and destination reached. Input callbacks only record the
 * finger position and request transitions. Each state's update does the movement, lerping
 * position, rotation and scale from a pose captured on entry toward a target over a set duration.
 * On release, or every dragged frame when checkDestinationOnlyOnRelease is false, this object's
 * collider bounds are tested against curDestination: overlap sends it there, otherwise it returns.
 * A Destination component on the target is told when the object arrives and leaves.
 */
using UnityEngine;

[RequireComponent(typeof(DefaultTransform))]
// MUST BE ADD TO SPECIFIC GAME CLASS
public class BhvDragAndDrop : BhvFSM, IMessageInputHandler
{
    /// <summary>
    /// _DRAG_AND_DROP_NB_STATES_ only counts the entries and is never declared as a state.
    /// </summary>
    private enum E_STATES
    {
        IDLE = 0,
        DRAGGED,
        DROPPED,
        TO_DESTINATION,
        DESTINATION_REACH,
        _DRAG_AND_DROP_NB_STATES_
    };

    /// <summary>
    /// Copied into curDestination on every RestoreDefault, which BhvFSM calls from OnEnable.
    /// </summary>
    public GameObject defaultDestination = null;
    
    /// <summary>
    /// When set, this transform supplies the pose the object returns to. When null, the values held
    /// by the DefaultTransform component are used.
    /// </summary>
    public Transform transformIdle = null;
    /// <summary>
    /// This is the absolute local scale reached while dragging, not a multiplier of the start
    /// scale.
    /// </summary>
    public Vector3 scaleDrag = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// When false, the object scales to Vector3.one at the destination whatever the destination's
    /// own scale.
    /// </summary>
    public bool useDestinationScale = false;
    /// <summary>
    /// When true, an object travelling to or sitting at its destination can be grabbed again;
    /// otherwise CanBeDrag refuses it.
    /// </summary>
    public bool removeFromDestination = false;
    /// <summary>
    /// This offset is rotated by the camera's world-to-camera matrix, together with the automatic
    /// vertical lift. The result is then added to the finger's screen position, so x and y act in
    /// pixels.
    /// </summary>
    public Vector3 offsetDrag = Vector3.zero;

    // time before full ratio
    public float durationToDragWithFullRatio = 0.3f;
    /// <summary>
    /// Durations are in seconds. A zero or negative value sets the progress u straight to 1, so the
    /// pose jumps to its target.
    /// </summary>
    public float durationToGoToDefaultPos = 0.25f;
    public float durationToGoToDestination = 0.5f;

    /// <summary>
    /// Scales this object's collider bounds about their centre before the overlap test. For
    /// example, 0.5 means only a box half the size has to touch the destination.
    /// </summary>
    public float scaleOnCollider = 1f;
    /// <summary>
    /// Subtracted from the start point's screen depth, so the dragged object sits slightly nearer
    /// the camera than where it started.
    /// </summary>
    public float offsetZWhenDragged = 0.001f;

    public PlayFx fxDrag = null;
    public PlayFx fxDrop = null;
    public PlayFx fxDestinationReach = null;

    public bool rotateOnDestination = true;
    public bool rotateOnDrag = true;

    /// <summary>
    /// When false, overlap is tested on every dragged frame and the object heads to the destination
    /// without waiting for release.
    /// </summary>
    public bool checkDestinationOnlyOnRelease = true;

    public float refSurfaceFx = -1;

    /// <summary>
    /// Only RestoreDefault assigns this, so it stays defaultDestination for the life of each
    /// enable.
    /// </summary>
    private GameObject curDestination;

    /// <summary>
    /// This start pose is captured on entering the dragged, dropped and to-destination states, and
    /// each state's lerp begins from it.
    /// </summary>
    private Quaternion sourceRotation;
    private Vector3 sourcePosition;
    private Vector3 sourceScale;
    /// <summary>
    /// Computed on entering the dragged state and added to every finger world point during the
    /// drag.
    /// </summary>
    private Vector3 sourceOffset;
    
    /// <summary>
    /// The last finger screen position, written by the input callbacks and read by the dragged
    /// update.
    /// </summary>
    private Vector2 positionMotion2D;

    /// <summary>
    /// While set, CanBeDrag refuses new touches. RestoreDefault and UnlockInput clear it.
    /// </summary>
    private bool bLockInput;

    /// <summary>
    /// The BhvFSM base constructor runs first and creates the FSM. The states are then registered
    /// here, before OnEnable's RestoreDefault requests beginState.
    /// </summary>
    BhvDragAndDrop()
    {
        DeclareState((int)E_STATES.IDLE, StateIdle);
        DeclareState((int)E_STATES.DRAGGED, StateDragged);
        DeclareState((int)E_STATES.DROPPED, StateDropped);
        DeclareState((int)E_STATES.TO_DESTINATION, StateToDestination);
        DeclareState((int)E_STATES.DESTINATION_REACH, StateDestinationReach);

        beginState = (int)E_STATES.IDLE;
    }

    /// <summary>
    /// Runs on every enable. It clears the lock, resets the destination and stops the reach effect
    /// before the base class requests the idle state with its second argument true.
    /// </summary>
    public override void RestoreDefault()
    {       
        bLockInput = false;

        curDestination = defaultDestination;

        if (fxDestinationReach != null)
        {
            fxDestinationReach.Stop();
        }

        base.RestoreDefault();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void OnInputCanBegin(ManagerInput.OnInputCanBegin bCanBegin)
    {
        // The answer is written into the object passed in rather than returned.
        bCanBegin.bCanBegin = CanBeDrag();        
    }

    public void OnInputBegan(InputTouch inputTouch)
    {
        // The position is stored before the state change, so the dragged update has a current
        // finger position to work from.
        positionMotion2D = inputTouch.position;

        SetState((int)E_STATES.DRAGGED);
    }

    public void OnInputUpdated(InputTouch inputTouch)
    {
        positionMotion2D = inputTouch.position;
    }

    public void OnInputEnded(InputTouch inputTouch)
    {
        // A release only matters while dragging. Once LockInput has forced a drop, or a live check
        // has already sent the object to its destination, the release is ignored.
        if (GetState() == (int)E_STATES.DRAGGED)
        {
            // When checkDestinationOnlyOnRelease is false this condition is always false. Any
            // overlap would already have triggered the trip during the drag, so a release here
            // always drops the object back.
            if (checkDestinationOnlyOnRelease && _CheckMatchToDestination())
            {
                SetState((int)E_STATES.TO_DESTINATION);
            }
            else
            {
                SetState((int)E_STATES.DROPPED);
            }
        }
    }

    private bool CanBeDrag()
    {
        if (bLockInput)
        {
            return false;
        }

        // For example, with removeFromDestination false, an object in the destination-reached
        // state cannot be grabbed. An object in the dropped state can be caught mid-flight.
        if ((GetState() == (int)E_STATES.TO_DESTINATION || GetState() == (int)E_STATES.DESTINATION_REACH) && !removeFromDestination)
        {
            return false;
        }

        return true;
    }

    public bool IsInIdle()
    {
        return (GetState() == (int)E_STATES.IDLE);
    }

    public bool IsDropped()
    {
        return (GetState() == (int)E_STATES.DROPPED);
    }

    public bool IsDestinationReach()
    {
        return (GetState() == (int)E_STATES.DESTINATION_REACH);
    }

    public bool IsGoingToDestination()
    {
        if (GetState() == (int)E_STATES.TO_DESTINATION)
        {
            return true;
        }
        
        return false;
    }

    public bool IsDraggedWithFullRatio()
    {
        // True only after the pickup blend has had its full ramp time, for example 0.3 seconds
        // after the drag began.
        if (GetState() == (int)E_STATES.DRAGGED && GetTimeElapsedInCurState() >= durationToDragWithFullRatio)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Locking during a drag forces the object back toward its idle pose. New touches are refused
    /// until UnlockInput.
    /// </summary>
    public void LockInput()
    {
        bLockInput = true;

        if (GetState() == (int)E_STATES.DRAGGED)
        {
            SetState((int)E_STATES.DROPPED);
        }
    }

    public void UnlockInput()
    {
        bLockInput = false;
    }
     
    private float _ComputeDefaultOffsetYToAdd()
    {
        // Screen.dpi divided by 2.54 gives pixels per centimetre, so the lift is 0.75 cm of
        // screen. At 320 dpi that is about 94.5 px, which on a 1080 px tall screen is capped to
        // 86.4 px. A dpi of 0 gives no lift.
        float dpi = Screen.dpi / 2.54f;
        float offset_meters = dpi * 0.75f;

        offset_meters = Mathf.Min(offset_meters, Screen.height * 0.08f);

        return offset_meters;
    }

    /// <summary>
    /// In both branches the idle position is in world space, while the idle scale and rotation
    /// below are local.
    /// </summary>
    public Vector3 GetIdlePosition()
    {
        if (transformIdle != null)
        {
            return transformIdle.position;
        }
        return GetComponent<DefaultTransform>().position;
    }

    public Vector3 GetIdleScale()
    {
        if (transformIdle != null)
        {
            return transformIdle.localScale;
        }
        return GetComponent<DefaultTransform>().localScale;
    }

    public Quaternion GetIdleRotation()
    {
        if (transformIdle != null)
        {
            return transformIdle.localRotation;
        }
        return GetComponent<DefaultTransform>().localRotation;
    }
    
    private Matrix4x4 ComputeDestinationMatrix()
    {
        Quaternion quaternionDestination = transform.rotation;
        Vector3 vPosDestination = transform.position;
        Vector3 vScaleDestination = transform.localScale;

        if (curDestination)
        {
            if (rotateOnDestination)
            {
                quaternionDestination = curDestination.transform.rotation;
            }
            vPosDestination = curDestination.transform.position;
            vScaleDestination = curDestination.transform.localScale;
        }

        Matrix4x4 destinationMatrix = new Matrix4x4();

        destinationMatrix.SetTRS(vPosDestination, quaternionDestination, vScaleDestination);

        return destinationMatrix;
    }


    private bool _CheckMatchToDestination()
    {
        return _CheckEntityMatchToDestination(curDestination);
    }

    /// <summary>
    /// Returns false for a null destination, for a Destination component that refuses more objects,
    /// or when the bounds do not overlap.
    /// </summary>
    private bool _CheckEntityMatchToDestination(GameObject destination)
    {
        if (destination)
        {
            Destination d = destination.GetComponent<Destination>();

            if (d != null && !d.CanAddObject())
            {
                return false;
            }

            Bounds destinationBounds = new Bounds();
            Bounds colliderBounds = new Bounds();

            Collider collider = GetComponent<Collider>();
            if (collider)
            {
                colliderBounds = collider.bounds;
                // Setting size on Bounds keeps its centre, so the scaling shrinks or grows the box
                // about the collider's middle.
                colliderBounds.size = colliderBounds.size * scaleOnCollider;
            }

            // A 2D collider on the destination is used before a 3D one; this object is always
            // measured by its 3D collider.
            Collider2D collider2D = destination.GetComponent<Collider2D>();
            if (collider2D)
            {
                destinationBounds = collider2D.bounds;
            }
            else
            {
                Collider destinationCollider = destination.GetComponent<Collider>();
                if (destinationCollider)
                {
                    destinationBounds = destinationCollider.bounds;
                }
            }

            if (colliderBounds.Intersects(destinationBounds))
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 _ComputeTouchOffset()
    {
        Vector3 touchOffset = new Vector3(offsetDrag.x, offsetDrag.y, offsetDrag.z);

        // drag and drop offset
        touchOffset.y += _ComputeDefaultOffsetYToAdd();

        // Only direction is transformed, through MultiplyVector, so the camera's position does not
        // shift the offset.
        touchOffset = Camera.main.worldToCameraMatrix.MultiplyVector(touchOffset);

        return touchOffset;
    }
    
    private void StateIdle(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                                       
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    
                }
                break;

        }
    }

    private void StateDragged(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    // Captures the current pose, which may be mid-return if the object was caught
                    // while dropping.
                    sourceRotation = transform.localRotation;
                    sourcePosition = transform.position;
                    sourceScale = transform.localScale;

 
                    if (fxDrag != null)
                    {
                        fxDrag.Play();
                    }

                    // Projects the start point to the screen and back again. The difference is
                    // kept so that a finger exactly over the start point maps back to the start
                    // point itself.
                    Vector3 vSourceScreenPosition = Camera.main.WorldToScreenPoint(sourcePosition);
                    sourceOffset = sourcePosition - Camera.main.ScreenToWorldPoint(new Vector3(vSourceScreenPosition.x, vSourceScreenPosition.y, vSourceScreenPosition.z));
                    
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {                    
                    // Ramp progress: for example, 0.15 s into a 0.3 s ramp gives 0.5. This is then
                    // reshaped by Service.Interval_LERP with a BackOut ease.
                    float u = 1;

                    if (durationToDragWithFullRatio > 0)
                    {
                        u = GetTimeElapsedInCurState() / durationToDragWithFullRatio;
                    }

                    u = Service.Interval_LERP(u, 0, 1, 0, 1, GoEaseType.BackOut);

                    if (rotateOnDrag)
                    {
                        Quaternion rotationCTo = sourceRotation;
                        // The rotation target is the main camera's local rotation.
                        rotationCTo = Camera.main.transform.localRotation;

                        transform.localRotation = Quaternion.Lerp(sourceRotation, rotationCTo, u);
                    }

                    // Depth comes from the original start point every frame, so the object moves
                    // at that screen depth minus offsetZWhenDragged.
                    Vector3 poseScreenSource = Camera.main.WorldToScreenPoint(sourcePosition);

                    Vector3 fingerPos = new Vector3(positionMotion2D.x, positionMotion2D.y, poseScreenSource.z - offsetZWhenDragged) + _ComputeTouchOffset();

                    Vector3 fingerWorldPos = Camera.main.ScreenToWorldPoint(fingerPos) + sourceOffset ;
                    
                    Vector3 posCTo = fingerWorldPos;

                    // The lerp starts from the fixed start point, not the current position. Before
                    // u reaches 1 the object blends toward the finger; Vector3.Lerp clamps u, so
                    // from then on it tracks the finger directly.
                    Vector3 lerp = Vector3.Lerp(sourcePosition, posCTo, u);

                    transform.position = lerp;                    
                    
                    Vector3 scaleCTo = this.scaleDrag;

                    Vector3 scaleLerp = Vector3.Lerp(sourceScale, scaleCTo, u);

                    transform.localScale = scaleLerp;
                    
                    // Live destination test, active only when release-only checking is off.
                    if (!checkDestinationOnlyOnRelease && _CheckMatchToDestination())
                    {
                        SetState((int)E_STATES.TO_DESTINATION);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    
                }
                break;

        }
    }

    private void StateDropped(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    // The current pose, possibly mid-drag, becomes the start of the return flight.
                    sourceRotation = transform.localRotation;
                    
                    sourcePosition = transform.position;
                    sourceScale = transform.localScale;

                    if (fxDrop != null)
                    {
                        fxDrop.Play();
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                    // For example, 0.125 s into a 0.25 s return gives u 0.5, which is halfway. The
                    // Lerp calls clamp u once time runs past the duration.
                    float u = 1;

                    if (durationToGoToDefaultPos > 0)
                    {
                        u = GetTimeElapsedInCurState() / durationToGoToDefaultPos;
                    }

                    // The rotation is undone only under the same flag that applied it during the
                    // drag.
                    if (rotateOnDrag)
                    {
                        Quaternion rotationCTo = GetIdleRotation();
                        
                        transform.localRotation = Quaternion.Lerp(sourceRotation, rotationCTo, u);
                    }                    

                    Vector3 posCTo = GetIdlePosition();

                    Vector3 lerp = Vector3.Lerp(sourcePosition, posCTo, u);

                    transform.position = lerp;

                    Vector3 scaleLerp = Vector3.Lerp(sourceScale, GetIdleScale(), u);

                    transform.localScale = scaleLerp;

                    // The test is strictly greater than the duration. With a duration of 0, the
                    // object returns to idle on the first update where some time has elapsed.
                    if (GetTimeElapsedInCurState() > durationToGoToDefaultPos)
                    {
                        SetState((int)E_STATES.IDLE);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    
                }
                break;

        }
    }

    private void StateToDestination(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    sourceRotation = transform.localRotation;
                    
                    sourcePosition = transform.position;
                    sourceScale = transform.localScale;
                    
                    // This state is requested only after an overlap test succeeded, and that test
                    // requires curDestination to be non-null.
                    Destination destination = curDestination.GetComponent<Destination>();

                    if (destination != null)
                    {
                        destination.AddObject(this.gameObject);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                    float u = 1;

                    if (durationToGoToDestination > 0)
                    {
                        u = GetTimeElapsedInCurState() / durationToGoToDestination;
                    }

                    if (curDestination != null)
                    {
                        if (rotateOnDestination)
                        {
                            // The destination's local rotation is blended into this object's local
                            // rotation.
                            Quaternion rotationCTo = curDestination.transform.localRotation;
                            
                            transform.localRotation = Quaternion.Lerp(sourceRotation, rotationCTo, u);
                        }

                        Vector3 posCTo = curDestination.transform.position;

                        Vector3 lerp = Vector3.Lerp(sourcePosition, posCTo, u);
                        
                        transform.position = lerp;

                        // Without useDestinationScale the object ends at unit scale.
                        Vector3 scaleCTo = Vector3.one;

                        if (useDestinationScale)
                        {
                            scaleCTo = curDestination.transform.localScale;
                        }

                        Vector3 scaleLerp = Vector3.Lerp(sourceScale, scaleCTo, u);

                        transform.localScale = scaleLerp;
                    }

                    if (GetTimeElapsedInCurState() > durationToGoToDestination)
                    {
                        SetState((int)E_STATES.DESTINATION_REACH);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    // Leaving the trip removes the object, and entering the destination-reached
                    // state adds it again. So the Destination holds the object during flight and
                    // after arrival, with a remove and add pair between the two.
                    Destination destination = curDestination.GetComponent<Destination>();

                    if (destination != null)
                    {
                        destination.RemoveObject(this.gameObject);
                    }
                }
                break;

        }
    }

    private void StateDestinationReach(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    Destination destination = curDestination.GetComponent<Destination>();

                    if (destination != null)
                    {
                        destination.AddObject(this.gameObject);
                    }

                    if (fxDestinationReach != null)
                    {
                        fxDestinationReach.Play();
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    // Whenever the state machine leaves this state, for example on a re-grab
                    // allowed by removeFromDestination, the object is removed from the
                    // Destination.
                    Destination destination = curDestination.GetComponent<Destination>();

                    if (destination != null)
                    {
                        destination.RemoveObject(this.gameObject);
                    }
                }
                break;

        }
    }
}
