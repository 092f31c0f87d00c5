/*
 * Builds a short string from on-screen key presses, mirrors it into an optional Text and raises
 * handlerApplyText after every change. Enabling the object clears the text and makes all child
 * buttons interactable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKeyboard : MonoBehaviour
{
	public string curText { get; private set; }
	public Text textOutput;
	public int maxCharacter = 2;

	public delegate void ApplyTextHandler();
	 
	public event ApplyTextHandler handlerApplyText;

	private UIKeyboard()
	{
		curText = string.Empty;
	}

	public void AddCharacter( string value )
	{
		// The length is checked before appending, so a value longer than one character can take
		// the text past maxCharacter. At the limit, the call does nothing and sends no
		// notification.
		if (curText.Length < maxCharacter)
		{
			curText += value;
			ApplyText();
		}
	}

	public void DeleteOneChar()
	{
		string saveText = curText;

		if( curText.Length > 0 )
			curText = saveText.Substring( 0, curText.Length-1 );

		// Notifies listeners even when the text was already empty.
		ApplyText();
	}

	public void DeleteAll()
	{
		curText = string.Empty;
		ApplyText();
	}

	private void ApplyText()
	{
		if( textOutput )
			textOutput.text = curText;

		if (handlerApplyText != null)
		{
			handlerApplyText();
		}
	}

	private void OnEnable()
	{
		DeleteAll();
		SetInteractable(true);
	}

	public void SetInteractable( bool bInteractable )
	{
		Button[] arrayButtons = GetComponentsInChildren<Button>(true);
		for (int i = 0; i < arrayButtons.Length; ++i)
		{
			arrayButtons[i].interactable = bInteractable;
		}

		// An optional BhvInOutAlpha on this object fades in when the keyboard becomes interactable
		// and fades out otherwise.
		if (GetComponent<BhvInOutAlpha>())
		{
			if (bInteractable)
			{
				GetComponent<BhvInOutAlpha>().GoingIn();
			}
			else
			{
				GetComponent<BhvInOutAlpha>().GoingOut();
			}
		}
	}
}
