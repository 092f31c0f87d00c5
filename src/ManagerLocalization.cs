/*
 * Sets up the SmartLocalization language manager, picks the starting language, switches languages
 * on request and keeps the chosen code in the generic save data. Awake initialises it unless an
 * OBB download is still pending. ChangeLanguage checks that the code is supported, notifies
 * listeners and can trigger a full save, while the save hooks read and write the current code.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class ManagerLocalization : Manager {
	public SmartLocalization.ChangeLanguageEventHandler OnAfterChangeLanguage;
	public string defaultLanguageCode = "en";

	public LanguageManager languageManager{ get; private set; }

	// Use this for initialization
	void OnEnable () {
	}

	void Awake () {
		// When an OBB file must still be downloaded, initialisation is skipped here and
		// InitLanguageManager has to be called later.
		if (!GooglePlayDownloadObb.MustDownloadObbFile ()) {
			InitLanguageManager ();
		}
	}

	public void InitLanguageManager(){
		// If a LanguageManager instance already exists, languageManager stays null and the
		// null-guarded methods below do nothing, GetCurLanguageCode falling back to
		// defaultLanguageCode.
		if (LanguageManager.HasInstance == false) {
			languageManager = LanguageManager.Instance;

			LanguageManager.SetDontDestroyOnLoad ();

			if (languageManager != null) {
				languageManager.ChangeLanguage (GetDefaultLanguageCode ());
			}
		}
	}

	string GetDefaultLanguageCode(){
		// Fallback order is the supported device culture, then defaultLanguageCode if supported,
		// else defaultLanguageCode as is; with an unsupported device culture and "en" supported,
		// the result is "en".
		if (languageManager) {
			// on vérifie si la langue device est supproté
			SmartCultureInfo resutlDeviceInfo = languageManager.GetDeviceCultureIfSupported();
			if (resutlDeviceInfo != null) {
				return resutlDeviceInfo.languageCode; 
			} else {
				// si non on vérifie si la langue par default est supporté
				SmartCultureInfo resultDefaultInfo = languageManager.GetCultureInfo(defaultLanguageCode);
				if( resultDefaultInfo != null){
					return resultDefaultInfo.languageCode;
				} else {
					// on renvoi la valeur defaut rentré dans l'inspecteur qui dois toujours etre supporté depuis les sources smart languages
					Debug.Log( "Default culture unknown create it or change the default : " + resultDefaultInfo);
				}
			}
		}
		return defaultLanguageCode;
	}

	// Update is called once per frame
	void Update () {
	}
	// save part
	public override void ReadSaveDataGeneric (SaveDataGeneric saveDataGeneric){
		if (saveDataGeneric != null) {
			// bSaveChange is false so restoring the language while loading does not start another
			// save.
			ChangeLanguage( saveDataGeneric.language, false);
		}
	}

	public override void WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric){
		if (languageManager != null && languageManager.CurrentlyLoadedCulture != null) {
			saveDataGeneric.language = languageManager.CurrentlyLoadedCulture.languageCode;
		}
	}

	// code change
	public void ChangeLanguage(string languageNew, bool bSaveChange){
		if (languageManager != null) {
			SmartCultureInfo languageNewInfo = languageManager.GetCultureInfo( languageNew);
			// An unsupported code is ignored entirely: no switch, no event and no save.
			if( languageNewInfo != null ) {
				languageManager.ChangeLanguage (languageNew);
				if (OnAfterChangeLanguage != null) {
					OnAfterChangeLanguage (languageManager);
					languageManager.OnChangeLanguage(languageManager);
				}
				if( bSaveChange){
					AppController.appController.SaveAllData ();
				}
			}
		}
	}

	public string GetCurLanguageCode(){
		if (languageManager != null && languageManager.CurrentlyLoadedCulture != null) {
			return languageManager.CurrentlyLoadedCulture.languageCode;
		}
		return GetDefaultLanguageCode();
	}

	public Dictionary<string, string> ComputeLanguageDictionnaryFromKey(string key){
		Dictionary<string, string> result = new Dictionary<string, string>();
		// first save the origin language code
		SmartCultureInfo curInfo = languageManager.CurrentlyLoadedCulture;
		if (curInfo != null) {
			// Switches through each supported language to read the key, then restores the original
			// culture; with en and fr supported the result is {en: English text, fr: French text}.
			// A duplicate language code would make Dictionary.Add throw.
			for( int i = 0; i < languageManager.GetSupportedLanguages().Count; i++){
				languageManager.ChangeLanguage( languageManager.GetSupportedLanguages()[i]);
				string value = languageManager.GetTextValue( key);
				result.Add( languageManager.GetSupportedLanguages()[i].languageCode, value);
			}
			languageManager.ChangeLanguage( curInfo);
		}	
		return result;
	}
}
