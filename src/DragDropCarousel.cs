/*
 * Horizontal carousel of card decks that accepts dragged cards. It slides decks apart to show
 * where a drop will land and removes emptied decks with a slide animation. It works with a
 * UICenterOnChild on the same object and a UIDraggablePanel found in a parent. MoveEnabled sets
 * the panel's horizontal drag scale, and Press, Scroll and Reposition are forwarded so the panel
 * moves and recenters along with the decks. Each frame, Update spreads decks around a hovering
 * item and tries to remove the last queued empty deck, with m_DeckRemovalInProgress letting only
 * one removal animate at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class DragDropCarousel : DragDropDeckContainer
{
	/// <summary>
	/// Decks waiting for removal. Update works on the last entry, and an entry leaves the list only
	/// when its slide animation finishes.
	/// </summary>
	private List<DragDropItemDeck> m_DeckRemoval = new List<DragDropItemDeck>();

	private UICenterOnChild m_CenterOnChild;

	private UIDraggablePanel m_DraggablePanel;

	private DragDropItem m_HoveringItem;

	private bool m_DeckRemovalInProgress;

	private bool m_MoveEnabled;

	/// <summary>
	/// Horizontal drag scale given to the draggable panel while moving is enabled; when disabled
	/// the scale is zero on all axes.
	/// </summary>
	public float MoveScale = 5f;

	/// <summary>
	/// Static, so the counter is shared by every carousel. It is incremented per removal and passed
	/// through the slide animation to its finish callback.
	/// </summary>
	private static int eventID = 0;

	public bool MoveEnabled
	{
		get
		{
			return m_MoveEnabled;
		}
		set
		{
			m_MoveEnabled = value;
			if (null != m_DraggablePanel)
			{
				// A zero scale also makes CenterOnChild zero its offset on every axis.
				m_DraggablePanel.scale = (value ? (Vector3.right * MoveScale) : Vector3.zero);
			}
		}
	}

	public override void Awake()
	{
		m_CenterOnChild = GetComponent<UICenterOnChild>();
		m_DraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(base.gameObject);
		base.Awake();
	}

	public override void Start()
	{
		Reposition();
		// Sets the backing field directly, so the panel's scale is left as it is here.
		m_MoveEnabled = true;
	}

	public override void Update()
	{
		UpdateInsertionPointFromItem();
		if (m_DeckRemoval.Count > 0)
		{
			RemoveEmptyDeck(m_DeckRemoval[m_DeckRemoval.Count - 1]);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (base.enabled && CurrentTouchIsValid())
		{
			Drag(null, delta);
		}
	}

	public override void Reset()
	{
		// Each deck is cleared before its object is destroyed; then the list is emptied and the
		// layout rebuilt.
		for (int i = 0; i < m_List.Count; i++)
		{
			m_List[i].Clear();
			NGUITools.Destroy(m_List[i].gameObject);
		}
		m_List.Clear();
		Reposition();
	}

	/// <summary>
	/// A card with no matching deck gets a new deck inserted before the nearest deck to its right,
	/// and the drop is aborted if CreateDeck gives null. A card whose deck exists animates into
	/// that deck.
	/// </summary>
	public override void OnDrop(GameObject go)
	{
		DragDropItemDeck itemDeck = go.GetComponent<DragDropItemDeck>();
		if (null != itemDeck)
		{
			DragDropItem draggedItem = itemDeck.m_DraggedItem;
			if (null != draggedItem)
			{
				DragDropItemDeck dragDropItemDeck = FindDeckWithItemId(draggedItem.ItemId);
				if (null == dragDropItemDeck)
				{
					DragDropItemDeck newDeck = CreateDeck();
					if (null != newDeck)
					{
						newDeck.Initialize(draggedItem.m_Definition);
						// An index of -1 makes InsertDeckIntoCarousel append the new deck at the
						// end.
						int indexOfChild = GetIndexOfChild(GetDeckClosestToObject(draggedItem.gameObject));
						InsertDeckIntoCarousel(itemDeck, newDeck, draggedItem, indexOfChild);
					}
					else
					{
						itemDeck.AbortDrop();
					}
				}
				else
				{
					StartCoroutine(dragDropItemDeck.MoveDroppedItemToDeck(itemDeck, dragDropItemDeck));
				}
			}
		}
	}

	/// <summary>
	/// The index must lie inside the current list, so this never appends; a bad index or a null
	/// definition returns null. An existing deck with the same item ID is returned unchanged
	/// instead of being duplicated.
	/// </summary>
	public DragDropItemDeck InsertDeck(int index, CardDefinition definition)
	{
		if (null != definition && index >= 0 && index < m_List.Count)
		{
			DragDropItemDeck dragDropItemDeck = FindDeckWithItemId(definition.ItemId);
			if (null == dragDropItemDeck)
			{
				dragDropItemDeck = CreateDeck();
				if (null != dragDropItemDeck)
				{
					m_List.Insert(index, dragDropItemDeck);
					dragDropItemDeck.Initialize(definition);
					Reposition();
				}
			}
			return dragDropItemDeck;
		}
		return null;
	}

	/// <summary>
	/// Each item ID has one deck. New decks go to the front only for an owned card with
	/// AddOwnedToFront set, otherwise to the end. The unowned flag follows the latest card added:
	/// adding an owned card and then an unowned one leaves it true.
	/// </summary>
	public override void AddItemToDeck(CardDefinition definition, bool owned)
	{
		if (null != definition)
		{
			DragDropItemDeck dragDropItemDeck = FindDeckWithItemId(definition.ItemId);
			if (null == dragDropItemDeck)
			{
				dragDropItemDeck = CreateDeck();
				if (null != dragDropItemDeck && owned && AddOwnedToFront)
				{
					m_List.Insert(0, dragDropItemDeck);
				}
				else if (null != dragDropItemDeck)
				{
					m_List.Add(dragDropItemDeck);
				}
				if (null != dragDropItemDeck)
				{
					dragDropItemDeck.Initialize(definition);
					Reposition();
				}
			}
			if (null != dragDropItemDeck)
			{
				dragDropItemDeck.AddItem(owned);
				// Set only when a deck exists.
				dragDropItemDeck.m_DisableUnowned = !owned;
			}
		}
	}

	/// <summary>
	/// Acts only while an item with no deck of its own hovers. Decks before the insertion index sit
	/// at GridX * i. Decks from the index on that show a card are pushed by up to one GridX, scaled
	/// by vertical nearness. Example: a hover 1024 units above gives spreadFactor 0.5, so a deck
	/// straight to the right shifts 0.5 * GridX. At 2048 units or more the factor clamps to 0.
	/// </summary>
	private void UpdateInsertionPointFromItem()
	{
		if (null != m_HoveringItem)
		{
			DragDropItemDeck dragDropItemDeck = FindDeckWithItemId(m_HoveringItem.ItemId);
			if (!dragDropItemDeck)
			{
				int indexOfChild = GetIndexOfChild(GetDeckClosestToObject(m_HoveringItem.gameObject));
				if (indexOfChild != -1)
				{
					Vector3 hoverOffset = m_HoveringItem.transform.position - base.transform.position;
					float spreadFactor = 1f - Mathf.Abs(hoverOffset.y / 2048f);
					for (int i = 0; i < indexOfChild && i < m_List.Count; i++)
					{
						m_List[i].transform.localPosition = Vector3.right * GridX * i;
					}
					Vector3 offset = Vector3.zero;
					float shift = 0f;
					for (int j = indexOfChild; j < m_List.Count; j++)
					{
						if (null != m_List[j].m_DisplayedItem)
						{
							offset = m_List[j].transform.position - m_HoveringItem.transform.position;
							shift = Vector3.Dot(offset.normalized, Vector3.right) * Mathf.Max(spreadFactor, 0f);
							m_List[j].transform.localPosition = Vector3.right * shift * (GridX * 1f) + Vector3.right * GridX * j;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns -1 when this object has no UICenterOnChild.
	/// </summary>
	private int GetIndexOfCenteredChild()
	{
		UICenterOnChild centerOnChild = base.gameObject.GetComponent<UICenterOnChild>();
		if (null != centerOnChild)
		{
			return GetIndexOfChild(centerOnChild.centeredObject);
		}
		return -1;
	}

	public override void Reposition()
	{
		base.Reposition();
		if (null != m_CenterOnChild)
		{
			m_CenterOnChild.Recenter();
		}
	}

	public override void Press(bool pressed)
	{
		base.Press(pressed);
		if (null != m_DraggablePanel)
		{
			m_DraggablePanel.Press(pressed);
		}
	}

	/// <summary>
	/// Converts the clip-range center and the target into the panel's local space and zeroes the
	/// offset on axes where the panel scale is zero. It then springs the panel back by twice that
	/// offset.
	/// </summary>
	private void CenterOnChild(GameObject go)
	{
		if (null != go && null != m_DraggablePanel && null != m_CenterOnChild)
		{
			Vector4 clipRange = m_DraggablePanel.panel.clipRange;
			Transform transform = m_DraggablePanel.transform;
			Vector3 localPosition = transform.localPosition;
			localPosition.x += clipRange.x;
			localPosition.y += clipRange.y;
			localPosition = transform.parent.TransformPoint(localPosition);
			Vector3 position = go.transform.position;
			Vector3 targetLocal = transform.InverseTransformPoint(position);
			Vector3 centerLocal = transform.InverseTransformPoint(localPosition);
			Vector3 offset = targetLocal - centerLocal;
			if (m_DraggablePanel.scale.x == 0f)
			{
				offset.x = 0f;
			}
			if (m_DraggablePanel.scale.y == 0f)
			{
				offset.y = 0f;
			}
			if (m_DraggablePanel.scale.z == 0f)
			{
				offset.z = 0f;
			}
			offset.Scale(Vector3.one * 2f);
			SpringPanel.Begin(m_DraggablePanel.transform.gameObject, transform.localPosition - offset, m_CenterOnChild.springStrength);
		}
	}

	/// <summary>
	/// Hovering a card that already has a deck centers that deck; otherwise
	/// UpdateInsertionPointFromItem spreads the decks around the hovered card.
	/// </summary>
	private void OnDragDropEnter(GameObject go)
	{
		m_HoveringItem = go.GetComponent<DragDropItem>();
		if (null != m_HoveringItem)
		{
			DragDropItemDeck dragDropItemDeck = FindDeckWithItemId(m_HoveringItem.ItemId);
			if (dragDropItemDeck != null)
			{
				CenterOnChild(dragDropItemDeck.gameObject);
			}
		}
	}

	/// <summary>
	/// Clearing the hover and repositioning snaps the decks back from the spread layout.
	/// </summary>
	private void OnDragDropExit()
	{
		m_HoveringItem = null;
		Reposition();
	}

	public override void Scroll(float delta)
	{
		base.Scroll(delta);
		if (null != m_DraggablePanel)
		{
			m_DraggablePanel.Scroll(delta);
		}
	}

	/// <summary>
	/// Queues at most one empty deck per call, and nothing when the index is -1; Update performs
	/// the removal later.
	/// </summary>
	public void RemoveEmptyDecks()
	{
		int indexOfEmptyDeck = GetIndexOfEmptyDeck();
		if (indexOfEmptyDeck != -1)
		{
			m_DeckRemoval.Add(m_List[indexOfEmptyDeck]);
		}
	}

	/// <summary>
	/// While one removal animates, calls return at once and Update keeps retrying. Siblings stay
	/// disabled until the finish callback destroys the deck, rebuilds the layout and dequeues it.
	/// </summary>
	private void RemoveEmptyDeck(DragDropItemDeck deck)
	{
		if (!m_DeckRemovalInProgress && null != deck)
		{
			m_DeckRemovalInProgress = true;
			eventID++;
			EnableSiblings(false);
			StartCoroutine(PlayDeckSlideAnimation(GetIndexOfChild(deck.gameObject), Vector3.left, kSlideAnimationSpeed, eventID, delegate
			{
				NGUITools.Destroy(deck.gameObject);
				m_List.Remove(deck);
				Reposition();
				EnableSiblings(true);
				m_DeckRemovalInProgress = false;
				m_DeckRemoval.Remove(deck);
			}));
		}
	}

	/// <summary>
	/// Only decks to the right of the object, with a positive x offset, count, and only within 9999
	/// units; returns null when none qualify.
	/// </summary>
	private GameObject GetDeckClosestToObject(GameObject go)
	{
		float closestDistance = 9999f;
		GameObject result = null;
		Vector3 position = go.transform.position;
		Vector3 deckPosition = Vector3.zero;
		Vector3 offsetFromObject = Vector3.zero;
		for (int i = 0; i < m_List.Count; i++)
		{
			deckPosition = m_List[i].transform.position;
			offsetFromObject = deckPosition - position;
			float magnitude = offsetFromObject.magnitude;
			if (magnitude < closestDistance && offsetFromObject.x > 0f)
			{
				result = m_List[i].gameObject;
				closestDistance = magnitude;
			}
		}
		return result;
	}

	/// <summary>
	/// Every deck from index on tweens one GridX in the given direction over GridX / pps seconds.
	/// For example, GridX 200 at 400 units per second lasts 0.5 s. The ID reaches the callback
	/// after that wait.
	/// </summary>
	public IEnumerator PlayDeckSlideAnimation(int index, Vector3 direction, float pps, int debugID, Action<int> onFinished)
	{
		Vector3 offset = direction * GridX;
		float distance = offset.magnitude;
		float duration = distance / pps;
		for (int i = index; i < m_List.Count; i++)
		{
			TweenPosition tween = TweenPosition.Begin(m_List[i].gameObject, duration, m_List[i].transform.localPosition + offset);
			tween.Play(true);
		}
		yield return new WaitForSeconds(duration);
		if (onFinished != null)
		{
			onFinished(debugID);
		}
	}

	/// <summary>
	/// Before insertion, decks from index on are renamed with their shifted position: type name
	/// plus a four-digit number, so i = 2 becomes TypeName0003. An index of -1 appends without
	/// renaming.
	/// </summary>
	public void InsertDeckIntoCarousel(DragDropItemDeck srcDeck, DragDropItemDeck dstDeck, DragDropItem droppedItem, int index)
	{
		if (index != -1)
		{
			for (int i = index; i < m_List.Count; i++)
			{
				m_List[i].name = string.Format("{1}{0:D4}", i + 1, m_List[i].GetType().ToString());
			}
			m_List.Insert(index, dstDeck);
		}
		else
		{
			m_List.Add(dstDeck);
		}
		Reposition();
		StartCoroutine(dstDeck.MoveDroppedItemToDeck(srcDeck, dstDeck));
	}
}
