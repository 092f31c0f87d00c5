using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the progress of the 100 operations left x right (1 to 10 each) of the current profile, as
/// OperationDesc components on children of the app object, and saves their infos per profile.
/// A number n is discovered when the operations of its table (left == n) are.
/// </summary>
public class ManagerOperationEduc04 : Manager
{
    public const int s_NbChiffre = 10;

    private OperationDesc[] _arrayOperationDesc;

    void Awake()
    {
        _InitArrayOperationDesc();
    }

    /// <summary>
    /// Creates one child game object per operation; their infos start empty (level 1).
    /// </summary>
    void _InitArrayOperationDesc()
    {
        if (_arrayOperationDesc != null)
        {
            return;
        }
        _arrayOperationDesc = new OperationDesc[s_NbChiffre * s_NbChiffre];
        for (int left = 1; left <= s_NbChiffre; ++left)
        {
            for (int right = 1; right <= s_NbChiffre; ++right)
            {
                GameObject go = new GameObject("OperationDesc" + left + "x" + right);
                go.transform.SetParent(transform);
                OperationDesc operationDesc = go.AddComponent<OperationDesc>();
                operationDesc.valueChiffreLeft = left;
                operationDesc.valueChiffreRight = right;
                // Awake already ran when it was added, before the values were set.
                operationDesc.InitInfos();
                _arrayOperationDesc[(left - 1) * s_NbChiffre + (right - 1)] = operationDesc;
            }
        }
    }

    public OperationDesc FindOperationDesc(int left, int right)
    {
        _InitArrayOperationDesc();
        if (left >= 1 && left <= s_NbChiffre && right >= 1 && right <= s_NbChiffre)
        {
            return _arrayOperationDesc[(left - 1) * s_NbChiffre + (right - 1)];
        }
        return null;
    }

    /// <summary>
    /// A fresh list of the table's operations (left == table, right 1 to 10): callers shuffle and cut
    /// it. Empty for a table out of range.
    /// </summary>
    public List<OperationDesc> ComputeListPossibleOperationDesc(int table)
    {
        List<OperationDesc> listOperationDesc = new List<OperationDesc>();
        for (int right = 1; right <= s_NbChiffre; ++right)
        {
            OperationDesc operationDesc = FindOperationDesc(table, right);
            if (operationDesc != null)
            {
                listOperationDesc.Add(operationDesc);
            }
        }
        return listOperationDesc;
    }

    // Chiffre

    public bool IsChiffreDiscovered(int chiffre)
    {
        List<OperationDesc> listOperationDesc = ComputeListPossibleOperationDesc(chiffre);
        return listOperationDesc.Count > 0 && listOperationDesc.TrueForAll(x => x.IsChiffreDiscovered());
    }

    public void DiscoverChiffre(int chiffre)
    {
        List<ManagerMetaGameEduc04.ButtonJustUnlockedDesc> listButtonJustUnlockDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.ComputeListAllUnlockDesc();
        DiscoverChiffreNoUnlock(chiffre);
        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckButtonJustUnlocked(listButtonJustUnlockDesc);
    }

    public void DiscoverChiffreNoUnlock(int chiffre)
    {
        foreach (OperationDesc operationDesc in ComputeListPossibleOperationDesc(chiffre))
        {
            operationDesc.DiscoverChiffre();
        }
    }

    public int ComputeNbChiffreDiscovered()
    {
        int nbChiffre = 0;
        for (int chiffre = 1; chiffre <= s_NbChiffre; ++chiffre)
        {
            if (IsChiffreDiscovered(chiffre))
            {
                ++nbChiffre;
            }
        }
        return nbChiffre;
    }

    // Operation

    public bool IsOperationLearned(int left, int right)
    {
        OperationDesc operationDesc = FindOperationDesc(left, right);
        return operationDesc != null && operationDesc.IsOperationLearned();
    }

    public void LearnOperation(int left, int right)
    {
        List<ManagerMetaGameEduc04.ButtonJustUnlockedDesc> listButtonJustUnlockDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.ComputeListAllUnlockDesc();
        LearnOperationNoUnlock(left, right);
        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckButtonJustUnlocked(listButtonJustUnlockDesc);
    }

    /// <summary>
    /// One lesson teaches both orders: learning l x r also learns r x l.
    /// </summary>
    public void LearnOperationNoUnlock(int left, int right)
    {
        OperationDesc operationDesc = FindOperationDesc(left, right);
        if (operationDesc != null)
        {
            operationDesc.LearnOperation();
        }
        OperationDesc operationDescInvert = FindOperationDesc(right, left);
        if (operationDescInvert != null)
        {
            operationDescInvert.LearnOperation();
        }
    }

    public bool IsOperationToRevise(int left, int right)
    {
        OperationDesc operationDesc = FindOperationDesc(left, right);
        return operationDesc != null && operationDesc.IsOperationToRevise();
    }

    public bool IsOneTableOperationToRevise(int table)
    {
        return ComputeListPossibleOperationDesc(table).Exists(x => x.IsOperationToRevise());
    }

    public bool IsAllTableOperationLearned(int table)
    {
        List<OperationDesc> listOperationDesc = ComputeListPossibleOperationDesc(table);
        return listOperationDesc.Count > 0 && listOperationDesc.TrueForAll(x => x.IsOperationLearned());
    }

    public int ComputeNbTableAllOperationLearned()
    {
        int nbTable = 0;
        for (int table = 1; table <= s_NbChiffre; ++table)
        {
            if (IsAllTableOperationLearned(table))
            {
                ++nbTable;
            }
        }
        return nbTable;
    }

    // Progression

    /// <summary>
    /// Mean of the table's operation ratios, 0 to 1; 1 once every operation is at the top level.
    /// </summary>
    public float ComputeTableCurProgressionRatio(int table)
    {
        List<OperationDesc> listOperationDesc = ComputeListPossibleOperationDesc(table);
        if (listOperationDesc.Count == 0)
        {
            return 0.0f;
        }
        float ratio = 0.0f;
        foreach (OperationDesc operationDesc in listOperationDesc)
        {
            ratio += operationDesc.ComputeCurProgressionRatio();
        }
        return ratio / listOperationDesc.Count;
    }

    public float ComputeOperationCurProgressionRatio(int table, int operation)
    {
        OperationDesc operationDesc = FindOperationDesc(table, operation);
        if (operationDesc != null)
        {
            return operationDesc.ComputeCurProgressionRatio();
        }
        return 0.0f;
    }

    /// <summary>
    /// Points of a right answer: the operation's level (1 to 5), never 0, which means a wrong answer.
    /// </summary>
    public int ComputeScoreBylevel(int level)
    {
        return Math.Max(OperationDesc.OperationDescInfos.s_IdMinLevel, level);
    }

    // Save part

    /// <summary>
    /// A save without operations (a new or reset profile) starts every operation again.
    /// </summary>
    public override void ReadSaveDataSpecific(SaveDataSpecific saveDataSpecific)
    {
        base.ReadSaveDataSpecific(saveDataSpecific);
        _InitArrayOperationDesc();

        SaveDataSpecificEduc04 saveDataSpecificEduc04 = (SaveDataSpecificEduc04)saveDataSpecific;
        foreach (OperationDesc operationDesc in _arrayOperationDesc)
        {
            operationDesc.InitInfos();
        }
        if (saveDataSpecificEduc04.arrayOperationDescInfos != null)
        {
            foreach (OperationDesc.OperationDescInfos infos in saveDataSpecificEduc04.arrayOperationDescInfos)
            {
                OperationDesc operationDesc = (infos != null) ? FindOperationDesc(infos.valueChiffreLeft, infos.valueChiffreRight) : null;
                if (operationDesc != null)
                {
                    operationDesc.CopyInfos(infos);
                }
            }
        }
    }

    public override void WriteSaveDataSpecific(SaveDataSpecific saveDataSpecific)
    {
        base.WriteSaveDataSpecific(saveDataSpecific);
        _InitArrayOperationDesc();

        SaveDataSpecificEduc04 saveDataSpecificEduc04 = saveDataSpecific as SaveDataSpecificEduc04;
        saveDataSpecificEduc04.arrayOperationDescInfos = new OperationDesc.OperationDescInfos[_arrayOperationDesc.Length];
        for (int i = 0; i < _arrayOperationDesc.Length; ++i)
        {
            saveDataSpecificEduc04.arrayOperationDescInfos[i] = new OperationDesc.OperationDescInfos(_arrayOperationDesc[i].infos);
        }
    }
}
