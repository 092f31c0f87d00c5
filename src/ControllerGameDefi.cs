/*
 * Game controller for challenge mode, exposed as a static instance for the result screens. It
 * builds the question list from the selected tables. Each table gets nbQuestionsPerTable
 * questions, with mirrored operations kept out of other tables, and the list is topped up with
 * nbBaseQuestion plus any shortfall from the leftovers before a final shuffle. The score acts as a
 * counter that only a zero-value add lowers. The game ends, and the player has lost, when it
 * reaches 0. The level is simply the number of selected tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerGameDefi : ControllerGame {

	/// <summary>
	/// Set in Awake; the result and cup behaviours read it.
	/// </summary>
	public static ControllerGameDefi controllerGameDefi;
	public BhvOperationQuestionKeyboard bhvOperationQuestionKeyboard;

	public int nbQuestionsPerTable = 5;
	public int nbBaseQuestion = 5;

	private ControllerGameDefi(){
	}

	protected override void Awake () {
		controllerGameDefi = this;
		// Turns training mode off before the base Awake runs.
		AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining = false;
		base.Awake();
	}

	protected override void OnApplicationQuit (){
		base.OnApplicationQuit();
	}

	protected override void Update (){
		base.Update();
	}

	/// <summary>
	/// Challenge mode never changes level mid-game.
	/// </summary>
	protected override bool _MustChangeLevel(){
		return false;
	}

	/// <summary>
	/// Only a value of 0 changes the score, lowering it by one and refreshing the display; other
	/// values are ignored.
	/// </summary>
	protected override void _AddScore (int valueToAdd){
		if(valueToAdd == 0){
			_curScore--;
			uiScore.SetValue(_curScore);
		}
	}	

	/// <summary>
	/// Level equals the count of selected tables, 0 when the selection list is null.
	/// </summary>
	public int GetLevel(){
		List<int> listTableSelected = AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection;

		if(listTableSelected != null){
			return listTableSelected.Count;
		}
		return 0;
	}

	/// <summary>
	/// A win means the score was not driven to 0.
	/// </summary>
	public bool HasWin(){
		if(_curScore == 0){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reaching 0 ends the questions at once, otherwise the base rule applies.
	/// </summary>
	public override bool IsLastQuestion () {
		if(_curScore == 0){
			return true;
		}
		return base.IsLastQuestion();
	}

	/// <summary>
	/// Uses the total level count for every operation rather than one derived from it.
	/// </summary>
	protected override int _ComputeOperationTotalLevelUsed(OperationDesc.OperationDescInfos curOperationDescInfos){
		return OperationDesc.OperationDescInfos.ComputeNbLevelTotal();
	}

	/// <summary>
	/// Launches the base question, then relaunches on the keyboard question with both numbers
	/// looked up at the maximum level id.
	/// </summary>
	protected override void _LaunchBhvOperationQuestion(OperationDesc.OperationDescInfos curOperationDescInfos){
		base._LaunchBhvOperationQuestion(curOperationDescInfos);
		if(curOperationDescInfos != null){
			Chiffre.E_TYPE firstType = Chiffre.E_TYPE.FIRST; 
			Chiffre.E_TYPE secondType = Chiffre.E_TYPE.SECOND; 
			Debug.Log ("Operation : " + curOperationDescInfos.valueChiffreLeft + "x" + curOperationDescInfos.valueChiffreRight);
			Chiffre firstChiffre = _FindChiffre(curOperationDescInfos.valueChiffreLeft, firstType, OperationDesc.OperationDescInfos.s_IdMaxLevel);
			Chiffre secondChiffre = _FindChiffre(curOperationDescInfos.valueChiffreRight, secondType, OperationDesc.OperationDescInfos.s_IdMaxLevel);
			_curBhvOperationQuestion = bhvOperationQuestionKeyboard;
			if(_curBhvOperationQuestion != null){
				_curBhvOperationQuestion.Launch(firstChiffre, secondChiffre, m_BhvGameTimer, false);
			}
		}
	}

	/// <summary>
	/// Total questions still to assign across tables; a null list gives 0.
	/// </summary>
	int _ComputeSumOfIntInList(List<int> listCurNumberOfOperationRemainingPerIndex){
		int sumRemaining = 0;
		if(listCurNumberOfOperationRemainingPerIndex != null){
			for(int indexCount = 0; indexCount < listCurNumberOfOperationRemainingPerIndex.Count; indexCount++){
				sumRemaining += listCurNumberOfOperationRemainingPerIndex[indexCount];
			}
		}
		return sumRemaining;
	}

	/// <summary>
	/// Total operations still available across tables; a null list gives 0.
	/// </summary>
	int _ComputeSumOfCountInList<T>(List<List<T>> listOfList){
		int sumRemaining = 0;
		if(listOfList != null){
			for(int indexCount = 0; indexCount < listOfList.Count; indexCount++){
				sumRemaining += listOfList[indexCount].Count;
			}
		}
		return sumRemaining;
	}

	/// <summary>
	/// An operation may be taken when its right value is not a selected table, or is its own table.
	/// Otherwise the mirrored table must hold more operations than it still needs. With quota 2 and
	/// 3 available it is allowed; with 2 and 2 it is refused.
	/// </summary>
	bool CanRemoveElementFromTable(int indexOppositeTable, int curTableIndex, List<int> listCurNumberOfOperationRemainingPerIndex, List<List<OperationDesc>> listOfListOperationDesc){
		if(indexOppositeTable == -1){
			return true;
		}
		if(indexOppositeTable == curTableIndex){
			return true;
		}
		if(listCurNumberOfOperationRemainingPerIndex[indexOppositeTable] < listOfListOperationDesc[indexOppositeTable].Count){
			return true;
		}
		return false;
	}

	/// <summary>
	/// One shuffled candidate list per selected table, index-aligned with listTableSelected.
	/// </summary>
	protected override void _AddOperationToList(){
		_listCurrentOperationDescInfos.Clear();

		List<int> listTableSelected = AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection;

		List<List<OperationDesc> > listOperationAvailablePerTable = new List<List<OperationDesc>>();

		for(int tableSelectedIndex = 0; tableSelectedIndex < listTableSelected.Count; tableSelectedIndex++){
			List<OperationDesc> listOperationDesc = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeListPossibleOperationDesc(listTableSelected[tableSelectedIndex]);
			Service.Random_ShuffleList(listOperationDesc);
			listOperationAvailablePerTable.Add(listOperationDesc);
		}

		List<int> listTableSelectedIndexShuffled = new List<int>();
		for(int tableSelectedIndex = 0; tableSelectedIndex < listTableSelected.Count; tableSelectedIndex++){
			listTableSelectedIndexShuffled.Add(tableSelectedIndex);
		}

		List<int> listCurNumberOfOperationRemainingPerIndex = new List<int>();
		for(int tableSelectedIndex = 0; tableSelectedIndex < listTableSelected.Count; tableSelectedIndex++){
			listCurNumberOfOperationRemainingPerIndex.Add(nbQuestionsPerTable);
		}
		

		int indexCount = 0;
		int loopCount = 0;
		// Stops when every quota is met, candidates run out, or after tables × quota rounds, e.g.
		// 3 tables × 5 gives 15.
		while(_ComputeSumOfIntInList(listCurNumberOfOperationRemainingPerIndex) > 0 && _ComputeSumOfCountInList(listOperationAvailablePerTable) > 0 && loopCount < nbQuestionsPerTable*listTableSelected.Count){
			// Reshuffles the table order at the start of each pass, so every table gets one turn
			// per pass in random order.
			if((indexCount%listTableSelected.Count) == 0){
				Service.Random_ShuffleList(listTableSelectedIndexShuffled);
				indexCount = 0;
			}
			int curTableIndex = listTableSelectedIndexShuffled[indexCount];
			if(listCurNumberOfOperationRemainingPerIndex[curTableIndex] > 0){
				for(int startIndex = 0; startIndex < listOperationAvailablePerTable[curTableIndex].Count; startIndex++){
					OperationDesc operationDescToAdd = listOperationAvailablePerTable[curTableIndex][startIndex];
					// Finds which selected table, if any, would hold the mirrored operation.
					int indexOppositeTable = listTableSelected.FindIndex(x => x == operationDescToAdd.valueChiffreRight); 
					if(CanRemoveElementFromTable(indexOppositeTable, curTableIndex, listCurNumberOfOperationRemainingPerIndex, listOperationAvailablePerTable)){
						_listCurrentOperationDescInfos.Add(operationDescToAdd.infos);
						listOperationAvailablePerTable[curTableIndex].Remove(operationDescToAdd);
						listCurNumberOfOperationRemainingPerIndex[curTableIndex]--;
						// Removes the mirrored operation from that table so the same pair is not
						// asked twice.
						if(indexOppositeTable >= 0 && indexOppositeTable != curTableIndex){
							int indexOppositeOperation = listOperationAvailablePerTable[indexOppositeTable].FindIndex(x => x.valueChiffreRight == operationDescToAdd.valueChiffreLeft); 
							if(indexOppositeOperation >= 0){
								listOperationAvailablePerTable[indexOppositeTable].RemoveAt(indexOppositeOperation);
							}else{
								Debug.LogWarning("indexOppositeOperation=-1 table : " + curTableIndex);
							}
						}
						// Each turn adds at most one operation for the table.
						break;
					}
				}
			}
			indexCount++;
			loopCount++;
		}

		// Shortfall is moved into the base pool, e.g. target 15 with 13 picked leaves 2, so 5 + 2
		// = 7 base questions.
		int notFilledQuestion = Mathf.Max((nbQuestionsPerTable*listTableSelected.Count) - _listCurrentOperationDescInfos.Count , 0);
		Debug.Log("notFilledQuestion : " + notFilledQuestion);
		int baseQuestionCount = nbBaseQuestion + notFilledQuestion;
		if(baseQuestionCount > 0){
			List<OperationDesc> listOperationDescBase = new List<OperationDesc>();	
			for(int tableIndex = 0; tableIndex < listOperationAvailablePerTable.Count; tableIndex++){
				listOperationDescBase.AddRange(listOperationAvailablePerTable[tableIndex]);
			}
			Service.Random_ShuffleList(listOperationDescBase);
			for(int i = 0; i < baseQuestionCount; i++){
				if(listOperationDescBase.Count > 0){
					OperationDesc operationDesc = listOperationDescBase[0];
					_listCurrentOperationDescInfos.Add(operationDesc.infos);
					// Drops the mirrored pair along with the chosen one, so both orders of the
					// same product are never used.
					OperationDesc opposite = listOperationDescBase.Find(x => x.valueChiffreRight == operationDesc.valueChiffreLeft && x.valueChiffreLeft == operationDesc.valueChiffreRight);
					if(opposite != null && opposite != operationDesc){
						listOperationDescBase.Remove(opposite);
					}
					listOperationDescBase.Remove(operationDesc);
				}
			}
		}

		// Logs when the total misses tables × quota + nbBaseQuestion, which happens if candidates
		// ran out.
		if(_listCurrentOperationDescInfos.Count != (nbQuestionsPerTable*listTableSelected.Count + nbBaseQuestion)){
			Debug.LogError("The number of question is not good");
		}

		// Final shuffle mixes table questions and base questions together.
		Service.Random_ShuffleList(_listCurrentOperationDescInfos);
	}

	/// <summary>
	/// A score of 0 ends the game regardless of the base condition.
	/// </summary>
	protected override bool _IsGameFinished (){
		if(_curScore == 0){
			return true;
		}
		return base._IsGameFinished();
	}

	protected override void StateIntro (E_FSM_EVENT stateEvent){
		base.StateIntro(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}

	protected override void StateOperationQuestion (E_FSM_EVENT stateEvent){
		base.StateOperationQuestion(stateEvent);
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			if(_listCurrentOperationDescInfos != null){
				// Question count follows the built list, so a short list still ends the game
				// correctly.
				_nbQuestions = _listCurrentOperationDescInfos .Count;
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
	}
}
