using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using GoogleMobileAds.Api;

public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so the store connection outlives this component, and Start sets purchasing up only
	/// once per run.
	/// </summary>
	private static IStoreController		m_StoreController;
	private static IExtensionProvider	m_StoreExtensionProvider;
	
	// General product identifier for the non-consumable ad free upgrade.
	// Use this handle in the code to reference the product to purchase. Also use this value 
	// when defining the Product Identifier on the store.
	public static string adFreeUpgrade = "ad.free.upgrade";

  	// whether the ad free upgrade has been purchased
	public bool isUpgraded;

    // references to other classes and objects
	public GameController gameController;
	/// <summary>
	/// One banner is shared by all callers.
	/// </summary>
	public static BannerView bannerView;


	public void Start ()
	{
		string appId = "YOUR_ADMOB_APP_ID";

		// Initialize the Google Mobile Ads SDK.
		MobileAds.Initialize(appId);
		

		// If we haven't already set up the Unity purchasing service
		if (m_StoreController == null) {
			InitializePurchasing();
		}
	}

	/// <summary>
	/// Reuses the existing BannerView if there is one; each call loads a new ad into it.
	/// </summary>
	public static void RequestBanner()
	{
		string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID"; 
		if (bannerView == null) {
			// Create a 320x50 banner at the top of the screen.
			bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Top);
		}

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice("YOUR_TEST_DEVICE_ID_1")
			.AddTestDevice("YOUR_TEST_DEVICE_ID_2")
			.AddTestDevice("YOUR_TEST_DEVICE_ID_3")
			.Build();
		
		// Load the banner with the request.
		bannerView.LoadAd(request);
	}

	public static void RemoveBanner () 
	{
		if (bannerView != null) {
			// Cleared after Destroy so the next RequestBanner builds a new view.
			bannerView.Destroy ();
			bannerView = null;
		}
	}


	public void InitializePurchasing() 
	{
		Debug.Log ("Start initialize purchasing");
		if (IsInitialized())
		{
			return;
		}
		Debug.Log ("Start builder");
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		Debug.Log ("Start add product");
		builder.AddProduct(adFreeUpgrade, ProductType.NonConsumable);
		Debug.Log ("Start initialize");
		// This is asynchronous. Until OnInitialized runs, IsInitialized is false, and buying or
		// restoring only hides the modals.
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	/// <summary>
	/// Buying goes through restore. On Apple, a purchase starts only if the restore left isUpgraded
	/// false; on Android, it starts unless isUpgraded is already true.
	/// </summary>
	public void BuyAdFreeUpgrade() 
	{
		RestorePurchases (true);
	}


	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// Buttons are disabled to block repeat taps; every outcome path and a delayed
			// coroutine turn them back on.
			gameController.ToggleBuyButtons (false);
			StartCoroutine (gameController.EnableBuyButtonsDelay());
            Debug.Log ("ToggleBuyButtons 1");
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				gameController.ToggleBuyButtons (true);
                gameController.HidePurchasingModals ();
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
            gameController.ToggleBuyButtons (true);
			gameController.HidePurchasingModals ();
		}
	}


	public void RestorePurchases(bool wantsToBuy = false, bool deliberateRestore = false)
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			gameController.HidePurchaseInProgressModal ();
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			gameController.ToggleBuyButtons (false);
			StartCoroutine (gameController.EnableBuyButtonsDelay());
            Debug.Log ("ToggleBuyButtons 2");
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((success) => {
				Debug.Log("RestoreTransactions result: " + success);
				// re-fetch the ad free state after restore transactions have been completed
				if (!success) {
					gameController.HidePurchasingModals ();
					gameController.ToggleBuyButtons (true);
					gameController.ShowRestoreFailedModal ();
				} else if (isUpgraded) {
					gameController.HidePurchasingModals ();
					gameController.ToggleBuyButtons (true);
					gameController.ShowThanksModal ();
				} else if (wantsToBuy) {
					Debug.Log ("Wants to buy but no purchases to restore.");
					Debug.Log ("Initiating purchase");
					BuyProductID (adFreeUpgrade);
				} else if (deliberateRestore) {
					Debug.Log ("Tried to restore but nothing to restore.");
					gameController.HidePurchasingModals ();
					gameController.ToggleBuyButtons (true);
					gameController.ShowNoPurchasesToRestoreModal ();
				}
				Debug.Log ("RestorePurchases continuing: " + success + ". If no further messages, no purchases available to restore.");
			});
		}
		else if (Application.platform == RuntimePlatform.Android) {
			// if we are already upgraded, simply restore the Ad Free upgrade boolean
			if (isUpgraded) {
				gameController.HidePurchasingModals ();
				gameController.ToggleBuyButtons (true);
				gameController.RemoveBanner ();
				gameController.ShowThanksModal ();
			} else {
				// else make the purchase
				Debug.Log ("Initiating purchase");
				BuyProductID (adFreeUpgrade);
			}
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			gameController.HidePurchaseInProgressModal ();
		}
	}


	// Invoked once purchasing is set up or fails to. This is part of the IStoreListener protocol.
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed (InitializationFailureReason error)
	{
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Always returns Complete, even after an exception, so the store does not deliver the purchase
	/// again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		// add the try/catch because this error was thrown in Firebase so it obviously happens in the real world:
		// NullReferenceException: Object reference not set to an instance of an object
		//   Purchaser.ProcessPurchase (UnityEngine.Purchasing.PurchaseEventArgs args) (at Assets/Scripts/Purchaser.cs:215)
		Debug.LogFormat("Processing purchase. Transaction ID: {0}", args.purchasedProduct.transactionID);

		try {
			gameController.HidePurchasingModals ();

			// The ad free upgrade has been purchased by this user.
			if (string.Equals (args.purchasedProduct.definition.id, adFreeUpgrade, StringComparison.Ordinal)) {
				Debug.Log ("Confirming pending purchase in case it hung.");
				m_StoreController.ConfirmPendingPurchase (m_StoreController.products.WithID (args.purchasedProduct.definition.id));
				Debug.Log ("Setting AdFreeUpgrade to TRUE before ProcessPurchase: PASS");
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'. Already purchased? {1}", args.purchasedProduct.definition.id, gameController.IsAdFreeUpgrade ()));
				gameController.RemoveBanner ();
				// only show the thank you modal for people who didn't already have the IAP
				if (!gameController.IsAdFreeUpgrade ()) {
					gameController.SaveAdFreeUpgrade (true);
					isUpgraded = true;
					gameController.ShowThanksModal ();
				}
			}
			// Or ... an unrecognized product has been purchased by this user / Should not happen in prod build
			else {
				Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
		} catch (Exception e) {
			Debug.Log ("Exception thrown during in-app purchase; this shouldn't happen!" + e);
			Debug.Log ("Proceeding to mark purchase as complete to avoid constant password prompts.");
		}
		// Outside the try, so the buttons come back even after an exception.
		gameController.ToggleBuyButtons (true);
		return PurchaseProcessingResult.Complete;
	}
		

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		// if it's a Duplicate transaction failure reason, ignore it and proceed as if the purchase was made correctly
		if (failureReason == PurchaseFailureReason.DuplicateTransaction) {
			Debug.Log (string.Format ("OnPurchaseFailed: Duplicate transaction, so proceeding as if purchase was successful", new object[] {
			}));
			Debug.Log ("Setting AdFreeUpgrade to TRUE after OnPurchaseFailed: Duplicate transaction");
			gameController.SaveAdFreeUpgrade (true);
			isUpgraded = true;
			gameController.HidePurchasingModals ();
			gameController.ToggleBuyButtons (true);
			gameController.RemoveBanner ();
			gameController.ShowThanksModal ();
		} else {
			// revert the upgrade boolean if it's not Dup. Transaction
			Debug.Log ("Purchase failed: reverting upgrade.");
			// Runs for every other reason, including a cancelled purchase, and clears any saved
			// upgrade.
			gameController.SaveAdFreeUpgrade (false);
			isUpgraded = false;
			gameController.HidePurchaseInProgressModal ();
			gameController.ToggleBuyButtons (true);
			gameController.RequestBanner();
            Debug.Log ("After hide modals and toggle buy buttons");
		}
	}
}
