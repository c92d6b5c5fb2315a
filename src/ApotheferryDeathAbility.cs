/*
 * Triggered ability running ApotheferryDeathActionCreator; CanPerformAbility always returns true.
 */
using UnityEngine;
using ActionCreators;

public class ApotheferryDeathAbility : TriggeredAbility<ApotheferryDeathActionCreator, BaseEntity, INoStatInfo>
{
    public override bool CanPerformAbility()
    {
        return true;
    }
}
