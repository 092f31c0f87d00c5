/*
 * Holds game-specific save data as a serializable subclass of SaveDataSpecific. Every field
 * carries OptionalField, so a formatter that honours it accepts data serialized without them and
 * leaves those fields at their type defaults.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class SaveDataSpecificEduc04 : SaveDataSpecific
{
    [OptionalField]
    public bool seeDiscoverIntro;

    [OptionalField]
    public bool seeLearnInversion;

    [OptionalField]
    public int maxLevelDefi;

    [OptionalField]
    public OperationDesc.OperationDescInfos[] arrayOperationDescInfos;

    [OptionalField]
    public ManagerMetaGameEduc04.ChiffreMoneyReward[] arrayChiffreMoneyReward;

    [OptionalField]
    public Boolean[] arrayTableDefiUnlocked;

    [OptionalField]
    public int userAge;
    [OptionalField]
    public string userClasse;

    [OptionalField]
    public ManagerMetaGameEduc04.ButtonJustUnlockedDesc[] arrayButtonJustUnlockedDesc;

    /// <summary>
    /// This constructor sets values only for a newly created save. Formatter deserialization such
    /// as BinaryFormatter does not run it, so fields missing from stored data stay at false, 0 or
    /// null.
    /// </summary>
    public SaveDataSpecificEduc04()
    {
        seeDiscoverIntro = false;
        seeLearnInversion = false;
        arrayOperationDescInfos = null;
        arrayChiffreMoneyReward = null;
        arrayButtonJustUnlockedDesc = null;
    }
}
