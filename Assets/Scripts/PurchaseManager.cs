/*
 * Sets up in-app purchases through Unity IAP: the constructor registers consumable star packs and
 * non-consumable galaxy, galaxy-bundle and color packs, each mapped to an Apple App Store id and a
 * Google Play id. It then builds a receipt validator and starts asynchronous initialization with
 * itself as the listener. When OnInitialized delivers the controller, it confirms purchases
 * remembered by BuyProductID and caches the full product list. It then rebuilds purchasedProducts
 * from receipts that pass validation, publishes unlock flags and galaxy indices, and saves the
 * list to PlayerPrefs. m_PurchaseInProgress blocks new buys until ProcessPurchase or
 * OnPurchaseFailed clears it, and IsProductBought answers from the live list or, offline, from the
 * saved copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class PurchaseManager : IStoreListener
{
    private IStoreController m_Controller;
    private IExtensionProvider m_ExtensionProvider;
    private IAppleExtensions m_AppleExtensions;
	private CrossPlatformValidator validator;
    /// <summary>
    /// Set after a purchase is started and cleared by ProcessPurchase or OnPurchaseFailed; while
    /// true, BuyProductID returns without doing anything.
    /// </summary>
    protected bool m_PurchaseInProgress;
	/// <summary>
	/// These three flags are each set by OnInitializeFailed for one matching failure reason.
	/// </summary>
	private bool billingDisabled = false;
	private bool unknownApp = false;
	private bool noProductsAvailable = false;

	/// <summary>
	/// Consumable ids: UpdateBoughtProducts skips them when collecting owned products, and
	/// ProcessPurchase passes membership in this list along with the consumable signal.
	/// </summary>
	public List<string> ftStarPackIDs = new List<string>() {
		"1_star_1_pack", "2_star_1_pack", "1_star_3_pack", "2_star_3_pack", "1_star_5_pack", "2_star_5_pack", "2_star_10_pack"
	};

	/// <summary>
	/// The position in this list is the galaxy index sent by AddPurchasedProductsToPlayer, e.g.
	/// "vr_galaxy" gives 2.
	/// </summary>
	public List<string> galaxyPackIDs = new List<string>() {
		"milkyway_galaxy", "meditative_galaxy", "vr_galaxy", "antagonist_galaxy"
	};

	public List<string> connectorPackIDs = new List<string>() {
		"IOT_color_pack", "Exojungle_color_pack", "SpaceCandy_color_pack", "SIV_color_pack", "VR_color_pack", "Bundle_color_pack"
	};

	private string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Replaced with a new empty list in OnInitialized, then filled only by UpdateBoughtProducts,
	/// so it holds owned non-consumables with valid receipts.
	/// </summary>
	public List<Product> purchasedProducts = new List<Product>();
	/// <summary>
	/// Null until OnInitialized, so GetProductInfo returns null and UpdateBoughtProducts skips its
	/// scan before then.
	/// </summary>
	private Product[] allProducts;
	/// <summary>
	/// Null until CheckPendingBoughts creates it during OnInitialized; BuyProductID appends to it
	/// and ProcessPurchase removes from it.
	/// </summary>
	private List<Product> purchasedProductsAfterStartup;

    public PurchaseManager()
    {
		// On a fresh instance the controller and extension provider are still null, so this block
		// runs on every construction.
		if (!IsInitialized())
		{
			StandardPurchasingModule purchasingModule = StandardPurchasingModule.Instance();
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(purchasingModule);
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publicKey);

			// Setup star packs
			builder.AddProduct ("1_star_1_pack", ProductType.Consumable, new IDs () { 
				{ "1_star_1_pack_ios", AppleAppStore.Name },
				{ "1_star_1_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("2_star_1_pack", ProductType.Consumable, new IDs () { 
				{ "2_star_1_pack_ios", AppleAppStore.Name },
				{ "2_star_1_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("1_star_3_pack", ProductType.Consumable, new IDs () { 
				{ "1_star_3_pack_ios", AppleAppStore.Name },
				{ "1_star_3_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("2_star_3_pack", ProductType.Consumable, new IDs () { 
				{ "2_star_3_pack_ios", AppleAppStore.Name },
				{ "2_star_3_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("1_star_5_pack", ProductType.Consumable, new IDs () { 
				{ "1_star_5_pack_ios", AppleAppStore.Name },
				{ "1_star_5_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("2_star_5_pack", ProductType.Consumable, new IDs () { 
				{ "2_star_5_pack_ios", AppleAppStore.Name },
				{ "2_star_5_pack_google", GooglePlay.Name }
			});
			builder.AddProduct ("2_star_10_pack", ProductType.Consumable, new IDs () { 
				{ "2_star_10_pack_ios", AppleAppStore.Name },
				{ "2_star_10_pack_google", GooglePlay.Name }
			});

			// Setup galaxies
			builder.AddProduct("meditative_galaxy", ProductType.NonConsumable, new IDs () { 
				{ "meditative_galaxy_ios", AppleAppStore.Name },
				{ "meditative_galaxy_google", GooglePlay.Name }
			});

			builder.AddProduct("vr_galaxy", ProductType.NonConsumable, new IDs () { 
				{ "vr_galaxy_ios", AppleAppStore.Name },
				{ "vr_galaxy_google", GooglePlay.Name }
			});

			// Setup for next galaxy pack
			builder.AddProduct("antagonist_galaxy", ProductType.NonConsumable, new IDs () { 
				{ "antagonist_galaxy_ios", AppleAppStore.Name },
				{ "antagonist_galaxy_google", GooglePlay.Name }
			});

			// Setup galaxy bundle
			builder.AddProduct("galaxy_bundle", ProductType.NonConsumable, new IDs () {
				{ "galaxy_bundle_ios", AppleAppStore.Name },
				{ "galaxy_bundle_google", GooglePlay.Name }
			});

			// Setup color packs
			builder.AddProduct("IOT_color_pack", ProductType.NonConsumable, new IDs () { 
				{ "iot_color_pack_ios", AppleAppStore.Name },
				{ "iot_color_pack_google", GooglePlay.Name }
			});

			builder.AddProduct("Exojungle_color_pack", ProductType.NonConsumable, new IDs () { 
				{ "exojungle_color_pack_ios", AppleAppStore.Name },
				{ "exojungle_color_pack_google", GooglePlay.Name }
			});

			builder.AddProduct("SpaceCandy_color_pack", ProductType.NonConsumable, new IDs () { 
				{ "spacecandy_color_pack_ios", AppleAppStore.Name },
				{ "spacecandy_color_pack_google", GooglePlay.Name }
			});

			builder.AddProduct("SIV_color_pack", ProductType.NonConsumable, new IDs () { 
				{ "siv_color_pack_ios", AppleAppStore.Name },
				{ "siv_color_pack_google", GooglePlay.Name }
			});

			builder.AddProduct("VR_color_pack", ProductType.NonConsumable, new IDs () { 
				{ "vr_color_pack_ios", AppleAppStore.Name },
				{ "vr_color_pack_google", GooglePlay.Name }
			});
			builder.AddProduct("Bundle_color_pack", ProductType.NonConsumable, new IDs () {
				{ "bundle_color_pack_ios", AppleAppStore.Name },
				{ "bundle_color_pack_google", GooglePlay.Name }
			});

			// Shared by ProcessPurchase and IsReceiptValid; it checks receipts against the
			// embedded store data and the app's bundle identifier.
			validator = new CrossPlatformValidator(GooglePlayTangle.Data (), AppleTangle.Data (), Application.bundleIdentifier);

			// Returns before the store answers; the result arrives later through OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize (this, builder);
		}
    }

    private bool IsInitialized()
    {
        return m_Controller != null && m_ExtensionProvider != null;
    }

    public bool IsPurchaseInProgress()
    {
        return m_PurchaseInProgress;
    }

	/// <summary>
	/// Ignored while a purchase is in progress. Otherwise it looks the product up, confirms any
	/// pending transaction for it, and records it for CheckPendingBoughts. The purchase starts only
	/// if the product exists and is available. Any exception is logged and swallowed, leaving
	/// m_PurchaseInProgress unchanged.
	/// </summary>
	public void BuyProductID (string productId)
	{
		if (IsPurchaseInProgress ()) {
			return;
		}
		try {
			if (IsInitialized ()) {
				Product product = GetProductInfo (productId);

				m_Controller.ConfirmPendingPurchase (product);
				purchasedProductsAfterStartup.Add (product);

				if (product != null && product.availableToPurchase) {
					Debug.Log ("Purchasing product asychronously: " + product.definition.id);
					m_Controller.InitiatePurchase (product);
					// Set only after InitiatePurchase returns, so a purchase that was never
					// started does not block later calls.
					m_PurchaseInProgress = true;
				} else {
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
		} catch (Exception e) {
			Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

    /// <summary>
    /// Restoring works only on iPhone and macOS players through the Apple extension; other
    /// platforms just log.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("Restoring purchases started...");
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
		
    /// <summary>
    /// Logs the same message whether success is true or false.
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// The order matters here. CheckPendingBoughts needs m_Controller, so the controller must be
    /// stored first. allProducts must be filled before UpdateBoughtProducts, which scans it.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_ExtensionProvider = extensions;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        m_AppleExtensions.RegisterPurchaseDeferredListener((product) =>
            {
                Debug.Log("Purchase deferred: " + product.definition.id);  // Ask to pay
            });

        CheckPendingBoughts();
		
		allProducts = m_Controller.products.all;

		purchasedProducts = new List<Product> ();

		UpdateBoughtProducts ();
    }

	/// <summary>
	/// Confirms every product recorded by BuyProductID, then starts a fresh empty list; the list
	/// must exist before BuyProductID or ProcessPurchase can add to it or remove from it.
	/// </summary>
	private void CheckPendingBoughts() {
		if (purchasedProductsAfterStartup != null && purchasedProductsAfterStartup.Count > 0) {
			foreach (Product pendingProduct in purchasedProductsAfterStartup) {
				m_Controller.ConfirmPendingPurchase (pendingProduct);
			}
		}
		purchasedProductsAfterStartup = new List<Product> ();

	}

	/// <summary>
	/// Only three reasons set a flag; any other reason is just logged as a generic failure.
	/// </summary>
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log ("Billing failed to initialize!");

		switch (error) {
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError ("Is your App correctly uploaded on the relevant publisher console?");
			unknownApp = true;
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			// Ask the user if billing is disabled in device settings.
			Debug.Log ("Billing disabled!");
			billingDisabled = true;
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log ("No products available for purchase!");
			noProductsAvailable = true;
			break;
		}
	}

	/// <summary>
	/// Called by Unity IAP for each completed transaction. It validates non-consumables on device
	/// platforms, reports the result through GameEvents, and releases the in-progress lock. It
	/// always returns Complete, so the store treats the transaction as finished even when the
	/// receipt was rejected.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		Debug.Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log ("Receipt: " + e.purchasedProduct.receipt);

		Debug.Log ("Receipt validation is on!");

		// Starts true so that consumables, and purchases on platforms that are not checked, count
		// as valid.
		bool receiptValid = true;
		// Validation runs only for non-consumables on Android, iPhone or macOS players.
		// Consumables on any platform, and non-consumables elsewhere (e.g. in the editor), take
		// the else branch.
		if (e.purchasedProduct.definition.type != ProductType.Consumable && 
			(
				Application.platform == RuntimePlatform.Android
				|| Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.OSXPlayer
			)) {
			try {
				IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
				// For informational purposes, we list the receipt(s)
				Debug.Log("Receipt is valid. Contents:");
				foreach (IPurchaseReceipt productReceipt in result) {
					Debug.Log(productReceipt.productID);
					Debug.Log(productReceipt.purchaseDate);
					Debug.Log(productReceipt.transactionID);
					
					GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
					if (null != google)
					{
						Debug.Log(google.purchaseState);
						Debug.Log(google.purchaseToken);
					}
					
					AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
					if (null != apple)
					{
						Debug.Log(apple.originalTransactionIdentifier);
						Debug.Log(apple.cancellationDate);
						Debug.Log(apple.quantity);
					}
				}
				// Rescans every product, so the one just bought, which now has a receipt, joins
				// purchasedProducts and the unlocks are republished.
				UpdateBoughtProducts ();
			} catch (IAPSecurityException) {
				Debug.Log("Invalid receipt, not unlocking content");
				receiptValid = false;
			}
		} else {
			// The second argument is true when the id is one of the star packs, e.g.
			// "2_star_5_pack".
			GameEvents.SignalConsumableProductPuchased(e.purchasedProduct, ftStarPackIDs.Contains(e.purchasedProduct.definition.id));
		}

		// Drops this product from the list of purchases remembered by BuyProductID.
		if (purchasedProductsAfterStartup != null && purchasedProductsAfterStartup.Count > 0) {
			purchasedProductsAfterStartup.Remove(e.purchasedProduct);
		}
		if (receiptValid) {
			GameEvents.SignalPurchaseCompleted(e.purchasedProduct);
		} else {
			GameEvents.SignalPurchaseFailed(e.purchasedProduct, PurchaseFailureReason.SignatureInvalid);
		}

		// Cleared on both the valid and the invalid path, so the next BuyProductID call can
		// proceed.
		m_PurchaseInProgress = false;
		return PurchaseProcessingResult.Complete;
    }

	/// <summary>
	/// Returns true on platforms other than Android, iPhone and macOS without checking anything. On
	/// those platforms a receipt counts as valid unless the validator throws IAPSecurityException.
	/// </summary>
	private bool IsReceiptValid(Product product) {
		if (Application.platform != RuntimePlatform.Android
			&& Application.platform != RuntimePlatform.IPhonePlayer
			&& Application.platform != RuntimePlatform.OSXPlayer) {
			return true;
		}
		try {
			validator.Validate(product.receipt);
			return true;
		} catch (IAPSecurityException) {
			Debug.Log("Invalid receipt for: " + product.definition.id);
			return false;
		}
	}

    /// <summary>
    /// Forwards the failure to GameEvents and clears the in-progress lock so another purchase can
    /// be attempted.
    /// </summary>
    public void OnPurchaseFailed(Product p, PurchaseFailureReason pfr)
    {
        Debug.Log("Purchase failed: " + p.definition.id);
        Debug.Log("Reason: " + pfr.ToString());
		GameEvents.SignalPurchaseFailed (p, pfr);
        m_PurchaseInProgress = false;
    }

	/// <summary>
	/// Does nothing before initialization. A product counts as owned only if it has a receipt, is
	/// not a star pack, is available to purchase and its receipt validates. AddIfMissing keeps
	/// repeated scans from adding duplicates.
	/// </summary>
	private void UpdateBoughtProducts() {
		if (m_Controller == null) {
			return;
		}
		Debug.Log ("Checking Updateable products");
		if (allProducts != null) {
			Debug.Log ("Products found");
			foreach (Product someproduct in allProducts) {
				Debug.Log ("Looping through products: " + someproduct.definition.id);
				if (someproduct.hasReceipt && !ftStarPackIDs.Contains(someproduct.definition.id) && someproduct.availableToPurchase && IsReceiptValid(someproduct)) {
					Debug.Log ("Receipt found: " + someproduct.definition.id);
					purchasedProducts.AddIfMissing (someproduct);
				}
			}
		}

		if (purchasedProducts != null) {
			AddPurchasedProductsToPlayer ();
		}
	}

	/// <summary>
	/// Stores the list under "purchaseData", the key that IsProductBought reads when offline.
	/// </summary>
	private void SavePurchasedProductsToPlayerPrefs() {
		string productJSON = JsonUtility.ToJson (purchasedProducts);
		PlayerPrefs.SetString ("purchaseData", productJSON);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets the two bundle flags from purchasedProducts and collects galaxy indices only when the
	/// galaxy bundle is absent. Example: owning "meditative_galaxy" and "antagonist_galaxy" without
	/// "galaxy_bundle" gives [1, 3]; owning the bundle gives an empty list. It then saves the list
	/// and signals the indices.
	/// </summary>
	private void AddPurchasedProductsToPlayer() {
		// Add flag for galaxy-bundle
		GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES = purchasedProducts.Exists(p => p.definition.id == "galaxy_bundle");
		Debug.Log("ALLOW_PLAY_ON_ALL_GALAXIES: " + GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES);

		// Add flag for option-bundle
		GameConstants.OWN_ALL_COLOR_THEMES = purchasedProducts.Exists(p => p.definition.id == "Bundle_color_pack");
		Debug.Log("OWN_ALL_COLOR_THEMES: " + GameConstants.OWN_ALL_COLOR_THEMES);

		// Loop trough all purchased products
		List<int> galaxyIDs = new List<int> ();
		foreach (Product someproduct in purchasedProducts) {
			Debug.Log(someproduct.definition.id);

			// Add galaxies to player (LEGACY)
			if (!GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES && galaxyPackIDs.Contains(someproduct.definition.id)) {
				galaxyIDs.AddIfMissing(galaxyPackIDs.IndexOf(someproduct.definition.id));
			}
		}

		SavePurchasedProductsToPlayerPrefs ();

		GameEvents.SignalPurchasedProductsCollected (galaxyIDs);
	}

	/// <summary>
	/// When GameConstants.INTERNETCONNECTION_ENABLED is false, it answers from the JSON saved under
	/// "purchaseData" and returns false if nothing was saved. Otherwise it searches
	/// purchasedProducts. Ids are matched with exact, case-sensitive equality.
	/// </summary>
	public bool IsProductBought(string product) {
		if (!GameConstants.INTERNETCONNECTION_ENABLED) {
			Debug.Log ("No Internet, getting last saved product list");
			if (PlayerPrefs.HasKey ("purchaseData")) {
				Debug.Log ("Bought broducts: " + PlayerPrefs.GetString ("purchaseData"));
				List<Product> lastBoughtProducts = JsonUtility.FromJson<List<Product>>(PlayerPrefs.GetString ("purchaseData"));
				foreach (Product someproduct in lastBoughtProducts) {
					if (someproduct.definition.id.Equals(product)) {
						Debug.Log ("We have product: " + someproduct.definition.id);
						return true;
					}
				}
			}
			return false;
		}

		if (purchasedProducts != null) {
			Debug.Log ("Getting product list");
			foreach (Product someproduct in purchasedProducts) {
				if (someproduct.definition.id.Equals(product)) {
					Debug.Log ("We have product: " + someproduct.definition.id);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search by definition id; returns null before initialization or for an id that was
	/// never registered.
	/// </summary>
	public Product GetProductInfo(string id) {
		if (allProducts != null) {
			foreach (Product product in allProducts) {
				if (product.definition.id == id) {
					return product;
				}
			}
		}
		return null;
	}


}
