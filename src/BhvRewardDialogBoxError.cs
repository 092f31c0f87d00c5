/*
 * Error popup for a failed reward purchase: Launch opens the attached UIPopup, and closing it,
 * through the popup's OnClose or by calling Close, reports the purchase to ControllerReward as
 * finished without success.
 */
using UnityEngine;
using UnityEngine.Events;

public class BhvRewardDialogBoxError : MonoBehaviour
{
    public BhvRewardDialogBoxError()
    {
    }
    void Awake()
    {
        if (GetComponent<UIPopup>())
        {
            GetComponent<UIPopup>().OnClose.AddListener(() => { Close(); });
        }
    }

    public void Launch()
    {
        if (GetComponent<UIPopup>())
        {
            GetComponent<UIPopup>().Open();
        }
    }

    public void Close()
    {
        ControllerReward.controllerReward.BuyFinished(false);
    }
}
