/// <summary>
/// Declares two public string constants, k_LabelString and k_GoogleAnalyticsApp, for use within the
/// assembly.
/// </summary>
internal class BuildIdentifier
{
    public const string k_LabelString = "and.live:65466";
    public const string k_GoogleAnalyticsApp = "UA-XXXXXXX-X";
}
