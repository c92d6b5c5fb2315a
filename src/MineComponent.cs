/*
 * Triggered ability using MineAttack_Entity; its attribute is "TRAP" and it is always performable.
 */
using UnityEngine;
using ActionCreators;

public class MineComponent : TriggeredAbility<MineAttack_Entity, BaseEntity, IDamageInfo>, IStatInfo
{
	public string GetAttribute()
	{
		return "TRAP";
	}

	public override bool CanPerformAbility()
	{
		return true;
	}
}
