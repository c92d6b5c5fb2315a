/*
 * A deck that stacks item visuals and shows a placeholder background and text when it is empty.
 * Each visual added within MaxVisuals is nudged sideways for a depth effect, based on how far the
 * deck sits from the container's center. A double-click opens the card-back panel together with
 * the count of the matching deck in the container. A dropped item is moved one unit at a time into
 * the destination deck while the sibling panels are disabled, and then a bump animation plays.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// A stacked display
/// </summary>
public class InPlayDeck : DragDropItemDeck
{
	public UISprite Background;
	public UILabel Text;

	public override void AddItem( bool owned )
	{
		base.AddItem( owned );

        ShowDefault(Count < 0);

		// just added an item, apply all of the offsets
		if (Count > 0 && Count <= MaxVisuals)
        {		
			ApplyPerspectiveHeightEffect( m_DisplayedItem, m_DisplayedItem.Visuals.Count - 1 );
		}
	}

	public override void RemoveItem()
	{
		base.RemoveItem();

		ShowDefault( Count == 0 );
        // Once the last item is removed, the deck is re-initialized with a null definition.
        if (Count == 0)
        {
            Initialize(null);
        }
	}

	private void ShowDefault( bool show )
	{
		if (null != Background)
		{
			Background.enabled = show;
		}

		if (null != Text)
		{
			Text.enabled = show;
		}
	}

	private void ApplyPerspectiveHeightEffect( DragDropItem item, int index )
	{
		if (null != item)
		{
			ReadOnlyCollection<DragDropItemVisual> visuals = item.Visuals;

			// A stack with a single visual is never offset.
			if (visuals.Count > 1 && visuals.Count <= MaxVisuals)
			{
				DragDropItemVisual visual = visuals[ index ];
				if( null != visual && null != m_Container )
				{
					Bounds containerBounds = m_Container.GetContainerBounds();
					float distFromCenter = transform.localPosition.x - containerBounds.center.x;
					// For example, a deck 260 units right of center with GridX 100 gives
					// Round(2.6) = 3. At index 2 that is 3 * 2 * 0.005 = 0.03 along the visual's
					// local right axis, and decks left of center shift the other way.
					float dx = Mathf.Round( distFromCenter / m_Container.GridX );
					dx *= index * 0.005f;
					visual.transform.Translate( Vector3.right * dx );
				}
			}
		}
	}

    public void OnDoubleClick()
    {
        if (IsEmpty() || m_Definition == null)
        {
            return;
        }

        // Build the back of the card
        Card card = m_Definition.Card.GetComponent<Card>();
        ObjectInfoProvider info = card.Info;

        CardBackPanel backOfCard = Singleton<AobPanelManager>.Instance.CreateBackOfCard(info);

        int inDeck = 0;
        // inDeck stays 0 when the container has no deck with this item id.
        DragDropItemDeck decks = m_Container.FindDeckWithItemId(m_Definition.Id.ToString());
        if (decks != null)
        {
            inDeck = decks.Count;
        }

        // When the panel calls back, empty carousel decks are removed, and this deck is reset if
        // it has been emptied.
        backOfCard.Initialize(CardBackPanel.InitLocation.Config, info, m_Definition, inDeck, delegate()
        {
            m_ConfigPanelCarousel.RemoveEmptyDecks();

            if (Count == 0)
            {
                Initialize(null);
            }
        });
    }

	public override IEnumerator MoveDroppedItemToDeck( DragDropItemDeck srcDeck, DragDropItemDeck dstDeck, System.Action onFinish )
	{		
		DragDropItem droppedItem = srcDeck.m_DraggedItem;

		// The dragged item is told its drag has ended before any animation starts.
		droppedItem.transform.SendMessage( "OnDragEnd", SendMessageOptions.DontRequireReceiver );

		// Sibling decks stay disabled during the drop animation and are enabled again only at the
		// end of its completion delegate.
		m_ConfigPanelCarousel.EnableSiblings( false, this );
		m_ConfigPanelInPlay.EnableSiblings( false, this );

		yield return StartCoroutine( PlayDropAnimation( srcDeck, dstDeck, delegate()
		{
			// The count is read before the loop, so the loop runs once per item even if removals
			// change Count. For example, 3 items give 3 removals and 3 owned additions.
			int cnt = droppedItem.Count;
			for(int i = 0; i < cnt; ++i)
			{
				droppedItem.RemoveItem();
				dstDeck.AddItem( true );
			}

			dstDeck.PlayDropItemSound();

			srcDeck.OnDropFinished();

			if (onFinish != null)
			{
				onFinish();
			}						

			m_ConfigPanelCarousel.EnableSiblings( true, this );
			m_ConfigPanelInPlay.EnableSiblings( true, this );
		} ) );

		yield return StartCoroutine( PlayDeckBumpedAnimation() );
	}

	private IEnumerator PlayDeckBumpedAnimation()
	{
		float animationDuration = 0.0125f;

		// The direction runs from the pointer to this deck in container space. Visual i starts i
		// units along it and tweens back, so visual 0 stays put and higher visuals bounce farther.
		Vector3 pos = m_Container.transform.InverseTransformPoint( UICamera.currentCamera.ScreenToWorldPoint( Input.mousePosition ) );
		Vector3 direction = m_Container.transform.InverseTransformPoint( transform.position ) - pos;
		direction.Normalize();

		DragDropItemVisual[] visuals = GetComponentsInChildren< DragDropItemVisual >();
		for( int i = 0; i < visuals.Length; ++i )
		{
			TweenPosition tween = visuals[ i ].GetComponent< TweenPosition >();
			if( null != tween )
			{
				tween.from = tween.position + direction * (float)i;
				tween.to = tween.position;
				tween.Play( true );
			}
		}

		yield return new WaitForSeconds( animationDuration );
	}
}
