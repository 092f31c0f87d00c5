/*
 * Hooks a click sound onto the first input component found, checking UIButtonBase, Button,
 * ButtonWithRenderer and InputFieldUpgrade in that order, and wires only that one. PlaySound hands
 * the clip to the app's audio manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClicSound : MonoBehaviour
{
	public AudioClip sound;

	public ClicSound()
	{
	}

	/// <summary>
	/// Each of these properties calls GetComponent on every access; nothing is cached.
	/// </summary>
	private Button button
	{
		get
		{
			return base.GetComponent<Button>();
		}
	}

	private UIButtonBase buttonBase
	{
		get
		{
			return base.GetComponent<UIButtonBase>();
		}
	}

	private ButtonWithRenderer buttonWithRenderer
	{
		get
		{
			return base.GetComponent<ButtonWithRenderer>();
		}
	}

	private InputFieldUpgrade inputField
	{
		get
		{
			return base.GetComponent<InputFieldUpgrade>();
		}
	}

	private void Start()
	{
		if (this.buttonBase != null)
		{
			this.buttonBase.AddOnClicDownEvent(new UnityAction(this.PlaySound));
		}
		else if (this.button != null)
		{
			this.button.onClick.AddListener(delegate()
			{
				this.PlaySound();
			});
			// A plain Button still gets the sound, but a warning naming the object is logged.
			Debug.LogWarning("Button with Button component :" + base.gameObject.name);
		}
		else if (this.buttonWithRenderer != null)
		{
			this.buttonWithRenderer.OnClick.AddListener(delegate()
			{
				this.PlaySound();
			});
		}
		else if (this.inputField != null)
		{
			this.inputField.onSelected.AddListener(delegate()
			{
				this.PlaySound();
			});
		}
	}

	private void PlaySound()
	{
		AppController.appController.managerAudio.PlayAudioClipUI(this.sound);
	}
}
