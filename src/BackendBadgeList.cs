/*
 * Decodes a list of badge paths from the backend's paths string array; it declares version 1 and
 * always reports itself valid.
 */
using System.Collections.Generic;


public class BackendBadgeList : IValidatable, IDecodable, IVersioned
{
  public List<string> BadgePaths;

  public BackendBadgeList()
  {
  }

  void IDecodable.Decode(NetworkDecoder decoder)
  {
    string[] badgePaths = decoder.ReadStringArray("paths");
    this.BadgePaths = new List<string>(badgePaths);
  }

  bool IValidatable.Valid()
  {
    return true;
  }

  bool IVersioned.IsVersioned(out int version)
  {
    version = 1;
    return true;
  }
}
