/*
 * Chooses which sub-menu the menu scene opens on, based on the type of the previous scene. Coming
 * from play or challenge, it reads loadFromPlayToMenuLearn, which LoadMainMenuPageWithMenu sets.
 * Coming from inversion or a learn table, it first tries the stored operation to learn and then
 * falls back to a fixed menu. Any other source is handled by the base class. Start resets
 * loadFromPlayToMenuLearn to undefined.
 */
using UnityEngine;

public class MenusControllerEduc04 : MenusController
{
    // On garde les variables dans les classes filles comme ca y'a pas besoin de renommer les prefabs..

    public SubMenuController menuIntro;
    /// <summary>
    /// The ten menuLearn1x to menuLearn10x fields match both the ten learn scene tags and the left
    /// values 1 to 10 handled in _ComputeMenuChooseStoryFromOperationDesc.
    /// </summary>
    public SubMenuController menuDiscover;
    public SubMenuController menuPlay;
    public SubMenuController menuDefi;
    public SubMenuController menuReward;
    public SubMenuController menuLearn;
    public SubMenuController menuLearn1x;
    public SubMenuController menuLearn2x;
    public SubMenuController menuLearn3x;
    public SubMenuController menuLearn4x;
    public SubMenuController menuLearn5x;
    public SubMenuController menuLearn6x;
    public SubMenuController menuLearn7x;
    public SubMenuController menuLearn8x;
    public SubMenuController menuLearn9x;
    public SubMenuController menuLearn10x;

   

    protected override void Start()
    {  
        // The reset comes after base.Start, so anything the base does in Start still sees the
        // value written before the scene loaded.
        base.Start();

        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.loadFromPlayToMenuLearn = ManagerScene.SCENE_TAG_UNDEFINED;
    }

    /// <summary>
    /// Détermine avec l'id ou le type d'où on vient le premier SubMenu à charger
    /// </summary>
    /// <returns></returns>
    protected override SubMenuController _ComputeStartSubMenuFormPrevScene(int prevSceneType, int prevSceneId)
    {
        // Only prevSceneType is examined here; prevSceneId is passed on to the base for unlisted
        // types.
        switch (prevSceneType)
        {
            case ManagerScene.SCENE_TAG_INTRO:
                return menuIntro;
            case ManagerScene.SCENE_TAG_MENU_DISCOVER:
                return menuDiscover;
            case ManagerScene.SCENE_TAG_MENU_PLAY:
                // Coming from play, the stored value picks the learn table; for example,
                // SCENE_TAG_MENU_LEARN_10_7X returns menuLearn7x. Any other value, including
                // undefined, returns menuPlay.
                switch (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.loadFromPlayToMenuLearn)
                {
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_1X:
                        return menuLearn1x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_2X:
                        return menuLearn2x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_3X:
                        return menuLearn3x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_4X:
                        return menuLearn4x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_5X:
                        return menuLearn5x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_6X:
                        return menuLearn6x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_7X:
                        return menuLearn7x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_8X:
                        return menuLearn8x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_9X:
                        return menuLearn9x;
                    case ManagerScene.SCENE_TAG_MENU_LEARN_10_10X:
                        return menuLearn10x;
                    default:
                        return menuPlay;
                }
            case ManagerScene.SCENE_TAG_MENU_DEFI:
                // Coming from a challenge, only the value SCENE_TAG_MENU_DEFI redirects to
                // menuLearn; any other value lands on menuDefi.
                switch (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.loadFromPlayToMenuLearn)
                {
                    case ManagerScene.SCENE_TAG_MENU_DEFI:
                        return menuLearn;
                }

                return menuDefi;
            case ManagerScene.SCENE_TAG_MENU_REWARD:
                return menuReward;         
            // The cast turns the enum value into a constant int so it can serve as a case label
            // next to the ManagerScene tags.
            case (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Inversion:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu1 =_ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                // A stored operation takes priority; for example, a stored 4x9 returns
                // menuLearn4x, while no stored operation returns menuLearn.
                if (menu1 != null)
                    return menu1;
                return menuLearn;
            // Each learn-table case gives the stored operation priority. For example, coming from
            // the 3x table with a stored left value of 8 returns menuLearn8x; with no stored
            // operation it returns menuLearn3x.
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_1X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu2 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu2 != null)
                    return menu2;
                return menuLearn1x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_2X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu3 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu3 != null)
                    return menu3;
                return menuLearn2x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_3X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu4 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu4 != null)
                    return menu4;
                return menuLearn3x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_4X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu5 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu5 != null)
                    return menu5;
                return menuLearn4x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_5X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu6 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu6 != null)
                    return menu6;
                return menuLearn5x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_6X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu7 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu7 != null)
                    return menu7;
                return menuLearn6x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_7X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu8 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu8 != null)
                    return menu8;
                return menuLearn7x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_8X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu9 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu9 != null)
                    return menu9;
                return menuLearn8x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_9X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu10 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu10 != null)
                    return menu10;
                return menuLearn9x;
            case ManagerScene.SCENE_TAG_MENU_LEARN_10_10X:
                // Check d'abord si pas d'opdesc 
                SubMenuController menu11 = _ComputeMenuChooseStoryFromOperationDesc(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn);
                if (menu11 != null)
                    return menu11;
                return menuLearn10x;
        }

        // Unlisted scene types fall through to the base class.
        return base._ComputeStartSubMenuFormPrevScene(prevSceneType, prevSceneId);
    }

    /// <summary>
    /// Maps the operation's left value 1 to 10 onto its learn menu. A null operation or any other
    /// left value, such as 0 or 11, returns null so callers use their fallback.
    /// </summary>
    SubMenuController _ComputeMenuChooseStoryFromOperationDesc(OperationDesc operationDesc)
    {        
        if (operationDesc != null)
        {
            switch (operationDesc.valueChiffreLeft)
            {
                case 1:
                    return menuLearn1x;
                case 2:
                    return menuLearn2x;
                case 3:
                    return menuLearn3x;
                case 4:
                    return menuLearn4x;
                case 5:
                    return menuLearn5x;
                case 6:
                    return menuLearn6x;
                case 7:
                    return menuLearn7x;
                case 8:
                    return menuLearn8x;
                case 9:
                    return menuLearn9x;
                case 10:
                    return menuLearn10x;
            }
        }

        return null;
    }
}
