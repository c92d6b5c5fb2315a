/*
 * A Damage-category upgrade tile whose total damage is its stat amount, with a base of zero, and
 * which can always perform its ability.
 */
using UnityEngine;

public class DamageUpgradeTile : UpgradeTile<IDamageInfo>, IStatInfo, IDamageInfo
{
	public override BaseObject.Category GetStatCategory ()
	{
		return BaseObject.Category.Damage;
	}

	public override int GetDamageBase ()
	{
		return 0;
	}

	public override int GetDamageTotal ()
	{
		return GetStatAmount();
	}

	public override bool CanPerformAbility ()
	{
		return true;
	}
}
