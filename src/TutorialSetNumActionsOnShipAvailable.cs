/*
 * Overwrites how many actions of one category the spawned entity may still take, then completes
 * immediately.
 */
using UnityEngine;

public class TutorialSetNumActionsOnShipAvailable : TutorialUnitTargeter
{
    [SerializeField] private UnitActionCategory m_category;
    [SerializeField] private int m_numAvailable;

    public override void OnInitializationComplete()
    {
        m_entity.m_currentActionAvailability[m_category] = m_numAvailable;

        Complete = true;
    }
}
