using UnityEngine;

/// <summary>
/// The end of a campaign scenario: records the stars earned if they beat the best so far and
/// shows the campaign victory or defeat screen with its map, retry and next buttons.
/// </summary>
public class CampaignEndOfGameState : GameState
{
	private const string TURN = "campaign_turn_label";

	private readonly CampaignMatch m_campaignMatch;
	private readonly CampaignScenario m_scenario;

	public CampaignEndOfGameState(CampaignMatch campaignMatch, CampaignScenario scenario)
	{
		m_campaignMatch = campaignMatch;
		m_scenario = scenario;
	}

	public override void Initialize()
	{
		base.Initialize();

		AvatarDefinition avatar = m_campaignMatch.HumanPlayer.Avatar;
		bool victory = m_campaignMatch.Header.WinnerId == m_campaignMatch.HumanPlayer.AccountId;
		int stars = victory ? m_scenario.Objective.GetStarsAwarded() : 0;
		if (stars > GameSession.Profile.Backend.GetSinglePlayerStarsForScenario(avatar, m_scenario))
		{
			GameSession.SetClientValue(CampaignMatchBuiler.GetScenarioId(avatar, m_scenario), stars, null, null);
		}

		// The next scenario is offered only after a win, and only if the avatar has one.
		int scenarioIndex = avatar.SinglePlayerScenarioFiles.IndexOf(m_scenario);
		CampaignScenario nextScenario = victory && scenarioIndex >= 0 && scenarioIndex + 1 < avatar.SinglePlayerScenarioFiles.Count ? avatar.SinglePlayerScenarioFiles[scenarioIndex + 1] : null;

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<CampaignVictoryScreen>(Singleton<AobPanelManager>.Instance.PanelPrefabs.VictoryScreen_SinglePlayer, delegate(CampaignVictoryScreen screen)
		{
			screen.Title_Label.text = LocalizationManager.Instance.GetString(m_scenario.Title);
			screen.Victory_Label.gameObject.SetActive(victory);
			screen.Turns_Label.text = LocalizationManager.Instance.GetString(TURN) + " " + (m_campaignMatch.HumanPlayerTurnNumber - 1);
			screen.Stars.SetNumFilledStars(stars);
			screen.Buttons.SetActive(true);

			screen.ReturnToMapButton.RegisterCallback(delegate
			{
				Frontend.ReturnToMapScenario = CampaignMatchBuiler.GetScenarioId(avatar, m_scenario);
				SceneLoader.LoadCampaignMap(avatar);
			});
			screen.RetryButton.RegisterCallback(delegate
			{
				m_scenario.IsReloaded = true;
				SceneLoader.LoadScenario(m_scenario);
			});
			screen.NextPuzzleButton.gameObject.SetActive(nextScenario != null);
			screen.NextPuzzleButton.RegisterCallback(delegate
			{
				SceneLoader.LoadScenario(nextScenario);
			});
		});
	}
}
