/*
 * Drives one Google Play purchase of a backend product. Begin queries the store for the product; a
 * non-empty result starts the purchase, and a successful purchase is consumed and then redeemed
 * with the backend. Every path ends in Finalize, which detaches the handlers, tells the owner and
 * passes a BackendPurchaseResponse to the callback. The persistent failure flag is set before the
 * purchase starts. It is then either restored to its value at construction or left set where a
 * purchase may remain unredeemed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PendingInAppPurchase {

    /// <summary>
    /// Records the flag before this purchase sets it, so clean outcomes can restore it instead of
    /// clearing a failure left by an earlier transaction. The static store events stay subscribed
    /// until Finalize.
    /// </summary>
    public PendingInAppPurchase(InAppPurchasing owner, BackendProduct product, Action<BackendPurchaseResponse> resultCallback) {
        m_previousIAPFailureState = InAppPurchaseFailureHelper.GetInAppPurchaseFailureState();
        m_Owner = owner;
        m_ResultCallback = resultCallback;
        m_ProductToPurchase = product;
        GoogleIABManager.queryInventorySucceededEvent += OnProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
    }

    public void Begin() {
        // With no product or product id, the query is made for an empty id string.
        string itemId = (m_ProductToPurchase != null && null != m_ProductToPurchase.ProductId) ? m_ProductToPurchase.ProductId.ToString() : string.Empty;
        GoogleIAB.queryInventory(new string[] { itemId });
    }

    /// <summary>
    /// Removing handlers that are already removed is harmless with C# events, so Finalize can run
    /// from any stage. The owner is told before the callback runs.
    /// </summary>
    public void Finalize(BackendPurchaseResponse result) {
        GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
        GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
        m_Owner.FinalizePurchase(this);
        m_ResultCallback(result);
    }

    public void DoPurchase() {
        // Setting the flag before the store call means the file stays on disk if no result ever
        // arrives, so a later recovery can redeem the receipt.
        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);
        GoogleIAB.purchaseProduct(m_ProductToPurchase.ProductId.ToString());
    }

    private void OnProductListReceived(List<GooglePurchase> purchasedList, List<GoogleSkuInfo> productList) {
        GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;

        // When the store returns no product details, no purchase is made and
        // ProductListUnavailable is reported.
        if(productList.Count < 1) {
            InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(m_previousIAPFailureState);
            var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.ProductListUnavailable);
            Finalize(currentResult);
        }
        else {
            DoPurchase();
        }
    }

    public void OnProductListRequestFailed(string failedProductIdentifier) {
        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(m_previousIAPFailureState);
        GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
        var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.ProductListUnavailable);
        Finalize(currentResult);
    }

    public static bool bFailToValidateTransaction = false;
    private void OnPurchaseSuccessful(GooglePurchase purchase) {
        // With this static switch on, the purchase is neither consumed nor redeemed; it is
        // reported as ReceiptUnredeemed and the flag stays set.
        if (bFailToValidateTransaction) {
            InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);    // force the next launch to try redeeming receipt or consuming transaction
            var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.ReceiptUnredeemed);
            Finalize(currentResult);
            return;
        }

        // The consume handlers are attached only here and are removed by whichever of them fires.
        GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSuccesful;
        GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
        GoogleIAB.consumeProduct(purchase.productId.ToString());
    }

    private void OnConsumePurchaseSuccesful(GooglePurchase purchase) {
        GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSuccesful;
        GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
        // The purchase token is sent to the backend as the receipt.
        RedeemPurchasedProduct(purchase.purchaseToken, new ProductId(purchase.productId));
    }

    private void OnConsumePurchaseFailed(string response) {
        GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSuccesful;
        GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
        // A purchase that could not be consumed is handed to recovery, which rewrites the flag,
        // and the caller then gets PurchaseError.Unknown.
        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);
        CoroutineKeeper.Instance().StartCoroutine(
            InAppPurchaseFailureHelper.RecoverFailedIAP(
                () => {
                    var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.Unknown);
                    Finalize(currentResult);
                }
            )
        );
    }

    private void RedeemPurchasedProduct(string receipt, ProductId productId) {
        CoroutineKeeper.Instance().StartCoroutine(
            Backend.Op.RedeemProduct(receipt, productId, GameSession.SessionId, false,
                (BackendPurchaseResponse response) => {
                    // A successful response is still treated as unredeemed when the static
                    // bIgnoreServerTransactionResponse switch is on.
                    if (response.Success && !bIgnoreServerTransactionResponse) {
                        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(m_previousIAPFailureState);
                        Finalize(response);
                    }
                    else {
                        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);    // force the next launch to try redeeming receipt or consuming transaction
                        var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.ReceiptUnredeemed);
                        Finalize(currentResult);
                    }
                }
            )
        );
    }

    public void OnPurchaseFailed(string failedProductIdentifier, int responseCode) {
        string errStr = InAppPurchasing.GetErrorFromResponseCode(responseCode);
        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);    // force the next launch to try redeeming receipt or consuming transaction
        CoroutineKeeper.Instance().StartCoroutine(
            InAppPurchaseFailureHelper.RecoverFailedIAP(
                () => {
                    // The caller gets the error mapped from the Android response code, but only
                    // after recovery has run and its prompts are dismissed.
                    var currentResult = new BackendPurchaseResponse(BackendError.None, InAppPurchasing.GetPurchaseErrorFromAndroidResponseCode(responseCode));
                    Finalize(currentResult);
                }
            )
        );
    }

    /// <summary>
    /// A cancellation restores the earlier flag and reports Cancelled.
    /// </summary>
    public void OnPurchaseCancelled(string cancelledProductIdentifier) {
        InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(m_previousIAPFailureState);
        var currentResult = new BackendPurchaseResponse(BackendError.None, PurchaseError.Cancelled);
        Finalize(currentResult);
    }

    private readonly bool m_previousIAPFailureState;

    public static bool bIgnoreServerTransactionResponse = false;

    private InAppPurchasing m_Owner;

    private BackendProduct m_ProductToPurchase;

    private Action<BackendPurchaseResponse> m_ResultCallback;

}
