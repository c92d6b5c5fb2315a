/*
 * Selects the unit spawned for this step, keeps it selected when this is a reselection, and
 * completes at once.
 */
using UnityEngine;

public class TutorialSelectUnit : TutorialUnitTargeter
{
    [SerializeField] private bool m_isReselection;

    public override void OnInitializationComplete()
    {
        Unit unit = m_entity.GetComponent<Unit>();
        Singleton<GameManager>.Instance.Selected = unit;
        if (m_isReselection)
        {
            unit.KeepSelected();
        }
        Complete = true;
    }
}
