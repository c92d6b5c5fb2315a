/*
 * Stores an in-app purchase failure flag as the presence of a file in the retained cache
 * directory. It recovers from a failure by querying the Google billing inventory and redeeming
 * each returned purchase with the backend. GetEncodedReceipts subscribes to the inventory events;
 * their handlers unsubscribe and store the result in the shared receivedReceipts field, which both
 * its polling loop and RecoverFailedIAP read. RecoverFailedIAP shows prompts around that work,
 * rewrites the flag from the outcome and then runs the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class InAppPurchaseFailureHelper {
    private static String IAPFailureFlagFilename {
        get { return Path.Combine(DiskCache.GetRetainedDirectoryPath(), "IAPFailed.txt"); }
    }

    public static void SetInAppPurchaseFailureState(bool IAPFailed) {
        if(IAPFailed) {
            if(!File.Exists(IAPFailureFlagFilename)) {
                // Close releases the handle that File.Create opens; only the file's existence
                // carries the state.
                File.Create(IAPFailureFlagFilename).Close();
            }
        }
        else {
            if(File.Exists(IAPFailureFlagFilename)) {
                File.Delete(IAPFailureFlagFilename);
            }
        }
    }

    public static bool GetInAppPurchaseFailureState() {
        return File.Exists(IAPFailureFlagFilename);
    }

    #region RECOVERY LOGIC

    /// <summary>
    /// Clearing the field first makes the loop below wait for this query's result. With no product
    /// ids the coroutine ends at once and the field stays null.
    /// </summary>
    public static System.Collections.IEnumerator GetEncodedReceipts() {
        receivedReceipts = null;
        var iapItemIds = GameSession.Products.GetInAppPurchaseProductIds();
        if(null != iapItemIds) {
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySuccessful;
            GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
            GoogleIAB.queryInventory(iapItemIds.ToArray());
            // Polls once per frame. Both handlers store a non-null list, so either outcome ends
            // the wait.
            while(null == receivedReceipts) {
                yield return null;
            }
        }
    }

    public static System.Collections.IEnumerator RecoverFailedIAP(Action callback) {
        AlertPrompt alertPrompt = UI.Alert("Avast!", "There may have been a problem with a previous transaction.  Hold tight while we resolve it.", null);
        yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));

        LoadingPrompt prompt = UI.Loading("Please wait", "Resolving issue with previous transaction");
        bool someReceiptsUnredeemed = false;
        BackendPublicProfile newBackendPublicProfile = null;
        yield return CoroutineKeeper.Instance().StartCoroutine(GetEncodedReceipts());
        if(null != receivedReceipts) {
            // Receipts are redeemed one at a time, and each backend call finishes before the next
            // one starts.
            foreach(var purchase in receivedReceipts) {
                string encodedReceipt = purchase.purchaseToken;
                ProductId productId = new ProductId(purchase.productId);
                yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.RedeemProduct(encodedReceipt, productId, GameSession.SessionId, true,
                    (BackendPurchaseResponse response) => {
                        Debug.Log("RecoverFailedIAP: Got result from RedeemProduct()");
                        if(null != response) {
                            if(!response.Success) {
                                Debug.Log("RecoverFailedIAP: Response from RedeemProduct() is Unsuccessful");
                                // Only a ReceiptUnredeemed error keeps the flag set. Other failed
                                // responses are logged and otherwise ignored.
                                someReceiptsUnredeemed |= (PurchaseError.ReceiptUnredeemed == response.PurchaseError);
                            }
                            if(null != response.BackendProfile && response.BackendProfile.Valid()) {
                                // A later valid profile replaces an earlier one, so the session is
                                // rebuilt once, after the loop, from the last valid profile
                                // received.
                                newBackendPublicProfile = response.BackendProfile;
                            }
                        }
                    }
                ));
            }
        }
        if(null != newBackendPublicProfile) {
            GameSession.InitFromServer(newBackendPublicProfile);
        }
        prompt.Close();

        // Clears the flag when nothing was left unredeemed, including when no receipts came back
        // at all.
        SetInAppPurchaseFailureState(someReceiptsUnredeemed);
        if(!someReceiptsUnredeemed) {
            alertPrompt = UI.Alert("Avast!", "Previous transaction issue resolved!  Please double-check your gem count before proceeding with this transaction.", null);
        }
        else {
            alertPrompt = UI.Alert("Avast!", "There may still be an issue with a previous transaction.  Please contact customer service if issues persist.", null);
        }
        yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));

        // The callback runs only after the final alert is dismissed.
        if(null != callback) {
            callback();
        }
    }

    private static void QueryInventorySuccessful(List<GooglePurchase> receipts, List<GoogleSkuInfo> products) {
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySuccessful;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
        receivedReceipts = receipts;
        // A null receipt list is replaced with an empty one so the polling loop still ends.
        if(null == receivedReceipts) {
            receivedReceipts = new List<GooglePurchase>();
        }
    }

    private static void QueryInventoryFailed(string msg) {
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySuccessful;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
        receivedReceipts = new List<GooglePurchase>();
    }
    #endregion

    public static List<GooglePurchase> receivedReceipts;
}
