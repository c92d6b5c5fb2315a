/// <summary>
/// Marks steps that carry several hint messages, one of which is shown at random.
/// </summary>
public interface ITutorialMultiMessageProvider
{
}
