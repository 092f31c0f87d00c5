/*
 * Downloads an asset bundle and appends a language-specific text asset from it to the localization
 * manager's language data. A two-state machine runs this: DOWNLOAD waits for the bundle, then USE
 * applies the text and stays subscribed to language changes. Each change appends the matching text
 * again. When there is no bundle, the machine goes straight to USE, and no asset is found.
 */
using System;
using UnityEngine;

public class LocalizedAddTextDataStreamed : BhvFSM
{
    public DownloadableAssetBundle m_downloadableAssetBundle;

    public string fileName;

    /// <summary>
    /// Registers the two state handlers with the BhvFSM base and makes DOWNLOAD the first state.
    /// </summary>
    private LocalizedAddTextDataStreamed()
    {
        base.DeclareState((int)E_STATES.DOWNLOAD, new FSMStateCall(this.StateDownload));
        base.DeclareState((int)E_STATES.USE, new FSMStateCall(this.StateUse));
        base.beginState = (int)E_STATES.DOWNLOAD;
    }

    /// <summary>
    /// Returns the bundle asset whose name matches exactly. Otherwise, or without a bundle, it
    /// returns null.
    /// </summary>
    private UnityEngine.Object FindLanguageObject(string fileName)
    {
        if (this.m_downloadableAssetBundle && this.m_downloadableAssetBundle.BundleRequest.allAssets.Length > 0)
        {
            // The search is linear, and the first exact name match wins.
            for (int i = 0; i < this.m_downloadableAssetBundle.BundleRequest.allAssets.Length; i++)
            {
                if (this.m_downloadableAssetBundle.BundleRequest.allAssets[i].name == fileName)
                {
                    return this.m_downloadableAssetBundle.BundleRequest.allAssets[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the asset named fileName.languageCode for the current language and falls back to
    /// fileName plus the default code. For fileName "menu" and current code "fr" it first tries
    /// "menu.fr". The asset's ToString output is the text that gets appended. If neither asset
    /// exists, nothing is appended and no warning is logged.
    /// </summary>
    private void _AddText(SmartLocalization.LanguageManager thisLanguageManager)
    {
        // The handler is invoked with a LanguageManager instance, and a null one skips all work.
        if (thisLanguageManager != null)
        {
            string name = this.fileName;
            name = name + "." + AppController.appController.managerLocalization.GetCurLanguageCode();
            UnityEngine.Object languageObject = this.FindLanguageObject(name);
            if (languageObject == null)
            {
                name = this.fileName;
                name = name + "." + AppController.appController.managerLocalization.defaultLanguageCode;
                languageObject = this.FindLanguageObject(name);
            }
            if (languageObject != null)
            {
                string textData = languageObject.ToString();
                bool appended = AppController.appController.managerLocalization.languageManager.AppendLanguageWithTextData(textData);
                if (!appended)
                {
                    UnityEngine.Debug.LogWarning("Append did not work");
                }
            }
        }
    }

    private void StateDownload(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // Starting the download on entry means it is launched only once per entry into
                // this state.
                if (this.m_downloadableAssetBundle)
                {
                    this.m_downloadableAssetBundle.LaunchDownload();
                }
                break;

            case E_FSM_EVENT.FSM_UPDATE:
                // A missing bundle ends the wait at once. Otherwise the state changes only after
                // the bundle reports loaded, which is checked on every update.
                if (this.m_downloadableAssetBundle == null)
                {
                    base.SetState((int)E_STATES.USE);
                }
                else if (this.m_downloadableAssetBundle.IsLoaded())
                {
                    base.SetState((int)E_STATES.USE);
                }
                break;

            case E_FSM_EVENT.FSM_EXIT:
                break;

            default:
                break;
        }
    }

    private void StateUse(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // Subscribing first means every later language change appends that language's text
                // after the change.
                AppController.appController.managerLocalization.OnAfterChangeLanguage += new SmartLocalization.ChangeLanguageEventHandler(this._AddText);
                // The text for the language already active is applied straight away.
                this._AddText(SmartLocalization.LanguageManager.Instance);
                // OnChangeLanguage is raised by hand so that listeners refresh with the newly
                // appended entries.
                if (SmartLocalization.LanguageManager.Instance.OnChangeLanguage != null)
                {
                    SmartLocalization.LanguageManager.Instance.OnChangeLanguage(SmartLocalization.LanguageManager.Instance);
                }
                break;

            case E_FSM_EVENT.FSM_UPDATE:
                break;

            case E_FSM_EVENT.FSM_EXIT:
                // The unsubscribe is skipped when AppController or its localization manager is
                // null or destroyed.
                if (AppController.appController && AppController.appController.managerLocalization)
                {
                    AppController.appController.managerLocalization.OnAfterChangeLanguage -= new SmartLocalization.ChangeLanguageEventHandler(this._AddText);
                }
                break;

            default:
                break;
        }
    }

    private enum E_STATES
    {
        DOWNLOAD,
        USE
    }
}
