/*
 * Triggered ability wrapping RemoveWhenNoBlockerFoundOnTile_Creator and always reporting itself
 * performable.
 */
using ActionCreators;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Remove When No Blocker Found On Tile")]
public class RemoveWhenNoBlockerFoundOnTile : TriggeredAbility<RemoveWhenNoBlockerFoundOnTile_Creator, BaseEntity, INoStatInfo>
{
    public override bool CanPerformAbility()
    {
        return true;
    }
}
