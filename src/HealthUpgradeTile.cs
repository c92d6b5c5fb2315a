/*
 * A Health-category upgrade tile whose total and current health both equal its stat amount, with a
 * base of zero, and which can always perform its ability.
 */
using UnityEngine;

public class HealthUpgradeTile : UpgradeTile<IHealthInfo>, IStatInfo, IHealthInfo
{
	public override BaseObject.Category GetStatCategory ()
	{
		return BaseObject.Category.Health;
	}

	public override int GetHealthBase ()
	{
		return 0;
	}

	public override int GetHealthTotal ()
	{
		return GetStatAmount();
	}

	public override int GetHealthCurrent ()
	{
		return GetHealthTotal();
	}

	public override bool CanPerformAbility ()
	{
		return true;
	}
}
