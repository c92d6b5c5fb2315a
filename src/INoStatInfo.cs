/// <summary>
/// Stat view for creators and targeters that read no stats.
/// </summary>
public interface INoStatInfo : IStatInfo
{
}
