/*
 * Drives one purchasable reward slot through a small state machine: NOT_BUY shows a dark
 * placeholder and the price, BUY shows the reward, and a purchase plays a timed sequence between
 * them. Awake asks the meta-game manager for the reward's price and bought status and picks the
 * start state from it. A click goes through TryBuyItem to ControllerReward. ItemJustBuyed starts
 * BEFORE_JUST_BUYED, which after half a second moves to JUST_BUYED, which after another half
 * second settles in BUY. SetLockBuy can block clicks and hide the buy button at any time.
 */
using UnityEngine;
using UnityEngine.Events;

public class BhvBuyItem : BhvFSM
{
	/// <summary>
	/// Together with rewardId this keys the reward in the meta-game manager, both for its price and
	/// for whether it is already bought.
	/// </summary>
	public int table;
	public int rewardId;
	
	/// <summary>
	/// Label shown with the price while the reward is not bought; Awake writes the price into its
	/// Text or TextMesh child.
	/// </summary>
	public GameObject textPrice;	
	/// <summary>
	/// Placeholder shown instead of the reward while it is not bought; during the purchase sequence
	/// it is told GoingOut.
	/// </summary>
	public GameObject rewardBlack;
	public GameObject reward;
    public UITextMoneyTable textMoneyTable;

    public int dialogBoxRewardIndex;
    public int dialogBoxMoneySymbolIndex;

	public PlayFx fxBuy;

    public ButtonWithRenderer buttonBuyCollider;

    /// <summary>
    /// When true, entering BUY also sends GoingInDuration with 0 to the reward object's own
    /// components, not to its children.
    /// </summary>
    public bool m_ForceAppearInBuy = false;

    /// <summary>
    /// Invoked each time JUST_BUYED is entered, after the effect and the money text refresh.
    /// </summary>
    public UnityEvent m_OnJustBuyed;

    /// <summary>
    /// Set only through SetLockBuy; while true, TryBuyItem does nothing.
    /// </summary>
    private bool _lockedBuy = false;

    private enum E_STATES
    {
        NOT_BUY,
        BUY,
        BEFORE_JUST_BUYED,
        JUST_BUYED,
    }

	/// <summary>
	/// Registers one handler per state; NOT_BUY here is only a default that Awake replaces.
	/// </summary>
	BhvBuyItem()
	{
        DeclareState((int)E_STATES.NOT_BUY, StateNotBuy);
        DeclareState((int)E_STATES.BUY , StateBuy);
        DeclareState((int)E_STATES.BEFORE_JUST_BUYED, StateBeforeJustBuyed);
        DeclareState((int)E_STATES.JUST_BUYED, StateJustBuyed);

        beginState = (int)E_STATES.NOT_BUY;
	}
	protected override void Awake()
	{
        // If no description comes back, the price label keeps whatever text it already had.
        ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(table, rewardId);
        if (rewardDesc != null)
        {
			if (textPrice != null)
			{
				// Both a UI Text and a TextMesh child are tried, so either kind of label works;
				// only the first of each kind found is written.
				if (textPrice.GetComponentInChildren<UnityEngine.UI.Text>())
				{
					textPrice.GetComponentInChildren<UnityEngine.UI.Text>().text = rewardDesc.price.ToString();
				}
				if (textPrice.GetComponentInChildren<TextMesh>())
				{
					textPrice.GetComponentInChildren<TextMesh>().text = rewardDesc.price.ToString();
				}
			}
        }

        // A reward already owned starts straight in BUY and skips the purchase animation.
        bool bBuy = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.IsRewardAlreadyBuy(table, rewardId);
        if (bBuy)
        {
            beginState = (int)E_STATES.BUY;
        }
        else
        {
            beginState = (int)E_STATES.NOT_BUY;
        }

        // base.Awake runs last, after beginState has been chosen from the saved purchase status.
        base.Awake();
	}

    /// <summary>
    /// Ownership is checked again at click time, so a reward already bought is never handed to
    /// ControllerReward a second time.
    /// </summary>
    public void TryBuyItem()
	{
        if (!_lockedBuy)
        {
            bool bBuy = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.IsRewardAlreadyBuy(table, rewardId);
            if (!bBuy)
            {
                ControllerReward.controllerReward.BuyItem(this);
            }
        }
	}

	/// <summary>
	/// Starts the purchase sequence, which takes a little over one second to reach BUY.
	/// </summary>
	public void ItemJustBuyed()
	{
        SetState((int)E_STATES.BEFORE_JUST_BUYED);
	}

    /// <summary>
    /// Locking both blocks TryBuyItem and hides the buy button; unlocking makes the button active
    /// and interactive again.
    /// </summary>
    public void SetLockBuy(bool value)
    {
        _lockedBuy = value;
        if (buttonBuyCollider)
        {
            buttonBuyCollider.SetInteractive(!value);
            buttonBuyCollider.gameObject.SetActive(!value);
        }
    }

    // STATE
    private void StateNotBuy(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            // Entering NOT_BUY hides the reward and shows the placeholder and price; the buy
            // button is left as it was.
            case E_FSM_EVENT.FSM_ENTER:
                {
                    if (reward != null)
                    {
                        reward.SetActive(false);
                    }
                    if (rewardBlack != null)
                    {
                        rewardBlack.SetActive(true);
                    }
                    if (textPrice != null)
                    {
                        textPrice.gameObject.SetActive(true);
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
    private void StateBuy(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    if (reward != null)
                    {
                        reward.SetActive(true);
                        // With the flag set, a duration of 0 is sent, so the reward's entry can
                        // happen at once rather than play out.
                        if (m_ForceAppearInBuy)
                        {
                            reward.SendMessage("GoingInDuration", 0f, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    if (rewardBlack != null)
                    {
                        rewardBlack.SetActive(false);
                    }
                    if (textPrice != null)
                    {
                        textPrice.gameObject.SetActive(false);
                    }
                    // Once bought, the button is disabled and hidden, so no further purchase can
                    // be started from this slot.
                    if (buttonBuyCollider)
                    {
                        buttonBuyCollider.SetInteractive(false);
                        buttonBuyCollider.gameObject.SetActive(false);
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

	private void StateBeforeJustBuyed(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			{
				// The price is shown again so its GoingOut broadcast plays as the first step of
				// the purchase.
				if (textPrice != null)
				{
					textPrice.SetActive(true);
					textPrice.BroadcastMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
				}

                // The button goes away at once, so the sequence cannot be restarted while it is
                // running.
                if (buttonBuyCollider)
                {
                    buttonBuyCollider.SetInteractive(false);
                    buttonBuyCollider.gameObject.SetActive(false);
                }
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			{
				// Waits just over 0.5 seconds in this state before the reward is revealed.
				if (GetTimeElapsedInCurState() > 0.5f)
				{
					SetState((int)E_STATES.JUST_BUYED);
				}
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			{
			}
			break;
		}
	}
	private void StateJustBuyed(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			{
				// The reward is activated and told GoingIn while the placeholder, kept active, is
				// told GoingOut, so the two transitions play together.
				if (reward != null)
				{
					reward.SetActive(true);
                    reward.BroadcastMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
				}
				if (rewardBlack != null)
				{
					rewardBlack.SetActive(true);
					rewardBlack.BroadcastMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
				}
				
				if (fxBuy)
				{
					fxBuy.Play();
				}

                // Refreshes the displayed money, presumably after the price has been spent.
                if (textMoneyTable)
                {
                    textMoneyTable.UpdateMoneyValue();
                }

                m_OnJustBuyed.Invoke();
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			{
				// After another 0.5 seconds the slot settles in BUY, which hides the placeholder
				// and the price.
				if (GetTimeElapsedInCurState() > 0.5f)
				{
                    SetState((int)E_STATES.BUY);
				}
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			{
			}
			break;
		}
	}

}
