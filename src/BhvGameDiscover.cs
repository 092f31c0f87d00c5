/*
 * Runs a find-the-right-item round as a state machine. LaunchGame enters CHOOSE, which resets the
 * items and shows them at shuffled positions; each later state moves on from its per-update
 * handler. Once the correct element reports a reaction, every element is locked. After that
 * reaction finishes, all shown elements fade out, and FINISH hides them again. Each round moves
 * through the states in declared order, and callers poll IsFinished to learn when it is over.
 * _Init is the shared reset, used on Awake, at each round start and at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class BhvGameDiscover : BhvFSM
{
  enum E_STATES
  {
    // Game.
    CHOOSE,
    GOOD_ELEMENT_FOUND,
    BEFORE_DISAPPEAR_ELEMENT,
    DISAPPEAR_ELEMENT,

    FINISH
  }

  #region SceneMember

  /// <summary>
  /// The one correct element; its IsInReaction and IsFinished results are what move the round
  /// forward.
  /// </summary>
  public BhvElementSelect           goodElementSelect = null;
  /// <summary>
  /// Pool of distractors; it is shuffled each round and only as many as the positions allow are
  /// shown.
  /// </summary>
  public BhvElementSelect[]         arrayWrongElementSelect = null;

  /// <summary>
  /// One slot per element shown in a round: the good element plus arrayPosition.Length - 1 wrong
  /// ones.
  /// </summary>
  public Transform[]                arrayPosition = null;

  /// <summary>
  /// Optional cutscene, restarted from its beginning whenever a round starts.
  /// </summary>
  public CinemaDirector.Cutscene    cinematic = null;
  #endregion

  #region Monobehaviour Beavior

  /// <summary>
  /// Registers each state's handler with the base state machine, using the enum values as state
  /// ids.
  /// </summary>
  BhvGameDiscover()
  {
    DeclareState((int)E_STATES.CHOOSE, StateChoose);
    DeclareState((int)E_STATES.GOOD_ELEMENT_FOUND, StateGoodElementFound);
    DeclareState((int)E_STATES.BEFORE_DISAPPEAR_ELEMENT, StateBeforeDisappearElement);
    DeclareState((int)E_STATES.DISAPPEAR_ELEMENT, StateDisappearElement);

    DeclareState((int)E_STATES.FINISH, StateFinish);
  }

  protected override void Awake()
  {
    base.Awake();
    _Init();
  }

  protected override void Update()
  {
    base.Update();
  }
  #endregion

  /// <summary>
  /// True once the fade-out has completed and FINISH has reset the layout, until LaunchGame enters
  /// CHOOSE again.
  /// </summary>
  public bool IsFinished()
  {
    return (GetState() == (int)E_STATES.FINISH);
  }

  #region Private functions
  /// <summary>
  /// Hides every element and their shared parent, and caches each element's PlayFxComposite. The
  /// true argument also searches inactive children, which matters because the elements were just
  /// deactivated.
  /// </summary>
  void _Init()
  {
    goodElementSelect.gameObject.SetActive(false);
    goodElementSelect.fxReaction = goodElementSelect.GetComponentInChildren<PlayFxComposite>(true);

    foreach (BhvElementSelect bhvElementSelect in arrayWrongElementSelect )
    {
      bhvElementSelect.gameObject.SetActive(false);
      bhvElementSelect.fxReaction = bhvElementSelect.GetComponentInChildren<PlayFxComposite>(true);
    }

    if ( goodElementSelect.transform.parent != null )
    {
      goodElementSelect.transform.parent.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Starts a round by entering CHOOSE, whose enter step does all the setup.
  /// </summary>
  public void LaunchGame()
  {
    SetState((int)E_STATES.CHOOSE);
  }

  #region State members
  void StateChoose(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Shows the cutscene, moves it to just past its start and plays it from there.
          if ( cinematic )
          {
            cinematic.gameObject.SetActive(true);
            cinematic.ScrubToTime(0.0001f);
            cinematic.Pause();
            cinematic.Play();
          }

          // The reset hides the parent, so the parent must be shown again after it, as the next
          // step does.
          _Init();

          if (goodElementSelect.transform.parent != null)
          {
            goodElementSelect.transform.parent.gameObject.SetActive(true);
          }

          // Shuffling the pool first means a different subset of wrong elements is picked each
          // round.
          Service.Random_ShuffleList<BhvElementSelect>(arrayWrongElementSelect);

          // The list holds the good element plus the first arrayPosition.Length - 1 shuffled wrong
          // ones. For example, 4 positions and 6 wrong elements give 1 + 3 = 4 entries, and the
          // other 3 wrong ones stay hidden. The placement loop reads one entry per position, so
          // the pool needs at least arrayPosition.Length - 1 elements.
          List<BhvElementSelect>    listElement = new List<BhvElementSelect>();
          listElement.Add(goodElementSelect);
          for (int i=0; i<arrayPosition.Length-1; ++i )
          {
            if ( i < arrayWrongElementSelect.Length )
            {
              listElement.Add(arrayWrongElementSelect[i]);
            }
          }

          // The second shuffle puts the good element at a random slot.
          Service.Random_ShuffleList<BhvElementSelect>(listElement);

          // Each element is shown, made clickable and moved to its slot. Fade-in delays are
          // staggered by 0.1 s per index, so with 4 slots they start at 0, 0.1, 0.2 and 0.3 s.
          for ( int iIndexElement=0; iIndexElement<arrayPosition.Length; ++iIndexElement)
          {         
            listElement[iIndexElement].gameObject.SetActive(true);
            if ( listElement[iIndexElement].gameObject.GetComponent<BhvInOutAlpha>() )
            {
              listElement[iIndexElement].gameObject.GetComponent<BhvInOutAlpha>().SetDelayInWithChildren(iIndexElement * 0.1f);

              listElement[iIndexElement].gameObject.BroadcastMessage("GoingIn");
            }

            listElement[iIndexElement].interactable = true;
            listElement[iIndexElement].transform.position = arrayPosition[iIndexElement].position;
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
          // Only the good element's reaction is checked here; picking a wrong one does not change
          // state.
          if (goodElementSelect.IsInReaction())
          {
            SetState((int)E_STATES.GOOD_ELEMENT_FOUND);
          }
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

  void StateGoodElementFound(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Locks every element so no further picks happen while the good element's reaction
          // plays.
          if ( goodElementSelect )
          {
            goodElementSelect.interactable = false;
          }

          for (int iIndexElement = 0; iIndexElement < arrayWrongElementSelect.Length; ++iIndexElement)
          {
            if (arrayWrongElementSelect[iIndexElement])
            {
              arrayWrongElementSelect[iIndexElement].interactable = false;
            }
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
          // Waits for the good element's reaction to finish; a missing good element also lets the
          // round go on.
          if (goodElementSelect == null || goodElementSelect.IsFinished())
          {
            SetState((int)E_STATES.BEFORE_DISAPPEAR_ELEMENT);
          }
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

  void StateBeforeDisappearElement(E_FSM_EVENT stateEvent)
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
          // Wait the animation for be played.
          if (GetTimeElapsedInCurState() > 0.0f)
          {
            // Moves on once the time counted in this state is above zero.
            SetState((int)E_STATES.DISAPPEAR_ELEMENT);
          }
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

  void StateDisappearElement(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Sends GoingOut to the good element and to every wrong one, shown or not. No receiver
          // is required, so elements without a fade component are passed over.
          if (arrayPosition.Length>0 && goodElementSelect != null)
          {
            goodElementSelect.gameObject.BroadcastMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
          }

          for (int iIndexElement=0; iIndexElement < arrayWrongElementSelect.Length; ++iIndexElement)
          {
            arrayWrongElementSelect[iIndexElement].gameObject.BroadcastMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
          }
        }
        break;
      // *************
      case E_FSM_EVENT.FSM_UPDATE:
        {
          // The round ends only when no fading element is still visible. The good element counts
          // if it has a BhvInOutAlpha; a wrong one also has to be active, so the hidden
          // distractors never hold the state up.
          bool  bIsOutAllElement = true;
          
          if ( goodElementSelect.GetComponent<BhvInOutAlpha>() && goodElementSelect.GetComponent<BhvInOutAlpha>().IsOut() == false )
          {
            bIsOutAllElement = false;
          }

          for ( int iIndexElement=0; iIndexElement < arrayWrongElementSelect.Length; ++iIndexElement)
          {
            if ( (arrayWrongElementSelect[iIndexElement].isActiveAndEnabled )
            &&   arrayWrongElementSelect[iIndexElement].GetComponent<BhvInOutAlpha>() 
            &&  (arrayWrongElementSelect[iIndexElement].GetComponent<BhvInOutAlpha>().IsOut()==false )
            )
            {
              bIsOutAllElement = false;
            }
          }

          if ( bIsOutAllElement )
          {
            SetState((int)E_STATES.FINISH);
          }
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

  void StateFinish(E_FSM_EVENT stateEvent)
  {
    switch (stateEvent)
    {
      // *************
      case E_FSM_EVENT.FSM_ENTER:
        {
          // Hides everything again, so the next LaunchGame starts from the hidden layout that
          // _Init sets up.
          _Init();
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


  #endregion

  #endregion
}
