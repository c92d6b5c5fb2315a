/*
 * Drives one selectable point on the campaign map. Awake spawns the visual prefab as a child;
 * Initialize stores the avatar and the click handlers and works out the scenario number; Start
 * then points the visual's button messages at the private click callbacks and fills in the stars
 * and level labels. Initialize needs to run before Start, which reads the avatar and index it
 * sets. Setting PointState shows the matching visual, the collider and the trail of line points.
 * AnimateToPoint reveals that trail piece by piece and ends by selecting the point.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This component describes a single selectable point on the campaign map.  The prefab describing a map point is
/// added to the list in the CampaignMap component.  This component will interact with the prefab.
/// </summary>
public class CampaignMapPoint : MonoBehaviour
{
    public CampaignScenario Scenario { get { return m_scenario; } }

    [SerializeField] CampaignScenario m_scenario;
    [SerializeField] CampaignMapPointVisual m_mapPointVisualPrefab;

    CampaignMapPointVisual m_mapPointVisual;
    AvatarDefinition m_avatarDefinition;
    Action<CampaignScenario> m_onClick;
    Action<CampaignScenario> m_onDoubleClick;
    /// <summary>
    /// Highlighted and NotHighlighted each show only their matching visual object. Inactive hides
    /// both, disables the collider and hides the line points.
    /// </summary>
    public enum MapPointState
    {
        Highlighted,
        NotHighlighted,
        Inactive
    }

    public MapPointState PointState
    {
        // The new state takes effect at once. Missing visual parts and null line entries are
        // skipped, so in that case the state is only recorded.
        set
        {
            m_state = value;

            if (null != m_mapPointVisual)
            {
                if (null != m_mapPointVisual.HighlightedObject)
                {
                    m_mapPointVisual.HighlightedObject.SetActive(m_state == MapPointState.Highlighted);
                }

                if (null != m_mapPointVisual.NotHighlightedObject)
                {
                    m_mapPointVisual.NotHighlightedObject.SetActive(m_state == MapPointState.NotHighlighted);
                }

                if (null != m_mapPointVisual.collider)
                {
                    m_mapPointVisual.collider.enabled = m_state != MapPointState.Inactive;
                }
            }

            for (int i = 0; i < m_linePoints.Length; ++i)
            {
                if (null != m_linePoints[i])
                {
                    m_linePoints[i].SetActive(m_state != MapPointState.Inactive);
                }
            }
        }
        get
        {
            return m_state;
        }
    }

    [SerializeField]
    GameObject[] m_linePoints = new GameObject[0];

    MapPointState m_state = MapPointState.NotHighlighted;
    /// <summary>
    /// One-based position of this point's scenario in the avatar's scenario list, shown on the
    /// level labels; for example, the entry at index 2 shows 3. It stays 0 until Initialize runs.
    /// </summary>
    int m_CampaignIndex = 0;

    private void Awake()
    {
        m_mapPointVisual = NGUITools.AddChild(base.gameObject, m_mapPointVisualPrefab.gameObject).GetComponent<CampaignMapPointVisual>();
    }

    private void Start()
    {
        // The visual adds both UIButtonMessage components in its own Awake. That runs when the
        // visual is spawned in this component's Awake, so the components exist by now.
        UIButtonMessage singleClickBtnMessage = m_mapPointVisual.SingleClickButtonMessage;
        singleClickBtnMessage.target = base.gameObject;
        singleClickBtnMessage.functionName = "OnClickCallback";
        singleClickBtnMessage.trigger = UIButtonMessage.Trigger.OnClick;

        UIButtonMessage dbClickBtnMessage = m_mapPointVisual.DoubleClickButtonMessage;
        dbClickBtnMessage.target = base.gameObject;
        dbClickBtnMessage.functionName = "OnDoubleClickCallback";
        dbClickBtnMessage.trigger = UIButtonMessage.Trigger.OnDoubleClick;

        foreach (CampaignStars stars in m_mapPointVisual.Stars)
        {
            // Every star widget shows the same count, read from the profile backend for this
            // avatar and scenario, which is why Initialize must already have stored the avatar.
            stars.SetNumFilledStars(GameSession.Profile.Backend.GetSinglePlayerStarsForScenario(m_avatarDefinition, m_scenario));
        }

        foreach (var level in m_mapPointVisual.LevelLabels)
        {
            level.text = m_CampaignIndex.ToString();
        }
    }

    private void OnClickCallback()
    {
        if (null != m_onClick)
        {
            m_onClick(m_scenario);
        }
    }

    private void OnDoubleClickCallback()
    {
        if (null != m_onDoubleClick)
        {
            m_onDoubleClick(m_scenario);
        }
    }

    public void Initialize(AvatarDefinition avatarDefinition, Action<CampaignScenario> onClick, Action<CampaignScenario> onDoubleClick)
    {
        m_avatarDefinition = avatarDefinition;
        m_onClick = onClick;
        m_onDoubleClick = onDoubleClick;
        m_CampaignIndex = m_avatarDefinition.SinglePlayerScenarioFiles.IndexOf(m_scenario) + 1;
    }

    public IEnumerator AnimateToPoint()
    {
        // Going Inactive first hides the point, its collider and its line points, so the reveal
        // below starts from an empty map.
        PointState = MapPointState.Inactive;

        // Waits one frame at a time while a splash screen is present, and then a further second,
        // so the animation is not hidden behind it.
        while (UI.GetSplashScreen() != null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < m_linePoints.Length; ++i)
        {
            if (null != m_linePoints[i])
            {
                m_linePoints[i].SetActive(false);
            }
        }

        // Non-null line points appear in order, each with the line sound and a 0.2 second pause;
        // null entries add no delay. For example, five line points take one second.
        for (int i = 0; i < m_linePoints.Length; ++i)
        {
            if (null != m_linePoints[i])
            {
                m_linePoints[i].SetActive(true);

                // Play sound on line point activation.
                if (m_mapPointVisual != null)
                {
                    Util.PlaySound(m_mapPointVisual.LineAudioClip);
                }

                yield return new WaitForSeconds(0.2f);
            }
        }

        // Play sound on map point appearance. 
        if (m_mapPointVisual != null)
        {
            Util.PlaySound(m_mapPointVisual.AppearAudioClip);
        }

        // NotHighlighted brings back the collider and line points, and the click handler then runs
        // as if the user had picked this point.
        PointState = MapPointState.NotHighlighted;
        OnClickCallback();
    }
}
