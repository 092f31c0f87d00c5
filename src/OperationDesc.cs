/*
 * Holds the learning progress of one multiplication operation. OperationDescInfos is the progress
 * record that is copied around and serialized: answer counters, a level from 1 to 5 with
 * sub-levels 0 and 1, and discovered, learned and to-revise flags. Good answers move it up one
 * sub-level at a time and wrong answers move it down, and the resulting step count gives a
 * progression ratio and a selection weight. The OperationDesc component holds the operands and one
 * infos record, creating it in Awake unless CopyInfos has already supplied one; its accessors
 * return false or 0 while no infos exists.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class OperationDesc : MonoBehaviour
{
    [System.Serializable]    
    public class OperationDescInfos
    {
        /// <summary>
        /// Level bounds for the progression: levels 1 to 5, each with sub-levels 0 and 1.
        /// </summary>
        public static int s_IdMinLevel = 1;
        public static int s_IdMaxLevel = 5;
        public static int s_IdMinSubLevel = 0;
        public static int s_IdMaxSubLevel = 1;

        /// <summary>
        /// OptionalField lets serialized data that lacks a field still load, leaving that field at
        /// its default.
        /// </summary>
        [OptionalField]
        public int valueChiffreLeft;
        [OptionalField]
        public int valueChiffreRight;
        [OptionalField]
        public int nbQuestionAnswer;
        [OptionalField]
        public int nbGoodAnswer;
        [OptionalField]
        public int nbQuestionAnswerLevel;
        /// <summary>
        /// Per-level counters, reset to 0 whenever the level changes; the plain counters accumulate
        /// over all levels.
        /// </summary>
        [OptionalField]
        public int nbGoodAnswerLevel;
        [OptionalField]
        public int curLevel = s_IdMinLevel;
        [OptionalField]        public int curSubLevel;
        /// <summary>
        /// Highest step count reached, as computed by ComputeCurLevelTotal; it is raised only when
        /// a sub-level goes up.
        /// </summary>
        [OptionalField]
        public int maxLevelTotal;
        [OptionalField]
        public bool discovered;
        [OptionalField]
        public bool learned;
        [OptionalField]
        public bool toRevise;

        public OperationDescInfos()
        {
        }
        public OperationDescInfos( int left , int right )
        {
            valueChiffreLeft = left;
            valueChiffreRight = right;            
        }
        public OperationDescInfos(OperationDescInfos source)
        {
			Copy(source);
        }

		public void Copy(OperationDescInfos source)
		{
			
			valueChiffreLeft = source.valueChiffreLeft;
			valueChiffreRight = source.valueChiffreRight;
			nbQuestionAnswer = source.nbQuestionAnswer;
			nbGoodAnswer = source.nbGoodAnswer;
			nbQuestionAnswerLevel = source.nbQuestionAnswerLevel;
			nbGoodAnswerLevel = source.nbGoodAnswerLevel;
			
			curLevel = source.curLevel;
			curSubLevel = source.curSubLevel;			
			
			discovered = source.discovered;
			learned = source.learned;
			toRevise = source.toRevise;
			
			maxLevelTotal = source.maxLevelTotal;
			
		}
        /// <summary>
        /// Number of step positions: (5-1)*2+1 = 9, because level 5 can rise to sub-level 1 but no
        /// higher.
        /// </summary>
        public static int ComputeNbLevelTotal()
        {
            int nbLevel = (s_IdMaxLevel - s_IdMinLevel) * (s_IdMaxSubLevel+1) + 1;
            return nbLevel;
        }
        /// <summary>
        /// Step position from 0 upwards: level 1 sub-level 0 gives 0, level 3 sub-level 1 gives 5,
        /// and level 5 sub-level 1 gives 9.
        /// </summary>
        public int ComputeCurLevelTotal()
        {
            int nbLevel = (curLevel - s_IdMinLevel) * (s_IdMaxSubLevel+1) + curSubLevel;
            return nbLevel;
        }

        public float ComputeCurLevelProgressionRatio()
        {
            // Step position divided by 9 and capped at 1; for example level 3 sub-level 1 gives
            // 5/9, about 0.56.
            return Mathf.Min(((float) ComputeCurLevelTotal() / (float) ComputeNbLevelTotal()), 1.0f );
        }
        public float ComputeCurProgressionRatio()
        {
            float progressionRatio = 0;
            progressionRatio += ComputeCurLevelProgressionRatio();
            return progressionRatio;
        }

        public float GetWeight()
        {
            // Squared distance from the top step plus one: level 1 sub-level 0 gives (9-0+1)^2 =
            // 100, while level 5 sub-level 1 gives 1, so operations with less progress weigh more.
            return Mathf.Pow( ComputeNbLevelTotal() - ComputeCurLevelTotal() + 1, 2.0f);
        }
        /// <summary>
        /// Every answer counts; the level moves only when bChangeLevel is set, but a wrong answer
        /// always marks the operation for revision.
        /// </summary>
        public void AddAnswer(bool bGoodAnswer, bool bChangeLevel )
        {
            nbQuestionAnswerLevel++;
            nbQuestionAnswer++;
            if (bGoodAnswer)
            {
                nbGoodAnswerLevel++;
                nbGoodAnswer++;

                if (bChangeLevel)
                {
                    _IncreaseSubLevel();
                }
            }
            else
            {
                if (bChangeLevel)
                {
                    _DecreaseSubLevel();
                }

                toRevise = true;
            }
        }

        public float GetGoodAnswerLevelRatio()
        {
            if (nbQuestionAnswerLevel > 0)
            {
                return (float)nbGoodAnswerLevel / (float)nbQuestionAnswerLevel;
            }
            return 0.0f;
        }
        public int GetNbGoodAnswer()
        {
            return nbGoodAnswer;
        }
        public int GetNbBadAnswer()
        {
            return nbQuestionAnswer - nbGoodAnswer;
        }
        public float GetGoodAnswerRatio()
        {
            if (nbQuestionAnswer > 0)
            {
                return (float)nbGoodAnswer / (float)nbQuestionAnswer;
            }
            return 0.0f;
        }
        public int GetNbGoodAnswerLevel()
        {
            return nbGoodAnswerLevel;
        }
        public int GetNbBadAnswerLevel()
        {
            return nbQuestionAnswerLevel - nbGoodAnswerLevel;
        }

        // Private
        private void _IncreaseLevel()
        {
            ++curLevel;
            curSubLevel = 0;
            nbQuestionAnswerLevel = 0;
            nbGoodAnswerLevel = 0;
        }
        /// <summary>
        /// At sub-level 1 this goes to the next level at sub-level 0, unless the level is already
        /// 5, in which case the position stays at the top.
        /// </summary>
        private void _IncreaseSubLevel()
        {
            if (curSubLevel >= s_IdMaxSubLevel)
            {
                if (curLevel < s_IdMaxLevel)
                {
                    _IncreaseLevel();
                }
            }
            else
            {
                ++curSubLevel;
            }

            maxLevelTotal = System.Math.Max(ComputeCurLevelTotal(), maxLevelTotal);
        }
        private void _DecreaseLevel()
        {
            --curLevel;
            curSubLevel = s_IdMaxSubLevel;
            nbQuestionAnswerLevel = 0;
            nbGoodAnswerLevel = 0;
        }
        /// <summary>
        /// Does nothing at level 1 sub-level 0. Otherwise the sub-level drops, and dropping below 0
        /// moves to the previous level at sub-level 1, resetting the per-level counters.
        /// </summary>
        private void _DecreaseSubLevel()
        {
            if (curLevel > s_IdMinLevel || curSubLevel > s_IdMinSubLevel)
            {
                --curSubLevel;
                if (curLevel > s_IdMinLevel && curSubLevel < s_IdMinSubLevel)
                {
                    _DecreaseLevel();
                }
            }
        }    
    }

    #region Unity_methods

    /// <summary>
    /// Operands set on the component; InitInfos builds a fresh record from them.
    /// </summary>
    public int valueChiffreLeft;
    public int valueChiffreRight;

    public OperationDescInfos infos{ get; private set; }

    /// <summary>
    /// An existing record is overwritten in place, so anyone holding a reference to it sees the new
    /// values.
    /// </summary>
    public void CopyInfos(OperationDescInfos infosNew)
    {
        if (infos == null)
        {
            infos = new OperationDescInfos(infosNew);
        }
        else
        {
            infos.Copy(infosNew);
        }
    }


    /// <summary>
    /// Awake builds a fresh record only if CopyInfos has not already supplied one.
    /// </summary>
    void Awake()
    {
        if (infos == null)
        {
            InitInfos();
        }
    }

    public void InitInfos()
    {
        infos = new OperationDescInfos(valueChiffreLeft, valueChiffreRight);
    }

    #endregion
    #region Methods
    
    public bool IsChiffreDiscovered()
    {
        if (infos != null)
        {
            return infos.discovered;
        }
        return false;
    }
    public void DiscoverChiffre()
    {
        if (infos != null)
        {
            infos.discovered = true;
        }
    }

    public bool IsOperationLearned()
    {
        if (infos != null)
        {
            return infos.learned;
        }
        return false;
    }
    public bool IsOperationToRevise()
    {
        if (infos != null)
        {
            return infos.toRevise;
        }
        return false;
    }
    /// <summary>
    /// Learning clears the revision mark set by wrong answers.
    /// </summary>
    public void LearnOperation()
    {
        if (infos != null)
        {
            infos.learned = true;
            infos.toRevise = false;
        }
    }

    /// <summary>
    /// True when the left operand is larger, for example 7x3.
    /// </summary>
    public bool MustBeInvertToLearn()
    {
        if (valueChiffreLeft > valueChiffreRight)
        {
            return true;
        }
        return false;
    }

    public float GetWeight()
    {
        if (infos != null)
        {
            return infos.GetWeight();
        }
        return 0.0f;
    }

    public float ComputeLevelProgressionRatio()
    {
        if (infos != null)
        {
            return infos.ComputeCurLevelProgressionRatio();
        }
        return 0.0f;
    }

    public float ComputeCurProgressionRatio()
    {
        if (infos != null)
        {
            return infos.ComputeCurProgressionRatio();
        }
        return 0.0f;
    }

    #endregion
}
