/*
 * Drives the single-player campaign menus, from avatar selection to launching a chosen scenario.
 * GetCampaignProduct turns an avatar's campaign product and the profile's unlocks into owned,
 * available and coming-soon flags, and most other methods branch on them. Choosing an owned avatar
 * opens its campaign map, which is built from the map points. Choosing any other avatar opens its
 * details sheet instead. Clicks on map points set m_chosenScenario, and OnNext then either loads
 * that scenario directly or first opens the deck editor. One-shot markers on Frontend (unlocked
 * scenario, return scenario, retry deck) are read and cleared while the map is built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CampaignMatchBuiler : MatchBuilder
{
	private const string CampaignComingSoonText = "T_Campaign_Long_Description_Locked";

	/// <summary>
	/// Assigned when the avatar selection flow is created, before the panel is initialized, so the
	/// carousel override can write the overall star total into it.
	/// </summary>
	private AvatarSelectionPanel m_avatarSelectionPanel;

	private CampaignMapPanel m_campaignMapPanel;

	private CampaignMap m_campaignMap;

	/// <summary>
	/// The scenario of the last clicked map point. It may be null, and OnNext does nothing until it
	/// is set.
	/// </summary>
	private CampaignScenario m_chosenScenario;

	protected override bool ShowSinglePlayerStars
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Returns null with every flag false when the avatar has no purchasable campaign product.
	/// Otherwise owned means the first item is unlocked and a campaign map exists. Available means
	/// that item is still locked, the product's restrictions are met and a map exists. Coming soon
	/// is true exactly when neither of those holds.
	/// </summary>
	public static BackendProduct GetCampaignProduct(AvatarDefinition avatarDefinition, out bool campaignOwned, out bool campaignAvailable, out bool campaignComingSoon, out bool campaignPreOrdered)
	{
		BackendProduct backendProduct = GameSession.Products.FindPurchasableProductByItemId(avatarDefinition.Id, BackendProduct.ProductType.Campaign);
		if (backendProduct != null)
		{
			BackendItem backendItem = backendProduct.Items.FirstOrDefault();
			campaignOwned = backendItem != null && GameSession.Profile.IsUnlocked(backendItem.ItemId) && avatarDefinition.SinglePlayerCampaignMap != null;
			IEnumerable<IProductRestriction> failures;
			campaignAvailable = backendItem != null && !GameSession.Profile.IsUnlocked(backendItem.ItemId) && backendProduct.Restrictions.MeetsRestrictions(out failures) && avatarDefinition.SinglePlayerCampaignMap != null;
			campaignComingSoon = !campaignOwned && !campaignAvailable;
			campaignPreOrdered = campaignOwned && backendItem != null && !GameSession.Profile.IsUnlocked(backendItem.ItemId);
			return backendProduct;
		}
		campaignOwned = false;
		campaignAvailable = false;
		campaignComingSoon = false;
		campaignPreOrdered = false;
		return null;
	}

	/// <summary>
	/// Builds a stable key of the form item id, underscore, scenario index, with dots replaced by
	/// underscores. For example an item id "avatar.x" with the scenario at index 2 gives
	/// "avatar_x_2". A negative index from the lookup is clamped to 0, and a null scenario list
	/// also gives index 0.
	/// </summary>
	public static string GetScenarioId(AvatarDefinition avatarDefinition, CampaignScenario campaignScenario)
	{
		int scenarioIndex = 0;
		if (avatarDefinition.SinglePlayerScenarioFiles != null)
		{
			scenarioIndex = Util.IndexOf(avatarDefinition.SinglePlayerScenarioFiles, (CampaignScenario entry) => entry == campaignScenario);
			scenarioIndex = Mathf.Max(scenarioIndex, 0);
		}
		string scenarioId = avatarDefinition.ItemId + "_" + scenarioIndex;
		return scenarioId.Replace('.', '_');
	}

	/// <summary>
	/// Maps a campaign item to its avatar by replacing "campaign" with "avatar" in the id text, so
	/// "campaign.foo" becomes "avatar.foo". Returns null for a null or empty id, or when no avatar
	/// definition has the derived id.
	/// </summary>
	public static AvatarDefinition GetAvatarDefinitionForCampaignItem(ItemId campaignItem)
	{
		if (campaignItem == null || string.IsNullOrEmpty(campaignItem.ToString()))
		{
			return null;
		}
		ItemId avatarItemId = new ItemId(campaignItem.ToString().Replace("campaign", "avatar"));
		return ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefinitionList.FirstOrDefault((AvatarDefinition entry) => entry.Id == avatarItemId);
	}

	public override void Initialize()
	{
		Initialize(null);
	}

	/// <summary>
	/// When chosenAvatar is given, the selection screen is skipped straight through to that
	/// avatar's map or details. This happens only once the selection panel exists, inside the flow
	/// callback.
	/// </summary>
	public void Initialize(AvatarDefinition chosenAvatar)
	{
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Select, delegate(AvatarSelectionPanel avatarSelectionPanel)
		{
			m_avatarSelectionPanel = avatarSelectionPanel;
			m_avatarSelectionPanel.Initialize(AvatarSelectionScreen_OnNext, InitializeAvatarSelectionCarousel, AvatarSelectionScreen_HighlightCenteredAvatar, AvatarSelectionScreen_AvatarSelectionDescription, AvatarSelectionScreen_GetDifficulty);
			if (chosenAvatar != null)
			{
				AvatarSelectionScreen_OnNext(chosenAvatar);
			}
		});
	}

	/// <summary>
	/// Sums stars over every avatar whose campaign is owned or available and has a scenario list.
	/// The maximum is scenario count times MaxStarsPerScenario, so two avatars with 5 and 4
	/// scenarios give a maximum of 27.
	/// </summary>
	protected override void InitializeAvatarSelectionCarousel(Carousel carousel, AvatarListVisual avatarListVisualPrefab)
	{
		base.InitializeAvatarSelectionCarousel(carousel, avatarListVisualPrefab);
		int earnedStars = 0;
		int maxStars = 0;
		foreach (AvatarDefinition definition in ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefinitionList)
		{
			bool campaignOwned;
			bool campaignAvailable;
			bool campaignComingSoon;
			bool campaignPreOrdered;
			GetCampaignProduct(definition, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
			if (campaignOwned || campaignAvailable)
			{
				if (definition.SinglePlayerScenarioFiles != null)
				{
					earnedStars += GameSession.Profile.Backend.GetTotalStars(definition);
					maxStars += definition.SinglePlayerScenarioFiles.Count * CampaignScenario.MaxStarsPerScenario;
				}
			}
		}
		m_avatarSelectionPanel.CampaignStarsGroup.SetActive(true);
		m_avatarSelectionPanel.CampaignStarsLabel.text = string.Format("{0} / {1}", earnedStars, maxStars);
	}

	/// <summary>
	/// An available campaign shows as buyable and a coming-soon one as locked, while an owned one
	/// keeps the base look. The star label appears for owned and available avatars and reads
	/// SinglePlayerScenarioFiles.Count, so those avatars need a non-null scenario list.
	/// </summary>
	protected override void InitializeAvatarListVisual(AvatarDefinition avatarDefinition, AvatarListVisual avatarListVisual)
	{
		base.InitializeAvatarListVisual(avatarDefinition, avatarListVisual);
		bool campaignOwned;
		bool campaignAvailable;
		bool campaignComingSoon;
		bool campaignPreOrdered;
		GetCampaignProduct(avatarDefinition, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
		if (campaignAvailable)
		{
			avatarListVisual.ShowAsBuyable();
		}
		else if (campaignComingSoon)
		{
			avatarListVisual.ShowAsLocked();
		}
		if (campaignOwned || campaignAvailable)
		{
			avatarListVisual.CampaignStarsGroup.SetActive(true);
			avatarListVisual.CampaignStarsLabel.text = string.Format("{0} / {1}", GameSession.Profile.Backend.GetTotalStars(avatarDefinition), avatarDefinition.SinglePlayerScenarioFiles.Count * CampaignScenario.MaxStarsPerScenario);
		}
		// The "new" banner appears only for an owned campaign with no stars earned whose map has
		// not yet been marked as viewed.
		bool showNewBanner = true;
		if (!campaignOwned || (campaignComingSoon && campaignPreOrdered) || GameSession.Profile.Backend.GetTotalStars(avatarDefinition) > 0)
		{
			showNewBanner = false;
		}
		avatarListVisual.ShowNewBanner(showNewBanner && !ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.HasAvatarMapBeenViewed(avatarDefinition.DisplayName));
	}

	/// <summary>
	/// The current avatar is stored first, because later callbacks (the deck editor, the details
	/// sheet, the objectives prompt) read m_currentAvatar rather than the parameter.
	/// </summary>
	protected override void AvatarSelectionScreen_OnNext(AvatarDefinition avatarDefinition)
	{
		m_currentAvatar = avatarDefinition;
		bool campaignOwned;
		bool campaignAvailable;
		bool campaignComingSoon;
		bool campaignPreOrdered;
		GetCampaignProduct(avatarDefinition, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
		if (campaignOwned)
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Campaign_MapPanel, delegate(CampaignMapPanel campaignMapPanel)
			{
				m_campaignMapPanel = campaignMapPanel;
				m_campaignMapPanel.OnNext.RegisterCallback(OnNext);
				// The panel's Initialize returns the map instance, and it must be stored before
				// OnClickPoint runs because OnClickPoint walks m_campaignMap.MapPoints.
				m_campaignMap = m_campaignMapPanel.Initialize(avatarDefinition.SinglePlayerCampaignMap);
				m_campaignMap.Initialize(OnClickPoint);
				CampaignScenario campaignScenario = null;
				Singleton<AobPanelManager>.Instance.SetHeaderTitle(avatarDefinition.SinglePlayerCampaignMap.ShortDescription);
				foreach (CampaignMapPoint mapPoint in m_campaignMap.MapPoints)
				{
					mapPoint.Initialize(avatarDefinition, OnClickPoint, OnDoubleClickPoint);
					// A point is unlocked only if every scenario before it in the avatar's
					// scenario list has at least one star. For example, index 3 needs scenarios 0,
					// 1 and 2 each to have a star, while index 0 or a negative index is always
					// unlocked.
					int scenarioIndex = Util.IndexOf(avatarDefinition.SinglePlayerScenarioFiles, (CampaignScenario scenario) => scenario == mapPoint.Scenario);
					bool unlocked = true;
					for (int i = 0; i < scenarioIndex; i++)
					{
						if (GameSession.Profile.Backend.GetSinglePlayerStarsForScenario(avatarDefinition, avatarDefinition.SinglePlayerScenarioFiles[i]) < 1)
						{
							unlocked = false;
							break;
						}
					}
					string scenarioId = GetScenarioId(avatarDefinition, mapPoint.Scenario);
					// The scenario just unlocked plays its reveal animation, and the marker is
					// cleared so the animation does not repeat the next time the map opens. In
					// that branch the point's state is not set here.
					if (scenarioId == Frontend.UnlockedScenario)
					{
						m_campaignMapPanel.StartCoroutine(mapPoint.AnimateToPoint());
						Frontend.UnlockedScenario = string.Empty;
					}
					else
					{
						mapPoint.PointState = ((!unlocked) ? CampaignMapPoint.MapPointState.Inactive : CampaignMapPoint.MapPointState.NotHighlighted);
					}
					// Returning from a match preselects that match's scenario, and the marker is
					// cleared so it is used only once.
					if (scenarioId == Frontend.ReturnToMapScenario)
					{
						campaignScenario = mapPoint.Scenario;
						Frontend.ReturnToMapScenario = string.Empty;
					}
				}
				if (campaignScenario == null)
				{
					// With no return scenario, the first map point is selected, so the map needs
					// at least one point.
					campaignScenario = m_campaignMap.MapPoints.First().Scenario;
				}
				OnClickPoint(campaignScenario);
				// On a retry of a custom-deck scenario, the deck editor reopens, seeded with the
				// deck used last time.
				if (campaignScenario != null && campaignScenario.IsCustomDeckScenario() && Frontend.RetryDeckConfig != null)
				{
					Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Cards_Config, delegate(DeckConfigPanel deckConfigPanel)
					{
						DeckConfigModerator.Instance.InitializeWithDeckConfig(Frontend.RetryDeckConfig);
						deckConfigPanel.Initialize(m_currentAvatar, delegate(DeckConfig deckConfig)
						{
							m_currentDeckConfig = deckConfig;
						}, LaunchScenarioAfterDeckConfig, CardConfigPanel.CardConfigStep.Ships, true);
					});
				}
				// Cleared whether or not the deck editor was opened, so a stale retry deck never
				// carries over to a later map visit.
				Frontend.RetryDeckConfig = null;
			});
			// Recording the map as viewed, and saving it, is what hides the "new" banner on later
			// visits to the avatar list.
			if (!ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.HasAvatarMapBeenViewed(avatarDefinition.DisplayName))
			{
				ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.AddNewlyViewedMap(avatarDefinition.DisplayName);
				ViewedCampaignMapsManager.Instance.Save();
			}
		}
		else
		{
			// Avatars that are not owned get the details sheet, set up by
			// InitializeAvatarRapSheet.
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Details, delegate(Panel panel)
			{
				AvatarRapSheet avatarRapSheet = NGUITools.AddChild(panel.gameObject, Singleton<AobPanelManager>.Instance.PanelPrefabs.AvatarRapSheetVisual.gameObject).GetComponent<AvatarRapSheet>();
				avatarRapSheet.Initialize(InitializeAvatarRapSheet);
			});
		}
	}

	/// <summary>
	/// Lazily yields only the avatars that have a campaign product, keeping the base class
	/// ordering.
	/// </summary>
	protected override IEnumerable<AvatarDefinition> GetOrderedAvatars()
	{
		foreach (AvatarDefinition avatarDefinition in base.GetOrderedAvatars())
		{
			bool campaignOwned;
			bool campaignAvailable;
			bool campaignComingSoon;
			bool campaignPreOrdered;
			BackendProduct campaignProduct = GetCampaignProduct(avatarDefinition, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
			if (campaignProduct != null)
			{
				yield return avatarDefinition;
			}
		}
	}

	/// <summary>
	/// Custom-deck scenarios go through the deck editor, and the scenario launches from its finish
	/// callback. All other scenarios load at once.
	/// </summary>
	private void OnNext()
	{
		if (m_chosenScenario != null)
		{
			if (m_chosenScenario.IsCustomDeckScenario())
			{
				Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Cards_Config, delegate(DeckConfigPanel deckConfigPanel)
				{
					// The current deck config is checked against the avatar before editing, and
					// the moderator is reset so no earlier edit session leaks in. The retry path
					// at 197 seeds the moderator instead.
					DeckConfig.ValidateDeckConfigUpdate(m_currentAvatar, ref m_currentDeckConfig, true);
					DeckConfigModerator.Instance.Reset();
					deckConfigPanel.Initialize(m_currentAvatar, delegate(DeckConfig deckConfig)
					{
						m_currentDeckConfig = deckConfig;
					}, LaunchScenarioAfterDeckConfig, CardConfigPanel.CardConfigStep.Ships, true);
				});
			}
			else
			{
				SceneLoader.LoadScenario(m_chosenScenario);
			}
		}
	}

	/// <summary>
	/// The edited deck goes into player 0's runtime deck slot before loading. The scenario loads
	/// only after the server confirms the deck update, and the loading prompt covers that wait.
	/// </summary>
	private void LaunchScenarioAfterDeckConfig()
	{
		m_chosenScenario.PlayerDefinitions[0].m_deckConfig = m_currentDeckConfig;
		LoadingPrompt loadingPrompt = UI.Loading("title_server", "des_updatingdeck");
		GameSession.UpdateDeckConfig(m_currentAvatar, m_currentDeckConfig, delegate
		{
			loadingPrompt.Close();
			SceneLoader.LoadScenario(m_chosenScenario);
		});
	}

	/// <summary>
	/// Inactive (locked) points keep their state. Every other point is highlighted if it holds the
	/// chosen scenario and not highlighted otherwise. The Next button and the labels follow whether
	/// a scenario is selected.
	/// </summary>
	private void OnClickPoint(CampaignScenario scenario)
	{
		m_chosenScenario = scenario;
		if (m_chosenScenario != null)
		{
			// A freshly picked scenario starts with its reload flag cleared.
			m_chosenScenario.IsReloaded = false;
		}
		foreach (CampaignMapPoint mapPoint in m_campaignMap.MapPoints)
		{
			if (mapPoint != null && mapPoint.PointState != CampaignMapPoint.MapPointState.Inactive)
			{
				mapPoint.PointState = ((!(mapPoint.Scenario == m_chosenScenario)) ? CampaignMapPoint.MapPointState.NotHighlighted : CampaignMapPoint.MapPointState.Highlighted);
			}
		}
		m_campaignMapPanel.OnNext.Activated = m_chosenScenario != null;
		m_campaignMapPanel.OnNext.Highlighted = m_chosenScenario != null;
		if (m_chosenScenario != null)
		{
			m_campaignMapPanel.CampaignScenarioNameLabel.text = LocalizationManager.Instance.GetString(m_chosenScenario.TitleShort);
			m_campaignMapPanel.CampaignScenarioObjectiveLabel.text = "Objective: " + LocalizationManager.Instance.GetString(m_chosenScenario.ObjectiveDescriptionShort);
		}
		else
		{
			m_campaignMapPanel.CampaignScenarioNameLabel.text = string.Empty;
			m_campaignMapPanel.CampaignScenarioObjectiveLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Opens the objectives prompt for the selected scenario. Its play button closes the prompt
	/// with OnNext queued as a close action, so the launch begins after the prompt is gone.
	/// </summary>
	private void OnDoubleClickPoint(CampaignScenario scenario)
	{
		if (!(scenario != null))
		{
			return;
		}
		CampaignObjectivesPrompt objectivesPrompt = CampaignMatch.CreateObjectivesPrompt(m_currentAvatar, m_chosenScenario, m_chosenScenario.PlayerDefinitions[0].m_deckConfig);
		objectivesPrompt.PlayButton.RegisterCallback(delegate
		{
			objectivesPrompt.AddCloseAction(OnNext);
			objectivesPrompt.Close();
		});
		objectivesPrompt.CloseButton.Highlighted = false;
	}

	/// <summary>
	/// If the campaign has become owned while the sheet is shown, the details flow is popped and
	/// the map is opened instead. The sheet setup below still runs afterwards.
	/// </summary>
	private void InitializeAvatarRapSheet(AvatarRapSheet avatarRapSheet)
	{
		bool campaignOwned;
		bool campaignAvailable;
		bool campaignComingSoon;
		bool campaignPreOrdered;
		GetCampaignProduct(m_currentAvatar, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
		if (campaignOwned)
		{
			Singleton<AobPanelManager>.Instance.PopFlow();
			AvatarSelectionScreen_OnNext(m_currentAvatar);
		}
		avatarRapSheet.AvatarVisual.Initialize(m_currentAvatar);
		avatarRapSheet.StartingFleet.Initialize(m_currentAvatar, AvatarRapSheet.OnStartingShipDoubleTap);
		avatarRapSheet.CardsInPlay.gameObject.SetActive(false);
		avatarRapSheet.CloseButton.gameObject.SetActive(false);
		avatarRapSheet.NextButton.gameObject.SetActive(false);
		avatarRapSheet.CustomizeButton.gameObject.SetActive(false);
		bool isOwner;
		bool isUsable;
		// The buy button appears only when a purchasable avatar product exists, and the
		// multiplayer ownership note appears only when the avatar is not owned.
		BackendProduct avatarProduct = GameSession.Products.GetAvatarUsageStatus(m_currentAvatar, out isOwner, out isUsable);
		avatarRapSheet.MultiplayerOwnership.SetActive(!isOwner);
		avatarRapSheet.BuyButton.gameObject.SetActive(avatarProduct != null);
		if (avatarProduct != null)
		{
			avatarRapSheet.BuyButton.SetPrimaryLabel(avatarProduct.GemCost.ToString());
			avatarRapSheet.BuyButton.RegisterCallback(delegate
			{
				AvatarRapSheet.BuyAvatarProductAndShowSalebration(avatarProduct.ProductId);
			});
		}
		avatarRapSheet.LeagueWidget.gameObject.SetActive(false);
		avatarRapSheet.SetupLevelWidget(m_currentAvatar);
		avatarRapSheet.SetupSinglePlayerWidget(m_currentAvatar);
	}

	/// <summary>
	/// Falls back to the constant text when there is no avatar or no campaign map.
	/// </summary>
	protected override string AvatarSelectionScreen_AvatarSelectionDescription(AvatarDefinition avatarDefinition)
	{
		string result = CampaignComingSoonText;
		if (avatarDefinition != null && avatarDefinition.SinglePlayerCampaignMap != null)
		{
			result = avatarDefinition.SinglePlayerCampaignMap.LongDescription;
		}
		return result;
	}

	/// <summary>
	/// The difficulty is 0 when there is no avatar or no campaign map.
	/// </summary>
	protected override int AvatarSelectionScreen_GetDifficulty(AvatarDefinition avatarDefinition)
	{
		if (avatarDefinition != null && avatarDefinition.SinglePlayerCampaignMap != null)
		{
			return avatarDefinition.SinglePlayerCampaignMap.Difficulty;
		}
		return 0;
	}
}
