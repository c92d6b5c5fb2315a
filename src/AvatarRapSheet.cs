/*
 * Fills an avatar detail sheet: level gauge, league widget, and the single-player campaign section
 * chosen from the campaign's ownership state. The caller supplies a fill routine that runs at once
 * and again whenever the panel flow returns here, so the sheet is redrawn after a purchase or a
 * sub-panel closes. Static helpers open card details and buy an avatar product with gems.
 */
using System;
using UnityEngine;

public class AvatarRapSheet : MonoBehaviour
{
  public AvatarVisual AvatarVisual;
  public AvatarStartingFleet StartingFleet;

  public BootyButton CustomizeButton;
  public BootyButton BuyButton;
  public BootyButton NextButton;
  public CardsInPlay CardsInPlay;
  public AvatarLeagueWidget LeagueWidget;
  public AvatarLevelGauge LevelGauge;

  // unlocked content
  public GameObject SinglePlayerUpsell;
  public GameObject SinglePlayerProgress;
  public UILabel SinglePlayerStars;
  public GameObject SinglePlayerComingSoon;
  public GameObject MultiplayerOwnership;
  public GameObject SinglePlayerPreOrder;
  public GameObject MultiplayerLocked;

  public BootyButton CloseButton;

  //===================================================================================================================
  private Action<AvatarRapSheet> m_initialize;

  //===================================================================================================================
  [SerializeField]
  private UILabel MultiplayerLockedLabel;

  //===================================================================================================================
  [SerializeField]
  private UILabel[] m_chapterLabelList;

  //===================================================================================================================
  [SerializeField]
  private AvatarDifficultyVisual[] m_singlePlayerUpAvatarDifficultyVisualList;

  /// <summary>
  /// The width passed to the level gauge by SetupLevelWidget.
  /// </summary>
  private const float m_gaugeWidth = 220.0f;
  //===================================================================================================================
  public void Initialize(Action<AvatarRapSheet> initialize)
  {
    // Save handler
    m_initialize = initialize;

    // Call immediately
    m_initialize(this);
  }

  //===================================================================================================================
  private void OnFlowPopped()
  {
    // Re-runs the stored fill routine, so Initialize must have been called first. This also serves
    // as the default purchase-complete action in SetupSinglePlayerWidget.
    m_initialize(this);
  }

  //===================================================================================================================
  public static void OnCardDoubleTap(CardDefinition cardDefinition)
  {
    // Opens the back-of-card panel in store-buy mode, including how many copies the profile owns.
    Card card = cardDefinition.Card.GetComponent<Card>();
    CardBackPanel cardPanel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(card.Info);
    cardPanel.Initialize(CardBackPanel.InitLocation.StoreBuy, card.Info, cardDefinition, GameSession.Profile.GetNumCardsInCollection(cardDefinition), null);
  }

  //===================================================================================================================
  public static void OnStartingShipDoubleTap(ObjectInfoProvider objectInfoProvider)
  {
    // A starting ship maps to a card definition through its default card. It opens in
    // NoCollectionInfo mode.
    CardDefinition cardDef = DeckConfig.FindCardDefinition(objectInfoProvider.DefaultCard);
    CardBackPanel cardPanel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(objectInfoProvider);
    cardPanel.Initialize(CardBackPanel.InitLocation.NoCollectionInfo, objectInfoProvider, cardDef, GameSession.Profile.GetNumCardsInCollection(cardDef), null);
  }

  //===================================================================================================================
  public static void BuyAvatarProductAndShowSalebration(ProductId productId)
  {
    // Buys one unit with gems. On a result, pushes a salebration panel initialized as a generic
    // purchase.
    GameSession.Purchase(productId, 1, VirtualCurrency.gem,
       (result) =>
        {
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow<SalebrationPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
                    (salebrationPanel) =>
                        salebrationPanel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Generic, true)
                    );
        }, null
      );
  }

  //===================================================================================================================
  public void SetupLeagueWidget(BackendPlayer backendPlayer)
  {
    // The widget is updated only for non-negative skill and a league index in range; otherwise it
    // keeps its previous contents. For example, with 4 leagues, index 4 is skipped.
    if (backendPlayer.SkillPoints >= 0 && backendPlayer.League >= 0 && backendPlayer.League < LeagueInfo.GetNumLeagues())
    {
      LeagueWidget.LeagueSprite.spriteName = LeagueInfo.GetLeagueInfoByIndex(backendPlayer.League).SpriteName;
      LeagueWidget.SkillLabel.text = string.Format("Skill:\n{0}", backendPlayer.SkillPoints);
    }
  }

  //===================================================================================================================
  public void SetupLevelWidget(AvatarDefinition avatarDefinition)
  {
    // Nothing happens without a loaded profile backend. An avatar with no stored data shows level
    // 1 with 0 XP.
    if (GameSession.Profile != null && GameSession.Profile.Backend != null)
    {
      
	  BackendAvatarData currentAvatarData = GameSession.Profile.Backend.FindAvatarData(avatarDefinition.Id);

      int myLevel = 1;
      if (currentAvatarData != null)
      {
        myLevel = currentAvatarData.Level;
      }

      int myXP = 0;
      if (currentAvatarData != null)
      {
        myXP = currentAvatarData.XP;
      }
      LevelGauge.Initialize(true, myXP, true, myLevel, m_gaugeWidth);
    }
  }

  //===================================================================================================================
  public void SetupSinglePlayerWidget(AvatarDefinition avatarDefinition, Action onPurchaseComplete = null)
  {
    if (onPurchaseComplete == null)
    {
      // When no action is given, a finished purchase refreshes the sheet.
      onPurchaseComplete = () => OnFlowPopped();
    }

    bool campaignOwned = false;
    bool campaignAvailable = false;
    bool campaignComingSoon = false;
    bool campaignPreOrdered = false;
    // The branches below test the flags in order (owned, available, coming soon, otherwise), and
    // only the first true one applies.
    BackendProduct product = CampaignMatchBuiler.GetCampaignProduct(avatarDefinition, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);

    if (campaignOwned == true)
    {
      SinglePlayerComingSoon.SetActive(false);
      SinglePlayerUpsell.gameObject.SetActive(false);
      MultiplayerLocked.SetActive(false);

      // An owned but pre-ordered campaign leaves the pre-order and progress objects as they were.
      if (campaignPreOrdered == false)
      {
        SinglePlayerPreOrder.SetActive(false);
        SinglePlayerProgress.gameObject.SetActive(true);

        int stars = GameSession.Profile.Backend.GetTotalStars(avatarDefinition);
        // Each scenario file is worth 3 stars. For example, 8 scenarios give a maximum of 24.
        int max = avatarDefinition.SinglePlayerScenarioFiles.Count * 3;

        SinglePlayerStars.text = string.Format( "{0} / {1}", stars, max );
      }
    }
    else if (campaignAvailable == true)
    {
      // Available but unowned leaves the upsell visible.
      SinglePlayerComingSoon.SetActive(false);
      SinglePlayerProgress.SetActive(false);
      SinglePlayerPreOrder.SetActive(false);
      MultiplayerLocked.SetActive(false);
    }
    else if (campaignComingSoon == true)
    {
      // Coming soon leaves only the coming-soon object untouched.
      SinglePlayerUpsell.SetActive(false);
      SinglePlayerProgress.SetActive(false);
      SinglePlayerPreOrder.SetActive(false);
      MultiplayerLocked.SetActive(false);
    }
    else
    {
      // Without a campaign, every single-player object is hidden. The multiplayer-locked object
      // shows its text only when the reason string is non-empty.
      SinglePlayerComingSoon.SetActive(false);
      SinglePlayerProgress.SetActive(false);
      SinglePlayerUpsell.gameObject.SetActive(false);
      SinglePlayerPreOrder.SetActive(false);

      string mutiplayerLocked = MatchBuilder.GetMutiplayerLocked(avatarDefinition);
      if(mutiplayerLocked == string.Empty)
      {
        MultiplayerLocked.SetActive(false);
      }
      else
      {
        MultiplayerLockedLabel.text = mutiplayerLocked;
      }
    }

    if (m_chapterLabelList != null)
    {
      foreach (UILabel chapterLabel in m_chapterLabelList)
      {
        // Every chapter label gets the same localized short description, or an empty key when
        // there is no campaign map.
        string chapterName = avatarDefinition.SinglePlayerCampaignMap == null ? string.Empty : avatarDefinition.SinglePlayerCampaignMap.ShortDescription;
        chapterLabel.text = LocalizationManager.Instance.GetString(chapterName);
      }
    }
    
    if (m_singlePlayerUpAvatarDifficultyVisualList != null)
    {
        // Pips are set only when the campaign is available or owned, and that path reads the
        // campaign map's difficulty.
        if (campaignAvailable || campaignOwned)
        {
          foreach (AvatarDifficultyVisual difficultyVisual in m_singlePlayerUpAvatarDifficultyVisualList)
          {
              difficultyVisual.SetDifficulty(avatarDefinition.SinglePlayerCampaignMap.Difficulty);
          }
        }
    }
  }
}
