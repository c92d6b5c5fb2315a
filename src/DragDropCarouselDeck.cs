/*
 * Carousel deck holding one visible card that can be dragged out to the in-play area and can take
 * cards dropped on it. A short press released over nothing droppable flicks the card to the
 * in-play area; a longer one aborts. Drops it can't take go to the container. After each finished
 * drop it re-enables siblings, restores carousel movement and queues empty decks for removal.
 */
using UnityEngine;

public class DragDropCarouselDeck : DragDropItemDeck
{
	private float m_PressStartTime;

	public override void Start()
	{
		MaxVisuals = 1;
		base.Start();
	}

	/// <summary>
	/// Handles releases onto nothing, onto this deck, or onto an object with neither a deck nor a
	/// container component. Less than 0.5 s since the press started counts as a flick.
	/// </summary>
	protected override void Drop()
	{
		if (null != m_DraggedItem)
		{
			Collider collider = UICamera.lastHit.collider;
			if (null == UICamera.currentTouch.current || null == collider || collider.gameObject.Equals(base.gameObject) || (null == collider.GetComponent<DragDropItemDeck>() && null == collider.GetComponent<DragDropDeckContainer>()))
			{
				if (Time.time - m_PressStartTime < 0.5f)
				{
					FlickCardToDeck();
				}
				else
				{
					AbortDrop();
				}
			}
		}
	}

	/// <summary>
	/// Another non-empty deck for the same item wins, through the container. An empty deck adopts
	/// the card's definition first. A deck that accepts the item type takes the card, and anything
	/// else goes to the container. RequireReceiver makes Unity log an error if nothing handles
	/// OnDrop.
	/// </summary>
	public override void OnDrop(GameObject go)
	{
		DragDropItemDeck itemDeck = go.GetComponent<DragDropItemDeck>();
		if (null != itemDeck)
		{
			DragDropItem draggedItem = itemDeck.m_DraggedItem;
			if (null != draggedItem)
			{
				DragDropItemDeck dragDropItemDeck = m_Container.FindDeckWithItemId(draggedItem.ItemId);
				if (null != dragDropItemDeck && !dragDropItemDeck.IsEmpty())
				{
					m_Container.SendMessage("OnDrop", go, SendMessageOptions.RequireReceiver);
				}
				else if (IsEmpty())
				{
					Initialize(draggedItem.m_Definition);
					StartCoroutine(MoveDroppedItemToDeck(itemDeck, this));
				}
				else if (AcceptsItemType(draggedItem.ItemId))
				{
					StartCoroutine(MoveDroppedItemToDeck(itemDeck, this));
				}
				else
				{
					m_Container.SendMessage("OnDrop", go, SendMessageOptions.RequireReceiver);
				}
			}
		}
	}

	public override void OnDropFinished()
	{
		if (!(null == m_DraggedItem))
		{
			// When the drop has emptied this deck, its leftover card visual is destroyed before
			// the dragged item is released.
			if (IsEmpty() && null != m_DisplayedItem)
			{
				Object.Destroy(m_DisplayedItem.gameObject);
				m_DisplayedItem = null;
			}
			ReleaseDraggedItem();
			m_IsDraggingItem = false;
			m_Container.EnableSiblings(true, this);
			if (base.enabled && null != m_ConfigPanelCarousel)
			{
				m_ConfigPanelCarousel.MoveEnabled = true;
				m_ConfigPanelCarousel.RemoveEmptyDecks();
			}
		}
	}

	public override void OnPress(bool pressed)
	{
		base.OnPress(pressed);
		// Press time is recorded only when not already dragging, so Drop measures from the first
		// press.
		if (pressed && !m_IsDraggingItem)
		{
			m_PressStartTime = Time.time;
		}
		if (base.enabled && null != m_ConfigPanelCarousel && !pressed)
		{
			m_ConfigPanelCarousel.MoveEnabled = true;
		}
	}

	public override void OnDrag(Vector2 delta)
	{
		base.OnDrag(delta);
		if (base.enabled && null != m_ConfigPanelCarousel)
		{
			// The carousel cannot scroll while a card is being dragged out of this deck.
			m_ConfigPanelCarousel.MoveEnabled = !m_IsDraggingItem;
		}
	}

	private void FlickCardToDeck()
	{
		// With one card per slot, a matching deck is never reused and an empty slot is taken.
		// Otherwise the matching in-play deck comes first. No empty slot aborts the drag.
		DragDropItemDeck dragDropItemDeck = ((!m_ConfigPanelInPlay.OnlyOneCardPerSlot) ? m_ConfigPanelInPlay.FindDeckWithItemId(m_DraggedItem.ItemId) : null);
		if (null == dragDropItemDeck)
		{
			dragDropItemDeck = m_ConfigPanelInPlay.FindEmptyDeck();
			if (null != dragDropItemDeck)
			{
				dragDropItemDeck.Initialize(m_DraggedItem.m_Definition);
			}
			else
			{
				AbortDrop();
			}
		}
		if (null != dragDropItemDeck)
		{
			StartCoroutine(dragDropItemDeck.MoveDroppedItemToDeck(this, dragDropItemDeck));
		}
	}

	public void OnDoubleClick()
	{
		// Opens the card's back panel with the number owned in the collection; its callback queues
		// empty carousel decks for removal.
		if (!IsEmpty() && !(null == m_Definition))
		{
			Card cardComponent = m_Definition.Card.GetComponent<Card>();
			ObjectInfoProvider info = cardComponent.Info;
			CardBackPanel cardBackPanel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(info);
			cardBackPanel.Initialize(CardBackPanel.InitLocation.StoreBuy, info, m_Definition, GameSession.Profile.GetNumCardsInCollection(m_Definition), delegate
			{
				m_ConfigPanelCarousel.RemoveEmptyDecks();
			});
		}
	}
}
