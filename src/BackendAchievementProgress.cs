/*
 * Wraps two optional dictionaries, achievement counters and per-achievement progress, for sending
 * to the backend. Encode writes counters as they are and turns progress entries into
 * BackendAchievement objects through GenerateProgressArray, which Valid also uses to check them.
 */
using System;
using System.Collections.Generic;
using ValidationExtensions;

public class BackendAchievementProgress : IEncodable, IValidatable, IVersioned
{
  public Dictionary<string,object> Counters;
  public Dictionary<string,object> Progress;

  public BackendAchievementProgress()
  {
  }

  public BackendAchievementProgress(Dictionary<string,object> counters, Dictionary<string,object> progress)
  {
    this.Counters = counters;
    this.Progress = progress;
  }

  bool IValidatable.Valid()
  {
    // A null Progress counts as valid; otherwise the built array is checked through IsValidArray.
    bool isValid = null == this.Progress || this.GenerateProgressArray().IsValidArray();
    return isValid;
  }

  public void Encode(NetworkEncoder encoder)
  {
    if (null != this.Counters) {
      encoder.Write("counters", this.Counters);
    }
    if (null != this.Progress) {
      BackendAchievement[] progressList = GenerateProgressArray();
      encoder.WriteArray("progress", progressList);
    }
  }

  public bool IsVersioned(out int version)
  {
    version = 1;
    return true;
  }

  private BackendAchievement[] GenerateProgressArray()
  {
    BackendAchievement[] progressList = new BackendAchievement[this.Progress.Count];
    int i = 0;
    foreach (KeyValuePair<string, object> kvp in this.Progress) {
      // Each value goes through Convert.ToInt32, so 75.0 becomes 75, and every entry is stamped
      // with the current UTC time.
      progressList[i++] = new BackendAchievement(kvp.Key, Convert.ToInt32(kvp.Value), DateTimeOffset.UtcNow);
    }
    return progressList;
  }
}
