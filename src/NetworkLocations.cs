/// <summary>
/// Holds the definition host and directory paths as compile-time constants.
/// </summary>
class NetworkLocations
{
  public const string k_DefinitionHost = "https://cdn.example/";
  public const string k_DefinitionDirectory = "Hideout/teldetor/and.live/v2.0.1/";
}
