/*
 * Stores the scene type chosen in the inspector in loadFromPlayToMenuLearn, which
 * MenusControllerEduc04 reads, then loads the menu scene.
 */
using UnityEngine;

public class LoadMainMenuPageWithMenu : MonoBehaviour {
    public SceneType sceneType;

    public void ButtonLoadPage()
    {
        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.loadFromPlayToMenuLearn = sceneType.value;
        AppController.appController.LaunchLoading(-1, ManagerScene.SCENE_TAG_MENU, false, true);
    }

}
