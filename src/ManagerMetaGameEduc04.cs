/*
 * Tracks meta-game progress for a number-table learning game: money and bought rewards per table,
 * which challenge tables are unlocked, two "seen" flags, and buttons marked as just unlocked.
 * GetButtonLockedStatus works out each menu button's status from the operation and profile
 * managers. If that check does not lock the button, it returns the status of a matching stored
 * just-unlocked entry, or UNLOCKED if there is none. Money and purchase changes first take a
 * snapshot of every button status with ComputeListAllUnlockDesc, then apply the change, then call
 * CheckButtonJustUnlocked to flag buttons that went from LOCKED to UNLOCKED. All of this state is
 * read from and written to SaveDataSpecificEduc04.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine.UI;

public class ManagerMetaGameEduc04 : ManagerMetaGame 
{
	/// <summary>
	/// INVALID is returned only for lite-only buttons when the app is not in lite mode.
	/// JUST_UNLOCKED exists only on entries stored in the just-unlocked list.
	/// </summary>
	public enum E_BUTTON_STATUS
	{
		LOCKED,
		JUST_UNLOCKED,
		UNLOCKED,
		INVALID,
	}

    /// <summary>
    /// The scan loops cast integers from zero up to the enum length back to this type, so the
    /// members must keep their default contiguous values starting at zero.
    /// </summary>
    public enum E_BUTTON_TYPE
    {
        MAIN_MENU_LEARN,
        MAIN_MENU_PLAY,
        MAIN_MENU_DEFI,
        MAIN_MENU_REWARDS,

        //chiffre
        MENU_DISCOVER_CHIFFRE,

        //table
        MENU_LEARN_TABLE,
        MENU_LEARN_TABLE_OPERATION,
        MENU_PLAY_TABLE,
        MENU_DEFI_TABLE,

        //Learn 4
        MENU_DISCOVER_CHIFFRE_4_LITE,
        MENU_LEARN_TABLE_4_OPERATION_LITE,

        //Info

        MENU_LEARN_INFOS,
        MENU_LEARN_INFOS_LITE,

        MENU_PLAY_TABLE_INFOS,
        MENU_DEFI_TABLE_INFOS,

        MENU_REWARD_INFOS,

        //Revise

        MENU_LEARN_TABLE_OPERATION_TO_REVISE,
        MENU_LEARN_TABLE_TO_REVISE,

        MENU_LEARN_TABLE_ALL,

        MENU_REWARD_INFOS_HOUSE,
    }

    [Serializable]
    public class ButtonJustUnlockedDesc
    {
        public E_BUTTON_TYPE m_type;
        public E_BUTTON_STATUS m_status;
        public int m_id = -1;
        public int m_subId = -1;

        public ButtonJustUnlockedDesc(E_BUTTON_TYPE type, int id, int subId, E_BUTTON_STATUS status)
        {
            m_type = type;
            m_id = id;
            m_subId = subId;
            m_status = status;
        }

        public ButtonJustUnlockedDesc()
        {
        }
    }

    [Serializable]
	public class ChiffreMoneyReward
	{
        [OptionalFieldAttribute]
        public int money;

        [OptionalFieldAttribute]
        public List<int> listIdBuyReward = new List<int>();

        public ChiffreMoneyReward() { 

        }

        /// <summary>
        /// A duplicate id is refused with a warning, so each id appears at most once.
        /// </summary>
        public void AddBuyReward(int id)
        {
            if (!listIdBuyReward.Contains(id))
            {
                listIdBuyReward.Add(id);
            }
            else
            {
                Debug.LogWarning("The id already exists id : " +id);
            }
        }
	}

    [Serializable]
    public class RewardDesc
    {
        public int price;
    }

    [Serializable]
    public class RewardsDesc 
    { 
        public RewardDesc[] arrayRewardDesc;
    }
    /// <summary>
    /// The outer index is table minus one and the inner index is the reward id starting at zero.
    /// The outer length sets how many money slots _InitArrayChiffreMoneyReward creates.
    /// </summary>
    public RewardsDesc[] arrayRewardDesc;

    /// <summary>
    /// Index is tableId minus one. Awake replaces any inspector values with ten false entries.
    /// </summary>
    public bool[] arrayTableDefiUnlocked;

    private ChiffreMoneyReward[] arrayChiffreMoneyReward;

    /// <summary>
    /// Holds only buttons flagged as just unlocked. An entry overrides the computed UNLOCKED result
    /// in GetButtonLockedStatus until it is removed.
    /// </summary>
    private List<ButtonJustUnlockedDesc> _listButtonJustUnlockedDesc = new List<ButtonJustUnlockedDesc>();

    public bool seeDiscoverIntro
    {
        get;
        private set;
    }

    public bool seeLearnInversion
    {
        get;
        private set;
    }

    public int maxLevelDefi
    {
        get;
        set;
    }
 

	public int loadFromPlayToMenuLearn
	{
		get;
		set;
	}

	//------------------------------------------

	private ManagerMetaGameEduc04()
	{
        seeDiscoverIntro = false;
        seeLearnInversion = false;
		maxLevelDefi = 0;
	}

	/// <summary>
	/// Builds default money and challenge arrays. ReadSaveDataSpecific may later replace both
	/// arrays with saved ones.
	/// </summary>
	void Awake() 
	{
        _InitArrayChiffreMoneyReward();
        _InitArrayTableDefiUnlocked();
	}

    void _InitArrayChiffreMoneyReward()
    {
        arrayChiffreMoneyReward = new ChiffreMoneyReward[arrayRewardDesc.Length];
        for (int i = 0; i < arrayChiffreMoneyReward.Length; ++i)
        {
            arrayChiffreMoneyReward[i] = new ChiffreMoneyReward();
        }
    }

    void _InitArrayTableDefiUnlocked()
    {
        arrayTableDefiUnlocked = new bool[10];
        for (int i = 0; i < arrayTableDefiUnlocked.Length; ++i)
        {
            arrayTableDefiUnlocked[i] = false;
        }
    }

    /// <summary>
    /// Tables are numbered from 1, so table 1 maps to slot 0. A table outside the array, or an
    /// array not yet built, gives null.
    /// </summary>
    ChiffreMoneyReward _GetChiffreMoneyReward(int table)
    {
        int index = table - 1;
        if (arrayChiffreMoneyReward != null && index >= 0 && index < arrayChiffreMoneyReward.Length)
        {
            return arrayChiffreMoneyReward[index];
        }
        return null;
    }

    public void SeeDiscoverIntro()
    {
        seeDiscoverIntro = true;
    }

    public void SeeLearnInversion()
    {
        seeLearnInversion = true;
    }

    /// <summary>
    /// Table 1 sets slot 0. Table 0 or 11 only logs a warning.
    /// </summary>
    public void UnlockTableDefi(int tableId)
    {
        int index = tableId - 1;
        if (index >= 0 && index < arrayTableDefiUnlocked.Length)
        {
            arrayTableDefiUnlocked[index] = true;
        }
        else
        {
            Debug.LogWarning("tableId not valid : " + tableId);
        }
    }

    public bool IsOneTableDefiUnlocked()
    {
        for (int i = 0; i < arrayTableDefiUnlocked.Length; ++i)
        {
            if (arrayTableDefiUnlocked[i] == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An out-of-range table id logs a warning and counts as locked.
    /// </summary>
    public bool IsTableDefiUnlocked(int tableId)
    {
        int index = tableId - 1;
        if (index >= 0 && index < arrayTableDefiUnlocked.Length)
        {
            return arrayTableDefiUnlocked[index];
        }
        Debug.LogWarning("tableId not valid : " + tableId);
        return false;
    }

    /// <summary>
    /// Per-table button types scan ids 1 to 10. Every other type returns -1, so the scan visits it
    /// once with id -1.
    /// </summary>
    int _ComputeMaxButtonJustUnlockedDescId(E_BUTTON_TYPE buttonType)
    {
        switch(buttonType)
        {
            case E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION:
            case E_BUTTON_TYPE.MENU_PLAY_TABLE:
            case E_BUTTON_TYPE.MENU_DEFI_TABLE:
            case E_BUTTON_TYPE.MENU_PLAY_TABLE_INFOS:
                case E_BUTTON_TYPE.MENU_DEFI_TABLE_INFOS:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_ALL:
                return 10;
        }
        return -1;
    }

    int _ComputeMinButtonJustUnlockedDescId(E_BUTTON_TYPE buttonType)
    {
        switch (buttonType)
        {
            case E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION:
            case E_BUTTON_TYPE.MENU_PLAY_TABLE:
            case E_BUTTON_TYPE.MENU_DEFI_TABLE:
            case E_BUTTON_TYPE.MENU_PLAY_TABLE_INFOS:
            case E_BUTTON_TYPE.MENU_DEFI_TABLE_INFOS:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_ALL:
                return 1;
        }
        return -1;
    }

    /// <summary>
    /// Only the two operation button types have a second key, from 1 to 10. For any other type min
    /// and max are both -1, giving a single pass with subId -1.
    /// </summary>
    int _ComputeMaxButtonJustUnlockedDescSubId(E_BUTTON_TYPE buttonType)
    {
        switch (buttonType)
        {
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION:
                return 10;
        }
        return -1;
    }

    int _ComputeMinButtonJustUnlockedDescSubId(E_BUTTON_TYPE buttonType)
    {
        switch (buttonType)
        {
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION_TO_REVISE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION:
                return 1;
        }
        return -1;
    }

    /// <summary>
    /// Snapshots the current status of every button key. If Service.Enum_GetLength counts the 20
    /// members, the scan covers 2 operation types × 10 ids × 10 subIds = 200 keys, 8 other
    /// per-table types × 10 ids = 80 keys, and 10 unranged types once each, giving 290 entries.
    /// </summary>
    public List<ButtonJustUnlockedDesc> ComputeListAllUnlockDesc()
    {
        List<ButtonJustUnlockedDesc> outList = new List<ButtonJustUnlockedDesc>();
        for (int i = 0; i < Service.Enum_GetLength<E_BUTTON_TYPE>(); ++i)
        {
            int minId = _ComputeMinButtonJustUnlockedDescId((E_BUTTON_TYPE)i);
            int maxId = _ComputeMaxButtonJustUnlockedDescId((E_BUTTON_TYPE)i);
            for (int id = minId; id <= maxId; ++id)
            {
                int minSubid = _ComputeMinButtonJustUnlockedDescSubId((E_BUTTON_TYPE)i);
                int maxSubId = _ComputeMaxButtonJustUnlockedDescSubId((E_BUTTON_TYPE)i);
                for (int subId = minSubid; subId <= maxSubId; ++subId)
                {
                    
                    E_BUTTON_STATUS status = GetButtonLockedStatus((E_BUTTON_TYPE)i, id, subId);
                    outList.Add(new ButtonJustUnlockedDesc((E_BUTTON_TYPE)i, id, subId, status));
                }
            }
        }
        return outList;
    }

    /// <summary>
    /// Expects a snapshot taken before a state change, containing every key these loops visit, as
    /// ComputeListAllUnlockDesc produces; otherwise Find returns null. A key that was LOCKED and is
    /// now UNLOCKED gets a just-unlocked entry. A key already carrying an entry reports
    /// JUST_UNLOCKED, not UNLOCKED, so it is not added twice.
    /// </summary>
    public void CheckButtonJustUnlocked(List<ButtonJustUnlockedDesc> listButtunJustUnlockDesc)
    {
        for (int i = 0; i < Service.Enum_GetLength<E_BUTTON_TYPE>(); ++i)
        {
            int minId = _ComputeMinButtonJustUnlockedDescId((E_BUTTON_TYPE)i);
            int maxId = _ComputeMaxButtonJustUnlockedDescId((E_BUTTON_TYPE)i);
            for(int id = minId; id <= maxId; ++id)
            {
                int minSubid = _ComputeMinButtonJustUnlockedDescSubId((E_BUTTON_TYPE)i);
                int maxSubId = _ComputeMaxButtonJustUnlockedDescSubId((E_BUTTON_TYPE)i);
                for (int subId = minSubid; subId <= maxSubId; ++subId)
                {
                    E_BUTTON_STATUS status = GetButtonLockedStatus((E_BUTTON_TYPE)i, id, subId);
                    ButtonJustUnlockedDesc buttonUnlockDesc = listButtunJustUnlockDesc.Find(x => ((int)x.m_type == i && x.m_id == id && x.m_subId == subId));
                    if (buttonUnlockDesc.m_status == E_BUTTON_STATUS.LOCKED && status == E_BUTTON_STATUS.UNLOCKED)
                    {
                        SetButtonJustUnlockedDesc(true, (E_BUTTON_TYPE)i, id, subId);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Each case either returns early with LOCKED, INVALID or UNLOCKED, or breaks to the shared
	/// tail. The tail returns the stored just-unlocked status if an entry exists, or UNLOCKED.
	/// </summary>
	public E_BUTTON_STATUS GetButtonLockedStatus(E_BUTTON_TYPE type, int id, int subId)
    {
        switch(type)
        {
            case E_BUTTON_TYPE.MAIN_MENU_LEARN:
                // The learn menu stays locked until at least one digit has been discovered.
                if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeNbChiffreDiscovered() == 0)
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
			// Unlocked when any table from 1 to 10 can afford its reward 0 or has already bought
			// it. For example, table 3 with 50 money and a reward 0 price of 40 is enough.
			case E_BUTTON_TYPE.MAIN_MENU_REWARDS:
			case E_BUTTON_TYPE.MENU_REWARD_INFOS:
				bool rewardAvailable = false;
				for(int i = 1; i <= 10; ++i)
				{
					ManagerMetaGameEduc04.RewardDesc rewardDesc = GetRewardDesc(i, 0);
					if(rewardDesc != null)
					{
						if(GetMoneyFromTable(i) >= rewardDesc.price || IsRewardAlreadyBuy(i, 0))
						{
							rewardAvailable = true;
						}
					}
				}

				if(!rewardAvailable)
				{
					return E_BUTTON_STATUS.LOCKED;
				}
				break;
            case E_BUTTON_TYPE.MAIN_MENU_PLAY:
                bool checkOK = true;
                // In lite mode, having learned operations 5, 6 and 7 of table 4 opens play even if
                // no table is fully learned.
                if (AppController.appController.managerIAP.IsLite)
                {
                    if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(4, 5) &&
                        AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(4, 6) &&
                        AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(4, 7))
                    {
                        checkOK = false;
                    }
                }
                if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeNbTableAllOperationLearned() == 0 && checkOK)
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MAIN_MENU_DEFI:
                // A profile at the LIBRE level returns UNLOCKED straight away, skipping the
                // just-unlocked lookup. Other profiles need at least one challenge table unlocked.
                if (AppControllerEduc04.appControllerEduc04.managerProfilEduc04.GetCurProfilInfosEduc04() != null
                    && AppControllerEduc04.appControllerEduc04.managerProfilEduc04.GetCurProfilInfosEduc04().niveau == ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.LIBRE)
                {
                    return E_BUTTON_STATUS.UNLOCKED;
                }
                else
                {
                    if (!IsOneTableDefiUnlocked())
                    {
                        return E_BUTTON_STATUS.LOCKED;
                    }
                }
                break;
            case E_BUTTON_TYPE.MENU_LEARN_INFOS:
                // Locked while fewer than 10 digits are discovered.
                if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeNbChiffreDiscovered() < 10)
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_LEARN_INFOS_LITE:
                // This button exists only in lite mode and unlocks once digits 4 to 7 are all
                // discovered.
                if (!AppController.appController.managerIAP.IsLite)
                {
                    return E_BUTTON_STATUS.INVALID;                   
                }
                if (!AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsChiffreDiscovered(4) ||
                    !AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsChiffreDiscovered(5) ||
                    !AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsChiffreDiscovered(6) ||
                    !AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsChiffreDiscovered(7))
                {
                    return E_BUTTON_STATUS.LOCKED;				
                }
                break;
            case E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE:
            case E_BUTTON_TYPE.MENU_LEARN_TABLE:
                if (!AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsChiffreDiscovered(id))
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION:
                // An operation counts as unlocked only when it is learned and not flagged for
                // revision.
                if (!AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(id, subId) ||
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationToRevise(id, subId))
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_OPERATION_TO_REVISE:
                // This is the reverse of the check above: locked while the operation is flagged
                // for revision.
                if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationToRevise(id, subId))
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_LEARN_TABLE_TO_REVISE:
                if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOneTableOperationToRevise(id))
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_PLAY_TABLE:
            case E_BUTTON_TYPE.MENU_PLAY_TABLE_INFOS:
                case E_BUTTON_TYPE.MENU_LEARN_TABLE_ALL:
                // Normally locked until every operation of the table is learned. In lite mode,
                // table 4 with operations 4 to 7 learned sets lite false and skips that check.
                bool lite = true;
                if (AppController.appController.managerIAP.IsLite &&
                    id == 4 &&
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(id, 4) &&
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(id, 5) &&
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(id, 6) &&
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOperationLearned(id, 7))
                {
                    lite = false;
                }
                // The info and all-table variants are also locked while any operation of the table
                // needs revision, before the learned check runs.
                if (type == E_BUTTON_TYPE.MENU_PLAY_TABLE_INFOS || type == E_BUTTON_TYPE.MENU_LEARN_TABLE_ALL)
                {
                    
                    if (AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsOneTableOperationToRevise(id))
                    {
                        return E_BUTTON_STATUS.LOCKED;
                    }
                }
                if (!AppControllerEduc04.appControllerEduc04.managerOperationEduc04.IsAllTableOperationLearned(id) && lite)
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_DEFI_TABLE:
            case E_BUTTON_TYPE.MENU_DEFI_TABLE_INFOS:
                // As with the challenge main menu, LIBRE profiles bypass both the unlock array and
                // the just-unlocked lookup.
                if (AppControllerEduc04.appControllerEduc04.managerProfilEduc04.GetCurProfilInfosEduc04() != null
                    && AppControllerEduc04.appControllerEduc04.managerProfilEduc04.GetCurProfilInfosEduc04().niveau == ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.LIBRE)
                {
                    return E_BUTTON_STATUS.UNLOCKED;
                }
                else
                {
                    if (!IsTableDefiUnlocked(id))
                    {
                        return E_BUTTON_STATUS.LOCKED;
                    }
                }
                break;
            case E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE_4_LITE:
                if (!AppController.appController.managerIAP.IsLite)
                {
                    return E_BUTTON_STATUS.INVALID;
                }
                // Reuses the regular discover rule for digit 4 with subId -1. A JUST_UNLOCKED
                // result from that call is not LOCKED, so it passes.
                if (GetButtonLockedStatus(E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE, 4, -1) == E_BUTTON_STATUS.LOCKED)
                {
                    return E_BUTTON_STATUS.LOCKED;
                }
                break;
            case E_BUTTON_TYPE.MENU_REWARD_INFOS_HOUSE:
                // Takes the highest count of bought rewards across tables 1 to 10 and unlocks only
                // when it equals exactly 1. Counts of 0, 1 and 0 unlock the button; any table
                // reaching 2 locks it again.
                int maxNbBuyReward = 0;
                for(int i = 1; i <= 10; ++i)
                {
                    int nbReward = GetNbRewardAlreadyBuy(i);
					if(nbReward >= maxNbBuyReward)
					{
						maxNbBuyReward = nbReward;
					}
                }
				if(maxNbBuyReward != 1)
				{
					return E_BUTTON_STATUS.LOCKED;
				}
                break;
        }

        // Reached only when the case above did not decide the status on its own.
        ButtonJustUnlockedDesc buttonUnlocked = _FindButtonJustUnlockedDesc(type, id, subId);
        if(buttonUnlocked != null)
        {
            return buttonUnlocked.m_status;
        }
        else
        {
            return E_BUTTON_STATUS.UNLOCKED;
        }
    }


    /// <summary>
    /// true adds a JUST_UNLOCKED entry unless one with the same key already exists. false removes
    /// the entry if present.
    /// </summary>
    public void SetButtonJustUnlockedDesc(bool value, E_BUTTON_TYPE type, int id, int subId)
    {
        ButtonJustUnlockedDesc buttonUnlocked = _FindButtonJustUnlockedDesc(type, id, subId);
        if (value)
        {
            if (buttonUnlocked == null)
            {
                buttonUnlocked = new ButtonJustUnlockedDesc(type, id, subId, E_BUTTON_STATUS.JUST_UNLOCKED);
                _listButtonJustUnlockedDesc.Add(buttonUnlocked);
            }
        }
        else
        {
            if (buttonUnlocked != null)
            {
                _listButtonJustUnlockedDesc.Remove(buttonUnlocked);
            }
        }
    }


    private ButtonJustUnlockedDesc _FindButtonJustUnlockedDesc(E_BUTTON_TYPE type, int id, int subId)
    {
        return _listButtonJustUnlockedDesc.Find(x => x.m_type == type && x.m_id == id && x.m_subId == subId);
    }

    public void CheckListButtonJustUnlockedDesc()
    {
        // Iterates over a copy because SetButtonJustUnlockedDesc(false) removes items from the
        // live list during the loop. Entries whose button is now LOCKED or INVALID are dropped.
        List<ButtonJustUnlockedDesc> tmpListButtonJustUnlockedDesc = new List<ButtonJustUnlockedDesc>(_listButtonJustUnlockedDesc);
        for (int i = 0; i < tmpListButtonJustUnlockedDesc.Count; ++i)
        {
            E_BUTTON_STATUS status = GetButtonLockedStatus(tmpListButtonJustUnlockedDesc[i].m_type, tmpListButtonJustUnlockedDesc[i].m_id,
                tmpListButtonJustUnlockedDesc[i].m_subId);
            if(status == E_BUTTON_STATUS.LOCKED || status == E_BUTTON_STATUS.INVALID)
            {
                SetButtonJustUnlockedDesc(false, tmpListButtonJustUnlockedDesc[i].m_type, 
                    tmpListButtonJustUnlockedDesc[i].m_id, tmpListButtonJustUnlockedDesc[i].m_subId);
            }
        }
    }

    /// <summary>
    /// An unknown table reports 0 rather than failing.
    /// </summary>
    public int GetMoneyFromTable(int table)
	{
        ChiffreMoneyReward chiffreMoneyReward = _GetChiffreMoneyReward(table);
        if (chiffreMoneyReward != null)
        {
            return chiffreMoneyReward.money;
        }
        return 0;
	}

	/// <summary>
	/// Table is numbered from 1 and id from 0. Any index outside either array gives null.
	/// </summary>
	public RewardDesc GetRewardDesc(int table, int id)
	{
        int index = table - 1;
        if(arrayRewardDesc != null && index >= 0 && index < arrayRewardDesc.Length  &&  id >= 0 && id < arrayRewardDesc[index].arrayRewardDesc.Length)
        {
            return arrayRewardDesc[index].arrayRewardDesc[id];
        }
        return null;
	}

	/// <summary>
	/// Uses the same table-minus-one slot as the money array and reports false for tables outside
	/// it.
	/// </summary>
	public bool IsRewardAlreadyBuy(int table, int id)
	{
		int index = table - 1;
		if(index >= 0 && index < arrayChiffreMoneyReward.Length && arrayChiffreMoneyReward[index].listIdBuyReward != null)
		{
			return arrayChiffreMoneyReward[index].listIdBuyReward.Contains(id);		
		}
		return false;
	}

	public int GetNbRewardAlreadyBuy(int table)
	{
		int index = table - 1;
		if(index >= 0 && index < arrayChiffreMoneyReward.Length && arrayChiffreMoneyReward[index].listIdBuyReward != null)
		{
			return arrayChiffreMoneyReward[index].listIdBuyReward.Count;		
		}
		return 0;
	}

    /// <summary>
    /// Takes the status snapshot before recording the id and checks for new unlocks after, so
    /// unlocks caused by the purchase get flagged. It records the id only and leaves money
    /// untouched. Buying the same id twice logs a warning and returns false.
    /// </summary>
    public bool BuyReward(int table, int id)
    {
        int index = table - 1;
        if (index >= 0 && index < arrayChiffreMoneyReward.Length && arrayChiffreMoneyReward[index].listIdBuyReward != null)
        {
            if(!arrayChiffreMoneyReward[index].listIdBuyReward.Contains(id))
            {
                List<ButtonJustUnlockedDesc> listButtonJustUnlockDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.ComputeListAllUnlockDesc();
                arrayChiffreMoneyReward[index].listIdBuyReward.Add(id);
                AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckButtonJustUnlocked(listButtonJustUnlockDesc);
                return true;

            }
            else
            {
                Debug.LogWarning("Reward Already buy Table : " + table + " Id : " + id);
            }
        }	
        return false;
    }
	
	/// <summary>
	/// The money change is wrapped by the same snapshot-and-check pair as BuyReward. Negative
	/// amounts are allowed and the total is clamped at zero: 30 plus -50 leaves 0. An unknown table
	/// changes nothing, but the check still runs.
	/// </summary>
	public void AddMoneyToTable(int table, int money) 
	{
        List<ButtonJustUnlockedDesc> listButtonJustUnlockDesc = ComputeListAllUnlockDesc();
        ChiffreMoneyReward chiffreMoneyReward = _GetChiffreMoneyReward(table);
        if (chiffreMoneyReward != null)
        {
            chiffreMoneyReward.money += money;
            chiffreMoneyReward.money = Math.Max(0, chiffreMoneyReward.money);
        }
        AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckButtonJustUnlocked(listButtonJustUnlockDesc);
	}

	public override void ReadSaveDataSpecific(SaveDataSpecific saveDataSpecific)
	{
		base.ReadSaveDataSpecific(saveDataSpecific);
		
		// A direct cast, so a save object of another type throws an InvalidCastException here.
		SaveDataSpecificEduc04 saveDataSpecificEduc04 = (SaveDataSpecificEduc04)saveDataSpecific;
        seeDiscoverIntro = saveDataSpecificEduc04.seeDiscoverIntro;
        seeLearnInversion = saveDataSpecificEduc04.seeLearnInversion;
		maxLevelDefi = saveDataSpecificEduc04.maxLevelDefi;

        // The list is replaced, not merged, so entries from before loading do not survive.
        if (saveDataSpecificEduc04.arrayButtonJustUnlockedDesc != null)
        {
            _listButtonJustUnlockedDesc.Clear();
            _listButtonJustUnlockedDesc.AddRange(saveDataSpecificEduc04.arrayButtonJustUnlockedDesc);
        }
        else
        {
            _listButtonJustUnlockedDesc.Clear();
        }
        // The saved arrays are used by reference. Missing arrays fall back to fresh defaults, the
        // same as Awake builds.
        if (saveDataSpecificEduc04.arrayChiffreMoneyReward != null)
        {
            arrayChiffreMoneyReward = saveDataSpecificEduc04.arrayChiffreMoneyReward;
        }
        else
        {
            _InitArrayChiffreMoneyReward();
        }

        if (saveDataSpecificEduc04.arrayTableDefiUnlocked != null)
        {
            arrayTableDefiUnlocked = saveDataSpecificEduc04.arrayTableDefiUnlocked;
        }
        else
        {
            _InitArrayTableDefiUnlocked();
        }
	}
	
	public override void WriteSaveDataSpecific(SaveDataSpecific saveDataSpecific)
	{
		base.WriteSaveDataSpecific(saveDataSpecific);

		// The arrays are handed over by reference, while the list is copied into a new array by
		// ToArray.
		SaveDataSpecificEduc04 saveDataSpecificEduc04 = saveDataSpecific as SaveDataSpecificEduc04;
		
        saveDataSpecificEduc04.seeDiscoverIntro = seeDiscoverIntro;
        saveDataSpecificEduc04.seeLearnInversion = seeLearnInversion;
		saveDataSpecificEduc04.maxLevelDefi = maxLevelDefi;

        saveDataSpecificEduc04.arrayChiffreMoneyReward = arrayChiffreMoneyReward;
        saveDataSpecificEduc04.arrayButtonJustUnlockedDesc = _listButtonJustUnlockedDesc.ToArray();
        saveDataSpecificEduc04.arrayTableDefiUnlocked = arrayTableDefiUnlocked;
	}
}
