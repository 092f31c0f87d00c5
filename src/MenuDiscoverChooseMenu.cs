/*
 * Opens one of two sub-menus through parentSubController: indexMenuDiscover if the metagame
 * manager on the app controller reports the discover intro as seen, otherwise
 * indexMenuDiscoverIntro. Nothing happens without a parent.
 */
using UnityEngine;

public class MenuDiscoverChooseMenu : MonoBehaviour
{
    public int indexMenuDiscover = 6;
    public int indexMenuDiscoverIntro;

    public SubMenuController parentSubController;

    public void LaunchMenuDiscover()
    {
        if (parentSubController)
        {
            if (AppController.appController.GetComponent<ManagerMetaGameEduc04>().seeDiscoverIntro)
            {
                parentSubController.LaunchSubMenus(indexMenuDiscover);
            }
            else
            {
                parentSubController.LaunchSubMenus(indexMenuDiscoverIntro);
            }
        }
    }
}
