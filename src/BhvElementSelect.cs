using UnityEngine;

/// <summary>
/// An element of a discover round, picked by touch through ManagerInput like ButtonWithRenderer.
/// A pick plays fxReaction; the element is in reaction from the pick until it is enabled again.
/// </summary>
public class BhvElementSelect : MonoBehaviour, IMessageInputHandler
{
	public PlayFxComposite fxReaction;
	public bool interactable = true;

	bool m_IsPressed = false;
	bool m_IsPicked = false;

	void Awake()
	{
		if (GetComponent<Collider>() == null)
		{
			// Input routing needs a collider, so one is added if missing.
			gameObject.AddComponent<BoxCollider>();
		}
	}

	void OnEnable()
	{
		m_IsPressed = false;
		m_IsPicked = false;
	}

	public bool IsInReaction()
	{
		return m_IsPicked;
	}

	/// <summary>
	/// True once a pick's reaction is over (at once when there is no fxReaction).
	/// </summary>
	public bool IsFinished()
	{
		return m_IsPicked && (fxReaction == null || !fxReaction.IsPlaying());
	}

	public void OnInputCanBegin(ManagerInput.OnInputCanBegin canBegin)
	{
		// A wrong element can be picked again once its reaction is over.
		if (!m_IsPressed && interactable && enabled && (!m_IsPicked || IsFinished()))
		{
			canBegin.bCanBegin = true;
		}
	}

	public void OnInputBegan(InputTouch inputTouch)
	{
		m_IsPressed = true;
	}

	public void OnInputUpdated(InputTouch inputTouch)
	{
	}

	public void OnInputEnded(InputTouch inputTouch)
	{
		m_IsPressed = false;
		if (!interactable)
		{
			return;
		}
		m_IsPicked = true;
		if (fxReaction)
		{
			fxReaction.Play();
		}
	}
}
