/*
 * Forwards SeeDiscoverIntro to the metagame manager, giving it a public entry point on this
 * component.
 */
using UnityEngine;

public class FunctionsAppControllerEduc04 : FunctionAppController
{
    public void SeeDiscoverIntro()
    {
        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeDiscoverIntro();
    }
}
