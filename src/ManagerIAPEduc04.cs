/*
 * After the base handling of a successful full-version purchase, asks the metagame manager to
 * check which buttons have just been unlocked.
 */
using UnityEngine;

using System;                 // Error.
using System.Collections;    // Coroutine. 
using UnityEngine.Purchasing; // Store.

using SmartLocalization;

public class ManagerIAPEduc04 : ManagerIAP
{
  protected override void _PurchaseFullVersionSucceed()
  {
    base._PurchaseFullVersionSucceed();

    AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.CheckListButtonJustUnlockedDesc();
  }

  #region Private Functions
  #endregion
}
