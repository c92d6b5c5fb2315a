/*
 * Start-of-turn unit ability that runs the expire action and can always be performed.
 */
using UnityEngine;
using ActionCreators;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Expire")]
public class ExpireAbility : StartOfTurnAbility<ActionCreators.ExpireAction, BaseEntity, INoStatInfo>
{
	public override bool CanPerformAbility ()
	{
		return true;
	}
}
