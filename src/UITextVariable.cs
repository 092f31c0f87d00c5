/*
 * Fills placeholders in a localized text with runtime values. Awake subscribes to the
 * LocalizedText's onAfterChangeLanguage, and that handler replaces each placeholder token in the
 * freshly localized string with its stored value. SetVariable stores a new value and asks the
 * LocalizedText to re-apply the current language, so the replacement can run again on fresh text.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SmartLocalization.Editor;

[RequireComponent(typeof(LocalizedText))]
public class UITextVariable : MonoBehaviour 
{
    [System.Serializable]
    public class TextVariable
    {
        public string variable = "%X";
        public string value;
        public bool multilanguage = false;
    }

    public TextVariable[] arrayTextVariable;

    private LocalizedText _localizedTextObject;

    #region Public_Interface

    void Awake()
    {
        // RequireComponent guarantees that this lookup finds a LocalizedText.
        _localizedTextObject = GetComponent<LocalizedText>();
        _localizedTextObject.onAfterChangeLanguage += OnAfterChangeLanguage;
    }

    void OnAfterChangeLanguage( LanguageManager languageManager, Text textObject )
    {
        if (textObject)
        {
            for (int i = 0; i < arrayTextVariable.Length; ++i)
            {
                // Entries with an empty token are skipped, because string.Replace rejects an empty
                // old value.
                if (arrayTextVariable[i].variable != string.Empty)
                {
                    // Every occurrence is replaced, in array order, so a value that contains a
                    // later token gets replaced as well. Example: "%X pts" with the value "12"
                    // becomes "12 pts".
                    textObject.text = textObject.text.Replace(arrayTextVariable[i].variable, arrayTextVariable[i].value);
                }
            }
        }
    }

    public void SetVariable(string varName, string value)
    {
        int index = _FindVariableIndex(varName);

        // An unknown name gives -1, which stores nothing but still refreshes the text.
        SetVariable(index, value);
    }

    public void SetVariable(int varIndex, string value)
    {
        if (varIndex >= 0 && varIndex < arrayTextVariable.Length)
        {
            arrayTextVariable[varIndex].value = value;
        }

        if ( _localizedTextObject )
        {
            _localizedTextObject.OnChangeLanguage(AppController.appController.managerLocalization.languageManager);
        }
    }


    #endregion
    #region Private_Methods

    int _FindVariableIndex( string varName )
    {
        for(int i = 0; i < arrayTextVariable.Length; ++i)
        {
            // When tokens repeat, the first match wins.
            if (arrayTextVariable[i].variable == varName)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion
}
