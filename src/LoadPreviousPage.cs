/*
 * Button handler that returns to the previous scene recorded by the scene manager, optionally
 * overriding the transition first.
 */
using UnityEngine;

public class LoadPreviousPage : MonoBehaviour
{
    [Tooltip("-1 -> Transition by default")]
    public TransitionType transitionType;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ButtonLoadPreviousPage()
    {
        if (this.transitionType.value >= 0)
        {
            AppController.appController.managerScene.SetTransitionType(this.transitionType.value);
        }
        // The target is the previous scene id and type stored on the scene manager at the moment
        // of the press.
        AppController.appController.LaunchLoading(AppController.appController.managerScene.m_prevSceneId, AppController.appController.managerScene.m_prevSceneType, false, true);
    }
}
