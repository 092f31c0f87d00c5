using UnityEngine;

/// <summary>
/// Time allowed to answer a question: counts from Launch, with game time, until m_MaxDuration.
/// </summary>
public class BhvGameTimer : MonoBehaviour
{
	public float m_MaxDuration = 10f;

	float m_TimeElapsed = 0f;
	bool m_IsRunning = false;

	void Update()
	{
		if (m_IsRunning)
		{
			m_TimeElapsed += Time.deltaTime;
		}
	}

	public void Launch()
	{
		m_TimeElapsed = 0f;
		m_IsRunning = true;
		gameObject.SetActive(true);
		SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
	}

	public bool IsFinished()
	{
		return m_IsRunning && m_TimeElapsed >= m_MaxDuration;
	}

	/// <summary>
	/// Freezes the count at scoring.
	/// </summary>
	public void Stop()
	{
		m_IsRunning = false;
	}

	public void Disappear()
	{
		m_IsRunning = false;
		SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
	}
}
