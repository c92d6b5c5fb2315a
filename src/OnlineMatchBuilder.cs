/*
 * Base class for setting up an online match. Initialize restores the player's last avatar from the
 * backend profile. Picking an avatar stores it and its profile deck config, then pushes a details
 * panel with a rap sheet, which InitializeAvatarRapSheet configures. The Next button either starts
 * the game directly or first opens deck configuration, which calls StartGame when it completes.
 * StartGame only saves the avatar and deck to the profile. Subclasses extend it to create the game
 * and use HandleGameCreationError to turn backend failures into alerts.
 */
using UnityEngine;

public abstract class OnlineMatchBuilder : MatchBuilder
{
	protected OnlineMatchBuilder()
    {}

    public override void Initialize()
    {
        // FindByIdOrDefault falls back to a default avatar when the stored id is not found.
        // Because this runs before base.Initialize, m_currentAvatar is already set while base
        // initialization runs.
        m_currentAvatar = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(GameSession.Profile.Backend.AvatarId);
        base.Initialize();
    }

    protected override void AvatarSelectionScreen_OnNext(AvatarDefinition avatarDefinition)
	{
		m_currentAvatar = avatarDefinition;
        // This starting deck is the profile's deck for the chosen avatar. Validation in
        // InitializeAvatarRapSheet or the deck-config panel may replace it later.
        m_currentDeckConfig = GameSession.Profile.GetDeckConfigForAvatar(avatarDefinition);

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<Panel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Details, (panel) =>
			{
				// The rap sheet visual is instantiated as a child of the panel that was just
				// pushed. It is then configured through the InitializeAvatarRapSheet callback.
				AvatarRapSheet avatarRapSheet = NGUITools.AddChild(panel.gameObject, Singleton<AobPanelManager>.Instance.PanelPrefabs.AvatarRapSheetVisual.gameObject).GetComponent<AvatarRapSheet>();

				avatarRapSheet.Initialize(InitializeAvatarRapSheet);
			}
		);
	}

    protected void InitializeAvatarRapSheet(AvatarRapSheet avatarRapSheet)
    {
        bool isFree;
        bool ownershipStatus;
        // A non-null product means the avatar can be bought, so the Buy button shows its gem cost.
        // When isFree is true, Next and Customize are hidden. ownershipStatus is read but not used
        // here.
        var avatarProduct = GameSession.Products.GetAvatarUsageStatus(m_currentAvatar, out isFree, out ownershipStatus);

        avatarRapSheet.AvatarVisual.Initialize(m_currentAvatar);
        avatarRapSheet.StartingFleet.Initialize(m_currentAvatar, AvatarRapSheet.OnStartingShipDoubleTap);

        avatarRapSheet.SetupSinglePlayerWidget(m_currentAvatar);
        avatarRapSheet.CardsInPlay.gameObject.SetActive(false);
        avatarRapSheet.MultiplayerOwnership.SetActive(false);
        avatarRapSheet.CloseButton.gameObject.SetActive(false);

        // Buy
        avatarRapSheet.BuyButton.gameObject.SetActive(avatarProduct != null);
        if (avatarProduct != null)
        {
            avatarRapSheet.BuyButton.SetPrimaryLabel(avatarProduct.GemCost.ToString());
            avatarRapSheet.BuyButton.RegisterCallback(() => AvatarRapSheet.BuyAvatarProductAndShowSalebration(avatarProduct.ProductId));
        }

        // Next
        avatarRapSheet.NextButton.gameObject.SetActive(!isFree);
        avatarRapSheet.NextButton.SetPrimarySpriteName("Button_Play");
        avatarRapSheet.NextButton.SetPrimaryLabel("PLAY");
        // Validation may rewrite m_currentDeckConfig through the ref argument. Its result picks
        // what Next does: true starts the game, false forces a pass through deck configuration
        // first.
        bool currentDeckMatchesAvatar = DeckConfig.ValidateDeckConfigUpdate(m_currentAvatar, ref m_currentDeckConfig, true);

        if (currentDeckMatchesAvatar)
        {
            avatarRapSheet.NextButton.RegisterCallback(() => StartGame());
        }
        else
        {
            avatarRapSheet.NextButton.RegisterCallback(() => LauchDeckConfig());
        }

        // Customize
        avatarRapSheet.CustomizeButton.gameObject.SetActive(!isFree);
        avatarRapSheet.CustomizeButton.RegisterCallback(() => LauchDeckConfig());

        //Widgets
        avatarRapSheet.LeagueWidget.gameObject.SetActive(false);
        avatarRapSheet.SetupLevelWidget(m_currentAvatar);
    }

    private void LauchDeckConfig()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<DeckConfigPanel>(
            Singleton<AobPanelManager>.Instance.PanelPrefabs.Cards_Config,
            (DeckConfigPanel deckConfigPanel) =>
            {
                // The moderator is reset before the panel initializes. The panel's change callback
                // keeps m_currentDeckConfig up to date, and StartGame is passed as its completion
                // action.
                DeckConfigModerator.Instance.Reset();
                deckConfigPanel.Initialize(m_currentAvatar, (DeckConfig deckConfig) =>
                {
                    m_currentDeckConfig = deckConfig;
                }
                , StartGame, CardConfigPanel.CardConfigStep.Ships, false);
            }
        );
    }

	protected virtual void StartGame()
	{
		// The chosen avatar and deck are written to the profile before anything else. Overrides
		// such as RankedMatchBuilder call this first, so the choice is kept even if game creation
		// fails.
		GameSession.Profile.Backend.AvatarId = m_currentAvatar.Id;
		GameSession.Profile.UpdateDeckConfig(m_currentAvatar.Id, m_currentDeckConfig);
	}

	protected void HandleGameCreationError(BackendGameError gameError)
	{
		// Reason None means no error, so no alert is shown. Every alert closes back to the games
		// list. For the per-player limits, IsFriendMatch picks between a friend message key and a
		// challenge message key. Reasons with no case of their own get the default message.
		if (gameError.Reason != BackendGameError.ErrorReason.None)
		{
			switch (gameError.Reason)
			{
				case BackendGameError.ErrorReason.YouHaveTooManyGames:
					UI.Alert("title_arrrg", "GameError_YouHaveTooManyGames", ReturnToGamesList);
					break;
				case BackendGameError.ErrorReason.TheyHaveTooManyGames:
					if (gameError.IsFriendMatch)
						UI.Alert("title_avast", "GameError_TheyHaveTooManyGamesFriend", ReturnToGamesList);
					else
						UI.Alert("title_yarr", "GameError_TheyHaveTooManyGamesChallenge", ReturnToGamesList);
					break;
				case BackendGameError.ErrorReason.TooManyGamesTogether:
					if (gameError.IsFriendMatch)
						UI.Alert("title_avast", "GameError_TooManyGamesTogetherFriend", ReturnToGamesList);
					else
						UI.Alert("title_yarr", "GameError_TooManyGamesTogetherChallenge", ReturnToGamesList);
					break;
				case BackendGameError.ErrorReason.TooManyRequestsToFriend:
					if (gameError.IsFriendMatch)
						UI.Alert("title_avast", "GameError_TooManyRequestsTogetherFriend", ReturnToGamesList);
					else
						UI.Alert("title_avast", "GameError_TooManyRequestsTogetherChallenge", ReturnToGamesList);
					break;
				case BackendGameError.ErrorReason.TooManyLadderRequests:
					UI.Alert("title_avast", "GameError_TooManyLadderRequests", ReturnToGamesList);
					break;
				default:
					UI.Alert("title_avast", "GameError_DefaultError", ReturnToGamesList);
					break;
			}
		}
	}
}
