/*
 * Advances a particle system by unscaled time while the time scale is zero, capping each step at
 * 0.33 s.
 */
using UnityEngine;

public class ParticleSystemUnscaledTime : MonoBehaviour
{
    public ParticleSystem particleSystemUnscaledTime;

    void OnEnable ()
    {
       
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.timeScale == 0 && particleSystemUnscaledTime.IsAlive())
        {
            float deltaTime = Mathf.Min(0.33f, Time.unscaledDeltaTime);
            particleSystemUnscaledTime.Simulate(deltaTime, true, false);
        }
    }
}
