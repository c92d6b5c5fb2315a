/// <summary>
/// Ability performed when its entity dies.
/// </summary>
public interface IDeathAbility : IAbility
{
}
