using UnityEngine;

/// <summary>
/// Holds the cards played during a replay in the card dock, so the viewer sees each card as it is
/// played.
/// </summary>
public class CardReplayContainer : MonoBehaviour
{
	public void AddCard(GameObject card)
	{
		card.transform.parent = transform;
		card.transform.localPosition = Vector3.zero;
		card.transform.localScale = Vector3.one;
		Util.ApplyToHierarchy(card, element => element.layer = gameObject.layer);
		card.GetComponent<Card>().InitializeInReplay(transform.childCount);
	}
}
