/*
 * Runs one step of deck setup for an avatar, either the ship cards or the curse cards. Initialize
 * must run first. It loads the cards already in play for the step, or the profile's saved config
 * when there are none. It then wires the next button to OnNextPressed for ships or OnPlayPressed
 * for curses. The ships step pushes a second panel of this type for curses, passing on the same
 * avatar, callbacks and play-button flag. The curses step gathers all cards from
 * DeckConfigModerator, tags the result Basic or Customized against the avatar default, and hands
 * it to the stored callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckConfigPanel : CardConfigPanel
{
	private const string shipConfigTitle = "Mess with yer ships";

	private const string curseConfigTitle = "Mess with yer curses";

	private const string shopIconName = "HUD_Settings";

	[SerializeField]
	private DeckConfigOptionsPrompt m_optionsPromptPrefab;

	[SerializeField]
	private string letMeCurses = string.Empty;

	[SerializeField]
	private string letMeShips = string.Empty;

	private bool m_showPlayButton;

	[SerializeField]
	private TutorialOverlays m_tutorialOverlay;

	private Action<DeckConfig> m_setAvatarConfig;

	private AvatarDefinition m_avatarDefinition;

	private Action m_onNextStep;

	/// <summary>
	/// Stores the callbacks and step so that OnFlowPopped and the pushed curses panel can reuse
	/// them; OnFlowPopped calls this again with the stored values.
	/// </summary>
	public void Initialize(AvatarDefinition avatarDefinition, Action<DeckConfig> setAvatarConfig, Action onNextStep, CardConfigPanel.CardConfigStep deckConfigStep, bool showPlayButton)
	{
		Init(deckConfigStep, avatarDefinition.Deck.ItemId);
		m_showPlayButton = showPlayButton;
		m_setAvatarConfig = setAvatarConfig;
		m_avatarDefinition = avatarDefinition;
		m_onNextStep = onNextStep;
		SetupConfig();
		// Any step whose numeric value is not zero gets the curses title.
		string title = ((deckConfigStep != 0) ? "Mess with yer curses" : "Mess with yer ships");
		SetupAobPanel(title, "HUD_Settings", OnGearButtonPressed);
		// The play sprite appears only for the curses step with showPlayButton set, yet the curses
		// step always routes to OnPlayPressed even when the next sprite is shown.
		m_nextButton.SetPrimarySpriteName((deckConfigStep == CardConfigPanel.CardConfigStep.Curses && m_showPlayButton) ? "Button_Play" : "Button_Next");
		if (deckConfigStep == CardConfigPanel.CardConfigStep.Curses)
		{
			m_nextButton.RegisterCallback(OnPlayPressed);
		}
		else
		{
			m_nextButton.RegisterCallback(OnNextPressed);
		}
		// The flag is set and saved before the overlay is shown, so it is never offered again. On
		// close, the double-tap reminder appears and this panel's config name is recorded as seen.
		if (!PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.ShownDeckConfigTutorialOverlay))
		{
			PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShownDeckConfigTutorialOverlay, true);
			PlayerGameSettingsManager.Instance.Save();
			TutorialOverlays overlay = UI.CreatePromptAndShow(m_tutorialOverlay) as TutorialOverlays;
			overlay.Initialize(null);
			overlay.AddCloseAction(delegate
			{
				UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.DoubleTapReminder);
				PlayerGameSettingsManager.Instance.Settings.DoubleTapRemindersSeen.Add(panelConfigName);
				PlayerGameSettingsManager.Instance.Save();
			});
		}
	}

	/// <summary>
	/// Runs every frame: the button stays clickable, but it is highlighted only while the equipped
	/// cards validate and no modal prompt is open. Invalid presses are caught by the alert in the
	/// press handlers.
	/// </summary>
	private void Update()
	{
		m_nextButton.Activated = true;
		string errorMessage;
		m_nextButton.Highlighted = IsConfigValid(out errorMessage) && !ModalPrompt.AreThereCurrentlyOpenModalPrompts();
	}

	/// <summary>
	/// Stores the in-play cards before re-running Initialize, so SetupConfig finds them in
	/// DeckConfigModerator instead of falling back to the profile config.
	/// </summary>
	private void OnFlowPopped()
	{
		SetupAobPanel("Mess with yer ships", "HUD_Settings", OnGearButtonPressed);
		StoreCardsInPlay();
		Initialize(m_avatarDefinition, m_setAvatarConfig, m_onNextStep, m_cardConfigStep, m_showPlayButton);
	}

	private void OnNextPressed()
	{
		string errorMessage;
		if (!IsConfigValid(out errorMessage))
		{
			UI.Alert("Avast!", errorMessage);
			return;
		}
		// Cards are stored for every step, but only the ships step pushes the curses panel.
		StoreCardsInPlay();
		if (m_cardConfigStep == CardConfigPanel.CardConfigStep.Ships)
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow<DeckConfigPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Cards_Config, delegate(DeckConfigPanel deckConfigPanel)
			{
				deckConfigPanel.Initialize(m_avatarDefinition, m_setAvatarConfig, m_onNextStep, CardConfigPanel.CardConfigStep.Curses, m_showPlayButton);
			});
		}
	}

	private void OnPlayPressed()
	{
		string errorMessage;
		if (!IsConfigValid(out errorMessage))
		{
			UI.Alert("Avast!", errorMessage);
			return;
		}
		StoreCardsInPlay();
		// The finished deck holds every card the moderator has, across both steps. If it equals
		// the avatar's default deck it is tagged Basic, otherwise Customized.
		List<DeckConfig.CardConfig> list = new List<DeckConfig.CardConfig>(DeckConfigModerator.Instance.GetAllCards());
		DeckConfig deckConfig = DeckConfig.BuildDefaultDeckConfig(m_avatarDefinition);
		DeckConfig deckConfig2 = new DeckConfig(m_avatarDefinition.Deck.ItemId, list);
		deckConfig2.Type = (deckConfig.Equals(deckConfig2) ? DeckConfig.ConfigType.Basic : DeckConfig.ConfigType.Customized);
		// The config callback runs before onNextStep, so the next step already has the new config.
		m_setAvatarConfig(deckConfig2);
		m_onNextStep();
	}

	/// <summary>
	/// Both steps offer the same three setup actions; only the text passed differs, letMeShips or
	/// letMeCurses. Any other step shows the prompt without initializing it.
	/// </summary>
	private void OnGearButtonPressed()
	{
		DeckConfigOptionsPrompt deckConfigOptionsPrompt = UI.CreatePromptAndShow(m_optionsPromptPrefab) as DeckConfigOptionsPrompt;
		if (m_cardConfigStep == CardConfigPanel.CardConfigStep.Ships)
		{
			deckConfigOptionsPrompt.Initialize(StartFromScratch, SetupFromProfileConfig, SetupFromAvatarPreferences, letMeShips);
		}
		else if (m_cardConfigStep == CardConfigPanel.CardConfigStep.Curses)
		{
			deckConfigOptionsPrompt.Initialize(StartFromScratch, SetupFromProfileConfig, SetupFromAvatarPreferences, letMeCurses);
		}
	}

	private void SetupConfig()
	{
		// An empty list means nothing is in play yet for this step, so the profile's saved deck
		// for the avatar is shown instead.
		List<DeckConfig.CardConfig> cardsInPlay = new List<DeckConfig.CardConfig>(DeckConfigModerator.Instance.GetCardsInPlay(m_cardConfigStep));
		if (cardsInPlay.Count == 0)
		{
			SetupFromProfileConfig();
			return;
		}
		DeckConfig config = new DeckConfig(m_avatarDefinition.Deck.ItemId, cardsInPlay);
		DisplayDeckConfig(config);
	}

	/// <summary>
	/// Checks only the cards equipped in m_InPlay: ship rules for the ships step, curse rules for
	/// every other step.
	/// </summary>
	private bool IsConfigValid(out string errorMessage)
	{
		IEnumerable<DeckConfig.CardConfig> equippedCards = m_InPlay.GetEquippedCards();
		if (m_cardConfigStep == CardConfigPanel.CardConfigStep.Ships)
		{
			return DeckConfig.ValidateShips(equippedCards, out errorMessage);
		}
		return DeckConfig.ValidateCurses(equippedCards, out errorMessage);
	}

	/// <summary>
	/// Shows the profile's stored deck config for this avatar. It is also one of the actions handed
	/// to the options prompt.
	/// </summary>
	protected void SetupFromProfileConfig()
	{
		DeckConfig deckConfigForAvatar = GameSession.Profile.GetDeckConfigForAvatar(m_avatarDefinition);
		DisplayDeckConfig(deckConfigForAvatar);
	}

	/// <summary>
	/// Shows the default deck built from the avatar definition, discarding the cards currently
	/// displayed.
	/// </summary>
	protected void SetupFromAvatarPreferences()
	{
		DeckConfig config = DeckConfig.BuildDefaultDeckConfig(m_avatarDefinition);
		DisplayDeckConfig(config);
	}
}
