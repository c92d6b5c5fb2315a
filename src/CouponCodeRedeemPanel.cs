/*
 * Redeems a typed coupon code: the press handler starts a server request on a shared coroutine
 * runner, and the response handler either maps the purchase error to an alert or, on success,
 * reloads the session from the returned profile and pushes a purchase result panel. The input is
 * emptied after every response.
 */
using UnityEngine;
using static Backend;

public class CouponCodeRedeemPanel : Panel
{
    [SerializeField]
    private UIInput m_couponCodeInput;

    // Event handlers
    void RedeemCodePressed()
    {
        // Send a request to the server to validate the code
        string inputText = m_couponCodeInput.text;
        // The coroutine runs on the keeper object rather than this panel, and the result arrives
        // later through RedeemCouponResponse.
        CoroutineKeeper.Instance().StartCoroutine( Op.RedeemCoupon( inputText, GameSession.SessionId, false, RedeemCouponResponse ) );
    }

    void RedeemCouponResponse( BackendPurchaseResponse response )
    {
        // Check if we got an error response
        if( response.PurchaseError != PurchaseError.None )
        {
            // Most error values share one generic alert; only the three coupon-specific ones get
            // their own message, and a value not listed here shows no alert.
            switch( response.PurchaseError )
            {
                case PurchaseError.Unknown:
                case PurchaseError.Cancelled:
                case PurchaseError.ProductListUnavailable:
                case PurchaseError.AlreadyOwns:
                case PurchaseError.CannotExceedMax:
                case PurchaseError.DoesNotMeetNeeds:
                case PurchaseError.NoMatchingProduct:
                case PurchaseError.ReceiptDuplicate:
                case PurchaseError.ReceiptInvalid:
                case PurchaseError.ReceiptUnredeemed:
                case PurchaseError.UnknownStore:
                case PurchaseError.TransactionError:
                case PurchaseError.ServerError:
                case PurchaseError.InvalidCoupon:
                    UI.Alert( "Ahoy!", "Arr, this coupon makes no sense, please try again!" );
                    break;
                case PurchaseError.ExpiredCoupon:
                    UI.Alert( "Ahoy!", "Ye be too late fer this coupon matey!" );
                    break;
                case PurchaseError.AlreadyRedeemedCoupon:
                    UI.Alert( "Ahoy!", "Ye've already redeemed this coupon." );
                    break;
                case PurchaseError.CouponAlreadyUsed:
                    UI.Alert( "Ahoy!", "Another pirate hijacked this code before ye could!" );
                    break;
            }
        }
        else
        {
            // This means the coupon code was valid
            GameSession.InitFromServer( response.BackendProfile );
            
            // The pushed panel is initialized with the full response as a generic purchase type.
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow<SalebrationPanel>( Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration, ( panel ) =>
            {
                panel.InitializeWithPurchaseResult( response, SalebrationPanel.PurchaseType.Generic, true );
            } );
        }

        m_couponCodeInput.text = string.Empty;
    }
}
