/*
 * Connects a UI button to the app's in-app purchase controller, either buying productId or
 * restoring purchases, and passes onComplete on to be run after success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class InAppButton : MonoBehaviour
{
    [Tooltip("Event fired after a successful purchase or restore")]
    public UnityEvent onComplete;

    [Tooltip("Choose between restore or purchase the product")]
    public bool restore;

    [HideInInspector]
    public string productId;

    void Start()
    {
        // The checks apply only to purchase buttons, since a restore button needs no product id;
        // an empty id is logged as an error and is still looked up in the catalog, so the warning
        // is logged too.
        if (!restore)
        {
            if (string.IsNullOrEmpty(productId)){
                Debug.LogError("IAPButton productId is empty");
            }

            if (!AppController.appController.managerIAP.HasProductInCatalog(productId))
            {
                Debug.LogWarning("The product catalog has no product with the ID \"" + productId + "\"");
            }
        }
    }

    public void ButtonOnClick()
    {
        // When the controller instance is missing, a click only logs a warning.
        if (InAppController.inAppController != null)
        {
            if (!restore)
            {
                InAppController.inAppController.ButtonPurchase(productId, onComplete);
            }
            else
            {
                InAppController.inAppController.ButtonRestore(onComplete);
            }
        }
        else
        {
            Debug.LogWarning("InAppController.inAppController is null -> No inapp purchase");
        }
    }
}
