using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDockUI : MonoBehaviour
{
    //Index of the selected card, used to find the card in the card list
    private int selectedIndex = invalidIndex;
    /// <summary>
    /// -1 marks that no card is selected. Reposition compares against it before applying selection
    /// spacing.
    /// </summary>
    private const int invalidIndex = -1;

    //Unique ID for the cards, handy on the debug sometimes
    private uint m_uiID;

    //Offset in distance from camera to card (View Distance)
    [SerializeField] private float verticalOffset;

	private float currentVerticalOffset;

    [SerializeField] private AudioClip m_refillHandSound;

    //Sound played when an card has been selected
    public AudioClip m_selectedSound;

    //Sound played when an card has been deselected
    public AudioClip m_deselectedSound;

    //Sound played when you don't have enough AP to play a card you selected
    public AudioClip m_notEnoughAPSound;

    //Number of active cards in the dock after the last reposition
    private int _activeCardCount;

    //Delay before the next new card is dealt
    private float m_cardDelayTimer;

    //Variables to control the spacial properties between the cards
    [SerializeField] private float horizontalSpacing = 25f;
    [SerializeField] private float selectedSpacing = 15f;
    [SerializeField] private float selectedYPos = 75f;
    [SerializeField] private float selectedYPosHidden = 45f;
	[SerializeField] private float verticalOffsetHidden = -100f;

    //Distance from camera while the dock is hidden, alwayes behind the starting card position
	private float dockHiddenVerticalOffset = -10f;

    private float priorVerticalOffset = -10f;

    //Flag to see if the dock should reposition the cards
    private bool m_doReposition;

    //Time for the cards to reposition
    private float m_repositionTime = 0.2f;

    //Queue for the new cards that get pulled
    private Queue<GameObject> m_newCards = new Queue<GameObject>();

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Awake()
    {
        // Set variables
        currentVerticalOffset = verticalOffset;
        isEnabled = true;

        //Nothing is selected by default
        State = SelectionState.None;
    }

    private int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            selectedIndex = value;
		}
    }

    private SelectionState State { get; set; }
    public bool                     isEnabled { get; set; }               // is the dock enabled or not

    public int CardsUsed
    {
        // The hand size is read from the current visible player's faction on every access.
        get { return GameManager.Instance.VisibleCurrentPlayer.Deck.Faction.HandSize - _activeCardCount; }
    }
    
    private enum SelectionState
    {
        None,
        RollOver,
        Selected
    }
    
    //
    //
    //PUBLIC FUNCTIONS
    //
    public void UpdateAP()
    {
        foreach (Transform child in this.transform)
        {
            Card card = child.GetComponent<Card>();

            if (card != null)
            {
                //Update every card in the dock of its state
                card.UpdateUsability();
            }
        }
    }

    public void ForceReposition() { m_doReposition = true; }

    //Fill the card dock
    public void FillDock(CardInstance[] hand, int numUsedLastTurn)
    {
        //Instantiate the card prefab and store a reference to the card dock
        for (int i = 0; i < hand.Length; i++)
        {
            CardInstance card_inst = hand[i];

			GameObject cardObj = Instantiate(card_inst.m_prefab, transform.position, Quaternion.identity) as GameObject;
            card_inst.m_card = cardObj;
			cardObj.GetComponent<BaseCard>().IndexWithinShuffledDeck = card_inst.SequentialId;

            //Add the card to the list but deactivate it if the card has been used
            if(i >= GameManager.Instance.VisibleCurrentPlayer.Deck.Faction.HandSize - numUsedLastTurn)
            {
                m_newCards.Enqueue(cardObj);
            }
            else
            {
                AddCard(cardObj);
                // Kept cards stay parented to the dock even when already used, so inactive
                // children keep their place in the child order.
                cardObj.SetActive(!card_inst.m_used);
            }

            Card card = cardObj.GetComponent<Card>();
            card.InitializeInCardDock(selectedYPos, i);
        }

        //Determine which cards are active
        var activeChildIndices = FindActiveChildIndexes();

        //Fix ordering
        Reposition(activeChildIndices);

        //Handle the new cards separately
		foreach (GameObject card in m_newCards)
        {
            // AddCard names and scales the card, then it is moved under the deal origin. It is not
            // counted by FindActiveChildIndexes until Update parents it back to the dock.
            AddCard(card);
            card.transform.parent = UIManager.Instance.CardDealOrigin;
            card.transform.localPosition = Vector3.zero;
            // A negative timer lets the first queued card deal on the next Update without waiting.
            m_cardDelayTimer = -1f;
		}

        if(m_refillHandSound)
        {
            NGUITools.PlaySound(m_refillHandSound, PlayerGameSettingsManager.Instance.Settings.GameVolume);
        }
    }

    public void HideDock()
    {
        Vector3 pos = transform.localPosition;
        pos.y = -400f;
        transform.localPosition = pos;

        // priorVerticalOffset holds the hidden sentinel only while the dock is shown, so repeated
        // HideDock calls do not overwrite the saved offset.
        if (priorVerticalOffset == dockHiddenVerticalOffset)
        {
            priorVerticalOffset = currentVerticalOffset;
            currentVerticalOffset = dockHiddenVerticalOffset;
			m_doReposition = true;
        }
    }

    public void ShowDock()
    {
        Vector3 pos = transform.localPosition;
        pos.y = 0f;
        transform.localPosition = pos;

		// This only restores when a real offset was saved by HideDock, then puts the sentinel
		// back.
		if (priorVerticalOffset != dockHiddenVerticalOffset)
		{
           
            currentVerticalOffset = priorVerticalOffset;
            priorVerticalOffset = dockHiddenVerticalOffset;
			m_doReposition = true;
		}
    }

    public void ClearDock()
    {
        // Naming restarts from Card0 for the next fill.
        m_uiID = 0;

        //Destroy any of the cards and remove it from the card dock
        while (transform.childCount > 0)
        {
            // The child is detached before Destroy so childCount drops at once. Otherwise the loop
            // would not end within this frame.
            Transform c = transform.GetChild(0);
            c.parent = null;
            Destroy(c.gameObject);
        }

        //Remove the new cards from above as well
		while (UIManager.Instance.CardDealOrigin.transform.childCount > 0)
		{
            // Queued cards still waiting under the deal origin are destroyed here, and the queue
            // is emptied below so Update deals nothing stale.
            Transform c = UIManager.Instance.CardDealOrigin.transform.GetChild(0);
			c.parent = null;
			Destroy(c.gameObject);
		}
		m_newCards.Clear();
    }

    //
    //
    //PRIVATE FUNCTIONS
    //
    
    private void AddCard(GameObject g)
    {
        //Rename the selected cards for debugging purpose
        g.name = "Card" + m_uiID;
        m_uiID++;

        //Make the card a child of the card dock
        g.transform.parent = transform;

        //Rescale it to 1, 1, 1, as the parenting changes it
        g.transform.localScale = new Vector3(1, 1, 1);
    }

    private List<int> FindActiveChildIndexes()
    {
        List<int> activeChildIndexes = new List<int>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                activeChildIndexes.Add(i);
            }
        }

        return activeChildIndexes;
    }

    private void PickSelection(List<int> activeChildren)
    {
        //Pick the currently selected card and handle its usage (used in Card.cs)
        GameObject card = transform.GetChild(activeChildren[SelectedIndex]).gameObject;
        GameManager.Instance.Selected = card.GetComponent<Card>();
    }

    public void ClearSelection()
    {
        State = SelectionState.None;
        SelectedIndex = invalidIndex;
		m_doReposition = true;
    }

    private void Update()
    {
        // Dealing pauses while any modal prompt is open. The timer does not count down meanwhile.
        if (m_newCards.Count > 0 && !ModalPrompt.AreThereCurrentlyOpenModalPrompts())
        {
            m_cardDelayTimer -= Time.deltaTime;
            
            //Deal a new card after the delay
            if (m_cardDelayTimer < 0f)
            {
                GameObject card = m_newCards.Dequeue();
                card.transform.parent = transform;
                card.transform.localScale = Vector3.one;
                ForceReposition();

                //Set delay before the next card
                m_cardDelayTimer = 0.4f;

                // The dealt card gets a slower tween. Reposition resets this to 0.2 afterwards, so
                // only this one layout uses it.
                m_repositionTime = 0.4f;

                Card.PlayDealSFX();
            }
        }

        if (m_doReposition)
        {
            // The flag is cleared before laying out, so only a later request triggers another
            // pass.
            m_doReposition = false;
            var activeChildren = FindActiveChildIndexes();
            // This is the only place the count is refreshed, so CardsUsed reflects the last Update
            // reposition. With HandSize 5 and 3 active cards, CardsUsed is 2.
            _activeCardCount = activeChildren.Count;
            Reposition(activeChildren);
        }
    }

    private void Reposition(List<int> activeChildren)
    {
        //Reposition the cards in the dock
        for (int i = 0; i < activeChildren.Count; i++)
        {
            //Calculate give new pos
            int childIndex = activeChildren[i];
            Transform child = transform.GetChild(childIndex);
            Vector3 pos = child.localPosition;

            //Pull the selected card closer to the camera so it's in front of the non-selected cards
            pos.z = (activeChildren.Count - i) * 20
                +
                (SelectedIndex == i ? -50 : 0);

            //Calculate space between the cards
            float addedSpacing = 0;
            if (SelectedIndex != invalidIndex)
            {
                if (SelectedIndex > i)
                {
                    //Space to left of card
                    addedSpacing = -selectedSpacing;
                }
                else if (SelectedIndex < i)
                {
                    //Space to right of card
                    addedSpacing = selectedSpacing;
                }
                else
                {
                    //Space between selected cards
                    addedSpacing = -5f;
                }
            }

            //Layout the cards on a certain horizontal level
            float spacing = i - ((activeChildren.Count - 1f) / 2f);
            pos.x = spacing * horizontalSpacing + addedSpacing;
            // The lower hidden height applies only when the current offset exactly equals
            // verticalOffsetHidden.
            float yFinal = currentVerticalOffset != verticalOffsetHidden ? selectedYPos : selectedYPosHidden;
            pos.y = State != SelectionState.Selected ? yFinal : yFinal + 20f;

            //Put the card into place
            TweenPosition tween = TweenPosition.Begin(child.gameObject, m_repositionTime, pos);
            tween.method = UITweener.Method.EaseInOut;
        }

        // The default tween time is restored after every layout, so any longer time set before it
        // lasts for one pass only.
        m_repositionTime = 0.2f;
    }

    public bool IsStillDealing()
    {
        // This is true while any card is still queued, including while dealing is paused by a
        // modal prompt.
        return m_newCards.Count > 0;
    }
}
