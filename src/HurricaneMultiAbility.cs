/*
 * Triggered unit ability that runs the multiple-hurricane movement creator. It uses push values as
 * move values, pushes every movement type except Submerged, and can always be performed.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Hurricane Multi")]
public class HurricaneMultiAbility : TriggeredAbility<HurricaneMovementCreatorMultiple_Entity, BaseEntity, IPushInfo> 
{
    public override int GetMoveBase ()
    {
        return GetPushBase();
    }

    public override int GetMoveTotal ()
    {
        return GetPushTotal();
    }

    public bool CanPushType(MovementType movementType)
    {
        return movementType != MovementType.Submerged;
    }

	public override bool CanPerformAbility ()
	{
		return true;
	}
}
