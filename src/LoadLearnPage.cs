/*
 * Looks up the operation for the two configured values, stores it as the operation to learn, and
 * loads its scene. When the left value exceeds the right one and the inversion lesson has not been
 * seen, the inversion scene loads first; otherwise the operation's lesson loads directly.
 */
using UnityEngine;
using System;

public class LoadLearnPage : MonoBehaviour {

    public int operationLeftChiffre;
    public int operationRightChiffre;

    [Tooltip("-1 -> Transition by default")]
    public TransitionType transitionType;

    int _GetLowestChiffre()
    {
        return Math.Min(operationLeftChiffre, operationRightChiffre);
    }

    int _GetHighestChiffre()
    {
        return Math.Max(operationLeftChiffre, operationRightChiffre);
    }

    public void ButtonLoadLearnPage()
    {
        OperationDesc opDesc = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc(operationLeftChiffre, operationRightChiffre);

        // The stored operation is overwritten even when the lookup returns null.
        AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn = opDesc;

        // A negative value keeps the default transition.
        if (transitionType.value >= 0)
            AppController.appController.managerScene.SetTransitionType(transitionType.value);

        // A null lookup loads nothing. For example, 7x3 before the inversion lesson is seen goes
        // to the Inversion scene, while 3x7 goes straight to its lesson.
        if (opDesc)
        {
            if (opDesc.valueChiffreLeft > opDesc.valueChiffreRight && !AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.seeLearnInversion)
            {
                AppController.appController.LaunchLoading(-1, (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Inversion, false, true);
            }
            else
            {
                AppControllerEduc04.appControllerEduc04.managerSceneEduc04.LaunchLoadingFromCurOperationLearn();
            }
        }
    }
}
