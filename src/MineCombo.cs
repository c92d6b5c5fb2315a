/*
 * Triggered ability that runs MineComboCreator and always reports itself performable.
 */
using ActionCreators;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/MineCombo")]
public class MineCombo : TriggeredAbility<MineComboCreator, BaseEntity, INoStatInfo>
{
    public override bool CanPerformAbility()
    {
        return true;
    }
}
