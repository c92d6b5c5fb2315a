using UnityEngine;

public class GoldCount : MonoBehaviour
{
    #region Lifecycle

    public void Awake()
    {
        // Set the gold count.
        UpdateVisuals();

        // Register an event to update gold count when profile changes.
        GameSession.OnProfileChangedEvent += UpdateVisuals;
    }

    #endregion

    /// <summary>
    /// Update the gold count
    /// </summary>
    public void UpdateVisuals()
    {
        // The label is looked up on every call, so this component must sit on the same object as a
        // UILabel.
        UILabel goldLabel = GetComponent<UILabel>();

        // With no profile yet the label keeps its previous text; with a profile but no backend
        // data it is blanked.
        if (GameSession.Profile != null)
        {
            // Gold is shown as a plain integer string with no grouping, so 12500 reads as "12500".
            goldLabel.text = GameSession.Profile.Backend != null ? GameSession.Profile.Backend.Gold.ToString() : string.Empty;
        }
    }

    #region Lifecycle

    public void OnDestroy()
    {
        // Unsubscribe from the profile change event so the gold label isn't updated when obsolete / destroyed.
        GameSession.OnProfileChangedEvent -= UpdateVisuals;
    }

    #endregion
}
