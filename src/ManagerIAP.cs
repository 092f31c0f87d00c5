using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Unity Purchasing listener. Store references are static, OnDisable clears them, and the next
/// OnEnable starts initialization again.
/// </summary>
public class ManagerIAP : Manager, IStoreListener
{
	[System.Serializable]
	public class IAPProduct
	{
		public string id;
		public ProductType type;
		public UnityEvent onPurchase;
	}

	[System.Serializable]
	public class PurchaseFailureTextError
	{
		public string					textLocalizedKey;
		public PurchaseFailureReason	purchaseFailureReason;
	}

	private static IStoreController		m_StoreController		= null;
	private static IExtensionProvider	m_StoreExtensionProvider = null;

	public	bool						liteVersion				= false;

	public List<IAPProduct>				listIAPProduct			= null;
	public List<PurchaseFailureTextError>
										listPurchaseFailureTextError	= null;

	private InAppController				curInAppController		= null;
	/// <summary>
	/// Static, so a second Initialize is not started while one is pending. Both initialization
	/// callbacks reset it.
	/// </summary>
	private static bool					initializing			= false;
	private bool						_isLite					= true;

	public bool 						seePopupExplain			{get; private set;}

	public void							SeePopupExplain()
	{
		seePopupExplain = true;
	}

	public bool IsLite
	{
		get{ return _isLite; }
		private set{ _isLite = value; }
	}
	
	public void	SetInAppController(InAppController inAppController)
	{
		curInAppController = inAppController;
	}
		
	private void OnEnable()
	{
		// The inspector flag only gives the starting value. ReadSaveDataGeneric overwrites it with
		// the saved one.
		IsLite = liteVersion;
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			_InitializePurchasing();
		}
	}

	private void	OnDisable()
	{
		m_StoreController = null;
		m_StoreExtensionProvider = null;
	}

	void _InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized() || initializing)
		{
			// ... we are done here.
			return;
		}
		initializing = true;
		// Create a builder, first passing in a suite of Unity provided stores.
		var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		if (builder != null)
		{
			for (int i = 0; i < listIAPProduct.Count; ++i)
			{
				// Entries with an empty id are skipped. listIAPProduct also decides what
				// ProcessPurchase accepts.
				if (string.IsNullOrEmpty(listIAPProduct[i].id) == false)
				{
					Debug.Log("ManagerIAP Add product : " + listIAPProduct[i].id);
					builder.AddProduct(listIAPProduct[i].id, listIAPProduct[i].type);
				}
			}
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}
	}
	
	
	public bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    private void Update()
    {
    }
    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        initializing = false;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        initializing = false;
    }
    /// <summary>
    /// Purchases of products missing from listIAPProduct are reported to the controller as
    /// ProductUnavailable. Complete is returned in both branches, so Unity Purchasing treats the
    /// transaction as finished and does not deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        IAPProduct product = null;
        if (args != null && args.purchasedProduct != null && args.purchasedProduct.definition != null)
            product = _FindProductInCatalog(args.purchasedProduct.definition.id);
        if (product != null)
        {
            // The product's own event runs before the controller is told, and runs even when no
            // controller is registered.
            product.onPurchase.Invoke();
            if (curInAppController)
                curInAppController.ProcessPurchase(args);
        }
        else
        {
            Debug.Log("ProcessPurchase : product " + args.purchasedProduct.definition.id + " not found");
            if (curInAppController)
                curInAppController.PurchaseFailed(args.purchasedProduct, PurchaseFailureReason.ProductUnavailable);
        }

        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (curInAppController)
        {
            curInAppController.PurchaseFailed(product, failureReason);
        }
    }

    public void InitiatePurchase(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized() && m_StoreController.products != null)
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase && HasProductInCatalog(productId))
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                // Every failure here tells the controller, so it leaves the in-progress state.
                if (curInAppController)
                    curInAppController.PurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retry initialization.
            if (!IsInitialized())
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
            if (m_StoreController != null && m_StoreController.products == null)
            {
                Debug.Log("BuyProductID FAIL. No Product");
            }
            if (curInAppController)
                curInAppController.PurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void InitiateRestore()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Begin the asynchronous process of restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            if (apple != null)
            {
                // Begin the request to the Apple store to restore purchases for this Apple ID on this device.
                apple.RestoreTransactions((result) =>
                {
                    // Purchasing will not callback if there are no transactions to restore.
                    if (curInAppController)
                    {
                        if (result)
                            curInAppController.RestoreFinished();
                        else
                            curInAppController.RestoreFailed();
                    }
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else if (curInAppController)
                curInAppController.RestoreFailed();
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            // Off Apple players a restore is reported as a failure.
            if (curInAppController)
                curInAppController.RestoreFailed();
        }
    }

	public override void ReadSaveDataGeneric (SaveDataGeneric saveDataGeneric)
	{
		if (saveDataGeneric != null)
		{
			IsLite = saveDataGeneric.isLite;
			seePopupExplain = saveDataGeneric.seePopupExplain;
		}
	}

	public override void WriteSaveDataGeneric (SaveDataGeneric saveDataGeneric)
	{
		// The caller must pass an object, since nothing is checked here.
		saveDataGeneric.isLite = IsLite;
		saveDataGeneric.seePopupExplain = seePopupExplain;
	}
	
	public void		PurchaseFullVersionSucceed()
	{
		_PurchaseFullVersionSucceed();	
	}

	protected virtual void 	_PurchaseFullVersionSucceed()
	{
		// Saved immediately so the full version survives a restart without waiting for another
		// save.
		IsLite = false;
		if (AppController.appController)
		{
			if (AppController.appController.managerSave)
				AppController.appController.managerSave.SaveDataGeneric();
			if (AppController.appController.managerNotification)
				AppController.appController.managerNotification.SendTag("FullVersion", "true");
		}
	}

	public AndroidStore GetAndroidStore()
	{
		StandardPurchasingModule purchasingModule = StandardPurchasingModule.Instance();
		if (purchasingModule != null)
		{
			return purchasingModule.androidStore;
		}
		// Used when no purchasing module instance is returned.
		return AndroidStore.NotSpecified;
	}

	public PurchaseFailureTextError	FindTextError(PurchaseFailureReason purchaseFailureReason)
	{
		// Returns null when no entry matches the reason. Callers check for it.
		PurchaseFailureTextError textError = listPurchaseFailureTextError.Find(x => x.purchaseFailureReason == purchaseFailureReason);
		return textError;
	}
	
	private IAPProduct		_FindProductInCatalog(string productId)
	{
		IAPProduct product = listIAPProduct.Find(x => x.id == productId);
		return product;
	}

	public bool		HasProductInCatalog(string productId)
	{
		return (_FindProductInCatalog(productId) != null);
	}

}
