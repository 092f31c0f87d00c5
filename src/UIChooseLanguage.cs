/*
 * Shows the current language's button at full opacity and dims the others. This runs at startup
 * and again whenever the LanguageManager reports a language change.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIChooseLanguage : MonoBehaviour {
	
	public UIButtonLanguage[] 				arrayButton;
	/// <summary>
	/// Alpha on a 0 to 255 scale; it is divided by 255, so the default 80 gives about 0.31.
	/// </summary>
	public float							alphaInactiveButton = 80f;

	// Use this for initialization
	void Awake () {
		// add callback when change Language
		LanguageManager manager = LanguageManager.Instance;
		if (manager) {
			manager.OnChangeLanguage += OnChangeLanguage;
		}

		_UpdateAlphaFromLanguage ();

	}

	void OnDestroy() {
		// Unsubscribing here stops the manager from calling back into a destroyed object.
		LanguageManager manager = LanguageManager.Instance;
		if (manager) {
			manager.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager) {
		_UpdateAlphaFromLanguage ();
	}

	void _UpdateAlphaFromLanguage() {
		for (int i = 0; i < arrayButton.Length; i++) {
			Color clrOfButton = arrayButton[i].GetComponent<Image>().color;
			// Compares each button's languageId with the current code; only a match gets full
			// opacity.
			if (arrayButton[i].languageId == AppController.appController.managerLocalization.GetCurLanguageCode ()) {
				clrOfButton.a = 1.0f;
			} else {
				clrOfButton.a = alphaInactiveButton / 255.0f;
			}
			arrayButton[i].GetComponent<Image>().color = clrOfButton;
		}
	}

}
