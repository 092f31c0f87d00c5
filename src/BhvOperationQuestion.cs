/*
 * Runs one multiplication question as a state machine over two question cards. Launch stores the
 * cards, the timer and the no-score flag, then enters LAUNCH. Update handlers then step through
 * the intro animation and the wait for an answer or a timeout. After that come scoring, a check or
 * cross, a good or wrong score display, an optional reveal of the right placement, clearing the
 * screen, and FINISH, which IsFinished reports. ValidateAnswer and ClearScreen let outside code
 * jump straight to SCORE or CLEAR_SCREEN. _curScore, set once on entering SCORE, picks the good or
 * wrong branch and is the amount later added to ControllerGame. The virtual hooks return empty
 * defaults here, so subclasses supply the player's answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvOperationQuestion : BhvFSM
{
	/// <summary>
	/// Intro targets that the left and right card carriers lerp to.
	/// </summary>
	public Transform		transformCardQuestionLeft;
	public Transform		transformCardQuestionRight;
	/// <summary>
	/// Carriers that hold the question cards as children. The BhvLerpToTarget that
	/// Service.Bhv_GetWithId returns for id 1 on the same object is a second lerp, used for
	/// swapping and clearing.
	/// </summary>
	public BhvLerpToTarget	lerpCardQuestionLeft;
	public BhvLerpToTarget	lerpCardQuestionRight;
	public BhvInOutAlpha	shadowAnswer;
	/// <summary>
	/// When true, shadowAnswer is only sent out on the last question.
	/// </summary>
	public bool		doNotClearAnswerCard;
	/// <summary>
	/// When false, a wrong answer skips the two reveal states and goes straight to CLEAR_SCREEN.
	/// </summary>
	public bool		goodCheckAfterWrongAnswer = true;
	public Button		buttonValidation;
	public Button		buttonNext;
	/// <summary>
	/// Both score displays call AddScoreToPlayController through fillOtherScoreHandler, which Awake
	/// subscribes.
	/// </summary>
	public BhvScore 	bhvScoreGoodAnswer; 
	public BhvScore  	bhvScoreWrongAnswer;

	protected Chiffre 	_cardQuestionLeft;
	protected Chiffre 	_cardQuestionRight;
	/// <summary>
	/// The player's answer, set on entering SCORE; the base hook makes it 0.
	/// </summary>
	protected int		_operationAnswerValue; 
	/// <summary>
	/// Greater than zero only for a correct product; zero picks the wrong-answer branch.
	/// </summary>
	protected int 		_curScore;

	private BhvGameTimer 	_bhvGameTimer;
	/// <summary>
	/// When true, the score displays are skipped and the score is added directly.
	/// </summary>
	private bool		_bNoScore;

	/// <summary>
	/// States are registered in the constructor so they exist before base.Awake runs. Every
	/// cast of E_STATES used in SetState must have a matching DeclareState here.
	/// </summary>
	protected BhvOperationQuestion()
	{
		DeclareState((int)E_STATES.LAUNCH, new FSMStateCall(StateLaunch));
		DeclareState((int)E_STATES.INTRO, new FSMStateCall(StateIntro));
		DeclareState((int)E_STATES.CHECK_ANSWER_FILLED, new FSMStateCall(StateCheckAnswerFilled));
		DeclareState((int)E_STATES.CHECK_VALIDATION_ANSWER, new FSMStateCall(StateCheckValidationAnswer));
		DeclareState((int)E_STATES.CHRONO_FINISHED, new FSMStateCall(StateChronoFinished));
		DeclareState((int)E_STATES.SCORE, new FSMStateCall(StateScore));
		DeclareState((int)E_STATES.ANSWER_CHECK, new FSMStateCall(StateAnswerCheck));
		DeclareState((int)E_STATES.GOOD_ANSWER, new FSMStateCall(StateGoodAnswer));
		DeclareState((int)E_STATES.WRONG_ANSWER, new FSMStateCall(StateWrongAnswer));
		DeclareState((int)E_STATES.WRONG_ANSWER_GOOD_CHECK, new FSMStateCall(StateWrongAnswerGoodCheck));
		DeclareState((int)E_STATES.WRONG_ANSWER_GOOD_PLACEMENT, new FSMStateCall(StateWrongAnswerGoodPlacement));
		DeclareState((int)E_STATES.CLEAR_SCREEN, new FSMStateCall(StateClearScreen));
		DeclareState((int)E_STATES.FINISH, new FSMStateCall(StateFinish));
	}

	protected override void Awake()
	{
		// Hides the buttons and score displays before base.Awake runs.
		_Init();
		
		if (bhvScoreGoodAnswer)
		{
			bhvScoreGoodAnswer.fillOtherScoreHandler += AddScoreToPlayController;
		}
		
		if (bhvScoreWrongAnswer)
		{
			bhvScoreWrongAnswer.fillOtherScoreHandler += AddScoreToPlayController;
		}

		base.Awake();
	}

	protected override void Update()
	{
		base.Update();
	}

	private enum E_STATES
	{
		LAUNCH,
		INTRO,
		CHECK_ANSWER_FILLED,
		CHECK_VALIDATION_ANSWER,
		CHRONO_FINISHED,
		SCORE,
		ANSWER_CHECK,
		GOOD_ANSWER,
		WRONG_ANSWER,
		WRONG_ANSWER_GOOD_CHECK,
		WRONG_ANSWER_GOOD_PLACEMENT,
		CLEAR_SCREEN,
		FINISH,
	}

	private void _Init()
	{
		if (buttonValidation)
		{
			buttonValidation.gameObject.SetActive(false);
		}

		if (buttonNext)
		{
			buttonNext.gameObject.SetActive(false);
		}

		if (bhvScoreGoodAnswer)
		{
			bhvScoreGoodAnswer.gameObject.SetActive(false);
		}

		if (bhvScoreWrongAnswer)
		{
			bhvScoreWrongAnswer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A null card is logged and its field keeps its current value, which is null after a previous
	/// FINISH.
	/// </summary>
	public void Launch(Chiffre cardQuestionLeftIn, Chiffre cardQuestionRightIn, BhvGameTimer bhvGameTimer, bool bNoScore)  
	{
		// Hides UI left over from the previous question.
		_Init();

		if (cardQuestionLeftIn != null)
		{
			_cardQuestionLeft = cardQuestionLeftIn;
		}
		else
		{
			Debug.LogError("cardQuestionLeftIn is null");
		}

		if (cardQuestionRightIn != null)
		{
			_cardQuestionRight = cardQuestionRightIn;
		}
		else 
		{
			Debug.LogError("cardQuestionRightIn is null");
		}

		_bhvGameTimer = bhvGameTimer;
		_bNoScore = bNoScore;

		// The intro itself starts once LAUNCH's update handler moves on to INTRO.
		SetState((int)E_STATES.LAUNCH);
	}
			   
	/// <summary>
	/// Does not check the current state, so it can skip CHECK_VALIDATION_ANSWER.
	/// </summary>
	public void ValidateAnswer()
	{
		SetState((int)E_STATES.SCORE);
	}

	public void ClearScreen()
	{
		SetState((int)E_STATES.CLEAR_SCREEN);
	}

	public bool IsFinished()
	{
		if (GetState() == (int)E_STATES.FINISH)
			return true;
		return false;
	}
	
	/// <summary>
	/// Returns a level-based score only when the product matches the answer. For example, cards 3
	/// and 4 with answer 12 give ComputeScoreBylevel(curLevel), while answer 13 gives 0. It also
	/// returns 0 when a card is missing or there is no current operation info.
	/// </summary>
	private int _ComputeScore(Chiffre cardQuestionLeft, Chiffre cardQuestionRight, int operationResultatAnswerValue)  
	{
		if ((cardQuestionLeft) && (cardQuestionRight))
		{
			if ((cardQuestionLeft.value * cardQuestionRight.value) == operationResultatAnswerValue)
			{
				OperationDesc.OperationDescInfos operationDescInfos = ControllerGame.controllerGame.GetCurOperationDescInfos();
				if (operationDescInfos != null)
				{
					return AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeScoreBylevel(operationDescInfos.curLevel);
				}
			}
			else
				return 0;
		}
	    return 0;
	}
	
	/// <summary>
	/// Only adds while this object is active. It can add 0 on a wrong answer.
	/// </summary>
	private void AddScoreToPlayController()
	{
		if (gameObject.activeSelf)
		{
			ControllerGame.controllerGame.AddScore(_curScore);
		}
	}
	
	/// <summary>
	/// The card must carry a DefaultTransform, whose transformParent it goes back under before
	/// being hidden and told to RestoreDefault.
	/// </summary>
	protected void _ResetObject(MonoBehaviour cardToReset)
	{
		if (cardToReset != null)
		{
			cardToReset.transform.SetParent(cardToReset.GetComponent<DefaultTransform>().transformParent);
			cardToReset.gameObject.SetActive(false);
			cardToReset.SendMessage("RestoreDefault", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Resets the carrier and its check-cross and drag state, parents the card at the carrier's
	/// origin so they move together, then lerps the carrier to its target. The id-1 lerp is reset
	/// last so an earlier swap or clear offset does not carry over.
	/// </summary>
	protected void _ResetLerpObject(BhvLerpToTarget bhvLerp, MonoBehaviour bhvCard, Transform tranformTarget)
	{
		bhvLerp.gameObject.SetActive(true);
		bhvLerp.GetComponent<DefaultTransform>().RestoreDefault();
		if (bhvLerp.GetComponent<BhvCheckCross>())
			bhvLerp.GetComponent<BhvCheckCross>().RestoreDefault();
		if (bhvLerp.GetComponent<BhvDragAndDrop>())
			bhvLerp.GetComponent<BhvDragAndDrop>().RestoreDefault();
		
		bhvCard.gameObject.SetActive(true);
		bhvCard.transform.SetParent(bhvLerp.transform);
		bhvCard.transform.localPosition = Vector3.zero;
		
		bhvLerp.SetTarget(tranformTarget);
		bhvLerp.LerpToTarget();
		
		BhvLerpToTarget tmpbhvLerp = Service.Bhv_GetWithId<BhvLerpToTarget>(bhvLerp.gameObject, 1);
		if (tmpbhvLerp)
		{
			tmpbhvLerp.RestoreDefault();
		}
	}
	
	/// <summary>
	/// Intro ends when both question carriers have reached their targets.
	/// </summary>
	protected virtual bool _CheckIntroFinished()
	{
		if (lerpCardQuestionLeft.IsFinished() == false)
			return false;
		if (lerpCardQuestionRight.IsFinished() == false)
			return false;
		return true;
	}
	
	/// <summary>
	/// Runs on every CLEAR_SCREEN update and restarts LerpToDefault on each call. It is done once
	/// both id-1 lerps report finished.
	/// </summary>
	protected virtual bool _ClearScreenFinished()
	{
		BhvLerpToTarget bhvLerpToRight = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionRight.gameObject, 1);
		BhvLerpToTarget bhvLerpToLeft = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionLeft.gameObject, 1);
		bhvLerpToRight.LerpToDefault();
		bhvLerpToLeft.LerpToDefault();
		
		if ((bhvLerpToRight) && (bhvLerpToRight.IsFinished() == false))
			return false;
		if ((bhvLerpToLeft) && (bhvLerpToLeft.IsFinished() == false))
			return false;
		return true;
	}
	
	/// <summary>
	/// The base has no answer input, so it never reports the answer as filled.
	/// </summary>
	protected virtual bool _CheckAnswerFilled()
	{
		return false;
	}
	
	protected virtual int _ComputeOperationAnswerValue()  
	{
		return 0;
	}
	 
	protected virtual BhvCheckCross _ComputeBhvCheckCross(bool bPlayerAnswer)  
	{
		return null;
	}
	
	/// <summary>
	/// Picks the check-cross position from the answer's size, capped by how many transforms the
	/// first desc holds. For example, answer 42 with two transforms gives 1, answer 150 with three
	/// gives 2, answer 150 with two gives 1, and answer 7 gives 0.
	/// </summary>
	protected virtual int _ComputeCheckCrossTransformId(BhvCheckCross bhvCheckCross)     
	{
		int id = 0;
		if ((_operationAnswerValue > 9) && (bhvCheckCross.GetNbTransformInDesc(0) > 1))
			id = 1;
		if ((_operationAnswerValue > 99) && (bhvCheckCross.GetNbTransformInDesc(0) > 2))
			id = 2;
		return id;
	}
	
	/// <summary>
	/// The correct answer stays shown for one second before the placement step.
	/// </summary>
	protected virtual bool IsWrongAnswerGoodCheckFinished()
	{
		if (GetTimeElapsedInCurState() > 1f)
			return true;
		return false;
	}
	
	protected virtual void StateLaunch(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// Leaves on the first update.
			SetState((int)E_STATES.INTRO);
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateIntro(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			_ResetLerpObject(lerpCardQuestionLeft, _cardQuestionLeft, transformCardQuestionLeft);
			_ResetLerpObject(lerpCardQuestionRight, _cardQuestionRight, transformCardQuestionRight);
			if (shadowAnswer)
				shadowAnswer.GoingIn();
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if (_CheckIntroFinished())
			{
				// The timer only starts after the intro animation ends.
				if (_bhvGameTimer)
					_bhvGameTimer.Launch();
				SetState((int)E_STATES.CHECK_ANSWER_FILLED);
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateCheckAnswerFilled(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// The timeout is tested first, so it wins over an answer filled on the same frame.
			if (_bhvGameTimer && _bhvGameTimer.IsFinished())
			{
				SetState((int)E_STATES.CHRONO_FINISHED);
			}
			else if (_CheckAnswerFilled())
				SetState((int)E_STATES.CHECK_VALIDATION_ANSWER);
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateCheckValidationAnswer(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (buttonValidation)
			{
				buttonValidation.gameObject.SetActive(true);
				// Each time the answer becomes filled, the validation button is shown and animated
				// in.
				buttonValidation.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if (_bhvGameTimer && _bhvGameTimer.IsFinished())
			{
				SetState((int)E_STATES.CHRONO_FINISHED);
			}
			else if (_CheckAnswerFilled() == false)
				SetState((int)E_STATES.CHECK_ANSWER_FILLED);
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
		{
			if ( buttonValidation)
				buttonValidation.gameObject.SetActive(false);
		}
			break;
		}
	}
	
	protected virtual void StateChronoFinished(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// After a 0.5 second pause, scoring proceeds with whatever answer is present.
			if (GetTimeElapsedInCurState() > 0.5f)
			{
				SetState((int)E_STATES.SCORE);
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected virtual void StateScore(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// The answer must be computed before _ComputeScore, which reads it.
			_operationAnswerValue = _ComputeOperationAnswerValue();
			_curScore = _ComputeScore(_cardQuestionLeft, _cardQuestionRight, _operationAnswerValue);
			if (_bhvGameTimer)
			{
				_bhvGameTimer.Stop();
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if (GetTimeElapsedInCurState() > 0.2f)
			{
				SetState((int)E_STATES.ANSWER_CHECK);
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected virtual void StateAnswerCheck(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			{
				// Marks the player's own answer with a check if _curScore is positive, otherwise
				// with a cross.
				BhvCheckCross bhvCheckCross = _ComputeBhvCheckCross(true);
				if (bhvCheckCross != null)
				{
					int checkCrossTransformId = _ComputeCheckCrossTransformId(bhvCheckCross);
					bhvCheckCross.AppearCheckCross((_curScore > 0), 0, checkCrossTransformId); 
				}
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// Leaves 0.7 seconds for the check or cross to show.
			if (GetTimeElapsedInCurState() > 0.7f)
			{
				if (_curScore > 0)
				{
					SetState((int)E_STATES.GOOD_ANSWER);
				}
				else
				{
					SetState((int)E_STATES.WRONG_ANSWER);
				}
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateGoodAnswer(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// With a score display, points are added when it fires fillOtherScoreHandler;
			// otherwise they are added here. Only one of the two happens.
			if (bhvScoreGoodAnswer && (_bNoScore == false))
			{
				bhvScoreGoodAnswer.gameObject.SetActive(true);
				bhvScoreGoodAnswer.Launch(_curScore);
			}
			else
			{
				AddScoreToPlayController();
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// Waits for the display to finish and for at least 0.5 seconds in this state.
			if (bhvScoreGoodAnswer == null || bhvScoreGoodAnswer.isFinished())
			{
				if (GetTimeElapsedInCurState() > 0.5f)
				{
					SetState((int)E_STATES.CLEAR_SCREEN);
				}
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateWrongAnswer(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (bhvScoreWrongAnswer && (_bNoScore == false))
			{
				bhvScoreWrongAnswer.gameObject.SetActive(true);
				bhvScoreWrongAnswer.Launch(_curScore);
			}
			else
			{
				AddScoreToPlayController();
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// Unlike the good branch, there is no minimum time here.
			if (bhvScoreWrongAnswer == null || bhvScoreWrongAnswer.isFinished())
			{
				if (goodCheckAfterWrongAnswer)
					SetState((int)E_STATES.WRONG_ANSWER_GOOD_CHECK);
				else
					SetState((int)E_STATES.CLEAR_SCREEN);
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateWrongAnswerGoodCheck(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Marks the correct answer's position with a check.
			if (_ComputeBhvCheckCross(false) != null)
			{
				BhvCheckCross bhvCheckCross = _ComputeBhvCheckCross(false);
				if (bhvCheckCross != null)
				{
					int checkCrossTransformId = _ComputeCheckCrossTransformId(bhvCheckCross);
					bhvCheckCross.AppearCheckCross(true, 0, checkCrossTransformId); 
				}
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if (IsWrongAnswerGoodCheckFinished())
			{
				SetState((int)E_STATES.WRONG_ANSWER_GOOD_PLACEMENT);
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected virtual void StateWrongAnswerGoodPlacement(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Both cards must be at level 1 or 2. The swap runs only when the right card's value is
			// smaller than the left's.
			if (((_cardQuestionLeft.HasLevel(1)) 
			      || (_cardQuestionLeft.HasLevel(2)))
			     && (_cardQuestionRight.HasLevel(1) 
			    || (_cardQuestionRight.HasLevel(2))))
			{
				// The two cards exchange places through their id-1 lerps. For example, left 7 and
				// right 3 end up shown as 3 and 7.
				if (_cardQuestionRight.value < _cardQuestionLeft.value)
				{
					BhvLerpToTarget bhvLerpToRight = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionRight.gameObject, 1);
					BhvLerpToTarget bhvLerpToLeft = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionLeft.gameObject, 1);
					bhvLerpToLeft.SetTarget(lerpCardQuestionRight.transform);
					bhvLerpToRight.SetTarget(lerpCardQuestionLeft.transform);
					bhvLerpToLeft.LerpToTarget();
					bhvLerpToRight.LerpToTarget();
				}
			}
			
			// While buttonNext is set, no update handler leaves this state; only ClearScreen or
			// another SetState moves it on.
			if (buttonNext)
			{
				buttonNext.gameObject.SetActive(true);
				buttonNext.interactable = true;
				buttonNext.GetComponent<BhvInOut>().GoingIn();
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			// Without buttonNext, the state moves on at once.
			if (buttonNext == null)
				SetState((int)E_STATES.CLEAR_SCREEN);
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
		{
			if (buttonNext)
			{
				buttonNext.gameObject.SetActive(false);
				buttonNext.interactable = false;
			}
		}
			break;
		}
	}
	
	protected virtual void StateClearScreen(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// The id-1 lerps are sent back to their default poses.
			BhvLerpToTarget bhvLerpToRight = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionRight.gameObject, 1);
			BhvLerpToTarget bhvLerpToLeft = Service.Bhv_GetWithId<BhvLerpToTarget>(lerpCardQuestionLeft.gameObject, 1);
			bhvLerpToRight.LerpToDefault();
			bhvLerpToLeft.LerpToDefault();
			// shadowAnswer goes out unless doNotClearAnswerCard is set. On the last question it
			// always goes out.
			if ((doNotClearAnswerCard == false) || ControllerGame.controllerGame.IsLastQuestion())
			{
				if (shadowAnswer)
					shadowAnswer.GoingOut();
			}
			if (_bhvGameTimer)
			{
				_bhvGameTimer.Disappear();
			}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
			if (_ClearScreenFinished())
				SetState((int)E_STATES.FINISH);
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected virtual void StateFinish(E_FSM_EVENT stateEvent)
	{
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Returns both cards to their parents and drops the references, so the next Launch
			// must supply cards.
			_ResetObject(_cardQuestionLeft);
			_cardQuestionLeft = null;
			_ResetObject(_cardQuestionRight);
			_cardQuestionRight = null;
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
