/*
 * Registers this object with the app's input manager as a back-button target while it is
 * interactive, and unregisters it otherwise. Update re-checks this every frame, so registration
 * follows changes to the button, its parent CanvasGroup or its Canvas. OnClick raises
 * OnBackButton, then clicks the button if it is enabled and interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIAndroidBackCommand : MonoBehaviour
{
	public Button	button;
	public UnityEvent OnBackButton;

	#region Unity
	void Awake()
	{
		if (button == null)
		{
			button = GetComponent<Button>();
		}
	}
	void OnEnable()
	{
		if (IsInteractive() == true && AppController.appController != null)
		{
			AppController.appController.managerInput.AddButtonBack(this);
		}
	}

	void OnDisable()
	{
		if(AppController.appController != null)
		{
			AppController.appController.managerInput.RemoveButtonBack(this);
		}
	}

	/// <summary>
	/// Returns false when this component is inactive, the button is not interactable, the nearest
	/// CanvasGroup blocks interaction, or the nearest Canvas is disabled.
	/// </summary>
	bool IsInteractive()
	{
		if (isActiveAndEnabled == false)
		{
			return false;
		}
		if (button != null)
		{
			if (button.interactable == false)
			{
				return false;
			}
		}

		// GetComponentInParent returns only the nearest group, so groups further up are not
		// checked.
		CanvasGroup cg = GetComponentInParent<CanvasGroup>();
		if (cg != null && cg.interactable == false)
		{
			return false;
		}

		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas != null && canvas.enabled == false)
		{
			return false;
		}
		return true;
	}

	void Update()
	{
		if (AppController.appController.managerInput.IsButtonBackRegister(this))
		{
			if ( IsInteractive() == false )
			{
				AppController.appController.managerInput.RemoveButtonBack(this);
			}
		}
		else
		{
			if ( IsInteractive() )
			{
				AppController.appController.managerInput.AddButtonBack(this);
			}
		}
	}
	#endregion
	
	public void OnClick()
	{
		// OnBackButton is raised even when the button itself would ignore the click.
		OnBackButton.Invoke();
		if ( button != null && button.enabled == true && button.IsInteractable())
		{
			button.onClick.Invoke ();
		}
	}
}
