/*
 * Shows or hides the spawned unit's GameObject and completes immediately.
 */
using UnityEngine;

public class TutorialSetActiveUnit : TutorialUnitTargeter
{
    [SerializeField] private bool m_state = true;

    public override void OnInitializationComplete()
    {
        m_entity.gameObject.SetActive(m_state);
        Complete = true;
    }
}
