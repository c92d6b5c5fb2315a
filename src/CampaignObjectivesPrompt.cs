/*
 * Fills a modal prompt about one campaign scenario: the localized title, description and objective
 * text, the avatar visual, and the stars earned so far. Each widget is optional and is skipped
 * when it is not assigned.
 */
using UnityEngine;

public class CampaignObjectivesPrompt : ModalPrompt
{
    public UILabel Title_Label;
    public UILabel Description_Label;
    public UILabel ObjectiveDescription_Label;
    public CampaignStars Stars;
    public AvatarVisual Avatar;
    public BootyButton CloseButton;
    public BootyButton PlayButton;
    public CardsInPlay Cards;

    public CampaignObjectivesPrompt()
    {

    }

    public void Initialize(AvatarDefinition avatarDefinition, CampaignScenario scenario)
    {
        if (null != Title_Label)
        {
            Title_Label.text = LocalizationManager.Instance.GetString(scenario.Title);
        }

        if (null != Description_Label)
        {
            Description_Label.text = LocalizationManager.Instance.GetString(scenario.Description);
        }

        if (null != ObjectiveDescription_Label)
        {
            ObjectiveDescription_Label.text = LocalizationManager.Instance.GetString(scenario.ObjectiveDescription);
        }

        if (null != Avatar)
        {
            Avatar.Initialize(avatarDefinition);
        }

        if (null != Stars)
        {
            int starCount = 0;
            // The star count stays at zero when there is no profile or backend, so the prompt can
            // still open with empty stars.
            if (GameSession.Profile != null && GameSession.Profile.Backend != null)
            {
                starCount = GameSession.Profile.Backend.GetSinglePlayerStarsForScenario(avatarDefinition, scenario);
            }
            Stars.SetNumFilledStars(starCount);
        }
    }

    /// <summary>
    /// Hides the cards display before the base modal hide runs, passing destroyWhenDone through
    /// unchanged.
    /// </summary>
    protected override void HideInternal(bool destroyWhenDone)
    {
        if (null != Cards)
        {
            Cards.gameObject.SetActive(false);
        }

        base.HideInternal(destroyWhenDone);
    }
}
