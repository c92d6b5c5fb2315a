/*
 * Holds one achievement's name, progress and last update time for the backend. Decode reads all
 * three fields from blobs of version 1 or lower, while Encode writes only name and progress, and
 * CompareTo orders achievements for sorting.
 */
using System;

public class BackendAchievement : IEncodable, IComparable, IValidatable, IDecodable, IFullyEncodable, IVersioned
{
  public string Name;
  public int Progress;
  public DateTimeOffset LastUpdateTimestamp;

  public BackendAchievement()
  {
  }

  public BackendAchievement(string name, int progress, DateTimeOffset lastUpdate)
  {
    this.Name = name;
    this.Progress = progress;
    this.LastUpdateTimestamp = lastUpdate;
  }

  bool IValidatable.Valid()
  {
    bool isValid = !string.IsNullOrEmpty(this.Name) && MathUtil.Enum.InRange(this.Progress, 0, 100);
    return isValid;
  }

  public void Decode(NetworkDecoder decoder)
  {
    int BlobVersion = decoder.ReadVersion();
    // Any newer blob version is skipped, leaving every field at its prior value.
    if (BlobVersion <= 1) {
      this.Name = decoder.ReadString("name");
      this.Progress = decoder.ReadInt("progress");
      DateTimeOffset updatedate = new DateTimeOffset();
      // An unparseable or missing timestamp leaves the default DateTimeOffset rather than
      // throwing.
      DateTimeOffset.TryParse(decoder.ReadString("updated_at"), out updatedate);
      this.LastUpdateTimestamp = updatedate;
    }
  }

  public void Encode(NetworkEncoder encoder)
  {
    encoder.Write("name", this.Name);
    encoder.Write("progress", this.Progress);
  }

  public bool IsVersioned(out int version)
  {
    version = 1;
    return true;
  }

  /// <summary>
  /// Sorts highest progress first and newest update first on ties: with this at 50 and obj at 80
  /// the result is 30, so this sorts after obj.
  /// </summary>
  public int CompareTo(object obj)
  {
    if (obj is BackendAchievement) {
      BackendAchievement badgeA = obj as BackendAchievement;
      if (this.Progress == badgeA.Progress) {
        return badgeA.LastUpdateTimestamp.CompareTo(this.LastUpdateTimestamp);
      }
      return badgeA.Progress - this.Progress;
    }
    throw new ArgumentException("Object is not a BackendAchievement");
  }
}
