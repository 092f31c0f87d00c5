/*
 * Runs a multiplication-table training session for a single table on top of the shared
 * ControllerGame flow. Awake copies the progress of each allowed operation into a session list; in
 * the lite version only right operands 4 to 7 are allowed. The questions for the session are
 * queued by _AddOperationToList: first every operation in shuffled order, then a weighted mix of
 * operations answered wrongly and others. _LaunchBhvOperationQuestion shows each question on a
 * card UI with one right and two near-miss answers, or on a keyboard UI at higher levels.
 * StateResultat writes the session's progress back to the OperationDesc components and updates
 * unlocks.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using SmartLocalization;

public class ControllerGamePlay : ControllerGame
{       
    /// <summary>
    /// Set in Awake, before base.Awake, so the instance is reachable as soon as the base
    /// initialization runs.
    /// </summary>
    public static ControllerGamePlay controllerGamePlay;

    public BhvOperationQuestionCard bhvOperationQuestionCard;
    public BhvOperationQuestionKeyboard bhvOperationQuestionKeyboard;
    public GameObject bannerTraining;
    public GameObject backgroundPlay;
    public GameObject backgroundTraining;

    /// <summary>
    /// The table being practised; the wrong-answer filters treat multiples of this value as table
    /// results.
    /// </summary>
    public int table = 1;
    /// <summary>
    /// Session length before lite halving; StateIntro copies it into _nbQuestions.
    /// </summary>
    public int nbQuestions = 20;

    /// <summary>
    /// Working copies of each operation's progress for this session; answers update these, and they
    /// reach the OperationDesc components only in StateResultat.
    /// </summary>
    protected List<OperationDesc.OperationDescInfos> _listPossibleOperationDescInfos = new List<OperationDesc.OperationDescInfos>();
    /// <summary>
    /// Snapshot of the working copies taken when the intro starts, so the progress before the
    /// session can be compared with the progress after it.
    /// </summary>
    protected List<OperationDesc.OperationDescInfos> _listBeginOperationDescInfos = new List<OperationDesc.OperationDescInfos>();

    ControllerGamePlay()
    {

    }

    public List<OperationDesc.OperationDescInfos> ListBeginOperationDescInfos
    {
        get { return _listBeginOperationDescInfos; }
    }

    protected override void Awake()
    {
        controllerGamePlay = this;
        base.Awake();

        // Operands whose values disagree with their infos are logged as errors but still added to
        // the session.
        List<OperationDesc> listOpDesc = _ComputeListPossibleOperation();
        for (int i = 0; i < listOpDesc.Count; ++ i)
        {
            if (listOpDesc[i].valueChiffreLeft != listOpDesc[i].infos.valueChiffreLeft)
            {
                Debug.LogError("OperationDesc invalid : " + listOpDesc[i]);
            }
            if (listOpDesc[i].valueChiffreRight != listOpDesc[i].infos.valueChiffreRight)
            {
                Debug.LogError("OperationDesc invalid : " + listOpDesc[i]);
            }
            // Each entry is a copy, so session changes do not touch OperationDesc.infos directly.
            _listPossibleOperationDescInfos.Add(new OperationDesc.OperationDescInfos(listOpDesc[i].infos));
        }

        // Training mode shows the training banner and background; normal play shows the play
        // background. Missing objects are skipped.
        if(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining)
        {
            if (bannerTraining)
            {
                bannerTraining.SetActive(true);
            }
            if (backgroundTraining)
            {
                backgroundTraining.SetActive(true);
            }
            if (backgroundPlay)
            {
                backgroundPlay.SetActive(false);
            }
        }
        else
        {
            if (bannerTraining)
            {
                bannerTraining.SetActive(false);
            }
            if (backgroundTraining)
            {
                backgroundTraining.SetActive(false);
            }
            if (backgroundPlay)
            {
                backgroundPlay.SetActive(true);
            }
        }
    }
    protected override void OnApplicationQuit()
    {       
        base.OnApplicationQuit ();        
    }

    protected override void Update()
    {

        base.Update();
    }

    /// <summary>
    /// Candidate wrong answers that are not valid table results: values that are not a multiple of
    /// the table or are larger than ten times it. For table 3, 7 and 33 qualify but 12 does not.
    /// Each must also exist at the given level and differ from the right value.
    /// </summary>
    private OperationResultat[] FindArrayBadResultatWithoutTable(int value, int level)
    {
        List<OperationResultat> listBadResultat = new List<OperationResultat>();
        for (int i = 0; i < this.arrayOperationResultat.Length; ++i)
        {
            bool bAdd = false;
            if (arrayOperationResultat[i].value % table != 0 || arrayOperationResultat[i].value > table * 10)
            {
                if (arrayOperationResultat[i].HasLevel(level))
                {
                    if (value != arrayOperationResultat[i].value)
                    {
                        bAdd = true;
                    }
                }
            }

            if (bAdd)
            {
                listBadResultat.Add(this.arrayOperationResultat[i]);
            }
        }
        return listBadResultat.ToArray();
    }
    /// <summary>
    /// Candidate wrong answers that look like table results: any multiple of the table, of any
    /// size, that exists at the level and differs from the right value.
    /// </summary>
    private OperationResultat[] FindArrayBadResultatOnlyTable(int value, int level)
    {
        List<OperationResultat> listBadResultat = new List<OperationResultat>();
        for (int i = 0; i < this.arrayOperationResultat.Length; ++i)
        {
            bool bAdd = false;
            if (arrayOperationResultat[i].value % table == 0)
            {
                if (arrayOperationResultat[i].HasLevel(level))
                {
                    if (value != arrayOperationResultat[i].value)
                    {
                        bAdd = true;
                    }
                }
            }

            if (bAdd)
            {
                listBadResultat.Add(this.arrayOperationResultat[i]);
            }
        }
        return listBadResultat.ToArray();
    }

    /// <summary>
    /// Builds at most two wrong answers close to the right one. Sub-level 0 draws from values
    /// outside the table; other sub-levels draw from multiples of the table, which are harder to
    /// rule out. Candidates are sorted by distance from the product, the six closest are kept and
    /// shuffled, and the first two are returned. For table 3, 3x4=12 at sub-level 1: 9 and 15 sit
    /// at distance 3, then 6 and 18 at distance 6, and so on.
    /// </summary>
    private OperationResultat[] FindBadResultat(int valueChiffreLeft, int valueChiffreRight, int level, int subLevel)
    {
        int value = valueChiffreLeft * valueChiffreRight;
        OperationResultat[] arrayRes;
        if (subLevel == 0)
            arrayRes = FindArrayBadResultatWithoutTable(value, level);
        else
            arrayRes = FindArrayBadResultatOnlyTable(value, level);

        if (arrayRes != null)
        {
            List<KeyValuePair<OperationResultat, int>> listPairResMath = new List<KeyValuePair<OperationResultat, int>>();
            for (int i = 0; i < arrayRes.Length; ++i)
            {
                listPairResMath.Add(new KeyValuePair<OperationResultat, int>(arrayRes[i], Math.Abs(arrayRes[i].value - value)));
            }


            listPairResMath.Sort( delegate(KeyValuePair<OperationResultat, int> pair1, KeyValuePair<OperationResultat, int> pair2) 
            {
                return pair1.Value.CompareTo(pair2.Value);
            });

            List<OperationResultat> listResKeep = new List<OperationResultat>();
            foreach (KeyValuePair<OperationResultat, int> pairResMath in listPairResMath)
            {
                // Only the six nearest candidates stay; the shuffle after this loop adds variety
                // while every answer kept is still close.
                if (listResKeep.Count < 6)
                {
                    listResKeep.Add(pairResMath.Key);
                }
            }

            Service.Random_ShuffleList(listResKeep);

            List<OperationResultat> listRes = new List<OperationResultat>(2);
            // Returns fewer than two answers when there are not enough candidates; the card launch
            // then skips the question.
            for (int i = 0; i < Math.Min(2, listResKeep.Count); ++i)
            {
                listRes.Add(listResKeep[i]);
            }
            return listRes.ToArray();
        }
        else
        {
            Debug.LogWarning("No bad resultat found for " + valueChiffreLeft + " x " + valueChiffreRight + " ,Level " + level + " ,SubLevel " + subLevel);
        }
        return null;
    }

    protected List<OperationDesc> _ComputeListPossibleOperation()
    {
        List<OperationDesc> listOpDesc = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeListPossibleOperationDesc(table);
        List<OperationDesc> listErasedOpDesc = new List<OperationDesc>();
        // The lite version keeps only operations whose right operand is 4, 5, 6 or 7. Entries to
        // drop are collected first and removed afterwards, so the list is not changed while it is
        // being iterated.
        if (AppController.appController.managerIAP.IsLite)
        {
            // erase operation
            for (int i = 0; i < listOpDesc.Count; ++i)
            {
                if (listOpDesc[i].valueChiffreRight != 4 && listOpDesc[i].valueChiffreRight != 5 && listOpDesc[i].valueChiffreRight != 6 && listOpDesc[i].valueChiffreRight != 7)
                {
                    listErasedOpDesc.Add(listOpDesc[i]);
                }
            }

            for (int i = 0; i < listErasedOpDesc.Count; ++i)
            {
                listOpDesc.Remove(listErasedOpDesc[i]);
            }
        }

        return listOpDesc;
    }

    /// <summary>
    /// Levels below 5 use the multiple-choice card; the top level uses keyboard entry.
    /// </summary>
    protected BhvOperationQuestion _ComputeOperationQuestion( int level )
    {
        if (level < 5)
        {
            return bhvOperationQuestionCard;
        }
        return bhvOperationQuestionKeyboard;
    }

    /// <summary>
    /// Called at the first operation, and later again to add more questions. The first call makes a
    /// shuffled copy of the possible list; its elements are the same objects, so answers recorded
    /// on them change _listPossibleOperationDescInfos.
    /// </summary>
    protected override void _AddOperationToList()
    {
        // get operation desc infos to add
        if (_indexCurOperation == 0) // in the origin uses at the first operation
        {
            _listCurrentOperationDescInfos = new List<OperationDesc.OperationDescInfos>(_listPossibleOperationDescInfos);
            Service.Random_ShuffleList(_listCurrentOperationDescInfos);
        }
        else //  normaly at the _nbQuestions / 2 operation
        {
            List<OperationDesc.OperationDescInfos> listOpDescInfosToAdd = new List<OperationDesc.OperationDescInfos>();

            // First compute the size of questions to add
            int nbOpToAdd = Math.Max(_nbQuestions - _indexCurOperation, 0);


            // Dictionary.Add rejects duplicate keys, so each entry in the error list must be
            // distinct here.
            Dictionary<OperationDesc.OperationDescInfos, float> mapErrorOpDesc = new Dictionary<OperationDesc.OperationDescInfos, float>();
            for (int i = 0; i < _listErrorOperationDescInfos.Count; ++i)
            {
                mapErrorOpDesc.Add(_listErrorOperationDescInfos[i], _listErrorOperationDescInfos[i].GetWeight());
            }
            List<OperationDesc.OperationDescInfos> listErrorOpDesc = Service.Random_ShuffleDictionnaryWeight(mapErrorOpDesc);

            // Operations answered wrongly come first and take as many of the remaining slots as
            // they can.
            int nbError = Math.Min(listErrorOpDesc.Count, nbOpToAdd);
            for (int i = 0; i < nbError; ++i)
            {
                listOpDescInfosToAdd.Add(listErrorOpDesc[i]);
            }


            int nbOpNeededToAdd = Math.Max(_nbQuestions - _indexCurOperation - listOpDescInfosToAdd.Count, 0);

            // then add good operation
            int nbGoodToAdd = Math.Min(nbOpNeededToAdd, (_listCurrentOperationDescInfos.Count - _listErrorOperationDescInfos.Count) / 2);

            List<OperationDesc.OperationDescInfos> listGoodOpDesc = new List<OperationDesc.OperationDescInfos>();
            for (int i = 0; i < _listPossibleOperationDescInfos.Count; ++i)
            {
                // Collects the distinct operations that are not in the error list; their GetWeight
                // gives larger weights to lower levels.
                if (!_listErrorOperationDescInfos.Contains(_listPossibleOperationDescInfos[i]) && !listGoodOpDesc.Contains(_listPossibleOperationDescInfos[i]))
                {
                    listGoodOpDesc.Add(_listPossibleOperationDescInfos[i]);
                }
            }
            Dictionary<OperationDesc.OperationDescInfos, float> mapGoodOpDesc = new Dictionary<OperationDesc.OperationDescInfos, float>();
            for (int i = 0; i < listGoodOpDesc.Count; ++i)
            {
                mapGoodOpDesc.Add(listGoodOpDesc[i], listGoodOpDesc[i].GetWeight());
            }
            listGoodOpDesc = Service.Random_ShuffleDictionnaryWeight(mapGoodOpDesc);

            for (int i = 0; i < nbGoodToAdd; ++i)
            {
                listOpDescInfosToAdd.Add(listGoodOpDesc[i]);
            }

            // Errors and good operations are shuffled together so the retried errors are not all
            // asked in a row.
            Service.Random_ShuffleList(listOpDescInfosToAdd);

            _listCurrentOperationDescInfos.AddRange(listOpDescInfosToAdd);

            // Clearing the list means errors count only once per refill; later mistakes start a
            // new list.
            _listErrorOperationDescInfos.Clear();
        }
    }

    // _LaunchBhvOperationQuestion
    protected override void _LaunchBhvOperationQuestion(OperationDesc.OperationDescInfos curOperationDescInfos)
    {
        base._LaunchBhvOperationQuestion(curOperationDescInfos);

        if (curOperationDescInfos != null)
        {
            // get chiffre left & right
            Chiffre.E_TYPE leftType = arrayTypeOfUsed[curOperationDescInfos.valueChiffreRight - 1].chiffreLeft;
            // Both digit display types come from the entry for the right operand, so that operand
            // must be at least 1 and inside arrayTypeOfUsed.
            Chiffre.E_TYPE rightType = arrayTypeOfUsed[curOperationDescInfos.valueChiffreRight - 1].chiffreRight;

            Chiffre chiffreLeft = _FindChiffre(curOperationDescInfos.valueChiffreLeft, leftType, curOperationDescInfos.curLevel );
            Chiffre chiffreRight = _FindChiffre(curOperationDescInfos.valueChiffreRight, rightType, curOperationDescInfos.curLevel );

            // find beh
            if (bhvOperationQuestionCard)
            {
                // Both question UIs are hidden first, so only the one picked for this level ends
                // up visible.
                bhvOperationQuestionCard.gameObject.SetActive(false);
            }
            if (bhvOperationQuestionKeyboard)
            {
                bhvOperationQuestionKeyboard.gameObject.SetActive(false);
            }

            _curBhvOperationQuestion = _ComputeOperationQuestion(curOperationDescInfos.curLevel);

            // In training mode no timer is passed, so the question is not timed.
            BhvGameTimer bhvGameTimer = null;
            if (!AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining)
            {
                bhvGameTimer = m_BhvGameTimer;
            }

            if ( _curBhvOperationQuestion )
            {
                _curBhvOperationQuestion.gameObject.SetActive(true);
                // True for the card UI, which needs the right answer and two wrong ones on top of
                // the digits.
                if (_curBhvOperationQuestion.GetType().IsAssignableFrom(typeof(BhvOperationQuestionCard)))
                {
                    BhvOperationQuestionCard bhvOperationQuestionCard = (_curBhvOperationQuestion as BhvOperationQuestionCard);
                    // find resultat
                    OperationResultat rightResultat = _FindResultat(curOperationDescInfos.valueChiffreLeft * curOperationDescInfos.valueChiffreRight, curOperationDescInfos.curLevel); // use to revise tables, the result param is directly the value
                    OperationResultat[] arrayBadResultat = FindBadResultat(curOperationDescInfos.valueChiffreLeft, curOperationDescInfos.valueChiffreRight, curOperationDescInfos.curLevel, curOperationDescInfos.curSubLevel);

                    // With fewer than two wrong answers the card is activated but never launched.
                    if (arrayBadResultat.Length >= 2)
                    {
                        bhvOperationQuestionCard.Launch(chiffreLeft, chiffreRight, rightResultat, arrayBadResultat[0], arrayBadResultat[1], bhvGameTimer, AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining);
                    }
                }
                else
                {
                    _curBhvOperationQuestion.Launch(chiffreLeft, chiffreRight, bhvGameTimer, AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_PlayTraining);
                }
            }
            else
            {
                Debug.LogError("no _curBhvOperationQuestion to launch");
            }
        }
        else
        {
            Debug.LogError("listPossibleOperationDesc must not be null and indexCurOperation must be valid");
        }

    }

    // set state methods
    protected override void StateIntro(E_FSM_EVENT stateEvent)
    {
        // The base handler runs first; the subclass then takes its snapshot on enter.
        base.StateIntro(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    _listBeginOperationDescInfos.Clear();
                    for (int i = 0; i < _listPossibleOperationDescInfos.Count; ++i)
                    {
						// Deep copies, so later answers during the session do not change this
						// snapshot.
						_listBeginOperationDescInfos.Add(new OperationDesc.OperationDescInfos(_listPossibleOperationDescInfos[i]));
                    }
					_nbQuestions = nbQuestions;
					if( AppController.appController.managerIAP.IsLite )
					{
						// Lite sessions are half as long, with integer division: 20 becomes 10 and
						// 21 becomes 10.
						_nbQuestions = nbQuestions / 2;
					}
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
    protected override void StateOperationQuestion(E_FSM_EVENT stateEvent)
    {
        // These state overrides only forward to the base handler; their empty cases are hooks for
        // later work in this subclass.
        base.StateOperationQuestion(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
    protected override void StateNextOperation(E_FSM_EVENT stateEvent)
    {
        base.StateNextOperation(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
    protected override void StateClear(E_FSM_EVENT stateEvent)
    {
        base.StateClear(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
    protected override void StateResultatTitle(E_FSM_EVENT stateEvent)
    {
        base.StateResultatTitle(stateEvent);
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }
	protected override void StateResultat(E_FSM_EVENT stateEvent)
	{
		base.StateResultat(stateEvent);
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
            // The unlock list is captured before any progress is written, so
            // CheckButtonJustUnlocked can compare it with the list after the update.
            List<ManagerMetaGameEduc04.ButtonJustUnlockedDesc> prevListAllUnlockDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.ComputeListAllUnlockDesc();

            // Update operation desc infos
            for (int i = 0; i < _listPossibleOperationDescInfos.Count; ++ i )
            {
                OperationDesc operationDesc = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc(_listPossibleOperationDescInfos[i].valueChiffreLeft, _listPossibleOperationDescInfos[i].valueChiffreRight);
                if (operationDesc)
                {
                    // Copies the session progress into the OperationDesc component with the same
                    // operands; operations with no matching component are skipped.
                    operationDesc.CopyInfos(_listPossibleOperationDescInfos[i]);
                }
            }

            // learn table operation if all is learned
            if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeTableCurProgressionRatio(table) >= 1.0f)
            {
                AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.UnlockTableDefi(table);
            }

            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckButtonJustUnlocked(prevListAllUnlockDesc);
                       

            for (int i = 0; i < _listPossibleOperationDescInfos.Count; ++i)
            {
                // Operations that were not marked for revision lose their just-unlocked flag on
                // the per-operation button.
                if (!_listPossibleOperationDescInfos[i].toRevise)
                {
                    AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc(false, ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION, _listPossibleOperationDescInfos[i].valueChiffreLeft, _listPossibleOperationDescInfos[i].valueChiffreRight);                               
                }
            }
            // The whole-table button is keyed by the table with -1 as the right operand.
            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc(false, ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_LEARN_TABLE_ALL, table, -1);               

		}
		break;
		case E_FSM_EVENT.FSM_UPDATE:
		{
		}
		break;
		case E_FSM_EVENT.FSM_EXIT:
		{
		}
		break;
		}
	}
}
