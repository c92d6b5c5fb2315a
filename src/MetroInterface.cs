/*
 * Lays store tiles out on a horizontally paged grid three columns wide and two rows tall, with
 * page pips and left and right arrows. Initialize must run first: it stores the click callbacks
 * and the interface size that every spacing and tile-size property scales from, and it sets up the
 * drag collider, clip area and arrows. Tiles are then added either at a backend-given grid
 * position or at the first free cell, and each addition can raise m_rightmostElement.
 * SetReadyToMove comes last and builds the pips and drag bounds from that rightmost column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Store view layout containers
public class MetroInterface : MonoBehaviour
{
    [SerializeField]
    MetroElement MetroElementPrefab;

    [SerializeField]
    MetroPips MetroPipsPrefab;

    /// <summary>
    /// Grid columns are one-based and run across all pages, so column 4 is the first column of page
    /// 2.
    /// </summary>
    const int PAGE_WIDTH_ELEMENTS = 3;
    const int PAGE_HEIGHT_ELEMENTS = 2;

    /// <summary>
    /// All spacing and size constants are fractions of the interface width or height, e.g. a
    /// 1000-wide interface gives tiles 248 wide.
    /// </summary>
    const float OUTER_SPACER_HEIGHT = 0.135f;
    const float OUTER_SPACER_WIDTH = 0.093f;

    const float INNER_SPACER_HEIGHT = 0.008f;
    const float INNER_SPACER_WIDTH = 0.035f;

    const float ELEMENT_WIDTH = 0.248f;
    const float ELEMENT_HEIGHT = 0.360f;

    [SerializeField]
    UIDraggablePanel m_dragPanel;

    [SerializeField]
    UIDragPanelContents m_dragBox;

    [SerializeField]
    UIDraggablePanelGoodBounds m_dragPanelGoodBounds;

    [SerializeField]
    UISprite m_leftArrow;

    [SerializeField]
    UISprite m_rightArrow;

    MetroPips m_pips;

    List<MetroElement> m_elements = new List<MetroElement>();
    /// <summary>
    /// Starts at 1 so there is at least one page.
    /// </summary>
    int m_rightmostElement = 1;

    Action<string> m_pageRequestCallback;
    Action<string> m_pageRequestCallback2;
    Action<int> m_pageChangedCallback;


    int m_currentPage = 1;
    int m_numPages = 1;

    float InterfaceWidth;
    float InterfaceHeight;

    public List<MetroElement> Elements { get { return m_elements; } }

#region Element sizing
    float InnerSpacerPixelWidth { get { return InterfaceWidth * INNER_SPACER_WIDTH; } }
    float InnerSpacerPixelHeight { get { return InterfaceHeight * INNER_SPACER_HEIGHT; } }

    float OuterSpacerPixelWidth { get { return InterfaceWidth * OUTER_SPACER_WIDTH; } }
    float OuterSpacerPixelHeight { get { return InterfaceHeight * OUTER_SPACER_HEIGHT; } }

    float ElementPixelWidth { get { return InterfaceWidth * ELEMENT_WIDTH; } }
    float ElementPixelHeight { get { return InterfaceHeight * ELEMENT_HEIGHT; } }
#endregion

    void UpdatePagination()
    {
        if (m_pips == null)
        {
            m_pips = NGUITools.AddChild(gameObject, MetroPipsPrefab.gameObject).GetComponent<MetroPips>();
            // The pips sit centered horizontally, one outer and one inner spacer plus two tile
            // heights down from the top.
            m_pips.transform.localPosition = new Vector3(InterfaceWidth / 2f, -(OuterSpacerPixelHeight + InnerSpacerPixelHeight + (PAGE_HEIGHT_ELEMENTS * (float)ElementPixelHeight)), 0);
        }

        // E.g. a rightmost column of 7 gives ceil(7/3) = 3 pages.
        m_numPages = Mathf.CeilToInt((float)m_rightmostElement / (float)PAGE_WIDTH_ELEMENTS);
        m_pips.SetPips(m_numPages);
        UpdatePipsAndArrows();

        // A current page beyond the new page count falls back to 1; the drag bounds report later
        // page changes through the delegate.
        m_dragPanelGoodBounds.UpdateBounds(m_numPages, m_currentPage <= m_numPages ? m_currentPage : 1, delegate(int newPage)
        {
            m_currentPage = newPage;
            UpdatePipsAndArrows();
        }, m_leftArrow, m_rightArrow);
    }

    void UpdatePipsAndArrows()
    {
        m_pips.SetActivePip(m_currentPage);

        // The right arrow shows only when a later page exists, and the left arrow only after page
        // 1.
        m_rightArrow.enabled = ((m_numPages > 1) && (m_currentPage < m_numPages));
        m_leftArrow.enabled = m_currentPage > 1;

        if (m_pageChangedCallback != null)
            m_pageChangedCallback(m_currentPage);
    }

    public void Initialize(Action<string> pageRequestCallback, Action<string> pageRequestDoubleCallback, Action<int> pageChangedCallback, int startingPage, float Width, float Height)
    {
        m_pageRequestCallback = pageRequestCallback;
        m_pageRequestCallback2 = pageRequestDoubleCallback;
        m_pageChangedCallback = pageChangedCallback;

        InterfaceWidth = Width;
        InterfaceHeight = Height;

        m_dragPanel.transform.localScale = Vector3.one;
        m_dragBox.transform.localScale = Vector3.one;

        m_dragBox.draggablePanel = m_dragPanel;
        // The drag collider extends 20 units past the interface and is centered down and right of
        // the top-left origin, like the tiles.
        Vector3 relevantSize = new Vector3(InterfaceWidth + 20, InterfaceHeight + 20, 1);
        Vector3 relevantCenter = new Vector3(InterfaceWidth / 2, -(InterfaceHeight / 2), 1);

        BoxCollider BoxCollider = m_dragBox.GetComponent<BoxCollider>(); ;
        BoxCollider.size = relevantSize;
        BoxCollider.center = relevantCenter;

        m_dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(InterfaceWidth / 2, -(InterfaceHeight / 2), InterfaceWidth, InterfaceHeight);

        // The arrows sit a third of the outer spacer in from each edge, vertically centered, and
        // stay hidden until pagination runs.
        m_leftArrow.transform.localPosition = new Vector3(OuterSpacerPixelWidth / 3, -(InterfaceHeight / 2), 1);
        m_rightArrow.transform.localPosition = new Vector3(InterfaceWidth - (OuterSpacerPixelWidth / 3), -(InterfaceHeight / 2), 1);
        m_leftArrow.enabled = false;
        m_rightArrow.enabled = false;

        m_currentPage = startingPage;
    }

    public void SetReadyToMove()
    {
        UpdatePagination();
    }

    public MetroElementPosition GetFirstFreePosition()
    {
        //assumes elements are at least of width 1
        bool[,] positions = new bool[20 * 3 + 1, 3];

        // Tiles are read from the drag panel's children rather than m_elements, so tiles placed by
        // either add method are counted.
        MetroElement[] elements = m_dragPanel.GetComponentsInChildren<MetroElement>();
        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i].Position != null)
            {
                // A tile whose column or row falls outside the grid marks nothing.
                if (elements[i].Position.x < 20 * 3 && elements[i].Position.y < 3)
                {
                    for (int j = 0; j < elements[i].ElementWidth; j++)
                    {
                        for (int k = 0; k < elements[i].ElementHeight; k++)
                        {
                            positions[elements[i].Position.x + j, elements[i].Position.y + k] = true;
                        }
                    }
                }
            }
        }


        MetroElementPosition solution = new MetroElementPosition(1, 1);

        // The search fills each page's top row left to right, then its bottom row, before moving
        // to the next page; e.g. with page 1's top row full, the probe at column 1, row 2 succeeds
        // and (1,2) is returned. When every cell is taken, (1,1) is returned.
        for (int i = 1; i < 20 + 1; i++) //Each page horizontally
        {
            for (int k = 1; k < 3; k++) //each element within page on the vertical axis
            {
                for (int j = 1; j < 3 + 1; j++) //each element within page on the horizontal axis
                {
                    if (!positions[((i - 1) * 3) + j  , k])
                    {
                        solution.x = ((i - 1) * 3) + j;
                        solution.y = k;
                        return solution;
                    }
                }
            }
        }

        return solution;
    }

    public MetroElement AddElementWithPrefab(BackendStoreElement backendStoreElement, BackendProduct product, MetroElement elementPrefab)
    {
        // Returns null when the prefab, its game object, the new instance or its MetroElement is
        // missing.
        if (elementPrefab == default(MetroElement))
        {
            return null;
        }
        
        if (elementPrefab.gameObject == default(GameObject))
        {
            return null;
        }

        var newObj = NGUITools.AddChild(m_dragPanel.gameObject, elementPrefab.gameObject);

        if (newObj == default(GameObject))
        {
            return null;
        }

        MetroElement metroElement = newObj.GetComponent<MetroElement>();

        if (metroElement == default(MetroElement))
        {
            return null;
        }

        // Only products whose id starts with card. get the double-click callback.
        var isCard = product.ProductId.ToString().StartsWith("card.");

        metroElement.InitializeWithProduct(backendStoreElement, product, m_pageRequestCallback, isCard ? m_pageRequestCallback2 : null);
        // A tile spans its cells plus the gaps between them, e.g. 2 cells wide at interface width
        // 1000: 2*248 + 1*35 = 531.
        metroElement.SetRealDimensions((metroElement.ElementWidth * ElementPixelWidth) + ((metroElement.ElementWidth - 1) * InnerSpacerPixelWidth), (metroElement.ElementHeight * ElementPixelHeight) + ((metroElement.ElementHeight - 1) * InnerSpacerPixelHeight));

        // The new tile is already a child but has no Position yet, so the free-cell search ignores
        // it.
        MetroElementPosition position = GetFirstFreePosition();
        metroElement.Position = position;

        // X adds whole interface widths per page, then the outer spacer and per-column gaps; e.g.
        // column 5 gives page (5-1)/3 = 1 and column offset (5-1)%3 = 1, so x = InterfaceWidth +
        // outer spacer + inner spacer + element width. Rows grow downward as negative y.
        metroElement.transform.localPosition = new Vector3(Mathf.FloorToInt(((position.x - 1) / PAGE_WIDTH_ELEMENTS)) * (InterfaceWidth) + OuterSpacerPixelWidth + ((position.x - 1) % PAGE_WIDTH_ELEMENTS) * InnerSpacerPixelWidth + ((position.x - 1) % PAGE_WIDTH_ELEMENTS) * ElementPixelWidth, -OuterSpacerPixelHeight - (position.y - 1) * InnerSpacerPixelHeight - (position.y - 1) * ElementPixelHeight, 0);

        if (position.x > m_rightmostElement)
            m_rightmostElement = position.x;

        m_elements.Add(metroElement);

        return metroElement;
    }
    
    public void AddElement(BackendStoreElement backendElement, Tuple<bool, int> alertInfo)
    {
        MetroElement metroElement = (NGUITools.AddChild(m_dragPanel.gameObject, MetroElementPrefab.gameObject)).GetComponent<MetroElement>();


        //check to see if this is a card, if so set the action to double click to page to card back
        var productId = backendElement.GetProductId();
        var backendProduct = productId != null ? GameSession.Products.FindProduct(productId) : null;
        // Here card detection uses the associated item's type instead of the id prefix.
        var isCard = backendProduct != null && BackendItem.GetItemTypeFromId(backendProduct.AssociatedItemId) == BackendItemType.Card;

        metroElement.Initialize(backendElement, m_pageRequestCallback, isCard ? m_pageRequestCallback2 : null);
        metroElement.SetRealDimensions((backendElement.Width * ElementPixelWidth) + ((backendElement.Width - 1) * InnerSpacerPixelWidth), (backendElement.Height * ElementPixelHeight) + ((backendElement.Height - 1) * InnerSpacerPixelHeight));

        // Takes the position from the backend element as given.
        MetroElementPosition position = backendElement.Position;

        metroElement.transform.localPosition = new Vector3(Mathf.FloorToInt(((position.x - 1) / PAGE_WIDTH_ELEMENTS)) * (InterfaceWidth) + OuterSpacerPixelWidth + ((position.x - 1) % PAGE_WIDTH_ELEMENTS) * InnerSpacerPixelWidth + ((position.x - 1) % PAGE_WIDTH_ELEMENTS) * ElementPixelWidth, -OuterSpacerPixelHeight - (position.y - 1) * InnerSpacerPixelHeight - (position.y - 1) * ElementPixelHeight, 0);

        if (position.x > m_rightmostElement)
            m_rightmostElement = position.x;

        metroElement.SetBadgeAlert(alertInfo);

        m_elements.Add(metroElement);
    }
}
