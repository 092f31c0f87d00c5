/*
 * On a Lite build, opens an explanation popup the first time its button is pressed. It relies on
 * the IAP manager's seen flag to keep the popup from showing again.
 */
using UnityEngine;

public class LitePopupExplain : MonoBehaviour
{
    public UIPopup popupExplainLite;

    public void ButtonLitePopupExplain()
    {
        if (AppController.appController.managerIAP.IsLite && (!AppController.appController.managerIAP.seePopupExplain && this.popupExplainLite))
        {
            // The popup is marked as seen before it opens, and the check requires it unseen, so
            // later presses do nothing.
            AppController.appController.managerIAP.SeePopupExplain();
            this.popupExplainLite.Open();
        }
    }
}
