/// <summary>
/// A state that does nothing, holding the place while the mode waits on something else.
/// </summary>
public class EmptyState : GameState
{
}
