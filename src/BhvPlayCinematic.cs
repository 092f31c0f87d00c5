using UnityEngine;

using CinemaDirector;
using Spine.Unity;

/// <summary>
/// Plays the Cutscene on the same object from its start and reports its end through
/// cinematicHandlerFinished, with the Cutscene as sender. A SkeletonAnimation under it, if any,
/// plays spineAnimationCinematic during the cutscene and spineAnimationStand otherwise.
/// </summary>
public class BhvPlayCinematic : MonoBehaviour
{
	public string spineAnimationStand;
	public string spineAnimationCinematic;

	public event CutsceneHandler cinematicHandlerFinished;

	Cutscene m_Cutscene;
	SkeletonAnimation m_SkeletonAnimation;
	bool m_IsFinished = false;

	protected virtual void Awake()
	{
		m_Cutscene = GetComponent<Cutscene>();
		m_SkeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		if (m_Cutscene)
		{
			m_Cutscene.CutsceneFinished += _CutsceneFinished;
		}
	}

	protected virtual void OnEnable()
	{
		_PlaySpineAnimation(spineAnimationStand);
	}

	public void Play()
	{
		m_IsFinished = false;
		_PlaySpineAnimation(spineAnimationCinematic);
		if (m_Cutscene)
		{
			m_Cutscene.Stop();
			m_Cutscene.Play();
		}
	}

	public void Stop()
	{
		if (m_Cutscene)
		{
			m_Cutscene.Stop();
		}
		_PlaySpineAnimation(spineAnimationStand);
	}

	public bool IsFinished()
	{
		return m_IsFinished;
	}

	void _CutsceneFinished(object sender, CutsceneEventArgs e)
	{
		m_IsFinished = true;
		_PlaySpineAnimation(spineAnimationStand);
		if (cinematicHandlerFinished != null)
		{
			cinematicHandlerFinished(m_Cutscene, e);
		}
	}

	void _PlaySpineAnimation(string animationName)
	{
		if (m_SkeletonAnimation && !string.IsNullOrEmpty(animationName))
		{
			m_SkeletonAnimation.AnimationName = animationName;
		}
	}
}
