/*
 * Runs the reward purchase flow as a three-state machine reached through a static singleton.
 * BuyItem is accepted only in CHECK_BUY. It compares the table's money with the reward price, then
 * moves to BUYING, which opens the price dialog, or to ERROR, which opens the error dialog. The
 * dialogs call BuyFinished, which on confirmation checks the money again, records the reward in
 * the metagame manager, deducts the price and notifies the item. Every accepted BuyFinished call
 * returns the machine to CHECK_BUY. curBhvBuyItem carries the item between these calls and is
 * cleared on leaving BUYING or ERROR.
 */
using UnityEngine;

public class ControllerReward : BhvFSM {
    /// <summary>
    /// Assigned in the constructor; the price dialog reaches the controller through it.
    /// </summary>
    public static ControllerReward controllerReward;


    public BhvRewardDialogBoxPrice bhvRewardDialogBoxPrice;
    public BhvRewardDialogBoxError bhvRewardDialogBoxError;
    public UIPopupInfosEduc04 bhvPopupInfos;

    /// <summary>
    /// Set by BuyItem, read by StateBuying and BuyFinished, and cleared on exit from BUYING and
    /// ERROR.
    /// </summary>
    BhvBuyItem curBhvBuyItem;

    enum E_STATES
    {
        CHECK_BUY,
        BUYING,
        ERROR
    };

    ControllerReward()
    {
        controllerReward = this;

        DeclareState((int)E_STATES.CHECK_BUY, StateCheckBuy);
        DeclareState((int)E_STATES.BUYING, StateBuying);
        DeclareState((int)E_STATES.ERROR, StateError);

        // CHECK_BUY is the starting state, so BuyItem is accepted from the start.
        beginState = (int)E_STATES.CHECK_BUY;
    }

	protected override void Awake () {
        base.Awake();

        // Both dialogs start hidden; StateBuying activates the price dialog only when it is
        // needed.
        if (bhvRewardDialogBoxPrice)
            bhvRewardDialogBoxPrice.gameObject.SetActive(false);
        if (bhvRewardDialogBoxError)
            bhvRewardDialogBoxError.gameObject.SetActive(false);

    }

    public void BuyItem(BhvBuyItem bhvBuyItem)
    {
        // Requests made while a dialog is in progress are ignored, so a second click cannot
        // replace curBhvBuyItem.
        if (GetState() == (int)E_STATES.CHECK_BUY)
        {
            curBhvBuyItem = bhvBuyItem;

            int money = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable(curBhvBuyItem.table);
            ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(curBhvBuyItem.table, curBhvBuyItem.rewardId);

            // With no reward description the state stays CHECK_BUY and curBhvBuyItem keeps the
            // item. Otherwise, money 5 against price 8 goes to ERROR, and money 8 against price 8
            // goes to BUYING.
            if (rewardDesc != null)
            {
                if (rewardDesc != null && money >= rewardDesc.price)
                {
                    SetState((int)E_STATES.BUYING);
                }
                else
                {
                    SetState((int)E_STATES.ERROR);
                }
            }
        }
    }

    public void BuyFinished(bool buy)
    {
        // Calls made in any other state are ignored.
        if (GetState() == (int)E_STATES.BUYING || GetState() == (int)E_STATES.ERROR)
        {
            if (buy)
            {
                // curBhvBuyItem is still set here because the exit handlers that clear it run only
                // at the SetState below.
                if (curBhvBuyItem)
                {
                    ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(curBhvBuyItem.table, curBhvBuyItem.rewardId);

                    if (rewardDesc != null)
                    {
                        int money = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable(curBhvBuyItem.table);

                        // Money is read again at confirmation time instead of reusing the value
                        // from BuyItem.
                        if (money >= rewardDesc.price)
                        {
                            // The price is deducted and the item notified only when BuyReward
                            // returns true; a false result leaves the money unchanged.
                            if (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.BuyReward(curBhvBuyItem.table, curBhvBuyItem.rewardId))
                            {
                                if (bhvPopupInfos)
                                {
                                    bhvPopupInfos.RestartIfJustUnlocked();
                                }
                                // Adding the negated price subtracts it; for example, 20 with
                                // price 8 leaves 12.
                                AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.AddMoneyToTable(curBhvBuyItem.table, -rewardDesc.price);

                                curBhvBuyItem.ItemJustBuyed();
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Buy done without enough money problem");
                        }
                    }
                }
            }

            SetState((int)E_STATES.CHECK_BUY);
        }
    }

    void StateCheckBuy(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    void StateBuying(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // The dialog is activated before Launch so its components are live when it fills
                // its text and opens its popup.
                bhvRewardDialogBoxPrice.gameObject.SetActive(true);

                 ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(curBhvBuyItem.table, curBhvBuyItem.rewardId);

                if (rewardDesc != null)
                {
                    bhvRewardDialogBoxPrice.Launch(curBhvBuyItem.table, rewardDesc.price, curBhvBuyItem.dialogBoxRewardIndex, curBhvBuyItem.dialogBoxMoneySymbolIndex);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                curBhvBuyItem = null;

                // GoingOut is sent down the dialog's hierarchy; DontRequireReceiver keeps objects
                // without a handler from raising an error.
                if (bhvRewardDialogBoxPrice)
                    bhvRewardDialogBoxPrice.BroadcastMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    void StateError(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // The price dialog is hidden first so that only the error dialog is visible.
                if (bhvRewardDialogBoxPrice)
                    bhvRewardDialogBoxPrice.gameObject.SetActive(false);

                bhvRewardDialogBoxError.Launch();

                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                curBhvBuyItem = null;
                break;
        }
    }

}
