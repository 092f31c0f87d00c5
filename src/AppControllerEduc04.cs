using UnityEngine;

/// <summary>
/// The Educ04 half of the app object: reaches the game's own managers on the same game object.
/// </summary>
public class AppControllerEduc04 : AppController
{
    /// <summary>
    /// Set by the instance that became AppController.appController.
    /// </summary>
    public static AppControllerEduc04 appControllerEduc04 = null;

    public ManagerMetaGameEduc04  managerMetagameEduc04         { get { return GetComponent<ManagerMetaGameEduc04>(); } }
    public ManagerOperationEduc04 managerOperationEduc04        { get { return GetComponent<ManagerOperationEduc04>(); } }
    public ManagerSceneEduc04     managerSceneEduc04            { get { return GetComponent<ManagerSceneEduc04>(); } }
    public ManagerProfilEduc04    managerProfilEduc04           { get { return GetComponent<ManagerProfilEduc04>(); } }

    protected override void Awake()
    {
        base.Awake();
        if (appController == this)
        {
            appControllerEduc04 = this;
        }
    }
}
