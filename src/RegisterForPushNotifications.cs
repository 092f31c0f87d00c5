/*
 * Asks the notification manager to register for push notifications after a delay, triggered by a
 * button or by the notification popup closing. On iPhone and macOS players with a popup assigned,
 * a request made before registration is done opens the popup instead. Closing the popup then
 * triggers registration.
 */
using UnityEngine;


public class RegisterForPushNotifications : MonoBehaviour
{
    public UIPopup popupNotification;
    public float delayToInvokeRegisterAfterPopup = 0.5f;

    void Awake ()
    {
        if (popupNotification)
            popupNotification.OnClose.AddListener(_InvokeRegisterForPushNotifications);
    }

    void OnDestroy()
    {
        if (popupNotification)
            popupNotification.OnClose.RemoveListener(_InvokeRegisterForPushNotifications);
    }

    void OnDisable()
    {
        // Invoke and CancelInvoke use method names as strings, so renaming those methods silently
        // breaks the scheduling.
        CancelInvoke("_RegisterForPushNotifications");
        CancelInvoke("_OpenPopup");
    }

    public void ButtonRegisterForPushNotifications()
    {
        _InvokeRegisterForPushNotifications(delayToInvokeRegisterAfterPopup);
    }

    void _InvokeRegisterForPushNotifications()
    {
        // Closing the popup always waits a fixed 0.5 s, independent of
        // delayToInvokeRegisterAfterPopup.
        Invoke("_RegisterForPushNotifications", 0.5f);
    }

    void _InvokeRegisterForPushNotifications(float delay)
    {
        if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) && popupNotification)
        {
            // case display popup ( first register )
            if (!AppController.appController.managerNotification.IsRegisterForPushNotificationsDone())
                Invoke("_OpenPopup", delayToInvokeRegisterAfterPopup);
            else
                Invoke("_RegisterForPushNotifications", delayToInvokeRegisterAfterPopup);
        }
        else
        {
            // Other platforms, or a missing popup, register directly after the delay.
            Invoke("_RegisterForPushNotifications", delayToInvokeRegisterAfterPopup);
        }
    }

    void _RegisterForPushNotifications()
    {
        AppController.appController.managerNotification.RegisterForPushNotifications();
    }

    void _OpenPopup()
    {
        if(popupNotification)
            popupNotification.Open();
    }
}
