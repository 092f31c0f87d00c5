/*
 * Extends the question so the player answers by dragging one of three result cards. Launch
 * shuffles the three OperationResultat values, and during the intro slot i is carried by answer
 * carrier i. The answer counts as filled once any carrier's BhvDragAndDrop reports its destination
 * reached, and the result card under that carrier gives the answer value. Each overridden state
 * runs the base handler first, then adds card work. That work locks drag input at scoring or
 * timeout, moves the right card into place after a wrong answer, drops the cards in a stagger, and
 * finally returns them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvOperationQuestionCard : BhvOperationQuestion
{
	/// <summary>
	/// StateIntro indexes these arrays by the length of _arrayOperationResultat, so each needs at
	/// least three entries.
	/// </summary>
	public Transform[]	arrayTransformCardAnswer = new Transform[3];
	public BhvLerpToTarget[] arrayLerpCardAnswer = new BhvLerpToTarget[3];
	/// <summary>
	/// Shown as the cross when no card has been dropped.
	/// </summary>
	public BhvCheckCross checkCrossNoAnswer;

	/// <summary>
	/// After the shuffle, slot i belongs to carrier i.
	/// </summary>
	protected OperationResultat[] _arrayOperationResultat = new OperationResultat[3];
	
	protected BhvOperationQuestionCard() : base() 
	{
	}

	protected override void Awake()
	{
		base.Awake();
		for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
		{
			// Each carrier needs a DefaultTransform.
			_ResetObject(arrayLerpCardAnswer[iter]);
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public void Launch(Chiffre cardQuestionLeftIn, Chiffre cardQuestionRightIn, 
	                   OperationResultat operationResultat01In, 
	                   OperationResultat operationResultat02In, 
	                   OperationResultat operationResultat03In, 
	                   BhvGameTimer bhvGameTimer, 
	                   bool bNoScore)  
	{
		// A null result is logged and the slot keeps its current value.
		if (operationResultat01In != null)
		{
			_arrayOperationResultat[0] = operationResultat01In;
		}
		else
		{
			Debug.LogError("operationResultat01In is null");
		}

		if (operationResultat02In != null)
		{
			_arrayOperationResultat[1] = operationResultat02In;
		}
		else
		{
			Debug.LogError("operationResultat02In is null");
		}

		if (operationResultat03In != null)
		{
			_arrayOperationResultat[2] = operationResultat03In;
		}
		else
		{
			Debug.LogError("operationResultat03In is null");
		}

		// The shuffle must happen before the base Launch starts the intro that places the cards.
		Service.Random_ShuffleList(_arrayOperationResultat);
		
		Launch(cardQuestionLeftIn, cardQuestionRightIn, bhvGameTimer, bNoScore);
	}
	
	/// <summary>
	/// Returns the first carrier, in array order, whose drag reached its destination, or null if
	/// none has.
	/// </summary>
	private BhvDragAndDrop _FindCardDestinationReach()
	{
		for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
		{
			BhvDragAndDrop bhvDragAndDrop = arrayLerpCardAnswer[iter].GetComponent<BhvDragAndDrop>();
			if (bhvDragAndDrop && bhvDragAndDrop.IsDestinationReach())
				return bhvDragAndDrop;
		}
		return null;
	}
	
	/// <summary>
	/// The intro also waits for every answer carrier.
	/// </summary>
	protected override bool _CheckIntroFinished()
	{
		for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
		{
			if (arrayLerpCardAnswer[iter].IsFinished() == false)
			  return false;
		}
		return base._CheckIntroFinished();
	}
	
	/// <summary>
	/// The answer cards' id-1 lerps must finish before the base check runs.
	/// </summary>
	protected override bool _ClearScreenFinished()
	{
		for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
		{
			BhvLerpToTarget	bhvLerpTo = Service.Bhv_GetWithId<BhvLerpToTarget>(arrayLerpCardAnswer[iter].gameObject, 1);
			if ((bhvLerpTo) && (bhvLerpTo.IsFinished() == false))
				return false;
		}
		return base._ClearScreenFinished();
	}
	
	protected override bool _CheckAnswerFilled()
	{
		BhvDragAndDrop bhvDragAndDrop = _FindCardDestinationReach();
		if (bhvDragAndDrop != null)
			return true;
		return base._CheckAnswerFilled();
	}
	
	/// <summary>
	/// Gives the slot holding a value, or -1 if none does. For example, shuffled values 15, 8 and
	/// 12 with value 12 give 2. With duplicate values, the first slot wins.
	/// </summary>
	protected int _ComputeIdValue(int value)
	{
		for (int iter = 0; iter < _arrayOperationResultat.Length; iter++)
		{
			if (_arrayOperationResultat[iter].value == value)
				return iter;
		}
		return -1;
	}
	
	/// <summary>
	/// Reads the value from the result card under the dropped carrier; with nothing dropped, the
	/// base gives 0.
	/// </summary>
	protected override int _ComputeOperationAnswerValue()       
	{
		BhvDragAndDrop bhvDragAndDrop = _FindCardDestinationReach();
		if ((bhvDragAndDrop != null) && (bhvDragAndDrop.GetComponentInChildren<OperationResultat>() != null))
			return bhvDragAndDrop.GetComponentInChildren<OperationResultat>().value;
		return base._ComputeOperationAnswerValue();
	}
	
	/// <summary>
	/// For the player's answer, this is the dropped carrier's cross, or checkCrossNoAnswer when
	/// nothing was dropped. Otherwise it is the carrier holding the correct product.
	/// </summary>
	protected override BhvCheckCross _ComputeBhvCheckCross(bool bPlayerAnswer)       
	{
		if (bPlayerAnswer)
		{
			BhvDragAndDrop bhvDragAndDrop = _FindCardDestinationReach();
			if (bhvDragAndDrop)
			{
				return bhvDragAndDrop.GetComponent<BhvCheckCross>();
			}
			return checkCrossNoAnswer; 
		}
		else
		{
			int idValue = _ComputeIdValue(_cardQuestionLeft.value * _cardQuestionRight.value);
			if ((idValue >= 0) && (idValue < arrayLerpCardAnswer.Length))
				return arrayLerpCardAnswer[idValue].GetComponent<BhvCheckCross>();		   
		}
		
		return base._ComputeBhvCheckCross(bPlayerAnswer);
	}
	
	private void _LockCardInput()
	{
		for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
		{
			BhvDragAndDrop bhvDragAndDrop = arrayLerpCardAnswer[iter].GetComponent<BhvDragAndDrop>();
			if (bhvDragAndDrop)
			{
				bhvDragAndDrop.LockInput();
			}
		}
	}
	
	protected override void StateIntro(E_FSM_EVENT stateEvent)
	{
		base.StateIntro(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			// Runs after the base enter has placed the question cards.
			for (int iter = 0; iter < _arrayOperationResultat.Length; iter++)
			{
				_ResetLerpObject(arrayLerpCardAnswer[iter], _arrayOperationResultat[iter], arrayTransformCardAnswer[iter]);
			}	  
			if (checkCrossNoAnswer)
				checkCrossNoAnswer.RestoreDefault();
		}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected override void StateCheckAnswerFilled(E_FSM_EVENT stateEvent)
	{
		base.StateCheckAnswerFilled(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateCheckValidationAnswer(E_FSM_EVENT stateEvent)
	{
		base.StateCheckValidationAnswer(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateChronoFinished(E_FSM_EVENT stateEvent)
	{
		base.StateChronoFinished(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Locks input so the answer cannot change during the 0.5 second timeout pause.
			_LockCardInput();
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateScore(E_FSM_EVENT stateEvent)
	{
		base.StateScore(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			// Locks input here too, which also covers a SCORE entered through ValidateAnswer.
			_LockCardInput();
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
		break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected override void StateWrongAnswerGoodCheck(E_FSM_EVENT stateEvent)
	{
		base.StateWrongAnswerGoodCheck(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
	
	protected override void StateWrongAnswerGoodPlacement(E_FSM_EVENT stateEvent)
	{
		base.StateWrongAnswerGoodPlacement(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			// The wrongly dropped card goes back to its idle pose at once.
			BhvDragAndDrop bhvDragAndDropNoAnswer = _FindCardDestinationReach();
			if (bhvDragAndDropNoAnswer)
			{
				BhvLerpToTarget bhvLerp = Service.Bhv_GetWithId<BhvLerpToTarget>(bhvDragAndDropNoAnswer.gameObject, 1);
				bhvLerp.delayBeforeStart = 0f;
				bhvLerp.LerpToTarget(bhvDragAndDropNoAnswer.GetIdlePosition(), 
				                     bhvDragAndDropNoAnswer.GetIdleRotation(), 
				                     bhvDragAndDropNoAnswer.GetIdleScale());
			}
		
			// After 0.1 seconds, the correct card moves to its default destination.
			int idValue = _ComputeIdValue(_cardQuestionLeft.value * _cardQuestionRight.value);
			if ((idValue >= 0) && (idValue < arrayLerpCardAnswer.Length))
			{
				BhvDragAndDrop bhvDragAndDropAnswer = arrayLerpCardAnswer[idValue].GetComponent<BhvDragAndDrop>();
				BhvLerpToTarget bhvLerp = Service.Bhv_GetWithId<BhvLerpToTarget>(arrayLerpCardAnswer[idValue].gameObject, 1);
				bhvLerp.delayBeforeStart = 0.1f;
				bhvLerp.SetTarget(bhvDragAndDropAnswer.defaultDestination.transform);
				bhvLerp.LerpToTarget();
			}

			if (checkCrossNoAnswer)
				checkCrossNoAnswer.gameObject.SetActive(false);

			break;
		}
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateClearScreen(E_FSM_EVENT stateEvent)
	{
		base.StateClearScreen(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			for (int iter = 0; iter < arrayLerpCardAnswer.Length; iter++)
			{
				// Each carrier drops 40 units, staggered by 0.3 seconds: 0, 0.3 and 0.6.
				Vector3 delta = new Vector3(0,-40,0);
				Vector3 pos = arrayLerpCardAnswer[iter].transform.position + delta;
				BhvLerpToTarget bhvLerp = Service.Bhv_GetWithId<BhvLerpToTarget>(arrayLerpCardAnswer[iter].gameObject, 1);
				bhvLerp.delayBeforeStart = iter * 0.3f;
				bhvLerp.LerpToTarget(pos,
				                     arrayLerpCardAnswer[iter].transform.localRotation,
				                     arrayLerpCardAnswer[iter].transform.localScale);
			}			
		}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateFinish(E_FSM_EVENT stateEvent)
	{
		base.StateFinish(stateEvent);
		switch(stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			// Returns each result card and empties its slot, ready for the next Launch.
			for (int iter = 0; iter < _arrayOperationResultat.Length; iter++)
			{
				_ResetObject(_arrayOperationResultat[iter]);
				_arrayOperationResultat[iter] = null;
			}
		}
			break;
			
		case E_FSM_EVENT.FSM_UPDATE:
			break;
			
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
