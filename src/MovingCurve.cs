/*
 * Wraps a VectorDyn trajectory built from a displacement, an acceleration, an amplitude and a
 * duration, and steps it by frame deltas. Init must run first, because it creates the VectorDyn
 * that Update and every getter read. Update keeps its own elapsed time, integrates only while
 * active, and reports completion from VectorDyn's state.
 */
using UnityEngine;

public class MovingCurve 
{
     public static float gravityValue = 9.80665f;
    /// <summary>
    /// Standard gravity pointing down the negative Y axis.
    /// </summary>
    public static Vector3 gravity = new Vector3(0, -gravityValue, 0);

    //BuildParameters
    Vector3 m_vAccel;

    Vector3 m_vDist;
    float m_fAmplitude;
    float m_fTotalDuration;

    //Dyn
    VectorDyn m_VectorDyn;

    //Work vars
    private bool m_bIsActive;

    private float m_fCurTime; // Current precise time

    // public methods
    public void Init(Vector3 rBeginPos, Vector3 rEndPos, float fTime, float fAmplitude, Vector3 rVaccel, bool bKeepinBound = true)
    {
        // Only the displacement is kept, so moving both points by the same offset builds the same
        // curve.
        Vector3 dist = rEndPos - rBeginPos;
        Init(dist, fTime, fAmplitude, rVaccel, bKeepinBound);
    }

    public void Init(Vector3 rVdist, float fTime, float fAmplitude, Vector3 rVaccel, bool bKeepinBound = true)
    {
        m_VectorDyn = new VectorDyn();
        m_vAccel = rVaccel;
        m_vDist = rVdist;
        m_fTotalDuration = fTime;
        m_fAmplitude = fAmplitude;

        m_bIsActive = true;
        m_fCurTime = 0;

        m_VectorDyn.BuildFromAccelDistAmplitudeTime(m_vAccel, m_vDist, m_fAmplitude, m_fTotalDuration, bKeepinBound);
    }

    void Resume()
    {
        m_bIsActive = true;
    }

    public bool Update(float fDeltaTtime)
    {
        // The clock advances even while paused, so GetCurTime counts paused time too.
        m_fCurTime += fDeltaTtime;

        if (m_bIsActive)
        {
            m_VectorDyn.Integrate(fDeltaTtime);
        }

        // Is following curve finished ?
        if (m_VectorDyn.OnLastValidSample() || m_VectorDyn.IsFinished())
        {
            return true;
        }
        return false;
    }

    void Pause()
    {
        m_bIsActive = false;
    }

    public bool IsFinished()
    {
        return m_VectorDyn.IsFinished();
    }

    public bool IsLastValidSample()
    {
        return m_VectorDyn.OnLastValidSample();
    }

    public float GetTotalDuration()
    {
        // Reads VectorDyn's value, not the fTime stored by Init.
        return m_VectorDyn.m_fFinalTotalTime;
    }

    public float GetCurTime()
    {
        return m_fCurTime;
    }

    public Vector3 GetCurrentVelocity()
    {
        return m_VectorDyn.m_vCurrentVelocity;
    }

    public Vector3 GetCurrentMove()
    {
        return m_VectorDyn.GetCurrentMove();
    }

};
