/// <summary>
/// The ability a unit or card uses when the player selects it.
/// </summary>
public interface IPrimaryAbility : IAbility
{
	int ActionPointCost { get; }
	ISelectable Selectable { get; }
}
