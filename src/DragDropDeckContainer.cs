/*
 * Manages a row of card decks laid out by a parent UIGrid. At Awake it gathers its child
 * DragDropItemDeck components and numbers them from a static counter that CreateDeck also uses,
 * and after each grid layout it resizes its BoxCollider. Cards enter through AddItemToDeck or
 * through OnDrop. Depending on OnlyOneCardPerSlot, a dragged stack either joins the deck already
 * holding that item or takes the first empty deck, and the destination deck's
 * MoveDroppedItemToDeck coroutine then does the move. Decks call back into Reposition,
 * FindDeckWithItemId, FindEmptyDeck and EnableSiblings while a drag or a drop animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent (typeof(UIGrid))]
public class DragDropDeckContainer : MonoBehaviour
{
    public GameObject Prefab;
    /// <summary>
    /// Lower bound on the collider width applied in Reposition, so a narrower widget layout still
    /// gets a 1024-wide drop area.
    /// </summary>
    public float MinContainerSize = 1024f;

    protected const float kSlideAnimationSpeed = 1000f;
    protected const float kDropMoveAnimationSpeed = 3000f;
    protected const float kDropMoveRotationsPerSecond = 1f;

    protected UIGrid m_Grid;
    protected BoxCollider m_BoxCollider;
    /// <summary>
    /// Decks found under this object at Awake; every lookup below searches it in order, so the
    /// first match by index wins.
    /// </summary>
    protected List<DragDropItemDeck> m_List = new List<DragDropItemDeck>();
    protected GameObject m_LastContainer = null;

    [HideInInspector]
    public string m_FactionItemId = string.Empty;
    /// <summary>
    /// Static, so one counter runs across every container; each Awake or CreateDeck pre-increments
    /// it, giving the first deck ID 0 and never handing out an ID twice.
    /// </summary>
    [HideInInspector]
    public static int m_CurrentDeckID = -1;

    public System.Collections.ObjectModel.ReadOnlyCollection<DragDropItemDeck> decks { get { return m_List.AsReadOnly(); } }
    /// <summary>
    /// Both fall back to 0 when no parent UIGrid was found.
    /// </summary>
    public float GridX { get { return (m_Grid != null) ? m_Grid.cellWidth : 0.0f; } }
    public float GridY { get { return (m_Grid != null) ? m_Grid.cellHeight : 0.0f; } }

    public bool OnlyOneCardPerSlot { get; set; }
    public bool AddOwnedToFront { get; set; }

    public virtual void Awake()
    {
        // fetch the grid that this panel is a child of.
        m_Grid = NGUITools.FindInParents<UIGrid>(gameObject);
        m_BoxCollider = gameObject.GetComponent<BoxCollider> ();

        // fetch the decks.
        DragDropItemDeck[] decks = transform.GetComponentsInChildren<DragDropItemDeck>();
        if (decks != null)
        {
            m_List.AddRange(decks);
        }

        // Assign each deck a unique ID.
        foreach (DragDropItemDeck deck in decks)
        {
            deck.m_DeckID = ++m_CurrentDeckID;
        }

        Reposition();

        // OnlyOneCardPerSlot starts false, so drops and AddItemToDeck merge cards of the same
        // ItemId into one deck.
        OnlyOneCardPerSlot = false;
        AddOwnedToFront = true;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Lazy: the filter runs when the caller enumerates, so it reports the decks as they are at
    /// that moment. Decks with no definition or zero cards are skipped, and each remaining deck
    /// yields one entry with its card Id and count.
    /// </summary>
    public IEnumerable<DeckConfig.CardConfig> GetEquippedCards()
    {
        foreach (var deckItem in m_List.Where((item) => item.m_Definition != null && item.Count > 0))
        {
            yield return new DeckConfig.CardConfig(deckItem.m_Definition.Id, deckItem.Count);
        }
        yield break;
    }

    public Bounds GetContainerBounds()
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (gameObject.transform);
        return bounds;
    }

    protected bool CurrentTouchIsValid()
    {
        // When the layer's camera allows multi-touch only touch ID 0 passes; otherwise only ID 1
        // does.
        return UICamera.FindCameraForLayer( gameObject.layer ).allowMultiTouch ? UICamera.currentTouchID == 0 : ( UICamera.currentTouchID == 1 );
    }

    /// <summary>
    /// Linear search by game object; returns -1 for null or for an object that is not one of the
    /// listed decks.
    /// </summary>
    protected int GetIndexOfChild(GameObject go)
    {
        int index = -1;
        if (null != go)
        {
            for (int i = 0; i < m_List.Count; ++i)
            {
                if (m_List[i].gameObject.Equals(go))
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Stricter than FindEmptyDeck: a deck with no cards still fails here while it holds a dragged
    /// item or is mid-drag, so the source of an ongoing drag is not picked.
    /// </summary>
    protected int GetIndexOfEmptyDeck()
    {
        int index = -1;
        for (int i = 0; i < m_List.Count; ++i)
        {
            DragDropItemDeck deck = m_List[i];
            if ((null != deck) && (deck.Count == 0) && (null == deck.m_DraggedItem) && (!deck.m_IsDraggingItem))
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public virtual void Reposition()
    {
        for (int i = 0; i < m_List.Count; ++i)
        {
            // Names each deck by type and zero-padded index, so names follow list order; the
            // fourth deck becomes DragDropItemDeck0003.
            m_List[i].name = string.Format("{1}{0:D4}", i, m_List[i].GetType().ToString());
        }

        if (null != m_Grid)
        {
            m_Grid.Reposition();
        }

        BoxCollider collider = m_BoxCollider;
        if (null != collider)
        {
            Bounds b = GetContainerBounds();
            // Width is the larger of the widget bounds and MinContainerSize (bounds 600 wide give
            // 1024, 1300 wide give 1300). Height and the vertical centre keep the collider's
            // current values, and depth and z are forced to 1.
            b.size = new Vector3(Mathf.Max(MinContainerSize, b.size.x), collider.size.y, 1f);
            b.center = new Vector3(b.center.x, collider.center.y, 1f);
            collider.size = b.size;
            collider.center = b.center;

            m_BoxCollider = collider;
        }
    }

    /// <summary>
    /// Removes cards one at a time so each deck destroys its visuals, then clears every definition
    /// with Initialize(null) before laying out again.
    /// </summary>
    public virtual void Reset()
    {
        foreach (DragDropItemDeck deck in m_List)
        {
            while (deck.Count > 0)
            {
                deck.RemoveItem ();
            }
            deck.Initialize ( null );
        }
        Reposition();
    }

    /// <summary>
    /// Returns null when there is no grid or Prefab. The clone is parented to the grid with the
    /// prefab's local transform copied, linked back to this container and given the next shared ID.
    /// </summary>
    protected DragDropItemDeck CreateDeck()
    {
        DragDropItemDeck deck = null;
        if (null != m_Grid && null != Prefab)
        {
            GameObject go = NGUITools.AddChild(m_Grid.gameObject, Prefab);
            go.transform.localPosition = Prefab.transform.localPosition;
            go.transform.localRotation = Prefab.transform.localRotation;
            go.transform.localScale = Prefab.transform.localScale;

            deck = go.GetComponent<DragDropItemDeck> ();
            deck.m_Container = this;
            deck.m_DeckID = ++m_CurrentDeckID;
        }
        return deck;
    }

    public virtual void Press(bool pressed)
    {

    }

    public virtual void Drag(GameObject go, Vector2 delta)
    {

    }

    public virtual void Scroll(float delta)
    {

    }

    /// <summary>
    /// go is the object whose press started the drag; an object without a DragDropItemDeck is
    /// ignored.
    /// </summary>
    public virtual void OnDrop(GameObject go)
    {
        DragDropItemDeck deck = go.GetComponent<DragDropItemDeck>();
        if ( null != deck )
        {
            if (OnlyOneCardPerSlot)
            {
                DropSingleCardPerSlot(deck);
            }
            else
            {
                DropMultileCardPerSlot(deck);
            }
        }
    }

    /// <summary>
    /// Unless OnlyOneCardPerSlot is set, a card joins the deck already holding its ItemId.
    /// Otherwise, or when no such deck exists, the first empty deck is set to the definition. If no
    /// deck is found, the card is not added anywhere.
    /// </summary>
    public virtual void AddItemToDeck(CardDefinition definition, bool owned)
    {
        if (null != definition)
        {
            DragDropItemDeck deck = FindDeckWithItemId(definition.ItemId);
            if ((null == deck) || OnlyOneCardPerSlot)
            {
                deck = FindEmptyDeck();
                if (null != deck)
                {
                    deck.Initialize(definition);
                }
            }

            if (null != deck)
            {
                deck.AddItem(owned);
            }
        }
    }

    /// <summary>
    /// Each dropped stack takes a fresh empty deck. When none is left, the deck nearest the dragged
    /// item is trumped: its cards go back to the source container and it takes the dragged
    /// definition. With no decks at all, the stack returns home.
    /// </summary>
    private void DropSingleCardPerSlot(DragDropItemDeck srcDeck)
    {
        DragDropItem srcDraggedItem = srcDeck.m_DraggedItem;
        if (null != srcDraggedItem)
        {
            DragDropItemDeck dstDeck = FindEmptyDeck();
            if (null != dstDeck)
            {
                // The destination needs its definition before the coroutine adds cards, because
                // DragDropItemDeck.AddItem ignores a deck without one.
                dstDeck.Initialize(srcDraggedItem.m_Definition);
                StartCoroutine(dstDeck.MoveDroppedItemToDeck(
                    srcDeck, 
                    dstDeck));
            }
            else
            {
                DragDropItemDeck closestDeck = FindDeckClosestToObject(srcDraggedItem.gameObject);
                if (null != closestDeck)
                {
                    closestDeck.OnTrumpYes(srcDeck);
                }
                else
                {
                    srcDeck.AbortDrop();
                }
            }
        }
    }

    /// <summary>
    /// Merges into the deck holding the same ItemId, or else claims an empty deck; if neither
    /// exists, the drag is aborted and the cards fly back.
    /// </summary>
    private void DropMultileCardPerSlot(DragDropItemDeck srcDeck)
    {
        DragDropItem srcDraggedItem = srcDeck.m_DraggedItem;
        if (null != srcDraggedItem)
        {
            DragDropItemDeck dstDeck = FindDeckWithItemId(srcDraggedItem.ItemId);
            if (null == dstDeck)
            {
                dstDeck = FindEmptyDeck();
                if (null != dstDeck)
                {
                    dstDeck.Initialize(srcDraggedItem.m_Definition);
                }
            }

            if (null != dstDeck)
            {
                StartCoroutine(dstDeck.MoveDroppedItemToDeck(
                    srcDeck,
                    dstDeck));
            }
            else
            {
                srcDeck.AbortDrop();
            }
        }
    }

    public DragDropItemDeck FindDeckWithItemId(string ItemId)
    {
        for (int i = 0; i < m_List.Count; ++i)
        {
            if (m_List[i].ItemId.Equals(ItemId))
            {
                return m_List[i];
            }
        }
        return null;
    }

    public DragDropItemDeck FindEmptyDeck()
    {
        for (int i = 0; i < m_List.Count; ++i)
        {
            if (m_List[i].IsEmpty())
            {
                return m_List[i];
            }
        }
        return null;
    }

    public DragDropItemDeck FindDeckClosestToObject(GameObject go)
    {
        // Only decks nearer than 9999 world units can win; an empty list returns null.
        float closestDistance = 9999f;
        DragDropItemDeck closestDeck = null;

        Vector3 goPos = go.transform.position;
        Vector3 deckPos = Vector3.zero;
        Vector3 diffVec = Vector3.zero;
        for (int i = 0; i < m_List.Count; ++i)
        {
            deckPos = m_List[i].transform.position;
            diffVec = deckPos - goPos;
            float distance = diffVec.magnitude;
            if (distance < closestDistance)
            {
                closestDeck = m_List[i];
                closestDistance = distance;
            }
        }
        return closestDeck;
    }

    /// <summary>
    /// Sets m_DeckEnabled on every deck except child; with child null, every deck is changed. Decks
    /// read this flag to refuse new presses and drags while another deck's drag or animation runs.
    /// </summary>
    public void EnableSiblings(bool enable, DragDropItemDeck child = null)
    {
        foreach (var deck in m_List)
        {
            if (deck != child)
            {
                deck.m_DeckEnabled = enable;
            }
        }
    }
}
