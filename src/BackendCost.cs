/*
 * Decodes a set of named integer costs, where every key in the current section becomes an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackendCost : IValidatable, IDecodable, IVersioned
{
  public Dictionary<string, int> Costs;
  
  public string Name = string.Empty;

  public BackendCost()
  {
  }

  void IDecodable.Decode(NetworkDecoder decoder)
  {
    // Costs is rebuilt on every decode, so earlier entries are dropped; Name is not set here.
    Costs = new Dictionary<string, int>();
    List<string> keys = decoder.GetSectionKeys();
    foreach(string key in keys) {
      Costs[key] = decoder.ReadInt(key);
    }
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
