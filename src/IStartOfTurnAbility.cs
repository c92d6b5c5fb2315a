/// <summary>
/// Automatic ability performed at the start of its owner's turn.
/// </summary>
public interface IStartOfTurnAbility : IAbility
{
}
