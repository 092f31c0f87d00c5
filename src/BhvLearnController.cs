/*
 * Drives a lesson screen as a state machine: an optional inversion cutscene, then the main
 * cutscene, then the end-of-lesson buttons. OnEnable hides the buttons, hooks CinematicFinished to
 * each cutscene's BhvPlayCinematic and picks the begin state. A cutscene's finish event then
 * advances INVERSION to CINEMATIC and CINEMATIC to the button check. From there the per-update
 * handlers step through QUIZZ to CHECK_BUTTON_RETURN_TO_MENU, which shows the return and restart
 * buttons and records the operation as learned. UI buttons reach the controller through the static
 * learnController, and RestartCinematic loops back to a freshly computed begin state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using SmartLocalization;

public class BhvLearnController : BhvFSM
{
  /// <summary>
  /// Set in the constructor to the newest instance; UIEndLearn calls through it.
  /// </summary>
  static public BhvLearnController learnController = null;

  enum E_STATES
  {
    INVERSION,
    CINEMATIC,
    RESTART_CINEMATIC,
    CHECK_BUTTON_GOTO_QUIZZ,
    QUIZZ,
    CHECK_BUTTON_RETURN_TO_MENU
  }

  #region SceneMember

  // Compute depend of Operation.
  public CinemaDirector.Cutscene    cinematicInversion = null;
  // scene Member.
  public CinemaDirector.Cutscene    cinematic = null;

  // Button. 
  public Button                     buttonGotoQuizz = null;
  public Button                     buttonReturnToMenu = null;
  public Button                     buttonRestartCinematic = null;
  public Button                     buttonBack = null;
  #endregion

  #region Monobehaviour Beavior

  /// <summary>
  /// CINEMATIC is only the default here; OnEnable replaces it with _ComputeBeginState before the
  /// base enable runs.
  /// </summary>
  BhvLearnController()
  {
    learnController = this;

    DeclareState((int)E_STATES.INVERSION, StateInversion);
    DeclareState((int)E_STATES.CINEMATIC, StateCinematic);
    DeclareState((int)E_STATES.RESTART_CINEMATIC, StateRestartCinematic);
    DeclareState((int)E_STATES.CHECK_BUTTON_GOTO_QUIZZ, StateCheckButtonGotoQuizz);
    DeclareState((int)E_STATES.QUIZZ, StateQuizz);
    DeclareState((int)E_STATES.CHECK_BUTTON_RETURN_TO_MENU, StateCheckButtonReturnToMenu);

    beginState = (int)E_STATES.CINEMATIC;
  }

  /// <summary>
  /// The return and restart buttons start hidden and are shown again only by
  /// CHECK_BUTTON_RETURN_TO_MENU.
  /// </summary>
  protected override void OnEnable()
  {
    if ( buttonGotoQuizz )
    {
      buttonGotoQuizz.gameObject.SetActive(false);
    }
    if ( buttonRestartCinematic )
    {
      buttonRestartCinematic.gameObject.SetActive(false);
    }
    if ( buttonReturnToMenu )
    {
      buttonReturnToMenu.gameObject.SetActive(false);
    }

    if( cinematicInversion )
    {
      if ( cinematicInversion.GetComponent<BhvPlayCinematic>() )
      {
        // Both cutscenes report their end to the same CinematicFinished, which tells them apart by
        // sender.
        cinematicInversion.GetComponent<BhvPlayCinematic>().cinematicHandlerFinished += CinematicFinished;
      }

      // Each cutscene is active only for the Optimize call and is then left inactive; the state
      // that plays it turns it back on.
      cinematicInversion.gameObject.SetActive(true);
      // Disable for erase pre optimization compose.
      cinematicInversion.Optimize();
      cinematicInversion.gameObject.SetActive(false);
    }

    if ( cinematic )
    {
      if ( cinematic.GetComponent<BhvPlayCinematic>() )
      {
        cinematic.GetComponent<BhvPlayCinematic>().cinematicHandlerFinished += CinematicFinished;
      }

      cinematic.gameObject.SetActive(true);
      // Disable for erase pre optimization compose.
      cinematic.Optimize();
      cinematic.gameObject.SetActive(false);
    }

    // Decided on every enable, so the current operation is read afresh each time.
    beginState = _ComputeBeginState();

    base.OnEnable();
  }

  protected override void Start()
  {
    base.Start();
  }

  protected override void Update()
  {
    base.Update();
  }
  #endregion

  #region Private functions
  /// <summary>
  /// INVERSION is chosen only when an inversion cutscene is assigned and there is either no current
  /// operation or that operation reports MustBeInvertToLearn. Every other case starts at CINEMATIC;
  /// for example, with no cinematicInversion the result is CINEMATIC whatever the operation.
  /// </summary>
  int _ComputeBeginState()
  {
    if (cinematicInversion != null)
    {
      if ( AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn == null 
      || AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn.MustBeInvertToLearn() )
      {
        return (int)E_STATES.INVERSION;
      }
    }

    return (int)E_STATES.CINEMATIC;
  }

  /// <summary>
  /// Advances only if the finishing cutscene still matches the current state, so a finish event
  /// that arrives after a restart or another state change is ignored.
  /// </summary>
  void CinematicFinished(System.Object sender, CinemaDirector.CutsceneEventArgs e)
  {
    if (sender == cinematic )
    {
      if ( GetState()==(int)E_STATES.CINEMATIC )
      {
        SetState((int)E_STATES.CHECK_BUTTON_GOTO_QUIZZ);
      }
    }
    else if ( sender == cinematicInversion )
    {
      if (GetState() == (int)E_STATES.INVERSION)
      {
        SetState((int)E_STATES.CINEMATIC);
      }
    }
  }

  /// <summary>
  /// Called from the UI; jumps to QUIZZ from whatever state is current.
  /// </summary>
  public void GotoQuizz()
  {
    SetState((int)E_STATES.QUIZZ);
  }

  /// <summary>
  /// Goes through RESTART_CINEMATIC, which hides both cutscenes before the begin state is chosen
  /// again.
  /// </summary>
  public void RestartCinematic()
  {
    SetState((int)E_STATES.RESTART_CINEMATIC);
  }

  #region State members
  void StateInversion(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Plays the inversion cutscene and hides the main one, so only one is visible.
          if (cinematicInversion)
          {
            cinematicInversion.gameObject.SetActive(true);
            if (cinematicInversion.GetComponent<BhvPlayCinematic>())
            {
              cinematicInversion.GetComponent<BhvPlayCinematic>().Play();
            }
          }

          if (cinematic)
          {
            cinematic.gameObject.SetActive(false);
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_EXIT:
        {
        }
        break;

      default:
        break;
    }
  }

  void StateCinematic(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Mirror of INVERSION: the inversion cutscene is hidden and the main one is played.
          if (cinematicInversion)
          {
            cinematicInversion.gameObject.SetActive(false);
          }
          if (cinematic)
          {
            cinematic.gameObject.SetActive(true);
            if (cinematic.GetComponent<BhvPlayCinematic>())
            {
              cinematic.GetComponent<BhvPlayCinematic>().Play();
            }
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_EXIT:
        {
        }
        break;

      default:
        break;
    }
  }

  void StateRestartCinematic(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Both cutscenes are turned off, so the begin state's enter step is what turns one back
          // on; the back button is also brought in again.
          if (cinematicInversion)
          {
            cinematicInversion.gameObject.SetActive(false);
          }
          if (cinematic)
          {
            cinematic.gameObject.SetActive(false);
          }

          if (buttonBack)
          {
            buttonBack.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
          }
        }
        break;

      case E_FSM_EVENT.FSM_UPDATE:
        {
          // Runs on the first update after the enter step and re-runs the begin-state choice, for
          // example returning to INVERSION when the operation must be inverted.
          SetState(_ComputeBeginState());
        }
        break;

      case E_FSM_EVENT.FSM_EXIT:
        {
        }
        break;

      default:
        break;
    }
  }

  void StateCheckButtonGotoQuizz(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
        }     
        break;
      case E_FSM_EVENT.FSM_UPDATE:
        {
          // Moves straight on to QUIZZ on its first update.
          SetState((int)E_STATES.QUIZZ);
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_EXIT:
        {
        }
        break;

      default:
        break;
    }
  }

  void StateQuizz(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
          // Passes on to the end-of-lesson buttons on its first update.
          SetState((int)E_STATES.CHECK_BUTTON_RETURN_TO_MENU);
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_EXIT:
        {
        }
        break;

      default:
        break;
    }
  }

  void StateCheckButtonReturnToMenu(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Shows the return and restart buttons with their GoingIn message and sends the back
          // button out.
          if (buttonReturnToMenu)
          {
            buttonReturnToMenu.gameObject.SetActive(true);
            buttonReturnToMenu.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
          }
          if (buttonRestartCinematic)
          { 
            buttonRestartCinematic.gameObject.SetActive(true);
            buttonRestartCinematic.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
          }
          if (buttonBack)
          {
            buttonBack.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
          }

          // When there is a current operation, its left and right values go to LearnOperation, so
          // reaching this state records it; with none, nothing is recorded.
          OperationDesc   operation = AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn;
          if (operation != null)
          {
            // Force to register learn operation.
            AppControllerEduc04.appControllerEduc04.managerOperationEduc04.LearnOperation(operation.valueChiffreLeft, operation.valueChiffreRight);
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_EXIT:
        {
          // Leaving, for example through RestartCinematic, hides the two buttons again.
          if (buttonReturnToMenu)
          {
            buttonReturnToMenu.gameObject.SetActive(false);
          }
          if (buttonRestartCinematic)
          {
            buttonRestartCinematic.gameObject.SetActive(false);
          }
        }
        break;

      default:
        break;
    }
  }
  #endregion

  #endregion
}
