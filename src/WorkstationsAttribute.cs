/// <summary>
/// Marks enum fields with the device names they claim, which DebugEx matches against
/// SystemInfo.deviceName.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
internal class WorkstationsAttribute : System.Attribute
{
    internal readonly System.Collections.Generic.IEnumerable<string> Workstations;

    internal WorkstationsAttribute(params string[] workstations)
    {
        Workstations = workstations;
    }
}
