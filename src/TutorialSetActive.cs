/*
 * Sets every listed GameObject active or inactive according to m_state, then completes
 * immediately.
 */
using UnityEngine;

public class TutorialSetActive : TutorialAction
{
    [SerializeField] private GameObject[] m_targets = new GameObject[0];
    [SerializeField] private bool m_state = true;

    public override void OnInitializationComplete()
    {
        foreach (var target in m_targets)
        {
            target.SetActive(m_state);
        }

        Complete = true;
    }
}
