/*
 * Lays out entries as a horizontally scrolling carousel: AddChild instantiates entries under an
 * NGUI grid and tracks them in order, CenterOnChild scrolls the draggable panel and then lets the
 * center-on-child component snap, and Update mirrors the centered entry onto optional pips each
 * frame. Spacers from AddHorizontalBuffers sit under the panel, not the grid, and are tracked
 * separately so DisposeAsync can remove both sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Carousel : MonoBehaviour
{
    [SerializeField] private UIGrid m_grid = null;
    [SerializeField] private UICenterOnChild m_centerOnChild = null;
    [SerializeField] private UIDraggablePanel m_draggablePanel = null;
    [SerializeField] private UISprite m_dummyPrefab = null;
    [SerializeField] private MetroPips m_metroPips = null;

    /// <summary>
    /// Entries in insertion order; an entry's index here drives both its scroll offset and its pip
    /// number.
    /// </summary>
    private List<GameObject> m_children = new List<GameObject>();
    private List<GameObject> m_buffers = new List<GameObject>();

    public IEnumerable<GameObject> Children { get { return m_children; } }

    public T AddChild<T>( T prefab, bool repositionNow ) where T : Component
    {
        return AddChild<T>( prefab.gameObject, repositionNow );
    }

    public T AddChild<T>( GameObject prefab, bool repositionNow ) where T : Component
    {
        var containerObject = NGUITools.AddChild( m_grid.gameObject, prefab ) as GameObject;
        // Names are zero-padded from the count before adding, so the third entry becomes "Obj -
        // 002".
        containerObject.name = string.Format( "Obj - {0:D3}", m_children.Count );
        m_children.Add( containerObject );

        var visual = containerObject.GetComponent<T>();

        if( repositionNow ) Reposition();

        return visual;

    }

    public void Reposition()
    {
        m_grid.Reposition();
    }

    public IEnumerator DisposeAsync()
    {
        foreach( var child in m_children )
        {
            // Detaching first matters because Destroy only takes effect later in the frame, and
            // the grid reposition below would otherwise still lay out the dying entries.
            child.transform.parent = null;
            Destroy( child );
        }
        m_children.Clear();

        foreach( var buffer in m_buffers )
        {
            buffer.transform.parent = null;
            Destroy( buffer );
        }
        m_buffers.Clear();

        m_draggablePanel.ResetPosition();

        Reposition();

        yield return new WaitForEndOfFrame();
    }

    public T GetCenterChild<T>() where T : Component
    {
        var centerObject = m_centerOnChild.centeredObject;
        if( centerObject != null ) return centerObject.GetComponent<T>();
        return null;
    }

    public void CenterOnFirst()
    {
        if( m_children.Any() )
            CenterOnChild( m_children.First() );
    }

    public void CenterOnChild( GameObject child )
    {
        // Moves the panel so its x lands at minus index times cell width: for the entry at index 2
        // with 100-wide cells the panel ends at -200, whatever its current position.
        m_draggablePanel.MoveRelative( Vector3.left * m_children.IndexOf( child ) * m_grid.cellWidth - m_draggablePanel.transform.localPosition );
        this.Invoke( "CenterAtEndOfFrame", 0f );
    }

    void CenterAtEndOfFrame()
    {
        m_centerOnChild.Recenter();
    }

    public void SetNumPips( int num )
    {
        if( m_metroPips != null ) m_metroPips.SetPips( num );
    }

    private void Update()
    {
        var centeredObject = m_centerOnChild.centeredObject;
        int centeredIndex = m_children.IndexOf( centeredObject );
        // An entry that is not found, or an empty list, clamps to index 0, so the first pip
        // lights.
        centeredIndex = Mathf.Clamp( centeredIndex, 0, m_children.Count - 1 );

        if( m_metroPips != null ) m_metroPips.SetActivePip( centeredIndex + 1 );
    }

    public void AddHorizontalBuffers( float sizeModifier )
    {
        // Left spacer sits one scaled cell before the grid and the right one after its last cell:
        // with grid x 0, width 100, five grid children and modifier 0.5 they land at -50 and 450,
        // each scaled 50 wide.
        var xPositions = new float[]
        {
            m_grid.transform.localPosition.x - m_grid.cellWidth * sizeModifier,
            m_grid.transform.localPosition.x + (m_grid.cellWidth * (m_grid.transform.childCount - 1)) + (m_grid.cellWidth * sizeModifier)
        };

        foreach( var xPos in xPositions )
        {
            var dummyObject = NGUITools.AddChild( m_draggablePanel.gameObject, m_dummyPrefab.gameObject ) as GameObject;
            dummyObject.transform.localPosition = new Vector3( xPos, 0, 0 );
            dummyObject.transform.localScale = new Vector3( m_grid.cellWidth * sizeModifier, 1, 1 );

            m_buffers.Add( dummyObject );
        }
    }
}
