/*
 * Shows a purchase confirmation dialog. Launch fills in the table's current money and the price,
 * shows only the reward and money-symbol objects at the given indexes, and opens the attached
 * popup. The confirm button reports true and every cancel button reports false to the reward
 * controller singleton, which then leaves its buying state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BhvRewardDialogBoxPrice : MonoBehaviour
{
    public Text 		textPrice;
    public Text 		textMoney;

    public GameObject[] arrayRewardObject;
    public GameObject[] arrayRewardMoneySymbol;


    public Button 	buttonConfirm;
    public Button[] arrayButtonCancel;

    void Awake()
    {
        if (buttonConfirm)
            buttonConfirm.onClick.AddListener(ValidateBuy);
        // Each cancel button is routed to Close, so any of them counts as refusing the purchase.
        for (int b =0; b < arrayButtonCancel.Length; ++b)
        {
            arrayButtonCancel[b].onClick.AddListener(Close);
        }
    }

    public void Launch(int tableId, int price, int rewardIndex, int moneySymbolIndex)
    {
        if (textMoney)
        {
            int money = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable(tableId);
            textMoney.text = money.ToString();
        }
        if (textPrice)
        {
            textPrice.text = price.ToString();
        }

        for (int i = 0; i < arrayRewardObject.Length; ++i)
        {
            // Only the object at rewardIndex stays active; for example, rewardIndex 2 on four
            // objects shows only the third. An out-of-range index hides them all.
            if (i == rewardIndex)
                arrayRewardObject[i].SetActive(true);
            else 
                arrayRewardObject[i].SetActive(false);
        }

        for (int i = 0; i < arrayRewardMoneySymbol.Length; ++i)
        {
            if (i == moneySymbolIndex)
                arrayRewardMoneySymbol[i].SetActive(true);
            else
                arrayRewardMoneySymbol[i].SetActive(false);
        }

        // The popup is opened only when a UIPopup sits on this same object.
        if (GetComponent<UIPopup>()) {
            GetComponent<UIPopup>().Open();
        }
    }

    public void Close()
    {
        ControllerReward.controllerReward.BuyFinished(false);
    }

    public void ValidateBuy()
    {
        ControllerReward.controllerReward.BuyFinished(true);
    }
}
