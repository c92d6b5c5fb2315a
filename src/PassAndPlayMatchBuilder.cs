/*
 * Sets up a local two-player match. The map, both names, avatar ids and deck configs are held in
 * PassAndPlaySettings, loaded from DiskCache on entry and stored again before avatar choice, on
 * start, and when the base panel is popped. From the skirmish panel, ChooseAvatar runs avatar
 * selection, the rap sheet and optional deck configuration. SelectAvatarAndDeckConfig then writes
 * the result into that player's slot and pops back. ChooseMap leads to StartGame, which turns the
 * settings into an offline header and launches the game.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

public class PassAndPlayMatchBuilder : MatchBuilder
{
    [Serializable]
    public sealed class PassAndPlaySettings : ISerializable, IMapData
    {
        /// <summary>
        /// The version is checked on read. Any other stored version resets the object to defaults
        /// instead of being partly read.
        /// </summary>
        private const int Version = 1;

        internal MapId m_mapId;
        internal string[] m_playerNames = new string[2];
        internal string[] m_avatarsItemIDs = new string[2];
        internal DeckConfig[] m_deckConfigs = new DeckConfig[2];

        internal PassAndPlaySettings() { }

        /// <summary>
        /// Field initializers run before this body, so the arrays already exist when they are
        /// filled here.
        /// </summary>
        public PassAndPlaySettings(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("version");

            if (version == Version)
            {
                // The map id is read back from the int written by GetObjectData as
                // (int)m_mapId.Id.
                m_mapId = new MapId(info.GetInt32("mapID"));

                for (int i = 0; i < 2; ++i)
                {
                    m_playerNames[i] = info.GetString(string.Format("playerName{0}", i));
                    m_avatarsItemIDs[i] = info.GetString(string.Format("avatarItemIDs{0}", i));
                }
            }
            else
            {
                // this version not supported
                DefaultInitialization();
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", Version);
            info.AddValue("mapID", (int)m_mapId.Id);

            for (int i = 0; i < 2; ++i)
            {
                info.AddValue(string.Format("playerName{0}", i), m_playerNames[i]);
                info.AddValue(string.Format("avatarItemIDs{0}", i), m_avatarsItemIDs[i]);
            }
        }

        public MapId Map
        {
            get { return m_mapId; }
            set { m_mapId = value; }
        }

        internal void DefaultInitialization()
        {
            // An Invalid map means GetMapID picks a random playable map at each start. Both
            // players get the default avatar's item id.
            m_mapId = MapId.Invalid;
            m_playerNames[0] = "Player1";
            m_playerNames[1] = "Player2";
            m_avatarsItemIDs[0] = m_avatarsItemIDs[1] = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefaultAvatar.ItemId;
        }
    }

	/// <summary>
	/// This is the same instance the panels receive, so any change they make lands here and is
	/// cached to disk.
	/// </summary>
	private PassAndPlaySettings m_settings;
	/// <summary>
	/// The skirmish panel. It is the target when popping back after avatar selection, and the pop
	/// that triggers caching.
	/// </summary>
	private Panel m_basePanel;
	/// <summary>
	/// Set to -1 until ChooseAvatar runs. Afterwards it picks the settings slot, 0 or 1, that
	/// avatar and deck choices are written to.
	/// </summary>
	private int m_currentPlayerIndex = -1;

    public PassAndPlayMatchBuilder()
    {}

    /// <summary>
    /// Works like Initialize, but a loaded cache has its two slots swapped. With nothing cached,
    /// defaults are used with no swap.
    /// </summary>
    public void InitializeForReplay()
    {
        // iOS - When a user is on the features store back to panel saves cannot fail.
        Singleton<AobPanelManager>.Instance.FlowPoppedEvent += OnFlowPopped;

		// A null result is treated as nothing cached.
		m_settings = DiskCache.Load<PassAndPlaySettings>(GameSession.LocalAccountId, DiskCache.Category.NotRetainedAfterUpdate);

		if (m_settings == null)
		{
			m_settings = new PassAndPlaySettings();
			m_settings.DefaultInitialization();
		}
		else
		{
			// swap the players for the resumed game
			string name = m_settings.m_playerNames[0];
			m_settings.m_playerNames[0] = m_settings.m_playerNames[1];
			m_settings.m_playerNames[1] = name;

			string avatarID = m_settings.m_avatarsItemIDs[0];
			m_settings.m_avatarsItemIDs[0] = m_settings.m_avatarsItemIDs[1];
			m_settings.m_avatarsItemIDs[1] = avatarID;

			// Deck slots are swapped along with names and avatars. A null slot stays null, just in
			// the other position.
			DeckConfig config = m_settings.m_deckConfigs[0];
			m_settings.m_deckConfigs[0] = m_settings.m_deckConfigs[1];
			m_settings.m_deckConfigs[1] = config;
		}

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<PassAndPlayPanel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_Skirmish, (passAndPlayPanel) =>
			{
				m_basePanel = passAndPlayPanel;
				// The panel gets the settings object itself, along with the map and avatar
				// callbacks.
				passAndPlayPanel.Initialize(m_settings, ChooseMap, ChooseAvatar);
			}
		);
	}

    public override void Initialize()
	{
        // iOS - When a user is on the features store back to panel saves cannot fail.
        Singleton<AobPanelManager>.Instance.FlowPoppedEvent += OnFlowPopped;

		m_settings = DiskCache.Load<PassAndPlaySettings>(GameSession.LocalAccountId, DiskCache.Category.NotRetainedAfterUpdate);

		if (m_settings == null)
		{
			m_settings = new PassAndPlaySettings();
			m_settings.DefaultInitialization();
		}           

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<PassAndPlayPanel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_Skirmish, (passAndPlayPanel) =>
			{
				m_basePanel = passAndPlayPanel;
				passAndPlayPanel.Initialize(m_settings, ChooseMap, ChooseAvatar);
			}
		);
	}

	private void ChooseAvatar(int playerIndex)
	{
		// Settings are stored before leaving the base panel, so edits made there are on disk
		// first.
		CacheUserInput();

		m_currentPlayerIndex = playerIndex;
		// The slot's stored item id becomes the reference avatar that AvatarSelectionScreen_OnNext
		// compares against.
		m_currentAvatar = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(new ItemId(m_settings.m_avatarsItemIDs[m_currentPlayerIndex]));

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<AvatarSelectionPanel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Select, (avatarSelectionPanel) =>
			{
				avatarSelectionPanel.Initialize(AvatarSelectionScreen_OnNext, InitializeAvatarSelectionCarousel, AvatarSelectionScreen_HighlightCenteredAvatar, AvatarSelectionScreen_AvatarSelectionDescription, AvatarSelectionScreen_GetDifficulty);
			}
		);
	}

	protected override void AvatarSelectionScreen_OnNext(AvatarDefinition avatarDefinition)
	{
		// if we came from the card configuration panel, get the currently stored deck config for the current player
		// otherwise, just get the cache version from the profile
		if (m_currentAvatar == avatarDefinition)
			m_currentDeckConfig = m_settings.m_deckConfigs[m_currentPlayerIndex];
		else
			m_currentDeckConfig = GameSession.Profile.GetDeckConfigForAvatar(avatarDefinition);

		m_currentAvatar = avatarDefinition;

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<Panel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Details, (panel) =>
			{
				AvatarRapSheet avatarRapSheet = NGUITools.AddChild(panel.gameObject, Singleton<AobPanelManager>.Instance.PanelPrefabs.AvatarRapSheetVisual.gameObject).GetComponent<AvatarRapSheet>();

				avatarRapSheet.Initialize(InitializeAvatarRapSheet);
			}
		);
	}

    /// <summary>
    /// Differs from the online version in one way: Next is labelled NEXT and leads to
    /// SelectAvatarAndDeckConfig, which stores the choice instead of starting a game.
    /// </summary>
    protected void InitializeAvatarRapSheet(AvatarRapSheet avatarRapSheet)
    {
        avatarRapSheet.AvatarVisual.Initialize(m_currentAvatar);
        avatarRapSheet.StartingFleet.Initialize(m_currentAvatar, AvatarRapSheet.OnStartingShipDoubleTap);

        avatarRapSheet.SetupSinglePlayerWidget(m_currentAvatar);
        avatarRapSheet.CardsInPlay.gameObject.SetActive(false);
        avatarRapSheet.MultiplayerOwnership.SetActive(false);
        avatarRapSheet.CloseButton.gameObject.SetActive(false);

        bool isFree;
        bool ownershipStatus;
        var avatarProduct = GameSession.Products.GetAvatarUsageStatus(m_currentAvatar, out isFree, out ownershipStatus);

        // Buy
        avatarRapSheet.BuyButton.gameObject.SetActive(avatarProduct != null);
        if (avatarProduct != null)
        {
            avatarRapSheet.BuyButton.SetPrimaryLabel(avatarProduct.GemCost.ToString());
            avatarRapSheet.BuyButton.RegisterCallback(() => AvatarRapSheet.BuyAvatarProductAndShowSalebration(avatarProduct.ProductId));
        }

        // Next
        avatarRapSheet.NextButton.gameObject.SetActive(!isFree);
        avatarRapSheet.NextButton.SetPrimarySpriteName("Button_Next");
        avatarRapSheet.NextButton.SetPrimaryLabel("NEXT");
        // The ref argument may rewrite m_currentDeckConfig. A false result sends Next through deck
        // configuration first.
        bool currentDeckMatchesAvatar = DeckConfig.ValidateDeckConfigUpdate(m_currentAvatar, ref m_currentDeckConfig, true);

        if (currentDeckMatchesAvatar)
        {
            avatarRapSheet.NextButton.RegisterCallback(() => SelectAvatarAndDeckConfig());
        }
        else
        {
            avatarRapSheet.NextButton.RegisterCallback(() => LaunchDeckConfig());
        }

        // Customize
        avatarRapSheet.CustomizeButton.gameObject.SetActive(!isFree);
        avatarRapSheet.CustomizeButton.RegisterCallback(() => LaunchDeckConfig());

        //Widgets
        avatarRapSheet.LeagueWidget.gameObject.SetActive(false);
        avatarRapSheet.SetupLevelWidget(m_currentAvatar);
	}

	private void LaunchDeckConfig()
	{
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<DeckConfigPanel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Cards_Config, (DeckConfigPanel deckConfigPanel) =>
			{
				// SelectAvatarAndDeckConfig is the completion action, so finishing deck
				// configuration writes into the slot and returns to the base panel.
				DeckConfigModerator.Instance.Reset();
				deckConfigPanel.Initialize(m_currentAvatar, (DeckConfig deckConfig) =>
				{
					m_currentDeckConfig = deckConfig;
				}
				, SelectAvatarAndDeckConfig, CardConfigPanel.CardConfigStep.Ships, false);
			}
		);
	}

	private void SelectAvatarAndDeckConfig()
	{
		// The item id and the deck go into the slot chosen in ChooseAvatar.
		m_settings.m_avatarsItemIDs[m_currentPlayerIndex] = m_currentAvatar.ItemId;
		m_settings.m_deckConfigs[m_currentPlayerIndex] = m_currentDeckConfig;

		// need to pop all the panels that are specific to avatar customization, go back to
		// PasAndPlayPanel
		while (Singleton<AobPanelManager>.Instance.CurrentPanel != m_basePanel)
		{
			// Every flow above the base panel is popped. This relies on m_basePanel still being in
			// the panel stack.
			Singleton<AobPanelManager>.Instance.PopFlow();
		}
	}

	private void ChooseMap()
	{
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<MapSelectionPanel>
		(
			Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_Skirmish_Maps, (mapSelectionPanel) =>
			{
				// The map panel receives the shared settings, with StartGame as its completion
				// action.
				mapSelectionPanel.Initialize(m_settings, StartGame);
			}
		);
	}

	private void StartGame()
	{
		CacheUserInput();

		// The seed is the current UTC tick count hashed to an int, so each launch gets a different
		// seed.
		UnityEngine.Random.seed = DateTimeOffset.UtcNow.Ticks.GetHashCode();
		BackendGameHeader header = BackendGameHeader.CreateOfflineHeader(GetMapID());
		for (int i = 0; i < 2; ++i)
		{
			// PlayerOrder[i] maps slot i to a key in header.Players. Slot 0 fills whichever player
			// comes first in the order.
			BackendPlayer player = header.Players[header.PlayerOrder[i]];
			// An empty name or the literal "Name" is replaced by a numbered default. For example,
			// i = 1 gives "Player 2".
			player.DisplayName = (string.IsNullOrEmpty(m_settings.m_playerNames[i]) || m_settings.m_playerNames[i] == "Name") ? string.Format("Player {0}", 1 + i) : m_settings.m_playerNames[i];
			player.AvatarId = new ItemId(m_settings.m_avatarsItemIDs[i]);
			player.AvatarLevel = GameSession.Profile.Backend.GetAvatarLevel(player.AvatarId);

			// A null deck, as after loading from disk, is replaced by the profile's deck for that
			// avatar. FindByIdOrDefault covers an unknown avatar id.
			if (m_settings.m_deckConfigs[i] != null)
				player.DeckConfig = m_settings.m_deckConfigs[i];
			else
				player.DeckConfig = GameSession.Profile.GetDeckConfigForAvatar(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(player.AvatarId));
		}

        GameDefinition gameDefinition = GameDefinition.Create(header);

        // delete any saves
        string savedFile = GameSession.GetPassAndPlaySavePath();
        if (System.IO.File.Exists(savedFile))
        {
            System.IO.File.Delete(savedFile);
        }

		SceneLoader.LaunchGame(new GameDataBundle(gameDefinition, header, GameModeEnum.PassAndPlay));
	}

	private MapId GetMapID()
	{
		// A random map is chosen for this start only and is not written back into the settings.
		if (m_settings.m_mapId == MapId.Invalid)
			return SceneLoader.GetRandomPlayable();

		return m_settings.m_mapId;
	}

	private void CacheUserInput()
	{
		// Settings are keyed by the local account id, under the NotRetainedAfterUpdate category.
		DiskCache.Store<PassAndPlaySettings>(GameSession.LocalAccountId, m_settings, DiskCache.Category.NotRetainedAfterUpdate);
	}

    // iOS - When a user is on the features store back to panel saves cannot be fail.
    private void OnFlowPopped(Panel panel)
    {
        // Pops of any other panel are ignored. Only leaving the skirmish panel stores the
        // settings.
        if (panel == m_basePanel)
        {
            CacheUserInput();
        }
    }
};
