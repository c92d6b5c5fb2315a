/*
 * A coroutine that starts in OnEnable toggles this object's Renderer. Until a UIDraggablePanel is
 * found among the parents, it searches every 0.3 seconds. After that, every frame it tests whether
 * this object's screen position lies inside that panel's clip rectangle, also in screen space.
 */
using System.Collections;
using UnityEngine;

// Disables Particles when their are no longer inside the UIDraggablePanel's clipRange
public class ParticleVisibleOnlyWhenNotClipped : MonoBehaviour
{
    private UIDraggablePanel m_dragPanel;
    private Camera m_UICamera;
    /// <summary>
    /// Holds the clip range from the last check. x and y are the centre offset, z and w are the
    /// full width and height.
    /// </summary>
    private Vector4 clipRange = Vector4.zero;

    private IEnumerator ShowHideCoroutine()
    {
        while (this.enabled)
        {
            if(m_dragPanel != null)
            {
                Vector3 screenPoint = UI.WorldToScreen(m_UICamera, transform.position);
                clipRange = m_dragPanel.GetComponent<UIPanel>().clipRange;
                // Worked example: the panel is at screen (100, 200) and clipRange is (0, 0, 400,
                // 300). That gives a top-left corner of (-100, 350) and a bottom-right corner of
                // (300, 50). Screen y grows upward here.
                Vector3 topLeftPoint = UI.WorldToScreen(m_UICamera, m_dragPanel.transform.position) + new Vector3(clipRange.x, clipRange.y, 0) + new Vector3(-clipRange.z / 2.0f, clipRange.w / 2.0f, 0);
                Vector3 bottomRightPoint = UI.WorldToScreen(m_UICamera, m_dragPanel.transform.position) + new Vector3(clipRange.x, clipRange.y, 0) + new Vector3(clipRange.z / 2.0f, -clipRange.w / 2.0f, 0);

                // Any point left of, right of, above or below the rectangle hides the renderer. A
                // point exactly on an edge stays visible.
                if (screenPoint.x < topLeftPoint.x ||
                    screenPoint.x > bottomRightPoint.x ||
                    screenPoint.y > topLeftPoint.y ||
                    screenPoint.y < bottomRightPoint.y)
                {
                    gameObject.GetComponent<Renderer>().enabled = false;
                }
                else
                {
                    gameObject.GetComponent<Renderer>().enabled = true;
                }
                yield return new WaitForEndOfFrame();
            }
            else
            {
                m_dragPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
                yield return new WaitForSeconds(0.3f);
            }
        }        
    }

    public void OnEnable()
    {
        m_UICamera = NGUITools.FindCameraForLayer(gameObject.layer);
        // The coroutine is started by name so that StopCoroutine(string) can end a previous
        // instance first. This leaves only one loop running after the component is enabled again.
        // The loop also ends once enabled becomes false.
        StopCoroutine("ShowHideCoroutine");
        StartCoroutine("ShowHideCoroutine");
    }
}
