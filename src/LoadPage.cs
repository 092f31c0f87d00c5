/*
 * Button handler that loads a target scene by id and type through AppController, optionally
 * overriding the scene transition first.
 */
using System;
using UnityEngine;

public class LoadPage : MonoBehaviour
{
    [Tooltip("-1 -> Transition by default")]
    public TransitionType transitionType;

    [Tooltip("")]
    public SceneType sceneType;
    [Tooltip("Optionnal in function of the scene Type")]
    public int sceneIDToLoad = -1;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ButtonLoadPage()
    {
        this.ButtonLoadPage(this.sceneIDToLoad, this.sceneType.value);
    }

    /// <summary>
    /// A negative transition value leaves the scene manager's current transition unchanged. The
    /// last two LaunchLoading arguments are passed as false and true on every call.
    /// </summary>
    public void ButtonLoadPage(int sceneId, int sceneType)
    {
        if (this.transitionType.value >= 0)
        {
            AppController.appController.managerScene.SetTransitionType(this.transitionType.value);
        }
        AppController.appController.LaunchLoading(sceneId, sceneType, false, true);
    }
}
