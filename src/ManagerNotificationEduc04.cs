/*
 * Notification manager subclass whose GetAppId returns the base value.
 */
using UnityEngine;

public class ManagerNotificationEduc04 : ManagerNotification
{
    public string appIdEditionSchool;

    protected override string GetAppId()
    {
        return base.GetAppId();
    }
}
