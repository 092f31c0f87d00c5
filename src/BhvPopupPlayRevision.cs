/*
 * Builds a revision popup from the operations the player got wrong. Repeated entries are merged,
 * each adding its GetNbBadAnswerLevel to a count. The entries are ranked by that count and only as
 * many as there are button slots are kept. These are then ordered by one operand and shown on the
 * matching learn-page buttons, placed in slot order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;




public class BhvPopupPlayRevision : MonoBehaviour {

    //-----------------------------------------
    // Member varibles
    //-----------------------------------------
    public bool sortOnRightNumber = true;

    /// <summary>
    /// Buttons matched to operations by their left and right operands; any not chosen stay hidden.
    /// </summary>
    public LoadLearnPage[] arrayButtonLearnPage;
    /// <summary>
    /// Slot positions, in display order; their count limits how many operations can be shown.
    /// </summary>
    public Transform[] arrayTransformButton;

    //-----------------------------------------
    // Methods
    //-----------------------------------------

    public void FillOperationError(List<OperationDesc.OperationDescInfos> listOperationDescError)
    {
        // A null list does nothing, so the buttons keep whatever state they had.
        if (listOperationDescError != null)
        {
            // Union list equal operation into an entry
            Dictionary<OperationDesc.OperationDescInfos, int> dictionaryOperationDescError = new Dictionary<OperationDesc.OperationDescInfos, int>();
            for(int ilistop = 0 ; ilistop < listOperationDescError.Count ; ilistop++)
            {
                int nbBad = 0;
                if(dictionaryOperationDescError.TryGetValue(listOperationDescError[ilistop], out nbBad))
                {
                    // Grouping relies on the equality of OperationDescInfos. For example, A listed
                    // twice with 2 bad answers each and B once with 3 gives A: 4 and B: 3.
                    dictionaryOperationDescError[listOperationDescError[ilistop]] += listOperationDescError[ilistop].GetNbBadAnswerLevel();
                }
                else
                {
                    dictionaryOperationDescError.Add(listOperationDescError[ilistop], listOperationDescError[ilistop].GetNbBadAnswerLevel());
                }
            }


            // sort list by # of error
            List<KeyValuePair<OperationDesc.OperationDescInfos, int>> sortedList = dictionaryOperationDescError.ToList();
            // Sorts in descending order of count, so the first arrayTransformButton.Length
            // entries kept are the most missed.
            sortedList.Sort(delegate(KeyValuePair<OperationDesc.OperationDescInfos, int> pair1,
             KeyValuePair<OperationDesc.OperationDescInfos, int> pair2)
             {
                 return pair2.Value.CompareTo(pair1.Value);
             }); 

            // copy operation info
            List<OperationDesc.OperationDescInfos> listOperationInfos = new List<OperationDesc.OperationDescInfos>();
            // Keeps the top entries up to the slot count; List.Sort does not promise any order for
            // equal counts.
            for(int irecap = 0 ; irecap < this.arrayTransformButton.Length && irecap < sortedList.Count ; irecap++)
            {
                listOperationInfos.Add(sortedList[irecap].Key);
            }

            // sort list by right number
            if (this.sortOnRightNumber)
            {
                // This second sort only decides the on-screen order of the operations already
                // chosen, not which ones are shown.
                listOperationInfos.Sort((x,y)=>x.valueChiffreRight.CompareTo(y.valueChiffreRight));
            }
            else
            {
                listOperationInfos.Sort((x,y)=>x.valueChiffreLeft.CompareTo(y.valueChiffreLeft));
            }

            // disable all buttonlearn before filling button
            for(int ibutton = 0 ; ibutton < this.arrayButtonLearnPage.Length ; ibutton++)
            {
                // Hiding every button first leaves only this call's operations visible.
                this.arrayButtonLearnPage[ibutton].gameObject.SetActive(false);
            }

            // Fill unionList into array of buttons
            for(int itransform = 0 ; itransform < listOperationInfos.Count ; itransform++)
            {
                LoadLearnPage findButton = this._FindButtonLearnPageFromOperationdescInfo(listOperationInfos[itransform]);

                if(findButton != null)
                {
                    // An operation with no matching button is skipped, and its slot stays empty.
                    findButton.transform.localPosition = this.arrayTransformButton[itransform].localPosition;

                    findButton.gameObject.SetActive(true);
                }
            }
        }
    }

    private LoadLearnPage _FindButtonLearnPageFromOperationdescInfo(OperationDesc.OperationDescInfos operationDescInfos)
    {
        if (operationDescInfos != null)
        {
            // Returns the first button whose two operands both match, or null if none does.
            return Array.Find(this.arrayButtonLearnPage, x => x.operationLeftChiffre == operationDescInfos.valueChiffreLeft && x.operationRightChiffre == operationDescInfos.valueChiffreRight);
        }

        return null;
    }
}
