/// <summary>
/// Marker for the stat views (damage, health, move...) that abilities read through their creators and targeters.
/// </summary>
public interface IStatInfo
{
}
