/*
 * Keeps a pooled UI indicator aligned over the blocker on the tile beneath this object. Awake
 * creates the indicator hidden, pool callbacks show or hide it, and OnDestroy removes it. Each
 * LateUpdate projects the target's position into the UI camera, turns the indicator toward that
 * camera and pulses its scale.
 */
using UnityEngine;

public class TargetIndicator : MonoBehaviour
{
    private const float offset = 0.35f;
    private BaseEntity m_target;

    protected GameObject m_indicator;
    [SerializeField] private GameObject m_indicatorPrefab;

    [SerializeField] private float m_scaleIncrease = 0.45f;
    
    protected virtual void Awake()
    {
        m_indicator = Singleton<UIManager>.Instance.CreateIndicator( m_indicatorPrefab );
        m_indicator.SetActive( false );
    }

    void OnPooledInstantiate()
    {
        // Clearing the target makes the next LateUpdate look it up again for the new pooled
        // position.
        m_target = null;
        m_indicator.SetActive(true);
    }

    void OnPooledDestroy()
    {
        m_indicator.SetActive(false);
    }

    void LateUpdate()
    {
        if (m_target == null)
        {

			// The target is found lazily as the static blocker of the tile under this transform.
			// It is retried every frame while it stays null.
			m_target = Singleton<HexWorld>.Instance.TileFromFieldCoord(transform.position).StaticBlocker;
        }

        if (m_indicator != null && m_target != null)
        {
            // Converts the target's world position to viewport coordinates in the main camera,
            // then back into world space for the UI camera.
            m_indicator.transform.position = Singleton<UIManager>.Instance.UICamPerspective.ViewportToWorldPoint
            (Camera.main.WorldToViewportPoint(m_target.GetVisualPosition()));
            
            m_indicator.transform.rotation = Quaternion.LookRotation
            (Singleton<UIManager>.Instance.UICamPerspective.transform.position - m_indicator.transform.position, Vector3.up);

            float pulse = Mathf.Sin(Time.timeSinceLevelLoad * 4);
            // With m_scaleIncrease at 0.45, the X and Y scale swing between 1.225 and 1.675 as the
            // sine of four times the elapsed seconds runs from -1 to 1.
            m_indicator.transform.localScale = new Vector3(1 + m_scaleIncrease + pulse * m_scaleIncrease * 0.5f, 1 + m_scaleIncrease + pulse * m_scaleIncrease * 0.5f, 1);

        }
    }

    void OnDestroy()
    {
        GameObject.Destroy(m_indicator);
    }
}
