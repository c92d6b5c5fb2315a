/*
 * Turns NGUI input events from the game camera into game input. The raw callbacks (OnPress,
 * OnClick, OnDoubleClick, OnDrag) only record flags and touch IDs. LateUpdate turns those flags
 * into drag begin, update and end calls and into tap or double-tap calls to one registered handler
 * each, then clears the per-frame flags. A press seen from any other camera marks the UI as
 * receiving input, and game processing in LateUpdate pauses until that press is released or a drag
 * starts on the input camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHandler : Singleton<InputHandler>
{
    public delegate void DragDelegate(Vector2 fingerPosition);
    public delegate void OnDragStateChangedDelegate();

    /// <summary>
    /// Camera to use for all input handling and reading
    /// </summary>
    [SerializeField]
    private Camera m_inputCamera;

    public OnDragStateChangedDelegate BeginDrag;
    public OnDragStateChangedDelegate EndDrag;
    public DragDelegate UpdateDrag;

    private GameState.HandleTapDelegate m_handleTapEvent;
    private GameState.HandleDoubleTapDelegate m_handleDoubleTapEvent;
    private GameState.HandleAvatarDoubletapDelegate m_handleAvatarDoubleTap;

    // State storing the adjusted input state
    private bool m_clicked;
    private bool m_doubleClickDetected;
    private bool m_wasPressed;
    private bool m_pressedState;
    private bool m_isDragging;

    private ISelectable m_previouslyTappedSelectable;
    private BaseTile m_previouslyTappedTile;

    /// <summary>
    /// IDs of touches currently down on the input camera. Drags are tracked only while exactly one
    /// is present.
    /// </summary>
    private HashSet<int> m_knownTouches = new HashSet<int>();
    private bool m_uiRecievingInput;

    public void Awake()
    {
        InitializeSingletonInstance(this);
        // Sends NGUI's generic events to this object, which is how the On* callbacks below get
        // called.
        UICamera.genericEventHandler = gameObject;
    }

    /// <summary>
    /// Click event callback
    /// </summary>
    public void OnClick()
    {
        if (UICamera.currentCamera == m_inputCamera)
        {
            m_clicked = true;
        }
    }

    public void OnDoubleClick()
    {
        if (UICamera.currentCamera == m_inputCamera)
        {
            m_doubleClickDetected = true;
        }
    }

    /// <summary>
    /// Press event callback
    /// </summary>
    /// <param name="pressed">Bool indicating whether the down or up of the press occurred</param>
    public void OnPress(bool pressed)
    {

        if (UICamera.currentCamera == m_inputCamera)
        {
            // m_wasPressed fires only when the touch count moves onto or off exactly one. 0→1 or
            // 2→1 gives a press with state true, and 1→0 or 1→2 gives one with state false. Moves
            // such as 2→3 are ignored.
            var oldTouchCount = m_knownTouches.Count;

            if (pressed)
            {
                m_knownTouches.Add(UICamera.currentTouchID);
            }
            else
            {
                m_knownTouches.Remove(UICamera.currentTouchID);
            }

            if (m_knownTouches.Count == 1)
            {
                m_wasPressed = true;
                m_pressedState = true;
            }
            else if (oldTouchCount == 1)
            {
                m_wasPressed = true;
                m_pressedState = false;
            }
        }
        else
        {
            // Presses on other cameras are treated as UI input: a press suspends game processing
            // and its release allows it again.
            m_uiRecievingInput = pressed;
        }
    }


    /// <summary>
    /// Drag event callback
    /// </summary>
    /// <param name="dragDelta">
    /// Vector2 representing the delta of the drag that occurred
    /// </param>
    public void OnDrag(Vector2 dragDelta)
    {
        if (UICamera.currentCamera == m_inputCamera)
        {
            if (m_knownTouches.Count == 1)
            {
                // Dragging with one finger also clears the UI flag, so game dragging can take over
                // from a press that began elsewhere.
                m_isDragging = true;
                m_uiRecievingInput = false;
            }
        }
    }

    /// <summary>
    /// Implements the main game specific input processing
    /// </summary>
    private void LateUpdate()
    {
        if (!m_uiRecievingInput)
        {
            // Handle drag begin and drag state
            if (m_wasPressed)
            {
                if (m_pressedState)
                {
                    // A pressed state of true means a single touch just became active, either a
                    // new finger or one finger left after a second was lifted, so a drag begins.
                    BeginDrag.Invoke();
                }
                else if (m_isDragging)
                {
                    m_isDragging = false;
                    m_clicked = false;
                    m_doubleClickDetected = false;
                    // Ending the drag also drops any click flags from the same frame, so releasing
                    // a drag does not count as a tap.
                    EndDrag.Invoke();
                    
                    // A second finger landing ends the single-finger drag and starts a new one
                    // straight away.
                    if(m_knownTouches.Count > 1)
                    {
                        BeginDrag.Invoke();
                    }
                }
            }

            if (m_isDragging && m_knownTouches.Count == 1)
            {
                // cancel the clicked input
                m_clicked = false;
                m_doubleClickDetected = false;
                UpdateDrag.Invoke(UICamera.lastTouchPosition);
            }

            // OnClick handlers
            if (m_clicked || m_doubleClickDetected)
            {
                // Both lookups use the last touch position, so a tap can carry a tile, a
                // selectable, both, or neither.
                Collider colliderAtTap = GetColliderFromScreenPoint(UICamera.lastTouchPosition);
                BaseTile tappedTile = GetTileFromTapPosition(UICamera.lastTouchPosition);
                ISelectable tappedSelectable = null;
                if (colliderAtTap != null)
                {
                    tappedSelectable = colliderAtTap.gameObject.GetInterfaceAsComponent<ISelectable>();
                }

                bool handledDoubleTap = false;
                if (m_doubleClickDetected)
                {
                    // A double click counts as a double tap only when the selectable or the tile
                    // matches the previous tap. Two taps that both hit no selectable also match,
                    // because both values are null. Otherwise the event is handled as a single
                    // tap.
                    if (m_previouslyTappedSelectable == tappedSelectable || m_previouslyTappedTile == tappedTile)
                    {
                        if (m_handleDoubleTapEvent != null)
                        {
                            m_handleDoubleTapEvent(tappedTile, tappedSelectable);
                        }
                        handledDoubleTap = true;
                    }
                }

                if (!handledDoubleTap && m_handleTapEvent != null)
                {
                    m_handleTapEvent(tappedTile, tappedSelectable);
                }

                // The previous tap is recorded after every tap or double tap, and becomes the
                // reference for the next double-click check.
                m_previouslyTappedTile = tappedTile;
                m_previouslyTappedSelectable = tappedSelectable;
            }
            
        }

        // clear state for next frame
        m_clicked = false;
        m_doubleClickDetected = false;
        m_wasPressed = false;
    }

    /// <summary>
    /// Gets the tile underneath the touch input point
    /// </summary>
    /// <returns>Tile under the point touched, or null</returns>
    private BaseTile GetTileFromTapPosition(Vector3 tapPosition)
    {
        Vector3 selectedCoord;
        if (tapPosition.FieldCoordFromScreenCoord(out selectedCoord))
        {
            return Singleton<HexWorld>.Instance.TileFromFieldCoord(selectedCoord);
        }

        return null;
    }

    /// <summary>
    /// Detects the collider at the given point
    /// </summary>
    /// <param name="screenPoint">
    /// Point on the screen for which to cast a ray
    /// </param>
    /// <returns>Collider object if the ray hit something</returns>
    private Collider GetColliderFromScreenPoint(Vector2 screenPoint, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        
        Ray ray = camera.ScreenPointToRay(screenPoint);
        RaycastHit hit;
        return Physics.Raycast(ray, out hit) ? hit.collider : null;
    }

    public void CancelSelection()
    {
        Singleton<GameManager>.Instance.Selected = null;
    }

    /// <summary>
    /// Each Register method replaces the stored delegate; only one handler of each kind is kept.
    /// </summary>
    public void RegisterTapHandler(GameState.HandleTapDelegate handler)
    {
        m_handleTapEvent = handler;
    }

    public void RegisterDoubleTapHandler(GameState.HandleDoubleTapDelegate handler)
    {
        m_handleDoubleTapEvent = handler;
    }

    public void RegisterAvatarDoubleTapHandler(GameState.HandleAvatarDoubletapDelegate handler)
    {
        m_handleAvatarDoubleTap = handler;
    }

    /// <summary>
    /// Card taps carry no tile, so HumanTurn.HandleTap treats them as a selection toggle on the
    /// card.
    /// </summary>
    public void OnCardTap(Card card)
    {
        if (m_handleTapEvent != null)
        {
            m_handleTapEvent(null, card);
        }
    }

    public void OnCardDoubleTap(Card card)
    {
        if (m_handleDoubleTapEvent != null)
        {
            m_handleDoubleTapEvent(null, card);
        }
    }

    public void OnAvatarDoubleTap(BackendPlayer player)
    {
        if(m_handleAvatarDoubleTap != null)
        {
            m_handleAvatarDoubleTap(player);
        }
    }
}
