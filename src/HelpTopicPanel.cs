/*
 * Shows one help topic by instantiating its contents prefab under the content node and setting the
 * header title from that instance. It then shows the short or the long background depending on
 * whether the draggable panel scrolls vertically.
 */
using UnityEngine;

public class HelpTopicPanel : Panel
{
    [SerializeField] private GameObject m_contentNode;
    [SerializeField] private UIDraggablePanel m_draggablePanel;
    [SerializeField] private GameObject m_shortBackground;
    [SerializeField] private GameObject m_longBackground;

    public void Initialize(HelpContentsInfo contents)
    {
        HelpContentsInfo instance = NGUITools.AddChild(m_contentNode, contents.gameObject).GetComponent<HelpContentsInfo>();
        Singleton<AobPanelManager>.Instance.SetHeaderTitle(instance.HeaderTitle);

        m_shortBackground.SetActive(!m_draggablePanel.shouldMoveVertically);
        m_longBackground.SetActive(m_draggablePanel.shouldMoveVertically);
    }
}
