/*
 * Wraps Google Play billing through GoogleIAB calls and GoogleIABManager events. The constructor
 * subscribes to the billing support events and starts initialization, and either event then
 * unsubscribes both handlers. A purchase is held as a PendingInAppPurchase until FinalizePurchase
 * clears it. Product queries store the caller's callback and subscribe to the inventory events for
 * a single reply. That reply is passed on as the SKU list, or as null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Json;

// Handles in-game billing.
public class InAppPurchasing
{
	private PendingInAppPurchase m_PendingPurchase = null;

	protected System.Action<List<GoogleSkuInfo>> ProductListCallback;
	public string ProductListError;

	bool m_canMakePurchases = false;

	/// <summary>
	/// Handlers are attached before init so a support result raised during init is not missed.
	/// </summary>
	public InAppPurchasing()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingIsSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += OnIsBillingIsNotSupportedEvent;
		GoogleIAB.init( "YOUR_GOOGLE_PLAY_PUBLIC_KEY" );
	}

	public bool IsPurchasePending { get { return m_PendingPurchase != null; } }

	public bool CanMakePurchases { get { return m_canMakePurchases; } }

	void OnBillingIsSupportedEvent()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingIsSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= OnIsBillingIsNotSupportedEvent;

		m_canMakePurchases = true;
	}

	void OnIsBillingIsNotSupportedEvent( string msg )
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingIsSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= OnIsBillingIsNotSupportedEvent;

		m_canMakePurchases = true;
	}

	public void Purchase( BackendProduct product, System.Action<BackendPurchaseResponse> resultCallback )
	{
		InitiatePurchase( product, resultCallback );
	}

	// Once all validation is complete, this method will be called, which will do the actual purchase
	// via the IAB API.
	void InitiatePurchase( BackendProduct product, System.Action<BackendPurchaseResponse> resultCallback )
	{
		// Only one pending purchase is held; a second call replaces the reference to the first.
		m_PendingPurchase = new PendingInAppPurchase( this, product, resultCallback );
		m_PendingPurchase.Begin();
	}

	// Called as the very last step in a purchase, regardless of success.
	public void FinalizePurchase( PendingInAppPurchase pendingPurchase )
	{
		// Clears whatever purchase is pending, whichever instance is passed in.
		m_PendingPurchase = null;
	}

  /// <summary>
  /// Gets the product list and invokes a callback with the result.
  /// </summary>
  /// <param name="products"></param>
  /// <param name="callback"></param>
  public void GetProductInfo( IEnumerable<BackendProduct> products, System.Action<List<GoogleSkuInfo>> callback )
	{
		// Stored in a shared field, so a second query made before a reply arrives replaces the
		// first caller's callback.
		ProductListCallback = callback;
		List<string> productIds = new List<string>();
		if( products != null )
		{
			foreach ( BackendProduct product in products )
			{
				// Products without an ID are left out of the query.
				if (null != product.ProductId)
					productIds.Add( product.ProductId.ToString() );
			}
		}

		// With no IDs to ask about, no request is made and the callback gets null at once.
		if( 0 < productIds.Count )
		{
			GoogleIABManager.queryInventorySucceededEvent += OnProductListReceived;
			GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
			GoogleIAB.queryInventory( productIds.ToArray() );
		}
		else
		{
			if( ProductListCallback != null )
				ProductListCallback.Invoke( null );
		}
	}



	void OnProductListReceived( List<GooglePurchase> purchasedList, List<GoogleSkuInfo> productList )
	{
		// Unsubscribing both handlers makes each query answer only once.
		GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
		GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;

		if( ProductListCallback != null )
			ProductListCallback.Invoke( productList );
	}

	void OnProductListRequestFailed( string failedProductIdentifier )
	{
        int responseCode = failedProductIdentifier[failedProductIdentifier.Length-1];

        string decodedError = GetErrorFromResponseCode( responseCode );

        GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
		// Kept on the instance so callers that receive null can read why.
		ProductListError = decodedError;

		if( ProductListCallback != null )
			ProductListCallback.Invoke( null );
	}

	//Error results from IAB API calls
	public static string GetErrorFromResponseCode( int responseCode )
	{
		switch ( responseCode )
		{
			// Sharing the case 0 message means any code outside 0 to 8 reports an unknown error.
			default:
			case 0:
				return "Product purchase request failed, unknown error!";

			case 1:
				return "User pressed back or canceled a dialog!"; // This means the user canceled.. generally.

			case 2:
				return "Network connection is down!";

			case 3: return "Billing API version is not supported for the type requested";
			case 4: return "Requested product is not available for purchase";
			case 5: return "Invalid arguments provided to the API. The app may not signed correctly or the AndroidManifest doesn't have the right permissions!";
			case 6: return "Fatal error during the API action!";
			case 7: return "Failure to purchase since item is already owned";
			case 8: return "Failure to consume since item is not owned";
		}
	}

  /// <summary>
  /// Maps the same response codes to PurchaseError values; code 6 and any unlisted code both give
  /// Unknown.
  /// </summary>
  public static PurchaseError GetPurchaseErrorFromAndroidResponseCode(int responseCode)
  {
    switch (responseCode)
    {
      default:
        return PurchaseError.Unknown;
      case 0:
        return PurchaseError.None;
      case 1:
        return PurchaseError.Cancelled;
      case 2:
        return PurchaseError.ProductListUnavailable;
      case 3:
        return PurchaseError.UnknownStore;
      case 4:
        return PurchaseError.NoMatchingProduct;
      case 5:
        return PurchaseError.DoesNotMeetNeeds;
      case 6:
        return PurchaseError.Unknown;
      case 7:
        return PurchaseError.ReceiptUnredeemed;
      case 8:
        return PurchaseError.ReceiptInvalid;
    }
  }
}
