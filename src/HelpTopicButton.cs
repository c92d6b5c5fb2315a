/*
 * List button for one help topic. Initialize stores the topic prefab and shows its list title. A
 * click does nothing if no prefab is set. If the prefab carries a Prompt component, a click shows
 * it as a prompt and initializes it when it is a tutorial overlay. Otherwise a click pushes a
 * topic panel that instantiates the prefab's contents.
 */
using UnityEngine;

public class HelpTopicButton : MonoBehaviour
{
    [SerializeField] private HelpContentsInfo m_helpContentsPrefab;
    [SerializeField] private UILabel m_label;

    void Start()
    {
    }

    public void Initialize(HelpContentsInfo info)
    {
        m_helpContentsPrefab = info;
        m_label.text = m_helpContentsPrefab.ListTitle;
    }

    public void OnClick()
    {
        if (m_helpContentsPrefab != null)
        {
            if (m_helpContentsPrefab.GetComponent<Prompt>() != null)
            {
                Prompt newPrompt = UI.CreatePromptAndShow(m_helpContentsPrefab.GetComponent<Prompt>());
                TutorialOverlays guide = newPrompt as TutorialOverlays;

                if (guide != null)
                {
                    guide.Initialize();
                }
            }
            else
            {
                Singleton<AobPanelManager>.Instance.CreateAndPushFlow<HelpTopicPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help_TopicPanel, delegate(HelpTopicPanel howToPlayPanel)
                {
                    howToPlayPanel.Initialize(m_helpContentsPrefab);
                });
            }
        }
    }
}
