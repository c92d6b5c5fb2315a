/*
 * Decodes the backend's reply to a login request: session and account ids, whether a player was
 * created, whether in-game metrics should be captured, results of redeemed store receipts and the
 * player's profile. Success is narrowed so that a successful base response still fails when the
 * backend reports that profile retrieval did not succeed, with the reason text parsed into
 * ProfileRetrievalErrorReason.
 */
using ValidationExtensions;

public class BackendAuthResponse : BackendResponse, IValidatable
{
  public readonly bool ProfileRetrievalSuccess;
  public readonly ProfileRetrievalErrorReasonEnum ProfileRetrievalErrorReason;
  public readonly SessionId SessionId;
  public readonly AccountId AccountId;
  public readonly bool CaptureGameMetrics;
  public readonly string Deprecated_RetentionSignal;
  public readonly bool PlayerCreated;
  public readonly BackendPurchaseResponse[] RedeemedProducts;
  public BackendPublicProfile Profile;

  public enum ProfileRetrievalErrorReasonEnum
  {
    TokenExpiredOrInvalid,
    GoodToken,
    MismatchingUsers,
    NotAssociatedWithDevice,
    PlayerCouldNotAuthenticate
  }

  /// <summary>
  /// Builds a response from known values without a payload; ProfileRetrievalSuccess is set true, so
  /// Success then depends only on the base result.
  /// </summary>
  public BackendAuthResponse(SessionId sessionId, AccountId accountId, bool captureGameMetrics,
                             bool playerCreated, BackendError error)
    : this(null, error)
  {

    this.SessionId = sessionId;
    this.AccountId = accountId;
    this.CaptureGameMetrics = captureGameMetrics;
    this.PlayerCreated = playerCreated;
    this.ProfileRetrievalSuccess = true;
  }

  public BackendAuthResponse(string responseText, BackendError error)
    : base(responseText, error, 1)
  {
    if (base.Success && (null != this.Payload)) {
      JsonDecoder jsonDecoder = new JsonDecoder(this.Payload);
      this.ProfileRetrievalSuccess = jsonDecoder.ReadBool("success");
      // The field starts at its default, TokenExpiredOrInvalid, and is passed by reference for
      // TryParse to set.
      MathUtil.Enum.TryParse(jsonDecoder.ReadString("reason"), ref this.ProfileRetrievalErrorReason);

      this.SessionId = new SessionId(jsonDecoder.ReadString("session_id"));
      this.AccountId = new AccountId(jsonDecoder.ReadString("id"));
      this.CaptureGameMetrics = jsonDecoder.ReadBool("in_game_metrics");
      this.Deprecated_RetentionSignal = jsonDecoder.ReadString("retention_signal");
      this.PlayerCreated = jsonDecoder.ReadBool("created");
      this.RedeemedProducts = jsonDecoder.ReadArray<BackendPurchaseResponse>("redeem_receipt_results");

      // A failed auth is still a "success", but will still have a valid error indicator
      if (this.Success) {
        this.Profile = new BackendPublicProfile();
        this.Profile = jsonDecoder.Read<BackendPublicProfile>("profile");
      }
    }
  }

  bool IValidatable.Valid()
  {
    bool isValid = null != this.SessionId && null != this.AccountId && RedeemedProducts.IsValidArray() && this.Profile.Valid() ;
    return isValid;
  }

  public override bool Success
  {
    get { return base.Success && this.ProfileRetrievalSuccess; }
  }
}
