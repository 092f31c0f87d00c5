/*
 * Sets the sibling Text component to the entry whose language matches the device's system
 * language, falling back to a default entry. It uses Application.systemLanguage, not the app's
 * chosen localization language.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLocalText : MonoBehaviour
{
    public TextLangageCode m_TextLangageCodeDefault;

    public TextLangageCode[] m_ArrayTextLangageCode;

    private void OnEnable()
    {
        if (base.GetComponent<Text>())
        {
            base.GetComponent<Text>().text = this.FindTextFromLangageCode(Application.systemLanguage);
        }
    }

    /// <summary>
    /// The search is linear and returns the first match. With no match, or an empty array, it
    /// returns the default entry's text.
    /// </summary>
    private string FindTextFromLangageCode(SystemLanguage langageCode)
    {
        for (int i = 0; i < this.m_ArrayTextLangageCode.Length; i++)
        {
            if (this.m_ArrayTextLangageCode[i].languageCode == langageCode)
            {
                return this.m_ArrayTextLangageCode[i].text;
            }
        }
        return this.m_TextLangageCodeDefault.text;
    }

    [Serializable]
    public class TextLangageCode
    {
        public SystemLanguage languageCode;
        public string text;
    }
}
