using UnityEngine;

public class TutorialPlayCard : TutorialTileTap
{
    [SerializeField] private int m_cardIndex = 6;

    public override void OnInitializationComplete()
    {
        var instance = m_tutorialState.Cards[m_cardIndex];
        var prefab = Instantiate(instance.m_prefab) as GameObject;
        // The instance records the spawned prefab as its card.
        instance.m_card = prefab;

        //assign the selected card so it follows the mouse
        var card = prefab.GetComponent<Card>();
        // The card index ties the spawned card to its slot in the tutorial's card list.
        card.m_base.IndexWithinShuffledDeck = m_cardIndex;
        Singleton<GameManager>.Instance.Selected = card;

        // Runs after Selected is set so the tap validator is registered with the card already
        // held.
        base.OnInitializationComplete();

        Singleton<UIManager>.Instance.CardReplay.AddCard(prefab);
    }
}
