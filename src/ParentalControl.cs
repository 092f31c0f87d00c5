/*
 * Gates an action behind a birth year typed on a UIKeyboard. Open stores the callback and shows
 * the popup. Each keyboard change copies the typed characters into the letter slots and enables
 * validation only when every slot is filled. ButtonValidDate reads the slots as a year and either
 * runs the callback once and closes, or clears the input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class ParentalControl : MonoBehaviour
{
    public int ageLimit = 11;
    public Button validateButton;
    public UIKeyboard keyboard;
    public Text[] arrayTextLetter;

    UnityEvent onValid = null;
    void Awake ()
    {
        if (keyboard) keyboard.handlerApplyText += _ApplyText;
        onValid = null;
    }

    void OnEnable()
    {
        if (validateButton) validateButton.interactable = false;
        if (keyboard) keyboard.DeleteAll();
    }

    private void OnDisable()
    {
        // Dropping the callback on disable means each showing needs a fresh Open call.
        onValid = null;
    }

    public void Open(UnityEvent unityEvent)
    {
        if (unityEvent != null)
        {
            if (!transform.parent.gameObject.activeSelf) transform.parent.gameObject.SetActive(true);
            if (GetComponent<UIPopup>()) GetComponent<UIPopup>().Open();
            onValid = unityEvent;
        }
    }

    void _ApplyText()
    {
        if (keyboard)
        {

            for (int i = 0; i < arrayTextLetter.Length; ++i)
            {
                if(i < keyboard.curText.Length)
                    arrayTextLetter[i].text = keyboard.curText[i].ToString();
                else
                    arrayTextLetter[i].text = string.Empty;
            }

            if(validateButton)
            {
                // Typing more characters than there are slots also leaves the button disabled.
                if (arrayTextLetter.Length == keyboard.curText.Length)
                    validateButton.interactable = true;
                else
                    validateButton.interactable = false;
            }
        }
    }

    public void ButtonValidDate()
    {
        int year = System.DateTime.Now.Year;
        string intYearStr = string.Empty;
        for(int i = 0; i< arrayTextLetter.Length; ++i)
        {
            intYearStr += arrayTextLetter[i].text;
        }

        int intYear = 0;
        bool bIsOlder = false;
        if (int.TryParse(intYearStr, out intYear))
        {
            // Example with the default limit 11: a year 12 before the current one gives age 12 and
            // passes, while 11 fails, as does text that does not parse.
            int age = year - intYear;

            if (age > ageLimit && age < 120)
                bIsOlder = true;
        }

        if (bIsOlder && onValid != null)
        {
            onValid.Invoke();
            onValid = null;

            if (GetComponent<UIPopup>())
                GetComponent<UIPopup>().Close();
        }
        else if (keyboard)
        {
            keyboard.DeleteAll();
        }
        
    }

}
