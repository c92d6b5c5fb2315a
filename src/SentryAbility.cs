/*
 * Triggered ability wrapping SentryActionCreator and always reporting itself performable.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/SentryAbility")]
public class SentryAbility : TriggeredAbility<SentryActionCreator, BaseEntity, INoStatInfo>
{
    public override bool CanPerformAbility()
    {
        return true;
    }
}
