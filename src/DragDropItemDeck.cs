/*
 * One slot in a deck container: it shows a stack of one card definition through a child
 * DragDropItem and lets the player drag cards out of it. A press followed by enough vertical drag,
 * or a press-and-hold, builds a second DragDropItem under DragDropRoot and moves cards into it one
 * at a time. While that stack follows the touch, its distance to the config panel's carousel
 * raises enter and exit messages. On release, the target deck or container receives OnDrop, and
 * MoveDroppedItemToDeck animates the stack to its destination, moves the cards and lets the source
 * deck clean up, with sibling decks disabled meanwhile. A drop on nothing valid returns the stack
 * to its own deck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class DragDropItemDeck : MonoBehaviour
{
    public enum Style
    {
        Single,
        Estimated,
    }

    public Style style = Style.Single;

    public DragDropItem ItemPrefab;

    /// <summary>
    /// Visual cap for the displayed stack; MaxDraggedVisuals caps the stack being dragged.
    /// </summary>
    public int MaxVisuals = 10;
    public int MaxDraggedVisuals = 10;
    /// <summary>
    /// Accumulated vertical drag beyond this starts a drag; horizontal drag beyond it turns off
    /// drag-drop for the rest of the press.
    /// </summary>
    public float m_DragThreshHold = 64f;

    protected const float kDropMoveAnimationSpeed = 3000f;
    /// <summary>
    /// Once the total drag length exceeds this, press-and-hold no longer fires for the current
    /// press.
    /// </summary>
    protected const int m_DisableMoveThreshold = 32;

    /// <summary>
    /// Sum of the drag deltas since the last press; OnPress resets it.
    /// </summary>
    protected Vector2 m_DragDelta;

    /// <summary>
    /// Stack carried by the touch; it is non-null from BeginDragOperation until ReleaseDraggedItem
    /// destroys it.
    /// </summary>
    [HideInInspector]
    public DragDropItem m_DraggedItem = null;
    /// <summary>
    /// Stack shown in the slot; Count, IsEmpty and RemoveItem all read it, and it is destroyed once
    /// its count reaches zero.
    /// </summary>
    [HideInInspector]
    public DragDropItem m_DisplayedItem = null;
    [HideInInspector]
    public DragDropDeckContainer m_Container = null;
    [HideInInspector]
    public CardDefinition m_Definition = null;
    [HideInInspector]
    public int m_DeckID = -1;
    [HideInInspector]
    public bool m_IsDraggingItem = false;
    [HideInInspector]
    public bool m_DeckEnabled = true;
    [HideInInspector]
    public bool m_DisableUnowned = false;

    protected bool m_Pressed = false;
    /// <summary>
    /// True only when this deck turned on the camera's stickyPress, so a release turns off only
    /// what this deck turned on.
    /// </summary>
    protected bool m_Sticky = false;
    protected BoxCollider m_BoxCollider;

    protected bool m_PressAndHoldDisabled = false;
    protected bool m_DragDropDisabled = false;
    protected DragDropCarousel m_ConfigPanelCarousel;
    protected DragDropDeckContainer m_ConfigPanelInPlay;
    /// <summary>
    /// Remembers whether OnDragDropEnter was sent, so the carousel gets enter and exit once per
    /// crossing.
    /// </summary>
    private bool m_CarouselInRange = false;

    public string ItemId { get { return (m_Definition != null) ? m_Definition.ItemId : string.Empty; } }
    /// <summary>
    /// The card count lives in the displayed item; a deck without one reports 0.
    /// </summary>
    public int Count { get { return (m_DisplayedItem != null) ? m_DisplayedItem.Count : 0; } }

    public virtual void Awake()
    {
        m_DraggedItem = null;
        m_Container = NGUITools.FindInParents<DragDropDeckContainer>( gameObject );
        m_BoxCollider = GetComponent<BoxCollider>();
    }

    public virtual void Start()
    {
        // Requires a CardConfigPanel among the parents; its carousel and in-play container are
        // used by drags and drops.
        CardConfigPanel panel = NGUITools.FindInParents<CardConfigPanel>(gameObject);
        m_ConfigPanelCarousel = panel.m_Carousel;
        m_ConfigPanelInPlay = panel.m_InPlay;
    }

    /// <summary>
    /// Re-enabling resets any half-finished drag and destroys a leftover dragged stack.
    /// </summary>
    private void OnEnable()
    {
        m_DeckEnabled = true;
        m_IsDraggingItem = false;
        ReleaseDraggedItem();
    }

    protected bool CurrentTouchIsValid()
    {
        return UICamera.FindCameraForLayer( gameObject.layer ).allowMultiTouch ? UICamera.currentTouchID == 0 : ( UICamera.currentTouchID == 1 );
    }

    private bool CanBeginDragOperation()
    {
        // A new drag needs cards, a current press, no dragged stack, no drag in progress, the deck
        // enabled and not marked unowned.
        bool begin = Count > 0;
        begin = begin && m_Pressed;
        begin = begin && (null == m_DraggedItem);
        begin = begin && !m_IsDraggingItem;
        begin = begin && m_DeckEnabled;
        begin = begin && !m_DisableUnowned;
        return begin;
    }

    /// <summary>
    /// During an active drag, press-and-hold adds one more card to the stack in hand.
    /// </summary>
    private bool CanAddCardToDraggedItem()
    {
        bool canAdd = Count > 0;
        canAdd = canAdd && m_Pressed;
        canAdd = canAdd && (null != m_DraggedItem);
        canAdd = canAdd && m_IsDraggingItem;
        return canAdd;
    }

    private void OnPressAndHold()
    {
        // Press-and-hold does nothing while the in-play container is in single-card mode, or once
        // the touch has moved past the threshold.
        if (!m_PressAndHoldDisabled && !m_ConfigPanelInPlay.OnlyOneCardPerSlot)
        {
            if (CanBeginDragOperation())
            {
                BeginDragOperation(UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastTouchPosition));
            }
            else if (CanAddCardToDraggedItem())
            {
                AddCardToDraggedItem();
            }
        }
    }

    /// <summary>
    /// Moves one card: the dragged stack gains it as owned and the deck loses it.
    /// </summary>
    protected void AddCardToDraggedItem()
    {
        m_DraggedItem.AddItem(true);
        PlayPickupItemSound();
        RemoveItem();
    }

    /// <summary>
    /// The stack is created under this deck from ItemPrefab, then reparented to DragDropRoot.root
    /// and moved to its layer, so it travels outside the deck. Siblings are disabled first so only
    /// this deck reacts until the drop ends.
    /// </summary>
    public void BeginDragOperation(Vector3 position)
    {
        GameObject newObj = NGUITools.AddChild(gameObject, ItemPrefab.gameObject);
        if (null != newObj)
        {
            m_DraggedItem = newObj.GetComponent<DragDropItem>();
            if (null != m_DraggedItem)
            {
                m_IsDraggingItem = true;
                m_Container.EnableSiblings(false, this);
                m_DeckEnabled = true;

                m_DraggedItem.Initialize(m_Definition, MaxDraggedVisuals);

                m_DraggedItem.SendMessage("OnDragBegin", SendMessageOptions.DontRequireReceiver);
                m_DraggedItem.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                m_DraggedItem.transform.position = position;
                m_DraggedItem.transform.parent = DragDropRoot.root;
                NGUITools.MarkParentAsChanged(m_DraggedItem.gameObject);
                m_DraggedItem.gameObject.layer = DragDropRoot.root.gameObject.layer;

                // The first card moves at once, so a fresh drag always carries at least one card.
                AddCardToDraggedItem();

                // Each drag gets the next value of the shared counter as its event ID.
                DragDropRoot.m_DragEventId++;
                m_DraggedItem.m_EventID = DragDropRoot.m_DragEventId;
            }
        }
    }

    public void ReleaseDraggedItem()
    {
        if (null != m_DraggedItem)
        {
            NGUITools.Destroy(m_DraggedItem.gameObject);
            m_DraggedItem = null;
        }
    }

    private void CheckCollisions()
    {
        // Skipped for decks that belong to the carousel itself.
        if ((null != m_DraggedItem) && (m_Container != m_ConfigPanelCarousel))
        {
            Vector3 posDiff = m_DraggedItem.transform.position - m_ConfigPanelCarousel.transform.position;
            float carouselDistance = posDiff.magnitude;

            // The dragged item's distance to the carousel is measured, with a 512 unit radius.
            if (carouselDistance < 512)
            {
                if (!m_CarouselInRange)
                {
                    m_ConfigPanelCarousel.SendMessage("OnDragDropEnter", m_DraggedItem.gameObject, SendMessageOptions.DontRequireReceiver);
                    m_CarouselInRange = true;
                }
            }
            else
            {
                if (m_CarouselInRange)
                {
                    m_ConfigPanelCarousel.SendMessage("OnDragDropExit", SendMessageOptions.DontRequireReceiver);
                    m_CarouselInRange = false;
                }
            }
        }
    }

    public void AbortDrop()
    {
        // If taking the cards emptied this deck, its definition is set again from the dragged
        // stack. The return trip uses the same animation as a real drop, with this deck as both
        // source and destination.
        if (Count == 0)
        {
            Initialize(m_DraggedItem.m_Definition);       
        }

        StartCoroutine(MoveDroppedItemToDeck(this, this));
    }

    /// <summary>
    /// Called on the source deck after a move: it discards an emptied displayed stack, lays out the
    /// container again, destroys the dragged stack and re-enables its siblings.
    /// </summary>
    public virtual void OnDropFinished()
    {
        if (IsEmpty() && (null != m_DisplayedItem))
        {
            GameObject.Destroy(m_DisplayedItem.gameObject);
            m_DisplayedItem = null;
        }

        m_Container.Reposition();
        ReleaseDraggedItem();
        m_IsDraggingItem = false;

        m_Container.EnableSiblings(true, this);
    }

    protected virtual void Drop()
    {
        if (null != m_DraggedItem)
        {
            // Aborts when the touch hit nothing, hit this deck, or hit an object that is neither a
            // deck nor a container; otherwise the move is left to the target's OnDrop.
            Collider lhc = UICamera.lastHit.collider;
            if (null == UICamera.currentTouch.current || null == lhc ||
                lhc.gameObject.Equals(gameObject) ||
                (null == lhc.GetComponent<DragDropItemDeck>() && null == lhc.GetComponent<DragDropDeckContainer>()))
            {
                AbortDrop();
            }

            // The carousel is told the drag left it even after an abort.
            if (m_CarouselInRange)
            {
                m_ConfigPanelCarousel.SendMessage("OnDragDropExit", SendMessageOptions.DontRequireReceiver);
                m_CarouselInRange = false;
            }
        }
    }

    /// <summary>
    /// go is the source deck's object. The branches run in order: merge into an existing stack of
    /// the same item through the container, take the first empty deck, fill this deck if it is
    /// empty, join this deck if it holds the same item, swap with this deck if the source belongs
    /// to another container, and otherwise send the stack back.
    /// </summary>
    public virtual void OnDrop(GameObject go)
    {
        DragDropItemDeck srcDeck = go.GetComponent<DragDropItemDeck>();
        if (null != srcDeck)
        {
            DragDropItem srcDraggedItem = srcDeck.m_DraggedItem;
            if (null != srcDraggedItem)
            {
                DragDropItemDeck container = m_Container.FindDeckWithItemId(srcDraggedItem.ItemId);
                if ((null != container) && !container.IsEmpty() && !m_Container.OnlyOneCardPerSlot)
                {
                    m_Container.SendMessage("OnDrop", go, SendMessageOptions.RequireReceiver);
                }
                else if (m_Container.FindEmptyDeck() != null)
                {
                    DragDropItemDeck dstDeck = m_Container.FindEmptyDeck();
                    dstDeck.Initialize( srcDraggedItem.m_Definition );

                    StartCoroutine(MoveDroppedItemToDeck(
                        srcDeck,
                        dstDeck));
                }
                else if (IsEmpty())
                {
                    Initialize(srcDraggedItem.m_Definition);
                    StartCoroutine(MoveDroppedItemToDeck(
                        srcDeck,
                        this));
                }
                else if (AcceptsItemType(srcDraggedItem.ItemId))
                {
                    StartCoroutine(MoveDroppedItemToDeck(
                        srcDeck,
                        this));
                }
                else if (srcDeck.m_Container != m_Container)
                {
                    if (m_Container.OnlyOneCardPerSlot)
                    {
                        OnTrumpYes(srcDeck);
                    }
                    else
                    {
                        DisplayTrumpingPrompt(srcDeck);
                    }
                }
                else
                {
                    srcDeck.AbortDrop();
                }
            }
        }
    }

    /// <summary>
    /// Swaps this deck's cards with the dragged stack. Example: this deck holds 3 of card A and 1
    /// card B is dropped on it; three passes add A to the source container and remove A here, then
    /// this deck becomes B and the dropped card animates in.
    /// </summary>
    public void OnTrumpYes(DragDropItemDeck srcDeck)
    {
        DragDropItem srcDraggedItem = srcDeck.m_DraggedItem;
        DragDropDeckContainer srcContainer = srcDeck.m_Container;
        // Captured before the loop, because each RemoveItem lowers Count.
        int itemCount = Count;

        // We are trumping an occupied deck. Fill the source
        // deck with replaced items in it does not exist in
        // another deck.

        if (srcDeck.IsEmpty() && (null == srcContainer.FindDeckWithItemId(this.ItemId)))
        {
            // Setting the definition first lets AddItemToDeck below find this deck by ItemId
            // instead of claiming another empty slot.
            srcDeck.Initialize(m_Definition);
        }

        for (int i = 0; i < itemCount; ++i )
        {
            srcContainer.AddItemToDeck(m_Definition, true);
            RemoveItem();
        }

        Initialize(srcDraggedItem.m_Definition);
        StartCoroutine(MoveDroppedItemToDeck(
            srcDeck,
            this));
    }

    private void OnTrumpNo(DragDropItemDeck srcDeck)
    {
        srcDeck.AbortDrop();
    }

    public void PlayPickupItemSound()
    {
        if (null != ItemPrefab && null != ItemPrefab.PickupItemClip)
        {
            NGUITools.PlaySound(ItemPrefab.PickupItemClip, ItemPrefab.Volume, ItemPrefab.Pitch);
        }
    }

    public void PlayDropItemSound()
    {
        if (null != ItemPrefab && null != ItemPrefab.DropItemClip)
        {
            NGUITools.PlaySound(ItemPrefab.DropItemClip, ItemPrefab.Volume, ItemPrefab.Pitch);
        }
    }

    public void PlayErrorItemSound()
    {
        if (null != ItemPrefab && null != ItemPrefab.ErrorClip)
        {
            NGUITools.PlaySound(ItemPrefab.ErrorClip, ItemPrefab.Volume, ItemPrefab.Pitch);
        }
    }

    /// <summary>
    /// Shown only when a carousel was found. Siblings stay disabled while the dialog is open and
    /// are re-enabled after either answer.
    /// </summary>
    private void DisplayTrumpingPrompt(DragDropItemDeck deck)
    {
        if (null != m_ConfigPanelCarousel)
        {
            PlayErrorItemSound();
            m_Container.EnableSiblings(false, this);

            UI.AlertConfirmCancel(
                "Avast!", 
                "Are you sure you want to switch these cards out?", 
                "Switch", 
                "Cancel",
                (bool choice) =>
                {
                    if (choice)
                    {
                        OnTrumpYes(deck);
                    }
                    else
                    {
                        OnTrumpNo(deck);
                    }

                    m_Container.EnableSiblings(true, this);
                }
            );
        }
    }

    public virtual void OnPress(bool pressed)
    {
        // Presses are ignored while the deck is unowned, disabled by a sibling's drag, or touched
        // with an ID other than the accepted one; m_Pressed then keeps its old value.
        if (!m_DisableUnowned && m_DeckEnabled && enabled && CurrentTouchIsValid())
        {
            if (pressed)
            {
                if (!IsEmpty() && (null == m_DraggedItem))
                {
                    m_DragDelta = Vector2.zero;
                    m_PressAndHoldDisabled = false;
                    m_DragDropDisabled = false;

                    // The camera's stickyPress is taken only if it is not already on, and m_Sticky
                    // records that this deck took it.
                    if (!UICamera.current.stickyPress)
                    {
                        m_Sticky = true;
                        UICamera.current.stickyPress = true;
                    }
                }
            }
            else
            {
                if (m_Sticky)
                {
                    m_Sticky = false;
                    UICamera.current.stickyPress = false;
                }

                // A release with a stack in hand runs Drop.
                if (m_Pressed && (null != m_DraggedItem))
                {
                    Drop();
                }
            }
            m_Pressed = pressed;
        }
    }

    public virtual void OnDrag(Vector2 delta)
    {
        if (!m_DisableUnowned)
        {
            // A deck that its siblings disabled still follows the touch if it is the one dragging.
            if (m_DeckEnabled || m_IsDraggingItem)
            {
                if (enabled && CurrentTouchIsValid())
                {
                    m_DragDelta += delta;

                    if (!m_PressAndHoldDisabled)
                    {
                        // Latched: once the total exceeds 32 it stays off until the next press.
                        // Example: deltas (10,20) then (5,30) sum to (15,50), about 52 long, so
                        // press-and-hold is off. |y| is 50, below 64, so no drag starts yet; a
                        // further (0,20) brings it to 70 and begins one.
                        m_PressAndHoldDisabled = (m_DragDelta.magnitude > m_DisableMoveThreshold);
                    }

                    if (m_IsDraggingItem && (null != m_DraggedItem) && (null != UICamera.currentTouch))
                    {
                        m_DraggedItem.transform.position = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                        CheckCollisions();
                    }
                    else if (!m_DragDropDisabled)
                    {
                        if ((Mathf.Abs(m_DragDelta.y) > m_DragThreshHold) && CanBeginDragOperation())
                        {
                            BeginDragOperation(UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastTouchPosition));
                        }

                        // A horizontal total beyond the threshold turns off drag-drop for this
                        // press, so later vertical motion cannot start a drag.
                        m_DragDropDisabled = Mathf.Abs(m_DragDelta.x) > m_DragThreshHold;
                        if (m_DragDropDisabled)
                        {
                            m_DragDropDisabled = Mathf.Abs(m_DragDelta.x) > m_DragThreshHold;
                        }
                    }
                }
            }
        }
    }

    protected virtual void OnScroll(float delta)
    {
    }

    public void Clear()
    {
        // Drops the definition and destroys the displayed stack with all its visuals.
        m_Definition = null;

        if (null != m_DisplayedItem)
        {
            NGUITools.Destroy(m_DisplayedItem.gameObject);
            m_DisplayedItem = null;
        }
    }

    /// <summary>
    /// Only sets the definition and clears the unowned flag; cards already displayed keep their old
    /// visuals.
    /// </summary>
    public void Initialize(CardDefinition definition)
    {
        m_Definition = definition;
        m_DisableUnowned = false;
    }

    public virtual void AddItem(bool owned)
    {
        // Ignored without a definition, so Initialize must come first.
        if (null != m_Definition)
        {
            // The first card creates the displayed stack and refits the collider to the new widget
            // bounds; later cards go to the existing stack.
            if ((null == m_DisplayedItem) && (null != ItemPrefab))
            {
                m_DisplayedItem = NGUITools.AddChild(gameObject, ItemPrefab.gameObject).GetComponent<DragDropItem>();
                if (null != m_DisplayedItem)
                {
                    m_DisplayedItem.Initialize(m_Definition, MaxVisuals);
                    m_DisplayedItem.AddItem(owned);

                    BoxCollider collider = m_BoxCollider;
                    if (null != collider)
                    {
                        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform);
                        collider.size = b.size;
                        collider.center = b.center;
                        m_BoxCollider = collider;
                    }
                }
            }
            else
            {
                m_DisplayedItem.AddItem(owned);
            }
        }
    }

    public virtual void RemoveItem()
    {
        if ((null != m_DisplayedItem) && (Count > 0))
        {
            m_DisplayedItem.RemoveItem();

            // At zero cards the stack object is destroyed but m_Definition is kept, so the deck
            // stays tied to its item.
            if (Count == 0)
            {
                NGUITools.Destroy(m_DisplayedItem.gameObject);
                m_DisplayedItem = null;
            }
        }
    }

    public bool AcceptsItemType(string ItemId)
    {
        // In single-card mode no deck accepts a second card, even of the same item.
        return this.ItemId.Equals(ItemId) && !m_Container.OnlyOneCardPerSlot;
    }

    public bool IsEmpty()
    {
        // True with no displayed stack, or with one whose count is zero.
        return (null != m_DisplayedItem) ? ( m_DisplayedItem.Count == 0 ) : true;
    }

    public virtual IEnumerator MoveDroppedItemToDeck(
        DragDropItemDeck srcDeck,
        DragDropItemDeck dstDeck,
        System.Action onFinish = null)
    {
        // Siblings stay disabled for the whole flight and are re-enabled in the finish callback.
        m_Container.EnableSiblings(false, this);
        DragDropItem droppedItem = srcDeck.m_DraggedItem;
        // The count is read before the animation, so every card in hand at drop time is moved.
        int count = droppedItem.Count;
        droppedItem.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);

        yield return StartCoroutine(PlayDropAnimation(
            srcDeck,
            dstDeck,
            ()=>
            {
                // Cards move one at a time and always arrive as owned; the source deck then
                // destroys the empty dragged stack.
                for (int i = 0; i < count; ++i)
                {
                    droppedItem.RemoveItem();
                    dstDeck.AddItem(true);
                }

                dstDeck.PlayDropItemSound();
                srcDeck.OnDropFinished();

                if (null != onFinish)
                {
                    onFinish();
                }

                m_Container.EnableSiblings(true, this);
            }
        ));
    }

    public IEnumerator PlayDropAnimation(DragDropItemDeck srcDeck, DragDropItemDeck dstDeck, System.Action onFinish)
    {
        DragDropItem droppedItem = srcDeck.m_DraggedItem;
        DragDropDeckContainer container = dstDeck.m_Container;
        // Both points are taken in the destination container's local space. The duration is the
        // distance over 3000, so 1500 units take 0.5 s. Beyond 180 units the spin rate is
        // 1/duration, which is one full turn over the flight (2 per second in that example).
        Vector3 pos = container.transform.InverseTransformPoint(droppedItem.transform.position);
        Vector3 enterPos = container.transform.InverseTransformPoint(dstDeck.transform.position);
        Vector3 animDiff = enterPos - pos;
        float distance = animDiff.magnitude;
        float duration = distance / kDropMoveAnimationSpeed;
        TweenTransformSpin tween = TweenTransformSpin.Begin(droppedItem.gameObject, duration, dstDeck.gameObject.transform);
        if (Mathf.Abs(distance) > 180f)
        {
            tween.rotationsPerSecond = new Vector3(0, 0, 1f / duration);
        }
        tween.parentWhenFinished = true;
        tween.Play(true);

        // The callback runs after waiting the computed duration, not on an event from the tween.
        yield return new WaitForSeconds(duration);

        if (null != onFinish)
        {
            onFinish();
        }
    }
}
