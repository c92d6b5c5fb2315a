/*
 * Decodes the backend's report of achievements earned and the player's updated public profile. The
 * constructor decodes only when the base response succeeded and has a payload. Each
 * EarnedAchievement turns its rewards section into Reward entries, and Valid accepts a null
 * profile but checks the earned achievements and their rewards.
 */
using System.Collections.Generic;
using System.Linq;
using ValidationExtensions;

public class BackendAchievementRewards : BackendResponse, IValidatable, IDecodable, IVersioned
{
  public EarnedAchievement[] Achievements;
  public BackendPublicProfile MyProfile;

  public BackendAchievementRewards() : this(null, BackendError.None)
  {
  }

  public BackendAchievementRewards(string responseText, BackendError error)
    : base(responseText, error, 2)
  {
    if ( Success && ( null != this.Payload ) ) {
      JsonDecoder jsonDecoder = new JsonDecoder(this.Payload);
      this.Decode(jsonDecoder);  // Calls IDecodable.Decode(NetworkDecoder)
    }
  }

  bool IValidatable.Valid()
  {
    bool isValid = MyProfile.IsNullOrValid() &&
      Achievements.IsValidList();
    return isValid;
  }

  public void Decode(NetworkDecoder decoder)
  {
    this.Achievements = decoder.ReadArray<EarnedAchievement>("earned_achievements");
    this.MyProfile = decoder.Read<BackendPublicProfile>("profile");
  }

  public override bool IsVersioned(out int version)
  {
    version = -1;
    return false;
  }

  public class Reward : IValidatable
  {
    public int Quantity;
    public string Name;

    public Reward()
    {
    }

    bool IValidatable.Valid()
    {
      // A zero quantity is allowed; a negative quantity or a missing name fails.
      return 0 <= this.Quantity && !string.IsNullOrEmpty(this.Name);
    }
  }

  public class EarnedAchievement : IValidatable, IDecodable, IVersioned
  {
    public string Name;
    public Reward[] Rewards;

    public EarnedAchievement()
    {
    }

    bool IValidatable.Valid()
    {
      bool isValid = !string.IsNullOrEmpty(this.Name) && Rewards.IsValidList();
      return isValid;
    }

    public void Decode(NetworkDecoder decoder)
    {
      this.Name = decoder.ReadString("name");
      // Every key in the rewards section becomes a reward name with its integer value as quantity,
      // so a section holding gold set to 5 yields one Reward named gold with Quantity 5; without
      // the section Rewards stays null.
      if (decoder.ReadSection("rewards")) {
        List<string> Keys = decoder.GetSectionKeys();
        this.Rewards = new Reward[Keys.Count()];
        for (int i = 0; i < Keys.Count(); ++i) {
          this.Rewards[i] = new Reward();
          this.Rewards[i].Name = Keys[i];
          this.Rewards[i].Quantity = decoder.ReadInt(Keys[i]);
        }
      }
    }

    public bool IsVersioned(out int version)
    {
      version = -1;
      return false;
    }
  }
}
