/*
 * Keeps a friend's backend public profile, online state and one display entry per social network
 * holding name, picture URL and texture. Assigning PublicProfile refreshes the DallaLio entry, and
 * the name and image getters fall back to an empty string and null when a brand has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Display data for one network account; unlike name and URL, Image is not readonly.
/// </summary>
public class BackendFriendDisplayData
{
  public readonly string Name;
  public readonly string PicUrl;
  public Texture Image;

  public BackendFriendDisplayData(string name, string picUrl, Texture image)
  {
    this.Name = name;
    this.PicUrl = picUrl;
    this.Image = image;
  }
}

public class BackendFriend
{
  private BackendPublicProfile mPublicProfile;

  private Dictionary<SocialNetwork.Brand, BackendFriendDisplayData> mSocialProfiles;
  public UserState OnlineState;

  /// <summary>
  /// Starts offline with an empty profile. No DallaLio display entry exists until PublicProfile is
  /// assigned, because the constructor bypasses the setter.
  /// </summary>
  public BackendFriend()
  {
    mPublicProfile = new BackendPublicProfile();
    mSocialProfiles = new Dictionary<SocialNetwork.Brand, BackendFriendDisplayData>();
    OnlineState = UserState.Offline;
  }

  public BackendPublicProfile PublicProfile
  {
    get { return mPublicProfile; }
    // Assigning a profile also replaces the DallaLio display entry with its DisplayName, with no
    // picture URL or image.
    set { 
      mPublicProfile = value;
      AddSocialNetworkDisplayData(SocialNetwork.Brand.DallaLio, new BackendFriendDisplayData(value.DisplayName, string.Empty, null));
    }
  }

  /// <summary>
  /// Returns null when there is no profile, otherwise whatever the profile reports for the brand.
  /// </summary>
  public string GetAccountId(SocialNetwork.Brand socialBrand) {
    return PublicProfile != null
      ? PublicProfile.GetAccountId(socialBrand)
      : null;
  }

  public void AddSocialNetworkDisplayData(SocialNetwork.Brand brand, BackendFriendDisplayData displayData)
  {
    // Removing first lets the call replace an existing entry, where Add alone would throw on a
    // duplicate brand.
    mSocialProfiles.Remove(brand);
    mSocialProfiles.Add(brand, displayData);
  }

  public BackendFriendDisplayData GetAccountDisplayData(SocialNetwork.Brand brand)
  {
    BackendFriendDisplayData displayData = null;
    mSocialProfiles.TryGetValue(brand, out displayData);
    return displayData;
  }

  public string GetAccountName(SocialNetwork.Brand socialBrand)
  {
    BackendFriendDisplayData displayData = GetAccountDisplayData(socialBrand);
    return displayData != null ? displayData.Name : string.Empty;
  }

  public Texture GetAccountImage(SocialNetwork.Brand socialBrand)
  {
    BackendFriendDisplayData displayData = GetAccountDisplayData(socialBrand);
    return displayData != null ? displayData.Image : null;
  }
}
