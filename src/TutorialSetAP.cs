/*
 * Gives a team its real action points in the GameManager but shows a separate number in the UI
 * label, so the displayed AP can differ from the actual AP; completes at once.
 */
using UnityEngine;

public class TutorialSetAP : TutorialAction
{
    [SerializeField] private int m_teamIndex;
    [SerializeField] private int m_visibleAP;
    [SerializeField] private int m_realAP;

    public override void OnInitializationComplete()
    {
        Singleton<GameManager>.Instance.Teams[m_teamIndex].m_actionPoints = m_realAP;
        Singleton<UIManager>.Instance.ActionPoints.text = m_visibleAP.ToString();
        Complete = true;
    }
}
