/*
 * Keeps one persistent application controller. The first instance to run Awake becomes the static
 * appController and survives scene loads, and any later instance destroys its own GameObject.
 * Sibling managers are found through properties that call GetComponent on every access, so nothing
 * is cached. Scene notifications and save-data read/write calls go to every Manager component on
 * the object, in the order GetComponents returns them. Pause, audio, loading and save requests go
 * to the single matching manager. The static camera helpers dereference appController, so they
 * need a controller's Awake to have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/** Manager a ajoutér a un game object */
[RequireComponent(typeof(ManagerLocalization))]
[RequireComponent(typeof(ManagerInput))]
[RequireComponent(typeof(ManagerCamera))]
[RequireComponent(typeof(ManagerIAP))]
[RequireComponent(typeof(ManagerNotification))]
[RequireComponent(typeof(ManagerAudio))]
[RequireComponent(typeof(ManagerTime))]
[RequireComponent(typeof(ManagerScene))]
public class AppController : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first controller's Awake runs. GetCurCamera and SetCurCamera throw
    /// NullReferenceException before that.
    /// </summary>
    public static AppController appController = null;

    public string m_AppIdIOS = null;

    public string m_AffiliateIdIOS = "AFFILIATE_ID_PLACEHOLDER";

    public string googlePlayBase64EncodedRSAPublicKey;

    public string m_AppIdWindows = null;

    /// <summary>
    /// Reads curCamera through the managerCamera property, which does its own GetComponent lookup
    /// on each call.
    /// </summary>
    public static Camera GetCurCamera() { return appController.managerCamera.curCamera; }
    public static void SetCurCamera(Camera newCamera) { appController.managerCamera.SetCurCamera(newCamera); }

    /// <summary>
    /// These are virtual, so a subclass can return an identifier other than the serialized field.
    /// </summary>
    public virtual string GetAppIdIOS() { return m_AppIdIOS; }
    public virtual string GetAppIdWindows() { return m_AppIdWindows; }
    
    /// <summary>
    /// Every property does a fresh GetComponent lookup. ManagerSave, ManagerMetaGame and
    /// ManagerProfil are not in the RequireComponent list, so their properties return null when
    /// those components are absent.
    /// </summary>
    public ManagerLocalization managerLocalization              { get { return GetComponent<ManagerLocalization>(); } }
    public ManagerInput        managerInput                     { get { return GetComponent<ManagerInput>(); } }
    public ManagerCamera       managerCamera                    { get { return GetComponent<ManagerCamera>(); } }
    public ManagerSave         managerSave                      { get { return GetComponent<ManagerSave>(); } }
    public virtual ManagerMetaGame managerMetaGame              { get { return GetComponent<ManagerMetaGame>(); } }
    public ManagerIAP          managerIAP                       { get { return GetComponent<ManagerIAP>(); } }
    public ManagerProfil       managerProfil                    { get { return GetComponent<ManagerProfil>(); } }
    public ManagerNotification managerNotification              { get { return GetComponent<ManagerNotification>(); } }
    public ManagerAudio        managerAudio                     { get { return GetComponent<ManagerAudio>(); } }
    public ManagerScene        managerScene                     { get { return GetComponent<ManagerScene>(); } }
    public ManagerTime         managerTime                      { get { return GetComponent<ManagerTime>(); } }

    /// <summary>
    /// This is queried again on each broadcast, so Manager components added or removed at runtime
    /// are included in the next call.
    /// </summary>
    private Manager[]          _arrayManager                    { get { return GetComponents<Manager>(); } }
    
    /**
    * @brief Initialisation for the AppController MonoBehaviour Singleton
    * 
    * Check if there is no other Singleton of this type available 
    * If it's the case this instance become this Singleton
    * Keeps the screen awake and enables the event system and input module.
    * @return void
    */
    protected virtual void Awake()
    {
        if (appController == null)
        {
            // AudioListener.pause is global. Clearing it here undoes a pause that may still be set
            // from before this controller existed.
            AudioListener.pause = false;
            //----------------------------------
            // init your singleton

            DontDestroyOnLoad(gameObject);
            // Only the first instance reaches this point, so appController always names the object
            // kept alive by DontDestroyOnLoad.
            appController = this;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // always enable standalone input module and event system
            EventSystem eventSystem = GetComponent<EventSystem>();
            // Both input components are optional. The Unity object truth test skips each one when
            // this GameObject lacks it.
            if (eventSystem)
            {
                eventSystem.enabled = true;
            }
            StandaloneInputModule standaloneInputModule = GetComponent<StandaloneInputModule>();
            if (standaloneInputModule)
            {
                standaloneInputModule.enabled = true;
            }
        }
        else if (appController != this) {

            // A later controller, for example one placed in a scene that is loaded again, removes
            // its whole GameObject, including any managers on it. The return skips the rest of
            // Awake.
            Destroy(gameObject);
            return;
        }        
    }

    /**
    * @brief called on Destroy
    * 
    * @return void
    */
    private void  Destroy()
    {
        if (appController == this)
        {
        }
    }

    /**
    * @brief called when the AppController is singelton'ed at start
    * 
    * @return void
    */
    private void Start () {
    
    }

    /**
    * @brief Called every Frame
    * 
    * @return void
    */
    private void Update () {
    
    }

    // APP CONTROLLER
    public void DoPause()
    {
        // Audio follows the time manager's resulting state, not the request. If IsPaused is still
        // false after DoPause, the audio listener keeps running.
        managerTime.DoPause();
        if (managerTime.IsPaused())
        {
            AudioListenerDoPause();
        }
    }

    public void UnPause()
    {
        // Audio resumes only once IsPaused reports false. An UnPause that leaves time paused also
        // leaves audio paused.
        managerTime.UnPause();
        if (!managerTime.IsPaused())
        {
            AudioListenerUnPause();
        }
    }

    public void AudioListenerDoPause()
    {
        // Pauses every AudioSource that is not set to ignore listener pause, not just this
        // object's sources.
        AudioListener.pause = true;
    }

    public void AudioListenerUnPause()
    {
        AudioListener.pause = false;
    }

    public void SceneLoaded()
    {
        // Each Manager receives the notification in component order on this GameObject.
        foreach (Manager manager in _arrayManager)
        {
            manager.SceneLoaded();
        }
    }
    
    public void SceneUnloaded()
    {
        foreach (Manager manager in _arrayManager)
        {
            manager.SceneUnloaded();
        }
    }
    
    /// <summary>
    /// Passes the arguments through unchanged; ManagerScene decides what they mean.
    /// </summary>
    public void LaunchLoading(int sceneId, int sceneType, bool silentLoading, bool autoActivateScene)
    {
        managerScene.LaunchLoading(sceneId, sceneType, silentLoading, autoActivateScene);
    }

    void AudioFadeUp()
    {
        managerAudio.AudioFadeUp();
    }

    void AudioFadeDown(float fadeTime) {
        managerAudio.AudioFadeDown(fadeTime);
    }

    /// <summary>
    /// The save helpers look up ManagerSave on each call and throw NullReferenceException if the
    /// component is missing.
    /// </summary>
    public void SaveAllData()
    {
        managerSave.SaveAllData();
    }

    public void SaveDataSpecific()
    {
        managerSave.SaveDataSpecific();
    }

    public void SaveDataGeneric()
    {
        managerSave.SaveDataGeneric();
    }

    public void CreateSpecificSaveData(ManagerProfil.ProfilInfos profilInfos)
    {
        managerSave.CreateSpecificSaveData(profilInfos);
    }

    public void LoadAllData()
    {
        bool result = true;

        if (result)
        {
            managerSave.LoadAllData();
        }
    }

    /// <summary>
    /// Every Manager gets the same SaveDataGeneric instance and reads its own share. The write and
    /// specific variants below follow the same pattern.
    /// </summary>
    public void ReadSaveDataGeneric(SaveDataGeneric saveDataGeneric)
    {
        foreach (Manager manager in _arrayManager)
        {
            manager.ReadSaveDataGeneric(saveDataGeneric);
        }
    }

    public void WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric)
    {
        foreach (Manager manager in _arrayManager)
        {
            manager.WriteSaveDataGeneric(saveDataGeneric);
        }
    }

    public void ReadSaveDataSpecific(SaveDataSpecific saveDataSpecific)
    {
        foreach (Manager manager in _arrayManager)
        {
            manager.ReadSaveDataSpecific(saveDataSpecific);
        }
    }

    public void WriteSaveDataSpecific(SaveDataSpecific saveDataSpecific)
    {
        foreach (Manager manager in _arrayManager)
        {
            manager.WriteSaveDataSpecific(saveDataSpecific);
        }
    }

}
