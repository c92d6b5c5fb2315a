using UnityEngine;

/// <summary>
/// Enabling this script on a scroll view item will limit the dragging to a particular scroll view, with an optional threshold before starting.
/// This is useful if you have vertical, horizontal, and wrapping scroll views all inside one overall scroll view for the page.
/// The main reason for doing this is to prevent all sorts of unnecessary recalculations for the scroll view to figure out whether it's being
/// dragged along its primary axis or another, and simply explicitly handle it in that case.
/// </summary>
public class DragPanelLimiter : MonoBehaviour
{
    // m_DragThreshold: x and y represent the minimum amount of pixels the drag has to exceed
    // on both axes before it is passed on to the Drag Panel.
    public Vector2 m_DragThreshold;

    private bool m_DragEnabled;
    private Vector2 m_DragDelta;

    private UIDraggablePanel m_DraggablePanel;

    private void Start()
    {
        m_DraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }

    /// <summary>
    /// Every press or release resets the accumulated delta, so the threshold test starts over for
    /// each new touch.
    /// </summary>
    private void OnPress(bool pressed)
    { 
        m_DragDelta = Vector2.zero;
        m_DragEnabled = false;

        if (enabled && NGUITools.GetActive(gameObject) && m_DraggablePanel != null)
        {
            m_DraggablePanel.Press(pressed);
        }
    }

    /// <summary>
    /// Drags are held back until the summed delta exceeds the threshold on both axes at once, so a
    /// purely vertical or purely horizontal drag never reaches the panel. The delta that first
    /// crosses the threshold is only counted and is not forwarded.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        // If drag direction has not been tested yet, run check
        if (!m_DragEnabled)
        {
            m_DragDelta += delta;

            // If thresholds exceeded, the drag is valid and following drags are passed on
            m_DragEnabled = ( Mathf.Abs( m_DragDelta.x ) > m_DragThreshold.x
                && Mathf.Abs( m_DragDelta.y ) > m_DragThreshold.y );
        }


        else if (enabled && NGUITools.GetActive(gameObject) && m_DraggablePanel != null)
        {
            m_DraggablePanel.Drag();
        }
    }
    private void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && m_DraggablePanel != null)
        {
            m_DraggablePanel.Scroll(delta);
        }
    }
}
