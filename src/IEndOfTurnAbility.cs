/// <summary>
/// Automatic ability performed at the end of its owner's turn.
/// </summary>
public interface IEndOfTurnAbility : IAbility
{
}
