/*
 * Keeps a UI marker over a target tile. Initialize spawns the marker under the pointer camera.
 * Each LateUpdate maps the tile's visual position through the main camera's viewport into the
 * pointer camera's world space. The marker is shown and hidden with this component and destroyed
 * with it.
 */
using UnityEngine;

public class TutorialTargetIndicator : MonoBehaviour
{
    [SerializeField]private GameObject m_indicatorPrefab;
    private GameObject m_indicatorInstance;
    private BaseTile m_targetTile;
    private Camera m_pointerCamera;

    public void Initialize(BaseTile targetTile, Camera pointerCamera)
    {
        m_targetTile = targetTile;
        m_pointerCamera = pointerCamera;
        m_indicatorInstance = NGUITools.AddChild(pointerCamera.gameObject, m_indicatorPrefab);
    }

    void LateUpdate()
    {
        if (m_indicatorInstance != null)
        {
            // Uses the static blocker's visual position when the tile has one, otherwise this
            // object's own position.
            Vector3 tilePos = m_targetTile.StaticBlocker != null ? m_targetTile.StaticBlocker.GetVisualPosition() : transform.position;
            m_indicatorInstance.transform.position = m_pointerCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(tilePos));

            // keep on orthogonal surface
            Vector3 localPos = m_indicatorInstance.transform.localPosition;
            // The viewport point's z is a distance from the main camera, which would move the
            // marker off its parent's plane; zeroing the local z puts it back.
            localPos.z = 0;
            m_indicatorInstance.transform.localPosition = localPos;
        }
    }

    void OnEnable()
    {
        if (m_indicatorInstance != null)
        {
            m_indicatorInstance.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (m_indicatorInstance != null)
        {
            m_indicatorInstance.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (m_indicatorInstance != null)
        {
            Destroy(m_indicatorInstance);
        }
    }
}
