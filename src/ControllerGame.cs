/*
 * Runs one round of arithmetic questions as a state machine built on BhvFSM, with the constructor
 * registering one handler per state. INTRO resets the score, counters and operation lists, then
 * the question and next-operation states alternate until the index reaches the question count. For
 * each question, a subclass appends operations through _AddOperationToList and the base class sets
 * the timer from the operation's level. AddScore counts good answers and records every zero-scored
 * operation in the error lists, which feed the revision popup. CLEAR, RESULTAT_TITLE and RESULTAT
 * hide the game UI and show the results, and FINISHED shows the restart and menu buttons.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;


/// <summary>
/// Derives from BhvFSM, which drives the handlers declared in the constructor through its Awake and
/// Update; the static controllerGame points to the last instance whose Awake ran.
/// </summary>
public class ControllerGame : BhvFSM
{

	/// <summary>
	/// The values are the keys passed to DeclareState and SetState. The usual order is INTRO, then
	/// OPERATION_QUESTION and NEXT_OPERATION in a loop, then CLEAR, RESULTAT_TITLE, RESULTAT and
	/// FINISHED; POPUP_REVISION is entered only from ButtonMenu and leads to FINISHED.
	/// </summary>
	private enum E_STATES
	{
		INTRO = 0,
		OPERATION_QUESTION = 1,
		NEXT_OPERATION = 2,
		CLEAR = 3,
		RESULTAT_TITLE = 4,
		RESULTAT = 5,
		POPUP_REVISION = 6,
		FINISHED = 7
	}

		
	//===================================
	//		Outils
	//===================================
	public static ControllerGame controllerGame;		// h'ritage possible de ce Manager (plb: Gestion d'un boss)


	/// <summary>
	/// These references are hidden in the Inspector and not assigned in this class; each use below
	/// tests them first, so the round still runs with any of them missing.
	/// </summary>
	[HideInInspector]
	public UIDrawElement							uiScore;
	[HideInInspector]
	public UIDrawElementImageRatio					drawRatioBroom;
	[HideInInspector]
	public BhvLerpToTarget							lerpMultiply;
	[HideInInspector]
	public BhvLerpToTarget							lerpEgal;
	[HideInInspector]
	public BhvGameResultat							bhvGameResultat;
	[HideInInspector]
	public GameObject								uiGameTitle;
	[HideInInspector]
	public GameObject								uiResultTitle;
	[HideInInspector]
	public Button									buttonBack;




	//===================================
	//		Public
	//===================================
	[System.Serializable]
	public class OperationChiffreType
	{
		/// <summary>
		/// Use types for the left and right operands of an operation, kept serializable so the
		/// array below can be edited in the Inspector.
		/// </summary>
		public Chiffre.E_TYPE chiffreLeft;
		public Chiffre.E_TYPE chiffreRight;
	}


	[Header("GameRules")]
	public int										beginScore = 0;		
	/// <summary>
	/// Scanned in order by _FindChiffre, so the first entry matching value, level and use wins;
	/// StateIntro deactivates every entry at the start of a round.
	/// </summary>
	public Chiffre[]								arrayChiffre;
	/// <summary>
	/// Scanned in order by _FindResultat and deactivated in StateIntro like arrayChiffre.
	/// </summary>
	public OperationResultat[]						arrayOperationResultat;
	// Operation used
	public OperationChiffreType[]					arrayTypeOfUsed = new OperationChiffreType[10];
	/// <summary>
	/// Indexed by the total level from _ComputeOperationTotalLevelUsed: a total of 2 sets the timer
	/// to element 2, and a total outside 0..Length-1 keeps the previous duration and logs a
	/// warning.
	/// </summary>
	public float[]									arrayTimeByLevel;




	[Header("Interface")]
	public Button									buttonRestart;
	public Button									buttonMenu;
	/// <summary>
	/// When the restart button ends up absent or inactive, StateFinished copies this localPosition
	/// onto buttonMenu, so a lone menu button sits here.
	/// </summary>
	public Transform								transformButtonMenuOnly;
	public UIPopup									popupRevision;



	// Timer
	public BhvGameTimer								m_BhvGameTimer;




	//===================================
	//		Private
	//===================================

	protected int									_indexCurOperation = 0;
	/// <summary>
	/// Changes only through _AddScore and the reset to beginScore in StateIntro.
	/// </summary>
	public int curScore
	{
		get { return _curScore; }
	}
	protected int									_curScore = 0;

	
	public int NbQuestions
	{
		get { return _nbQuestions; }
	}
	/// <summary>
	/// Round length read by IsLastQuestion, _IsGameFinished, the progress ratio and the revision
	/// threshold.
	/// </summary>
	protected	int									_nbQuestions;


	/// <summary>
	/// Operations of the round, addressed by _indexCurOperation; an index with no entry makes the
	/// question state call _AddOperationToList.
	/// </summary>
	protected List<OperationDesc.OperationDescInfos>	_listCurrentOperationDescInfos = new List<OperationDesc.OperationDescInfos>();
	/// <summary>
	/// Receives each operation scored exactly 0; emptied only in StateIntro.
	/// </summary>
	protected List<OperationDesc.OperationDescInfos>	_listErrorOperationDescInfos = new List<OperationDesc.OperationDescInfos>();
	/// <summary>
	/// Gets the same entries as the list above, but this one is sent to the revision popup and
	/// decides whether a later good answer may clear toRevise.
	/// </summary>
	protected List<OperationDesc.OperationDescInfos>	_listAllErrorOperationDescInfos = new List<OperationDesc.OperationDescInfos>();

	public	int											NbGoodAnswer{ get{ return _nbGoodAnswer;}}
	/// <summary>
	/// Counts AddScore calls with a positive value; questions minus this count gives the bad
	/// answers for the revision check.
	/// </summary>
	protected int									_nbGoodAnswer;

	/// <summary>
	/// Set to null on entering INTRO and on leaving the question state; while it is null, the
	/// question state moves on at once and the forwarding methods only log a warning.
	/// </summary>
	protected BhvOperationQuestion					_curBhvOperationQuestion = null;



	public class OperationQuestionAnswer
	{
		// GoodAnswer
		public bool goodAnswer{ get; private set;}
		// ValeurChiffreLeft
		public int valueChiffreLeft{ get; private set; }
		// ValeurChiffreRight
		public int valueChiffreRight{ get; private set; }

		//level
		public int curLevel { get; private set; }
		public int curSubLevel { get; private set; }

		/// <summary>
		/// When operationAnswered tests false, only goodAnswer is set and the values and levels
		/// keep their default of 0.
		/// </summary>
		public OperationQuestionAnswer(bool goodAnswerIn, OperationDesc operationAnswered)
		{
			goodAnswer = goodAnswerIn;
			if( operationAnswered )
			{
				valueChiffreLeft = operationAnswered.valueChiffreLeft;
				valueChiffreRight = operationAnswered.valueChiffreRight;
				curLevel = operationAnswered.infos.curLevel;
				curSubLevel = operationAnswered.infos.curSubLevel;
			}
		}
	}

	/// <summary>
	/// Compared with questions minus good answers: with the default 3, a 10-question round with 7
	/// good answers reaches it.
	/// </summary>
	public int									m_NbBadAnswersToLaunchPopupRevision = 3;


	/// <summary>
	/// Registers a handler for each state and names INTRO as the starting state through beginState.
	/// </summary>
	protected ControllerGame()
	{
		DeclareState((int)E_STATES.INTRO, new FSMStateCall(StateIntro));
		DeclareState((int)E_STATES.OPERATION_QUESTION, new FSMStateCall(StateOperationQuestion));
		DeclareState((int)E_STATES.NEXT_OPERATION, new FSMStateCall(StateNextOperation));
		DeclareState((int)E_STATES.CLEAR, new FSMStateCall(StateClear));
		DeclareState((int)E_STATES.RESULTAT_TITLE, new FSMStateCall(StateResultatTitle));
		DeclareState((int)E_STATES.RESULTAT, new FSMStateCall(StateResultat));
		DeclareState((int)E_STATES.POPUP_REVISION, new FSMStateCall(StatePopupRevision));
		DeclareState((int)E_STATES.FINISHED, new FSMStateCall(StateFinished));
		
		beginState = (int)E_STATES.INTRO;	// Initialise le state initial
	}


    #region Initialization
    protected override void Awake()
	{
		// Set before base.Awake, so the static reference is in place before the base start-up
		// runs.
		controllerGame = this;		// h'ritage possible de ce Manager (plb: Gestion d'un boss)
		base.Awake();
	}

	#endregion

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
	}

	#region Finite State Machine



    #region States
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	#endregion
		
	#endregion


	#region In-Game Logic
	//===========================================================================
	//						Logique Chiffre
	//===========================================================================
	protected Chiffre _FindChiffre(int value, Chiffre.E_TYPE typeOfUse, int level)
	{
		// Returns the first entry matching value, level and use type; with no match it logs a
		// warning and returns null, so callers must test the result.
		for(int i=0; i<arrayChiffre.Length; ++i)
		{
			if( arrayChiffre[i].value == value && arrayChiffre[i].HasLevel(level)  && arrayChiffre[i].typeOfUse == typeOfUse )			
			{
				return arrayChiffre[i];
			}
		}

		Debug.LogWarning("Chiffre not found : value " + value + " ,TypeOfUse " + typeOfUse + " ,Level " + level);
		return null;
	}


	//===========================================================================
	//						Logique Resultat
	//===========================================================================
	protected OperationResultat _FindResultat(int value, int level)
	{
		// Same first-match scan without a use type and without a warning; null means no match.
		for(int i=0; i<arrayOperationResultat.Length; ++i)
		{
			if( arrayOperationResultat[i].value == value && arrayOperationResultat[i].HasLevel(level) )
			{
				return arrayOperationResultat[i];
			}
		}
		
		return null;
	}

 

	

	//===========================================================================
	//						Logique Interface
	//===========================================================================

	protected virtual void _LaunchBhvOperationQuestion(OperationDesc.OperationDescInfos curOperationDescInfos)
	{
		// The base version only sets the timer length; a null operation or a missing timer leaves
		// the timer untouched.
		if( curOperationDescInfos != null )
		{
			if( m_BhvGameTimer != null )
			{
				int usedLevel = _ComputeOperationTotalLevelUsed(curOperationDescInfos);
				// The level must be a valid index, e.g. 0..4 for five durations.
				if( usedLevel >= 0 && usedLevel < arrayTimeByLevel.Length )
				{
					m_BhvGameTimer.m_MaxDuration = arrayTimeByLevel[usedLevel];
				}
				else
				{
					Debug.LogWarning("m_BhvGameTimer.m_MaxDuration cannot be defined for level : " + usedLevel);
				}
					
			}
		}

	}


	protected virtual int _ComputeOperationTotalLevelUsed(OperationDesc.OperationDescInfos curOperationDescInfos)
	{
		if( curOperationDescInfos != null )
		{
			// A null operation yields level 0.
			return curOperationDescInfos.ComputeCurLevelTotal();
		}
		return 0;
	}


	/// <summary>
	/// Empty here, so an override must append the operation for the current index. If nothing is
	/// appended, GetCurOperationDescInfos stays null and the question state goes straight to
	/// NEXT_OPERATION.
	/// </summary>
	protected virtual void _AddOperationToList()
	{
		
	}


	/// <summary>
	/// Restart is offered only outside lite mode and below the revision threshold; StateFinished
	/// checks this once, on entry.
	/// </summary>
	private bool _CanRestartPlay()
	{
		if( AppController.appController.managerIAP.IsLite )
		{
			return false;
		}

		if( _MustShowPopupRevision() )
		{
			return false;
		}

		return true;
	}


	private bool _MustShowPopupRevision()
	{
		if( (_nbQuestions - _nbGoodAnswer) >= m_NbBadAnswersToLaunchPopupRevision )
		{
			return true;	
		}
		return false;
	}

	public void AddScore(int valueToAdd)
	{
		// A positive value counts as a good answer and a value of exactly 0 as an error; the
		// lookup uses the current index, so this must be called before NEXT_OPERATION increments
		// it.
		OperationDesc.OperationDescInfos curOperationDescInfo = GetCurOperationDescInfos();

		// good answer
		if( valueToAdd > 0 )
		{
			_nbGoodAnswer++;
		}


		// add answer
		if( curOperationDescInfo != null )
		{
			// Passing _MustChangeLevel lets training play record the answer without changing the
			// level.
			curOperationDescInfo.AddAnswer( ((valueToAdd>0)?true:false), _MustChangeLevel() );
		}
		else
		{
			Debug.LogWarning("curOperationDescInfo does not exists");
		}

		// Add Score to the count
		_AddScore( valueToAdd );

		// Error or not : Manage list on error
		if(	valueToAdd == 0 )
		{
			// The all-errors list is the one checked in the branch below and the one sent to the
			// popup.
			_listErrorOperationDescInfos.Add( curOperationDescInfo );
			_listAllErrorOperationDescInfos.Add(curOperationDescInfo);
		}
		else
		{
			// toRevise is cleared only for an operation not failed earlier in this round; once an
			// operation is failed, later good answers leave it marked for revision.
			if(!_listAllErrorOperationDescInfos.Contains(curOperationDescInfo))
			{
				curOperationDescInfo.toRevise = false;
			}
		}
	}

	// Can be overide if you want that a level does not change
	protected virtual bool _MustChangeLevel()
	{
		// Levels change except in training play.
		return !AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining;
	}

	protected virtual void _AddScore(int valueToAdd)
	{
		// The score is kept even when the label is missing or inactive; the label is just not
		// refreshed.
		_curScore += valueToAdd;

		// Display Score
		if( uiScore && uiScore.isActiveAndEnabled )
			uiScore.SetValue( _curScore );
	}


	public OperationDesc.OperationDescInfos GetCurOperationDescInfos()
	{
		// Null past the end of the list is the signal for the question state to ask for a new
		// operation.
		if( _listCurrentOperationDescInfos != null && _indexCurOperation >= 0 && _indexCurOperation < _listCurrentOperationDescInfos.Count )
		{
			return _listCurrentOperationDescInfos[_indexCurOperation]; 
		}
		return null;
	}


	public void OperationQuestionValidateAnswer()
	{
		// Forwarding needs both a current operation and a question behaviour; otherwise only a
		// warning is logged.
		if( GetCurOperationDescInfos() != null && _curBhvOperationQuestion != null )
		{
			_curBhvOperationQuestion.ValidateAnswer();
		}
		else
		{
			Debug.LogWarning("_curBhvOperationQuestion or GetCurOperationDesc() is null");
		}
	}

	public void OperationQuestionClearScreen()
	{
		if( GetCurOperationDescInfos() != null && _curBhvOperationQuestion != null )
		{
			_curBhvOperationQuestion.ClearScreen();
		}
		else
		{
			Debug.LogWarning("_curBhvOperationQuestion or GetCurOperationDesc() is null");
		}
	}


	public virtual bool IsLastQuestion()
	{
		// With 5 questions, index 4 is the last question, and index 5 makes _IsGameFinished true.
		return (_indexCurOperation == (_nbQuestions-1));
	}
	protected virtual bool _IsGameFinished()
	{
		return (_indexCurOperation >= _nbQuestions);
	}

	public void ButtonRestart()
	{
		// Re-entering INTRO resets the score, index, answer count and all three lists.
		SetState((int)E_STATES.INTRO);
	}

	public void ButtonMenu()
	{
		// IAP : PopUp restart if Lite
		if( AppController.appController.managerIAP.IsLite )
		{
			// In lite mode the page loads with arguments -1 and 3 instead of the default call.
			if(buttonMenu && buttonMenu.GetComponent<LoadPage>())
            {
				buttonMenu.GetComponent<LoadPage>().ButtonLoadPage(-1, 3);
			}
		}
		// Must Show PopUp Revision, once: after it is closed, or with nothing to show, the menu loads
		else if( _MustShowPopupRevision() && popupRevision && _listAllErrorOperationDescInfos.Count > 0 && GetPreviousState() != (int)E_STATES.POPUP_REVISION )
		{
			// The popup state leads to FINISHED, where restart stays hidden because the threshold
			// is still met.
			SetState((int)E_STATES.POPUP_REVISION);
		}
		else
		{
			if(buttonMenu && buttonMenu.GetComponent<LoadPage>())
				buttonMenu.GetComponent<LoadPage>().ButtonLoadPage();
		}
	}

	#endregion

	#region States
	/// <summary>
	/// Resets the round on entry, both at start-up and from ButtonRestart, then starts the first
	/// question after a 1.0 wait.
	/// </summary>
	protected virtual void StateIntro(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			// Ui Title
			if( uiResultTitle )
				uiResultTitle.SetActive(false);
			// Hide Chiffre and Operation result
			foreach(var chiffre in arrayChiffre)
			{
				chiffre.gameObject.SetActive(false);
			}
			foreach(var operationResult in arrayOperationResultat)
			{
				operationResult.gameObject.SetActive(false);
			}

			// Page Result
			if( bhvGameResultat )
			{
				bhvGameResultat.gameObject.SetActive(false);
			}

			// Title
			if( uiGameTitle )
			{
				uiGameTitle.SetActive(true);
				uiGameTitle.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
			}

			// button Back
			if(buttonBack)
			{
				buttonBack.gameObject.SetActive(true);
				buttonBack.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
			}

			// Score
			_curScore = beginScore;
			// In training play the score label is hidden, though _curScore still changes.
			if( uiScore )
			{
				if( !AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining )
				{
					uiScore.gameObject.SetActive(true);
					// The component is used without a check, so the score object needs a
					// DefaultTransform.
					uiScore.GetComponent<DefaultTransform>().RestoreDefault();
					uiScore.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
					// Reset De la valeur initial d'affichage du score
					uiScore.ResetToValue( _curScore );
				}
				else
				{
					uiScore.gameObject.SetActive(false);
				}
					
			}

			// drawRatioBroom
			if( drawRatioBroom )
			{
				drawRatioBroom.gameObject.SetActive(true);
				drawRatioBroom.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
				drawRatioBroom.ResetToValue( 0 );
			}

			// Lerp Multiply/ Egal
			if( lerpMultiply )
			{
				lerpMultiply.gameObject.SetActive(true);
				lerpMultiply.LerpToTarget();
			}
			if( lerpEgal )
			{
				lerpEgal.gameObject.SetActive(true);
				lerpEgal.LerpToTarget();
			}


			// The list is emptied along with the index, so the first question state finds no entry
			// and calls _AddOperationToList.
			_indexCurOperation = 0;
			_nbGoodAnswer = 0;

			// Remove all the questions
			if( _listCurrentOperationDescInfos != null )
			{
				_listCurrentOperationDescInfos.Clear();
			}
			_listErrorOperationDescInfos.Clear();
			_listAllErrorOperationDescInfos.Clear();

			// Set curQuestion Null
			_curBhvOperationQuestion = null;
		

			// BUTTON
			if( buttonRestart )
			{
				// RequireReceiver makes Unity log an error when nothing on the button handles
				// RestoreDefault.
				buttonRestart.SendMessage("RestoreDefault", SendMessageOptions.RequireReceiver);
				buttonRestart.gameObject.SetActive(false);
			}
			if( buttonMenu )
			{
				buttonMenu.SendMessage("RestoreDefault", SendMessageOptions.RequireReceiver);
				buttonMenu.gameObject.SetActive(false);
			}

		}
		break;
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if( GetTimeElapsedInCurState() > 1.0f )
				SetState( (int)E_STATES.OPERATION_QUESTION );
			break;
		}
		case E_FSM_EVENT.FSM_EXIT:
		{
			break;
		}
		}
	}

	protected virtual void StateOperationQuestion(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			var curOperationDescInfo = GetCurOperationDescInfos();


			// NEW SYSTEM
			// Next question is at at-less one operation
			if( curOperationDescInfo == null )
			{
				// When the index has no entry, the subclass is asked for one and the lookup is
				// repeated.
				_AddOperationToList();
				curOperationDescInfo = GetCurOperationDescInfos();
			}
			// Launch cur Operation
			_LaunchBhvOperationQuestion(curOperationDescInfo);
			curOperationDescInfo = GetCurOperationDescInfos();

		}
		break;
		case E_FSM_EVENT.FSM_UPDATE:
		{
				// No current Operation Info Or QuestionBhv => GO Next Operation
				if( GetCurOperationDescInfos() == null || _curBhvOperationQuestion == null || _curBhvOperationQuestion.IsFinished() )
			{
				// A missing operation or question behaviour ends the question at once, so the
				// round still advances.
				SetState( (int)E_STATES.NEXT_OPERATION );
			}

			break;
		}
		case E_FSM_EVENT.FSM_EXIT:
		{
			// Cleared on exit, so a behaviour from the previous question is never used for the
			// next one.
			_curBhvOperationQuestion = null;
			break;
		}
		}
	}

	protected virtual void StateNextOperation(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			// Next Question
			_indexCurOperation++;

			// Ratio display
			if( drawRatioBroom )
			{
				// Progress after the increment: with 10 questions, finishing the third gives 0.3,
				// and the last gives 1.
				drawRatioBroom.SetValue( (float)_indexCurOperation / (float)_nbQuestions);
			}

		}
		break;
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// After a 1.0 pause the round either continues with the next question or, once the
			// index reaches _nbQuestions, starts the end sequence.
			if( GetTimeElapsedInCurState() > 1.0f )
			{
				if( _IsGameFinished() )
				{
					SetState( (int)E_STATES.CLEAR );
				}
				else
				{
					SetState( (int)E_STATES.OPERATION_QUESTION );
				}
			}
			break;
		}
		case E_FSM_EVENT.FSM_EXIT:
		{
			break;
		}
		}
	}

	/// <summary>
	/// Starts the exit animations for the game UI, shows the result title, and after 0.5 moves on.
	/// </summary>
	protected virtual void StateClear(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Hide the broom
			if( drawRatioBroom )
			{
				drawRatioBroom.gameObject.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
			}
			// Hide multiply and egal
			if( lerpMultiply )
			{
				lerpMultiply.LerpToDefault();
			}
			if( lerpEgal )
			{
				lerpEgal.LerpToDefault();
			}

			// Hide Title
			if( uiGameTitle )
			{
				uiGameTitle.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
			}
			// Show Ui Title on result
			if( uiResultTitle )
			{
				uiResultTitle.SetActive(true);
				uiResultTitle.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
			}

			// Button Back
			if( buttonBack )
				buttonBack.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);

			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if( GetTimeElapsedInCurState() > 0.5f )
				SetState( (int)E_STATES.RESULTAT_TITLE );
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	/// <summary>
	/// Deactivates what CLEAR animated out, then waits 0.5 before the results.
	/// </summary>
	protected virtual void StateResultatTitle(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Title pere
			if( uiGameTitle )
				uiGameTitle.SetActive(false);
			// Instatnly hide all the ui
			// ball vidage du drawRatioBroom
			if( drawRatioBroom )
			{
				drawRatioBroom.gameObject.SetActive(false);
			}
			// Hide button back
			if(buttonBack)
			{
				buttonBack.gameObject.SetActive(false);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if( GetTimeElapsedInCurState() > 0.5f )
				SetState( (int)E_STATES.RESULTAT );
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	/// <summary>
	/// Shows the result page and waits for bhvGameResultat.IsFinished; without a result page it
	/// goes straight to FINISHED. The hiding repeats RESULTAT_TITLE's, so the same UI stays hidden
	/// here.
	/// </summary>
	protected virtual void StateResultat(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			if( bhvGameResultat )
			{
				bhvGameResultat.gameObject.SetActive(true);
				bhvGameResultat.Launch();
			}

			// Title pere
			if( uiGameTitle )
				uiGameTitle.SetActive(false);
			// Instatnly hide all the ui
			// ball vidage du drawRatioBroom
			if( drawRatioBroom )
			{
				drawRatioBroom.gameObject.SetActive(false);
			}

			// Hide button back
			if(buttonBack)
			{
				buttonBack.gameObject.SetActive(false);
			}

			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if( bhvGameResultat == null || bhvGameResultat.IsFinished() )
				SetState( (int)E_STATES.FINISHED );
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}


	protected virtual void StatePopupRevision(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Must open popup revision
			if( popupRevision && _listAllErrorOperationDescInfos.Count > 0 )
			{
					// Fill Popup with all error infos
					if(popupRevision.GetComponent<BhvPopupPlayRevision>())
					{
						// The popup is filled before it opens, so it shows every operation failed
						// in the round.
						popupRevision.GetComponent<BhvPopupPlayRevision>().FillOperationError(_listAllErrorOperationDescInfos);
					}
					// OPEN Popup Revision
					popupRevision.Open();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			// Popup closed or missing => finished
			if( popupRevision == null || popupRevision.isOpen == false )
			{
				// When FINISHED is entered from here, its previous state is POPUP_REVISION, so a
				// later ButtonMenu call loads the page instead of reopening the popup.
				SetState( (int)E_STATES.FINISHED );
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	/// <summary>
	/// Only the enter step acts; the state holds until a button changes it.
	/// </summary>
	protected virtual void StateFinished(E_FSM_EVENT stateEvent)
	{
		switch ( stateEvent )
		{
		case E_FSM_EVENT.FSM_ENTER:
			if( buttonRestart )
			{
				// Restart appears only when _CanRestartPlay allows; otherwise it stays hidden from
				// INTRO.
				if( _CanRestartPlay() )
				{
					buttonRestart.gameObject.SetActive(true);
					buttonRestart.SendMessage("GoingIn", SendMessageOptions.RequireReceiver);
					buttonRestart.interactable = true;
				}
			}

			if( buttonMenu )
			{
				buttonMenu.gameObject.SetActive(true);
				buttonMenu.SendMessage("GoingIn", SendMessageOptions.RequireReceiver);
				buttonMenu.interactable = true;

				// Check restart visibility
				// Only use ONE back Menu button
				if( transformButtonMenuOnly )
				{
					// isActiveAndEnabled reflects the activation just above, so a restart button
					// left hidden moves the menu button to the single-button spot.
					if( buttonRestart == null || buttonRestart.isActiveAndEnabled== false )
						buttonMenu.transform.localPosition = transformButtonMenuOnly.localPosition;
				}
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	#endregion
}
