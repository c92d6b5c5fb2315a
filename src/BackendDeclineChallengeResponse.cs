/// <summary>
/// Decodes the backend's answer to declining a challenge: whether it was declined and a reason
/// text.
/// </summary>
public class BackendDeclineChallengeResponse : BackendResponse, IValidatable
{
  public readonly bool Declined;
  public readonly string Reason;

  public BackendDeclineChallengeResponse(bool declined, string reason, BackendError error) : this(null, error)
  {
    this.Declined = declined;
    this.Reason = reason;
  }

  public BackendDeclineChallengeResponse(string responseText, BackendError error) : base(responseText, error, 1)
  {
    if(Success && (null != this.Payload)) {
      JsonDecoder jsonDecoder = new JsonDecoder(this.Payload);
      this.Declined = jsonDecoder.ReadBool("declined");
      this.Reason = jsonDecoder.ReadString("reason");
    }
  }

  bool IValidatable.Valid()
  {
    // Valid when declined, or otherwise when a non-empty reason is given.
    bool isValid = Declined || false == string.IsNullOrEmpty(Reason);
    return isValid;
  }
}
