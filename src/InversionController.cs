/*
 * Plays a cinematic and then offers next and replay buttons, driven by a two-state machine. While
 * the cinematic runs, only the return button is shown. The cinematic's finished event moves to
 * CHECK_BUTTON_NEXT, which swaps the buttons, marks the inversion lesson as seen in the metagame
 * manager and saves. RestartCinematic returns to the first state. LoadOperationLearn leaves the
 * scene, either for the stored operation's lesson or for the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InversionController : BhvFSM {
    public BhvPlayCinematic cinematic;
    public Button buttonReturn;
    public Button buttonNext;
    public Button buttonReplay;

    enum E_STATES
    {
        CINEMATIC,
        CHECK_BUTTON_NEXT
    };

    InversionController()
    {
        DeclareState((int)E_STATES.CINEMATIC, StateCinematic);
        DeclareState((int)E_STATES.CHECK_BUTTON_NEXT, StateCheckButtonNext);

        beginState = (int)E_STATES.CINEMATIC;
    }

    protected override void Awake()
    {
        base.Awake();

        if (cinematic)
        {
            // Subscribed once in Awake; the handler ignores events outside CINEMATIC.
            cinematic.cinematicHandlerFinished += CinematicFinished;
        }
    }

    void CinematicFinished(System.Object sender, CinemaDirector.CutsceneEventArgs e)
    {
        // Only the cinematic state advances, so a finished event received in CHECK_BUTTON_NEXT
        // does nothing.
        if (GetState() == (int)E_STATES.CINEMATIC)
        {
            SetState((int)E_STATES.CHECK_BUTTON_NEXT);
        }
    }

    public void RestartCinematic()
    {
        // From CHECK_BUTTON_NEXT this plays the cinematic again and hides next and replay until it
        // finishes.
        SetState((int)E_STATES.CINEMATIC);
    }

    public void LoadOperationLearn()
    {
        // The fade transition is set before loading so that the load below uses it.
        AppController.appController.managerScene.SetTransitionType((int)ManagerScene.E_TRANSITION_TYPE.FADE_TO_BLACK_ANIM);

        // LoadLearnPage stores the operation and LoadInversionPage clears it, so a null value here
        // leads to the menu scene instead of a lesson.
        if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn)
            AppControllerEduc04.appControllerEduc04.managerSceneEduc04.LaunchLoadingFromCurOperationLearn();
        else 
            AppController.appController.managerScene.LaunchLoading(-1, ManagerScene.SCENE_TAG_MENU, false, true);
    }

    void StateCinematic(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (cinematic)
                {
                    cinematic.gameObject.SetActive(true);
                    // Entering this state always restarts playback, which is how replay works.
                    cinematic.Play();
                }

                if (buttonNext)
                {
                    buttonNext.gameObject.SetActive(false);
                }

                if (buttonReplay)
                {
                    buttonReplay.gameObject.SetActive(false);
                }

                if (buttonReturn)
                {
                    buttonReturn.gameObject.SetActive(true);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                if (cinematic)
                {
                    cinematic.gameObject.SetActive(true);
                }
                break;
        }
    }

    void StateCheckButtonNext(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (buttonNext)
                {
                    buttonNext.gameObject.SetActive(true);
                    buttonNext.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
                }

                if (buttonReplay)
                {
                    buttonReplay.gameObject.SetActive(true);
                    buttonReplay.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
                }

                if (buttonReturn)
                {
                    buttonReturn.gameObject.SetActive(false);
                }

                // The seen flag is saved as soon as the buttons appear, so LoadLearnPage stops
                // sending left-greater-than-right operations through this scene.
                AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeLearnInversion();
                AppController.appController.managerSave.SaveDataSpecific();

                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }
}
