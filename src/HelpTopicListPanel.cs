/*
 * On Start, adds one topic button per configured entry under the grid, initializes each button
 * with its entry, then repositions the grid.
 */
using UnityEngine;

public class HelpTopicListPanel : Panel
{
    [SerializeField] private GameObject m_helpTopicButtonPrefab;
    [SerializeField] private UIGrid m_grid;

    [SerializeField] private HelpContentsInfo[] m_entries = new HelpContentsInfo[0];

    public void Start()
    {
        int entryIndex = 0;
        foreach (HelpContentsInfo entry in m_entries)
        {
            GameObject buttonObj = NGUITools.AddChild(m_grid.gameObject, m_helpTopicButtonPrefab);
            // Each child name starts with a zero-padded index, so entry 7 titled Rules becomes 007
            // - Rules and names keep list order when sorted alphabetically.
            buttonObj.gameObject.name = string.Format("{0:D3} - {1}", entryIndex++, entry.ListTitle);
            HelpTopicButton button = buttonObj.GetComponent<HelpTopicButton>();
            button.Initialize(entry);
        }
        m_grid.Reposition();
    }
}
