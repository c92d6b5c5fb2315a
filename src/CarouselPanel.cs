/*
 * Presents a list panel as an NGUI carousel: entries are parented under the carousel's transform
 * and kept in its Children list, and lookups find a ListVisual by searching each entry's
 * hierarchy. Pressing a non-centered visual scrolls it to the center first, instantly or with a
 * spring, and then presses it; the centered visual drives a row of pip nodes that is rebuilt on
 * every update, white for the centered entry and gray for the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarouselPanel : ListPanel
{
    [SerializeField] protected UIDraggablePanel m_ScrollPanel;
    [SerializeField] protected UICarousel m_Carousel;

    [SerializeField] protected GameObject m_FocusNodesAnchor;
    [SerializeField] protected GameObject m_FocusNode;
    [SerializeField] protected float m_ClickFocusStrength = 10.0f;

    float m_FocusNodeSpacing = 16.0f;

    Color m_Gray = new Color( .55f, .38f, .23f );

    protected MonoBehaviour m_CenteredVisual;

    List<GameObject> m_FocusNodes = new List<GameObject>();

    public GameObject CenterObject { get { return m_Carousel.centeredObject; } }

    public override void AddVisualToList<T>( GameObject go )
    {
        // The visual is first attached under the panel with a reset transform and layer, then
        // moved under the carousel and placed at zero so the carousel's Reposition lays it out.
        Transform t = go.transform;
        t.parent = this.gameObject.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = this.gameObject.layer;

        go.transform.parent = m_Carousel.gameObject.transform;
        NGUITools.SetLayer( go, this.gameObject.layer );

        go.transform.localPosition = Vector3.zero;

        m_Carousel.Children.Add( go.transform );

        m_Carousel.Reposition();
    }

    public override void ClearList()
    {
        // Game objects are copied out first so destruction cannot disturb the list being walked;
        // the list is cleared afterwards to drop the destroyed entries.
        GameObject[] goCache = new GameObject[m_Carousel.Children.Count];
        for( int i = 0; i < goCache.Length; i++ )
        {
            goCache[i] = m_Carousel.Children[i].gameObject;
        }

        for( int i = 0; i < goCache.Length; i++ )
        {
            GameObject.DestroyImmediate( goCache[i] );
        }

        m_Carousel.Children.Clear();
    }

    public override ListVisual<T> GetVisual<T>( T itemData )
    {
        ListVisual<T> visual = null;

        foreach( Transform t in m_Carousel.Children )
        {
            visual = t.GetComponentInChildren<ListVisual<T>>();

            // Returns the first entry whose visual holds an item equal by == to the one given, or
            // null after all entries are checked.
            if( visual != null && visual.ItemData == itemData ) 
            {
                return visual;
            }
        }

        return null;
    }

    public override void RemoveVisualFromList<T>( T itemData )
    {
        ListVisual<T> visual = this.GetVisual<T>( itemData );

        if( visual != null )
        {
            visual.gameObject.transform.parent = null;
            m_Carousel.Children.Remove( visual.gameObject.transform );
            GameObject.DestroyImmediate( visual.gameObject );
            m_Carousel.Reposition();
        }
    }

    public override void ApplyToList<T>( Action<ListVisual<T>> action )
    {
        ListVisual<T> visual = null;
        foreach( Transform t in m_Carousel.Children )
        {
            visual = t.GetComponentInChildren<ListVisual<T>>();
            // The action is also called with null for entries that hold no visual of this type.
            action.Invoke( visual );
        }
    }

    public virtual void UpdateVisuals()
    {
        if( m_FocusNodesAnchor != null && m_FocusNode != null )
        {
            UpdateFocusNodes();
        }
    }

    public virtual void UpdateFocusNodes()
    {
        // The pips of the last update are replaced, one pip for each entry.
        foreach( var node in m_FocusNodes )
        {
            GameObject.Destroy( node );
        }
        m_FocusNodes.Clear();

        for( int i = 0; i < m_Carousel.Children.Count; ++i )
        {
            var go = GameObject.Instantiate( m_FocusNode );
            m_FocusNodes.Add( go );

            UISprite uiSprite = go.GetComponent<UISprite>();
            uiSprite.color = ( m_CenteredVisual != null && ( m_CenteredVisual.transform.parent == m_Carousel.Children[i] )) ? Color.white : m_Gray;

            Transform t = go.transform;
            t.parent = this.gameObject.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = m_FocusNode.transform.localScale;
            go.layer = this.gameObject.layer;

            go.transform.parent = m_FocusNodesAnchor.transform;
            NGUITools.SetLayer( go, this.gameObject.layer );

            // Pips are centered on the anchor: with three entries and spacing 16 they sit at -16,
            // 0 and 16.
            go.transform.localPosition = Vector3.right * m_FocusNodeSpacing * ( i - (m_Carousel.Children.Count - 1) / 2.0f );
        }
    }

    // Carousel event handler
    public virtual void RecenteredEventHandler<T>( GameObject recenteredObject ) where T : class
    {
        if( recenteredObject != null )
        {
            var visual = recenteredObject.GetComponentInChildren<ListVisual<T>>();

            if( visual != null )
            {
                Debug.LogWarning( "RecenteredEventHandler: PISAAC?" );
                m_CenteredVisual = visual;
                UpdateVisuals();
            }
        }
    }

    public override void OnVisualPressed<T>( ListVisual<T> visual )
    {
        // Pressing an off-center visual centers it and passes PressVisual as the callback, which
        // CenterVisual calls right after starting the move rather than when the move ends.
        if( visual != m_CenteredVisual as ListVisual<T> )
        {
            CenterVisual( visual, PressVisual<T> );
        }
        else
        {
            PressVisual( visual );
        }
    }

    public virtual void PressVisual<T>( ListVisual<T> visual ) where T : class
    {
    }

    public virtual void CenterVisual<T>( ListVisual<T> visual, Action<ListVisual<T>> callback = null, bool immediate = false ) where T : class
    {
        var itemWidth = m_Carousel.ItemWidth;
        
        // Offset in entries from the current center to the target, counted through each visual's
        // parent transform; zero when nothing is centered yet.
        var indexDelta = ( null != m_CenteredVisual ) ? m_Carousel.Children.IndexOf( m_CenteredVisual.transform.parent ) - m_Carousel.Children.IndexOf( visual.transform.parent ) : 0;

        // Equals indexDelta times the item width: centered at index 1 and pressing index 3 with
        // width 100 gives -200, moving the panel 200 to the left.
        var xDistance = Math.Abs( indexDelta ) * Math.Sign( indexDelta ) * itemWidth;

        // Assigned before UpdateVisuals so the new target's pip is drawn white.
        m_CenteredVisual = visual;
        
        if( immediate )
        {
            m_ScrollPanel.MoveRelative( -Vector3.left * xDistance );
            m_Carousel.Recenter();
        }
        else
        {
            SpringPanel.Begin( m_ScrollPanel.gameObject, m_ScrollPanel.transform.localPosition - Vector3.left * xDistance, m_ClickFocusStrength );
        }
        
        UpdateVisuals();

        if( null != callback )
        {
            callback( visual );
        }
    }

    public virtual bool InitCenter( Predicate<Transform> match )
    {
        Transform t = m_Carousel.Children.Find( match );
        if( t == null )
        {
            Debug.Log( "Not found? => " + match );
            return false;
        }

        // The goal x is half the bounds' x extent minus the entry's local x; the panel is then
        // moved by the difference from its current x.
        float panelwidth = m_ScrollPanel.bounds.extents.x / 2.0f;
        float goalXPosition = panelwidth - t.localPosition.x;

        float currentXPosition = m_ScrollPanel.transform.localPosition.x;

        float delta = goalXPosition - currentXPosition;

        // Spring motion is stopped first so it cannot pull the panel away from the jump.
        m_ScrollPanel.DisableSpring();

        m_ScrollPanel.MoveRelative( Vector3.right * delta );

        m_Carousel.Recenter();

        return true;
    }
}
