/*
 * Lets a collider-based object act as a clickable button for the app's input manager. The
 * can-begin query is accepted only when the button is not already pressed, is interactive and is
 * enabled. A began touch marks it pressed, and an ended touch raises OnClick and clears the flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonWithRenderer : MonoBehaviour, IMessageInputHandler
{
	public UnityEvent OnClick;
	bool isPressed = false;

	public bool interactive = true;

	#region Unity
	void Awake()
	{
		// Adds a BoxCollider only when the object has no collider at all.
		if (GetComponent<Collider>() == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	void OnEnable()
	{
		// A press left over from before disabling would otherwise make OnInputCanBegin refuse
		// every later touch.
		isPressed = false;
	}
	#endregion

	public void SetInteractive(bool bvalue)
	{
		interactive = bvalue;
	}

	public void OnInputCanBegin(ManagerInput.OnInputCanBegin canBegin)
	{
		if (isPressed == false && interactive && enabled) 
		{
			canBegin.bCanBegin = true;
		}
	}

	public void OnInputBegan(InputTouch inputTouch)
	{
		isPressed = true;
	}

	public void OnInputUpdated(InputTouch inputTouch)
	{

	}

	public void OnInputEnded(InputTouch inputTouch)
	{
		// OnClick fires on every ended touch, whatever its position, and listeners still see
		// isPressed as true.
		OnClick.Invoke();
		isPressed = false;
	}
}
