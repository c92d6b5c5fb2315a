/*
 * Builds the login request that identifies this device to the backend and registers its push
 * notification token. Both constructors derive AuthNetworkId from the device id, and the
 * social-network constructor adds a profile and a linked account. Encode always writes the device
 * id and notification settings, and adds social, receipt and client-value fields only when their
 * data is present.
 */
using System.Linq;

public class BackendAuth : IEncodable, IValidatable, IVersioned
{
  public string NotificationDeviceToken;
  public GameSession.NotificationNetwork NotifyOn;
  public string[] UnredeemedStoreReceipts;
  public string[] ProductIds;

  private AccountId AuthNetworkId;
  private BackendPublicProfile Profile;

  private SocialNetwork.Brand SocialBrand;
  private AccountId SocialNetworkId;

  public BackendAuth(SocialNetwork.Brand socialBrand, AccountId socialNetworkId, BackendPublicProfile profile, string notificationDeviceToken, GameSession.NotificationNetwork notifyOn)
    : this(notificationDeviceToken, notifyOn)
  {
    this.Profile = profile;

    this.SocialBrand = socialBrand;
    this.SocialNetworkId = socialNetworkId;
  }

  public BackendAuth(string notificationDeviceToken, GameSession.NotificationNetwork notifyOn)
  {
    DeviceId deviceId = Util.GetDeviceId();
    this.AuthNetworkId = new AccountId(deviceId.ToString());
    this.NotificationDeviceToken = notificationDeviceToken;
    this.NotifyOn = notifyOn;
    this.UnredeemedStoreReceipts = null;
  }

  bool IValidatable.Valid()
  {
    // Unredeemed receipts may be absent, but when present none may be null or empty; a non-empty
    // notification token is required.
    bool isValid = null != this.AuthNetworkId &&
      !string.IsNullOrEmpty(this.NotificationDeviceToken) &&
      (  null == this.UnredeemedStoreReceipts ||
      0 == this.UnredeemedStoreReceipts.Where(receipt => string.IsNullOrEmpty(receipt)).Count()
      );
    return isValid;
  }

  public void Encode(NetworkEncoder encoder)
  {
    encoder.Write("id", this.AuthNetworkId.ToString());
    encoder.Write("notification_device_token", this.NotificationDeviceToken);
    encoder.Write("notification_network", this.NotifyOn);
    // Social fields are sent only as a pair, and only when a brand other than None and an account
    // id are both set.
    if ((SocialNetwork.Brand.None != this.SocialBrand) && (null != this.SocialNetworkId)) {
      encoder.Write("social_network", AbbreviationAttribute.GetAbbreviation(this.SocialBrand));
      encoder.Write("social_network_id", this.SocialNetworkId.ToString());
    }
    // Receipts and product ids are written together or not at all; either one being null drops
    // both.
    if ((null != UnredeemedStoreReceipts) && (null != ProductIds)) {
      encoder.WriteStringArray("unredeemed_store_receipts", UnredeemedStoreReceipts);
      encoder.WriteStringArray("product_ids", ProductIds);
    }
    if ( (null != this.Profile) && (null != this.Profile.ClientValues) ) {
      BackendStringToIntDictionary d = new BackendStringToIntDictionary(this.Profile.ClientValues);
      encoder.Write("client_values", d);
    }
  }

  public bool IsVersioned(out int version)
  {
    version = -1;
    return false;
  }
}
