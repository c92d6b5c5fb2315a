/// <summary>
/// Pairs a backend error with the login step that produced it, from authenticating to loading
/// inventory.
/// </summary>
public class BackendLoginError
{
  public ErrorOrigin Origin;
  public BackendError Error;

  public enum ErrorOrigin
  {
    Authenticator,
    CreateSession,
    GetProfile,
    GetInventory
  }

  public  BackendLoginError(ErrorOrigin origin, BackendError error)
  {
    this.Origin = origin;
    this.Error = error;
  }
}
