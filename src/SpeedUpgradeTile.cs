using UnityEngine;

/// <summary>
/// The tile carries no base movement; all of it comes from the configured stat amount.
/// </summary>
public class SpeedUpgradeTile : UpgradeTile<IMoveInfo>, IStatInfo, IMoveInfo
{
	public override BaseObject.Category GetStatCategory ()
	{
		return BaseObject.Category.Movement;
	}

	public override int GetMoveBase ()
	{
		return 0;
	}

	public override int GetMoveTotal ()
	{
		return GetStatAmount();
	}

	public override bool CanPerformAbility ()
	{
		return true;
	}
}
