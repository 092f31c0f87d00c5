/*
 * Precomputes a constant-acceleration arc that starts at the origin, rises a given amplitude
 * against the acceleration and ends at a given displacement, then hands it out as per-step
 * displacements. BuildFromAccelDistAmplitudeTime solves the arc in a rotated frame where the
 * acceleration lies on y, can rescale it to last a requested time, and rotates the launch velocity
 * back to world axes. Integrate is then called once per step, and GetCurrentMove returns that
 * step's move. A new instance starts finished. With bounds kept, the motion stops exactly on the
 * final time, reports one last valid sample and then reports finished.
 */
using UnityEngine;

public class VectorDyn
{
    /// <summary>
    /// SAMPLE_IN_BOUNDS keeps integrating, LAST_SAMPLE_IN_BOUNDS marks the step clamped to the
    /// final time, and SAMPLE_OUT_OF_BOUNDS produces only zero moves.
    /// </summary>
    private enum E_INTEGRATION_STATES //_INTERNAL_
    {
        SAMPLE_IN_BOUNDS,
        SAMPLE_OUT_OF_BOUNDS,
        LAST_SAMPLE_IN_BOUNDS
    }

    private E_INTEGRATION_STATES m_IntegrationState;           //_INTERNAL_
    private bool m_bIntegrationInBounds;         //_INTERNAL_
    private float m_fCurrentTotalTime;            //_INTERNAL_
    private Vector3 m_vInitialVelocity;         //_INTERNAL_
    private Vector3 m_vInitialAcceConst;        //_INTERNAL_
    private Vector3 m_vCurrentTotalMove;        //_INTERNAL_
    private Vector3 m_vCurrentMove;             //_INTERNAL_

    /// <summary>
    /// Time from launch to the top of the arc; it is scaled together with the total time.
    /// </summary>
    private float m_fCurveSummitTime;           //_INTERNAL_

    public float m_fFinalTotalTime { get; private set; }            //OUTPUT
    public Vector3 m_vCurrentVelocity { get; private set; }         //OUTPUT
    public Vector3 m_vCurrentAccel { get; private set; }            //OUTPUT

    public Vector3 GetCurrentMove() { return m_vCurrentMove; }

    public void BuildFromAccelDistAmplitudeTime(
                                                Vector3 rVaccel,
                                                Vector3 rVdist,
                                                float fAmplitudeIn,
                                                float fTime,
                                                bool bKeepInBounds = true
                                                )
    {
        Matrix4x4 clMatrixTransf;
        Vector3 clVec3_VaxisRotate;
        float fAngleToRotate;
        Vector3 vAccel = rVaccel;
        Vector3 vAccelNormalized = vAccel.normalized;
        float fAccelMagnitude = vAccel.magnitude;
        float fAmplitude;

        // In degrees, and turning the acceleration onto -y, so the -1 scale below makes it +y.
        fAngleToRotate = Mathf.Acos(vAccelNormalized.y) * Mathf.Rad2Deg - 180.0f;
        // Axis in the xz plane, perpendicular to the acceleration. For a straight-down
        // acceleration the angle is 0, so the rotation is the identity and only the -1 scale
        // applies.
        clVec3_VaxisRotate = new Vector3(-vAccelNormalized.z, 0.0f, vAccelNormalized.x);
        Vector3.Normalize(clVec3_VaxisRotate);

        Quaternion clRotation = Quaternion.AngleAxis(fAngleToRotate, clVec3_VaxisRotate);
        clMatrixTransf = Matrix4x4.TRS(Vector3.zero, clRotation, new UnityEngine.Vector3(-1f, -1f, -1f));

        // Target displacement expressed in the curve frame, where the rise runs toward -y.
        Vector3 vCurveRefSpaceDist = clMatrixTransf.MultiplyVector(rVdist);

        {
            // The amplitude is measured from the higher of start and end. When the target lies
            // above the start (negative y here), its height is added so the top of the arc still
            // clears it by fAmplitudeIn.
            if (vCurveRefSpaceDist.y >= 0)
            {
                fAmplitude = fAmplitudeIn;
            }
            else
            {
                fAmplitude = fAmplitudeIn - vCurveRefSpaceDist.y;
            }

            // Launch speed that rises exactly fAmplitude, from v² = 2·a·h. Example: accel
            // (0,-10,0), dist (4,0,0) and amplitude 5 give -10.
            m_vInitialVelocity.y = -Mathf.Sqrt(fAmplitude * fAccelMagnitude * 2.0f);
            m_fCurveSummitTime = -m_vInitialVelocity.y / fAccelMagnitude;

            // Fall time from the top of the arc down to the target, from h = a·t²/2. In the
            // example the fall takes 1 s and the rise also takes 1 s, so the total is 2 s.
            float fBobbleTime = Mathf.Sqrt((vCurveRefSpaceDist.y + fAmplitude) * 2f / fAccelMagnitude);
            m_fFinalTotalTime = m_fCurveSummitTime + fBobbleTime;

            // The sideways speed is constant and covers the distance over the whole flight: -4/2 =
            // -2 in the example, because the frame is mirrored.
            m_vInitialVelocity.x = vCurveRefSpaceDist.x / m_fFinalTotalTime;
            m_vInitialVelocity.z = vCurveRefSpaceDist.z / m_fFinalTotalTime;
            
            // The acceleration stays in world space; only the velocity is rotated back below.
            m_vInitialAcceConst = rVaccel;

            if (fTime > 0f)
            {
                // Rescales time while keeping the same path: dividing the acceleration by factor²
                // and the velocity by factor stretches the duration by factor. Example: fTime 1 on
                // the 2 s arc gives a factor of 0.5, an acceleration of (0,-40,0) and a 1 s
                // flight.
                float fFactor = fTime / m_fFinalTotalTime;
                
                m_vInitialAcceConst = m_vInitialAcceConst / (fFactor * fFactor);
                m_vInitialVelocity = m_vInitialVelocity / fFactor;
                m_fCurveSummitTime = m_fCurveSummitTime * fFactor;
                m_fFinalTotalTime = m_fFinalTotalTime * fFactor;
            }

            clRotation = Quaternion.AngleAxis(-fAngleToRotate, clVec3_VaxisRotate);
            clMatrixTransf = Matrix4x4.TRS(Vector3.zero, clRotation, new UnityEngine.Vector3(-1f, -1f, -1f));
            // The inverse of the earlier transform, returning the launch velocity to world axes.
            // The example ends at (2,10,0), which peaks at a height of 5 and lands at (4,0,0)
            // after 2 s.
            m_vInitialVelocity = clMatrixTransf.MultiplyVector(m_vInitialVelocity);
        }

        // Resets progress so that a built arc plays from its start.
        m_bIntegrationInBounds = bKeepInBounds;
        m_IntegrationState = E_INTEGRATION_STATES.SAMPLE_IN_BOUNDS;
        m_fCurrentTotalTime = 0.0f;
        m_vCurrentMove = Vector3.zero;
        m_vCurrentVelocity = Vector3.zero;
        m_vCurrentAccel = Vector3.zero;
        m_vCurrentTotalMove = Vector3.zero;
    }

    public bool IsFinished()
    {
        return (m_IntegrationState == E_INTEGRATION_STATES.SAMPLE_OUT_OF_BOUNDS);
    }

    public bool OnLastValidSample()
    {
        return (m_IntegrationState == E_INTEGRATION_STATES.LAST_SAMPLE_IN_BOUNDS);
    }

    private void Reset()
    {
        // Starts out of bounds, so Integrate produces zero moves until a build is done.
        m_IntegrationState = E_INTEGRATION_STATES.SAMPLE_OUT_OF_BOUNDS;
        m_fCurrentTotalTime = m_fFinalTotalTime = 0.0f;
        m_vInitialVelocity = Vector3.zero;
        m_vInitialAcceConst = Vector3.zero;
        m_vCurrentMove = Vector3.zero;
        m_vCurrentVelocity = Vector3.zero;
        m_vCurrentAccel = Vector3.zero;
        m_vCurrentTotalMove = Vector3.zero;
    }

    public VectorDyn()
    {
        Reset();
    }

    public void Integrate(float fDeltaTime)
    {
        Integrate(fDeltaTime, fDeltaTime);
    }

    public void Integrate(float fDeltaTime, float fFrameDuration)
    {
        // A zero step or a zero frame produces no move, and neither the time nor the velocity
        // changes.
        if (fFrameDuration == 0f || fDeltaTime == 0f)
        {
            m_vCurrentMove = Vector3.zero;
            return;
        }

        // Any state other than in-bounds becomes out-of-bounds. The call after the last sample is
        // therefore the one that makes IsFinished true.
        if (m_IntegrationState != E_INTEGRATION_STATES.SAMPLE_IN_BOUNDS)
        {
            m_IntegrationState = E_INTEGRATION_STATES.SAMPLE_OUT_OF_BOUNDS;
            m_vCurrentMove = Vector3.zero;
        }
        else
        {
            float fCurTotaltime = m_fCurrentTotalTime + fDeltaTime;

            if (m_bIntegrationInBounds)
            {
                // Snaps to the final time once it is reached or within 1e-5 of it, so the summed
                // moves land on the target. Without bounds, the arc carries on past its end.
                if (fCurTotaltime >= m_fFinalTotalTime || Mathf.Abs(fCurTotaltime - m_fFinalTotalTime) < 1e-5f)
                {
                    fCurTotaltime = m_fFinalTotalTime;
                    m_IntegrationState = E_INTEGRATION_STATES.LAST_SAMPLE_IN_BOUNDS;
                }
                else
                {
                    m_IntegrationState = E_INTEGRATION_STATES.SAMPLE_IN_BOUNDS;
                }
            }

            float fPowerTotalFinalTime = fCurTotaltime * fCurTotaltime;
            float fPowerTotalTime = m_fCurrentTotalTime * m_fCurrentTotalTime;

            // Exact displacement over the step, from x = v·t + a·t²/2, so the summed moves give
            // the true position whatever the step sizes. Example: a first 0.5 s step gives y = 5 -
            // 1.25 = 3.75.
            m_vCurrentMove.x = (fPowerTotalFinalTime - fPowerTotalTime) * m_vInitialAcceConst.x * 0.5f;
            m_vCurrentMove.x += (fCurTotaltime - m_fCurrentTotalTime) * m_vInitialVelocity.x;

            m_vCurrentMove.y = (fPowerTotalFinalTime - fPowerTotalTime) * m_vInitialAcceConst.y * 0.5f;
            m_vCurrentMove.y += (fCurTotaltime - m_fCurrentTotalTime) * m_vInitialVelocity.y;

            m_vCurrentMove.z = (fPowerTotalFinalTime - fPowerTotalTime) * m_vInitialAcceConst.z * 0.5f;
            m_vCurrentMove.z += (fCurTotaltime - m_fCurrentTotalTime) * m_vInitialVelocity.z;
        }

        m_vCurrentTotalMove += m_vCurrentMove;

        // The full delta is added even when the sample time was clamped.
        m_fCurrentTotalTime += fDeltaTime;

        // Velocity and acceleration are this step's move divided once and twice by fFrameDuration,
        // which can differ from fDeltaTime.
        m_vCurrentVelocity = m_vCurrentMove / fFrameDuration;
        m_vCurrentAccel = m_vCurrentVelocity / fFrameDuration;
    }
}
