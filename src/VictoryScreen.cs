/*
 * Plays the end-of-game results sequence on a panel. Initialize fills the player cards from the
 * game header and starts Animate on CoroutineKeeper. Animate counts up the scores, announces the
 * result with looping music and, for online matches, animates experience, gold and skill points,
 * with optional level-up and league-up fanfare panels. It then shows the buttons and calls the
 * completion callback. A tap on the screen blocker calls InterruptAnimation, which stops the
 * running coroutines and replays Animate with instant set, so the waits and most sounds are
 * skipped and final values are written at once.
 */
using System;
using System.Collections;
using System.Linq;
using P31RestKit;
using UnityEngine;

public class VictoryScreen : Panel
{
	/// <summary>
	/// Note the pairing in use: GoldTickSFX ticks the score count-up and ScoreTickSFX ticks the
	/// gold count-up.
	/// </summary>
	[Serializable]
	public class SFX
	{
		public AudioClip Gong;
		public AudioClip LevelUpSFX;
		public AudioClip ScoreTickSFX;
        public AudioClip ScoreKachunkSFX;
		public AudioClip ExperienceTickSFX;
		public AudioClip GoldTickSFX;
        public AudioClip SkillTickSFX;
		public AudioClip LeagueUpSFX;
		public AudioClip LeagueDownSFX;
		public AudioClip LabelAppear;
		public AudioClip ImageAppear;
	}

	[SerializeField]
	private MusicManager.LoopingTrackInfo VictoryLoopingAudio = new MusicManager.LoopingTrackInfo();

	[SerializeField]
	private MusicManager.LoopingTrackInfo DefeatLoopingAudio = new MusicManager.LoopingTrackInfo();

	[SerializeField]
	private SFX m_sfx = new SFX();

	[SerializeField]
	private GameObject m_explosion;

	/// <summary>
	/// Indexed in the header's PlayerOrder order, so it needs at least as many entries as the game
	/// has players.
	/// </summary>
	[SerializeField]
	private GameVisual.Player[] m_players = new GameVisual.Player[0];

    /// <summary>
    /// The Stats and Symbols of each stat are indexed in the same player order as m_players.
    /// </summary>
    [SerializeField]
    private VictoryScreenStat m_xpStat;
    [SerializeField]
    private VictoryScreenStat m_goldStat;
    [SerializeField]
    private VictoryScreenStat m_leagueStat;

	[SerializeField]
	private GameObject m_onlineMatchObjects;

	[SerializeField]
	private GameObject m_passAndPlayObjects;

    [SerializeField]
    private GameObject m_buttons;

	[SerializeField]
	private BootyButton m_shareGameButton;

	[SerializeField]
	private CaptainLevelUpFanfarePanel m_levelUpFanfare;

	[SerializeField]
	private LeagueUpFanfarePanel m_leagueUpFanfare;

	[SerializeField]
	private MapDescriptionList m_mapDescriptionList;

	public NextGameButton NextGameButton;

	public BootyButton HomeButton;

	public BootyButton ReplayButton;

	private bool m_showFanfare;

	public void Initialize(BackendGameHeader gameHeader, bool showFanfare, Action onAnimationsComplete)
	{
        // Turn off all the achievement blip and any other extra ui elements (that you don't animate)
        m_onlineMatchObjects.SetActive(false);
        m_passAndPlayObjects.SetActive(false);
        m_shareGameButton.gameObject.SetActive(false);

        // The dev-buttons setting turns the fanfare panels on even when the caller passed false.
        m_showFanfare = showFanfare || PlatformSettingsManager.m_ingameDevButtons;

		// Resets each card. Ranked matches show skill points and league, other matches show avatar
		// level, and the score starts at zero for the count-up.
		for(int i = 0; i < gameHeader.PlayerOrder.Length; i++)
		{
			AccountId accountId = gameHeader.PlayerOrder[i];
			BackendPlayer player = gameHeader.Players[accountId];
			m_players[i].Initialize();
			AvatarDefinition avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(player.AvatarId);
			m_players[i].ShowDisplayName(player.DisplayName);
			m_players[i].ShowAvatar(avatarDef, gameHeader.IsRankedMatch);
			m_players[i].ShowBanner(GameDefinition.UIColors[i]);
            m_players[i].ShowScore(0);
			if(gameHeader.IsRankedMatch)
			{
				m_players[i].ShowSkillPoints(player.SkillPoints);
				m_players[i].ShowLeagueIcon(player.League);
			}
			else
			{
				m_players[i].ShowLevel(player.AvatarLevel);
			}
			m_players[i].SetupColors(true);
		}

		// Hides the stat's heading, value labels and symbols so IntroduceStat and RackEmUp can
		// reveal them later; no text is written here.
		Action<VictoryScreenStat> fillWithZeroes = delegate(VictoryScreenStat stat)
		{
			stat.Label.gameObject.SetActive(false);

			foreach(UILabel statLabel in stat.Stats)
			{
				statLabel.gameObject.SetActive(false);
			}

			foreach(UISprite statSymbol in stat.Symbols)
			{
				statSymbol.gameObject.SetActive(false);
			}
		};

        fillWithZeroes(m_xpStat);
        fillWithZeroes(m_goldStat);
        fillWithZeroes(m_leagueStat);

		// The header and callback are kept so InterruptAnimation can start the instant replay. The
		// enumerator is kept because StopCoroutine on CoroutineKeeper needs that same object.
		m_gameHeader = gameHeader;
		m_onAnimationsComplete = onAnimationsComplete;
		m_animateEnumerator = Animate(m_gameHeader, false, m_onAnimationsComplete);
		CoroutineKeeper.Instance().StartCoroutine(m_animateEnumerator);

		// Tapping the blocker interrupts the sequence; Animate turns the blocker off when it
		// finishes.
		Singleton<UIManager>.Instance.ScreenBlocker.RegisterCallbackAndActivate(InterruptAnimation);
	}

	// Called by ScreenBlocker when clicked.
	public void InterruptAnimation()
	{
		// Stops the outer sequence and the stats sequence on CoroutineKeeper, then the coroutines
		// started on this panel, before replaying everything instantly.
		if (m_animateEnumerator != null)
		{
			Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(false);
			CoroutineKeeper.Instance().StopCoroutine(m_animateEnumerator);
			if (m_statsEnumerator != null)
			{
				CoroutineKeeper.Instance().StopCoroutine(m_statsEnumerator);
			}
			// Stops AnimateScoreAndWinner, RackEmUp and IntroduceStat, which Animate and
			// AnimateStats start on this panel rather than on CoroutineKeeper.
			StopAllCoroutines();

			// The instant replay writes final scores, labels and icons and still calls the
			// completion callback; the stored header and callback are then dropped.
			CoroutineKeeper.Instance().StartCoroutine(Animate(m_gameHeader, true, m_onAnimationsComplete));
			m_onAnimationsComplete = null;
			m_gameHeader = null;
		}
	}

	private IEnumerator Animate(BackendGameHeader gameHeader, bool instant, Action onAnimationsComplete)
	{
		// Only online matches carry Results, and that alone decides between the online and
		// pass-and-play paths here.
		bool isOnlineMatch = gameHeader.Results != null;

		// Hide the buttons until all the animations are complete
		m_buttons.SetActive(false);

		yield return StartCoroutine(AnimateScoreAndWinner(gameHeader, isOnlineMatch, instant));

		if(!instant) yield return new WaitForSeconds(2.0f);

		if(isOnlineMatch)
		{
			m_onlineMatchObjects.SetActive( true );
			// Started on CoroutineKeeper so it outlives this panel being deactivated under a
			// fanfare panel; InterruptAnimation stops it by its enumerator.
			m_statsEnumerator = AnimateStats(gameHeader, instant);
			yield return CoroutineKeeper.Instance().StartCoroutine(m_statsEnumerator);
		}
		else
		{
			m_passAndPlayObjects.SetActive( true );
		}

		// The buttons stay hidden until here, so OnBackPressed does nothing during the sequence.
		if(!instant) yield return new WaitForSeconds(0.5f);

        // Show the buttons now, regardless of animation state
        m_buttons.SetActive(true);

		// Also make sure you can only see this if you won
        if(isOnlineMatch && gameHeader.WinnerId == GameSession.LocalAccountId && SocialNetworkFacebook.Instance.Active())
        {
			// Needs an online match, a local win and an active Facebook session; the map display
			// name is looked up when the button is clicked.
			m_shareGameButton.gameObject.SetActive(true);
			m_shareGameButton.RegisterCallback( () => { SocialNetworkFacebook.Instance.ShareGame(gameHeader, m_mapDescriptionList.GetMapDescriptionFromID(gameHeader.MapId).DisplayName); } );
        }

        // Turning the blocker off here stops later taps from triggering InterruptAnimation.
        Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(false);

		if (onAnimationsComplete != null)
		{
			onAnimationsComplete();
		}
	}

	public override void OnBackPressed()
	{
		// Back acts only once the buttons are visible, and it then sends OnClick to the Home
		// button as if it had been clicked.
		if (m_buttons.activeSelf)
		{
			HomeButton.SendMessage("OnClick");
		}
	}

	private IEnumerator AnimateScoreAndWinner(BackendGameHeader gameHeader, bool isOnlineMatch, bool instant)
	{
		if(!instant)
		{
			Singleton<MusicManager>.Instance.PlayTrack(m_sfx.Gong, null);
			yield return new WaitForSeconds(1.0f);
		}

		// One score label per card, in card order.
		UILabel[] labels = m_players.Select(player => player.ScoreNumber).ToArray();

		// startingScores has two zero entries, so RackEmUp measures two changes; team i is paired
		// with card i.
		int[] startingScores = new int[2];
		int[] endingScores = Singleton<GameManager>.Instance.Teams.Select(team => team.VictoryPoints).ToArray();

		// Step 1 at 0.2 s per point. Scores of 10 and 4 take 10 * 0.2 = 2 s in total, and the 4
		// finishes at 4 / 10 * 2 = 0.8 s.
		yield return this.RackEmUp(labels, startingScores, endingScores, 0.2f, 1, (int x) => x.ToString(), m_sfx.GoldTickSFX, 0.2f, instant);

		if(!instant) yield return new WaitForSeconds(0.75f);

		if(gameHeader.WinnerId != BackendGameHeader.TieGameAccountId)
		{
			// Online matches label the local player's card with victory or defeat; pass-and-play
			// labels the winner's card as a victory.
			int index = gameHeader.GetAccountIndex( isOnlineMatch ? GameSession.LocalAccountId : gameHeader.WinnerId );

			string bigText = gameHeader.WinnerId == GameSession.LocalAccountId || !isOnlineMatch ? "VICTORY!" : "DEFEAT!";

			// A surrender moves the text to the card of the winner's first opponent.
			if( gameHeader.GameStatus == BackendGameStatus.Surrendered )
			{
				index = gameHeader.GetAccountIndex(gameHeader.GetFirstOpponentOf(gameHeader.WinnerId));
				bigText = "Surrendered!";
			}

			m_players[index].ShowBigText(bigText);
			m_players[index].BigText.color = Util.LightTextColor;

			if (gameHeader.WinnerId == GameSession.LocalAccountId || !isOnlineMatch)
			{
				Singleton<MusicManager>.Instance.PushLoopedTrack(VictoryLoopingAudio);
			}
			else
			{
				Singleton<MusicManager>.Instance.PushLoopedTrack(DefeatLoopingAudio);
			}
		}
		else
		{
			// A tie writes on the first card only. Unlike the win and loss branch, the tie skips
			// its music in instant mode.
			m_players[0].ShowBigText("STALEMATEY!");
			m_players[0].BigText.color = Util.LightTextColor;
            
			if (!instant)
			{
				Singleton<MusicManager>.Instance.PushLoopedTrack(DefeatLoopingAudio);
			}
		}
	}

	private IEnumerator AnimateStats(BackendGameHeader gameHeader, bool instant)
	{
        // Experience and gold both count up from zero for two entries.
        int[] zeroes = new int[2];
        int localPlayerIndex = gameHeader.GetAccountIndex( GameSession.LocalAccountId );
		AccountId opponentId = gameHeader.GetFirstOpponentOf( GameSession.LocalAccountId );
		int otherPlayerIndex = gameHeader.GetAccountIndex( opponentId );
        
		System.Collections.Generic.List<BackendRedeemGameResponse.PlayerResults> resultList = new System.Collections.Generic.List<BackendRedeemGameResponse.PlayerResults>();
		// Results are gathered in PlayerOrder order, so entry i lines up with card i and stat
		// label i.
		foreach (AccountId id in gameHeader.PlayerOrder)
		{
			resultList.Add(gameHeader.Results.PlayerResultValues[id]);
		}

		yield return StartCoroutine(IntroduceStat(m_xpStat, instant));
		
		int[] xp = resultList.Select(player => player.Xp).ToArray();
		yield return StartCoroutine(RackEmUp(m_xpStat.Stats, zeroes, xp, 0.02f, 1, (int value) => string.Format("+ {0}",value), m_sfx.ExperienceTickSFX, 0.2f, instant));
		
		if (gameHeader.Results.AvatarLeveled(GameSession.LocalAccountId))
		{
            if (!instant)
            {
                // Wait a second for the sounds and the big thing to happen
                yield return new WaitForSeconds(0.25f);
            }

            // The fanfare shows at most once for this screen, and only with m_showFanfare.
            // Otherwise, including an instant replay after the fanfare, an explosion and sound
            // play on the avatar level frame.
            if (!m_levelUpShown && m_showFanfare)
            {
                // We want to count how much gold the player got for their level up. It's an array of delta values, so let's iterate over it.
                int goldReward = 0;
                BackendPurchaseResponse reward = gameHeader.Results.PlayerResultValues[GameSession.LocalAccountId].LevelUpReward;
                // A null reward or item list leaves the total at 0; for example, deltas of 50 and
                // 25 give 75.
                if (reward != null && reward.ItemsGranted != null)
                {
                    foreach (BackendItemDelta delta in reward.ItemsGranted)
                        goldReward += delta.Count;
                }

                CaptainLevelUpFanfarePanel fanfarePanel = null;
                Singleton<AobPanelManager>.Instance.CreateAndPushFlow<CaptainLevelUpFanfarePanel>(m_levelUpFanfare, delegate(CaptainLevelUpFanfarePanel newPanel) {
                    fanfarePanel = newPanel;
                    fanfarePanel.Initialize(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(
                        gameHeader.Players[GameSession.LocalAccountId].AvatarId),
                        gameHeader.Results.PlayerResultValues[GameSession.LocalAccountId].FinishAvatarLevel, goldReward);
                });

                // Waiting a frame lets a push callback that runs during this frame assign
                // fanfarePanel before the loop checks it.
                yield return new WaitForEndOfFrame();

                // Unity's overloaded == makes a destroyed panel compare equal to null, so this
                // loop waits until the fanfare is closed and destroyed.
                while (fanfarePanel != null)
                    yield return new WaitForEndOfFrame();

                m_levelUpShown = true;
            }
            else
            {
                // Explode in the player's avatar level frame
                NGUITools.AddChild(m_players[localPlayerIndex].AvatarLevel.gameObject, m_explosion);

                // Make levelup happen
                Util.PlaySound(m_sfx.LevelUpSFX);

                if (!instant)
                {
                    // Wait a bit for the explosion
                    yield return new WaitForSeconds(0.5f);
                }

                // Ranked cards show skill points instead of a level.
                if (!gameHeader.IsRankedMatch)
                {
                    m_players[localPlayerIndex].ShowLevel(gameHeader.Results.PlayerResultValues[GameSession.LocalAccountId].FinishAvatarLevel);
                }

                if (!instant)
                {
                    // Wait a second to let them admire their newly acquired level
                    yield return new WaitForSeconds(1.0f);
                }
            }
		}

		// For non-ranked matches both cards get their final level, which also covers the opponent
		// and the fanfare path.
		if(!gameHeader.IsRankedMatch)
		{
			m_players[localPlayerIndex].ShowLevel(gameHeader.Results.PlayerResultValues[GameSession.LocalAccountId].FinishAvatarLevel);
			m_players[otherPlayerIndex].ShowLevel(gameHeader.Results.PlayerResultValues[opponentId].FinishAvatarLevel);
		}
		
		yield return StartCoroutine(IntroduceStat( m_goldStat, instant ));

		int[] gold = resultList.Select(player => player.Gold).ToArray();
		// The first step that leaves fewer than 20 steps is used. With a maximum gold of 350:
		// 350/10 = 35, then 350/20 = 17, so the step is 20 and the count takes 350 * 0.2 / 20 =
		// 3.5 s.
		int[] possibleIncrements = new int[] { 1, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 1000000 };
		int chosenIncrement = possibleIncrements.First(increment => (Mathf.Max(gold) / increment) < 20 );
		yield return StartCoroutine(RackEmUp(m_goldStat.Stats, zeroes, gold, 0.2f, chosenIncrement, (int value) => string.Format("+ {0}",value), m_sfx.ScoreTickSFX, 0.2f, instant));
        
        if(!instant)
		    Util.PlaySound( m_sfx.ScoreKachunkSFX );

		// The symbols show each player's starting league before the stat is revealed.
		for(int i = 0; i < resultList.Count; i++)
		{
			m_leagueStat.Symbols[i].spriteName = LeagueInfo.GetLeagueInfoByIndex( resultList[i].StartLeague ).SpriteName;
		}

		yield return StartCoroutine(IntroduceStat( m_leagueStat, instant ));

		// Skill points first appear at their pre-match value, then count to the final value one
		// player at a time.
		for(int i = 0; i < resultList.Count; i++)
		{
			m_leagueStat.Stats[i].text = resultList[i].StartSkillPoints.ToString();
			m_leagueStat.Stats[i].gameObject.SetActive(true);
		}

		if(!instant) yield return new WaitForSeconds(0.4f);

		for(int i = 0; i < resultList.Count; i++)
		{
			BackendRedeemGameResponse.PlayerResults result = resultList[i];
			// Step 1 at 0.15 s per point, so 1000 to 1012 takes 1.8 s.
			yield return StartCoroutine(RackEmUp( new UILabel[] { m_leagueStat.Stats[i] }, new int[] { result.StartSkillPoints } , new int[] { result.FinishSkillPoints }, 0.15f, 1, (int x) => x.ToString(), m_sfx.SkillTickSFX, 0.15f, instant ) );
			// League changes animate only for the local player, so the opponent's symbol keeps
			// showing the starting league.
			if( result.StartLeague != result.FinishLeague && i == localPlayerIndex )
			{
				if (i == localPlayerIndex)
				{
				if(result.FinishLeague > result.StartLeague)
				{
                    // As with level-up, the fanfare shows at most once, and later passes use the
                    // explosion branch.
                    if (!m_leagueUpShown && m_showFanfare)
                    {
                        LeagueUpFanfarePanel leagueUpPanel = null;
                        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<LeagueUpFanfarePanel>(m_leagueUpFanfare, delegate(LeagueUpFanfarePanel panel) {
                            leagueUpPanel = panel;
                            leagueUpPanel.Initialize(result.FinishLeague);
                        });

                        yield return new WaitForEndOfFrame();

                        while (leagueUpPanel != null)
                            yield return new WaitForEndOfFrame();

                        m_leagueUpShown = true;
                    }
                    else
                    {
                        // The explosion is spawned even in instant mode; the sound and waits are
                        // not.
                        NGUITools.AddChild(m_leagueStat.Symbols[i].gameObject, m_explosion);
                        if (!instant)
                        {
                            Util.PlaySound(m_sfx.LeagueUpSFX);
                            yield return new WaitForSeconds(0.5f);
                        }
                        m_leagueStat.Symbols[i].spriteName = LeagueInfo.GetLeagueInfoByIndex(resultList[i].FinishLeague).SpriteName;
                        if (!instant)
                        {
                            yield return new WaitForSeconds(1.0f);
                        }
                    }
				}
				else if(!instant)
				{
					Util.PlaySound(m_sfx.LeagueDownSFX);
					yield return new WaitForSeconds(0.5f);
				}
				}
				// The final league icon is set for every change the local player has, including
				// after a fanfare or a drop.
				m_leagueStat.Symbols[i].spriteName = LeagueInfo.GetLeagueInfoByIndex( resultList[i].FinishLeague ).SpriteName;
			}
		}
	}
	
	/// <summary>
	/// Counts each label from its start value to its end value. The largest change sets the total
	/// duration, and each label finishes in proportion to its own change.
	/// </summary>
	private IEnumerator RackEmUp(UILabel[] labels, int[] startingValues, int[] endValues, float timePerValue, int increment, Func<int, string> formatValue, AudioClip dingClip, float dingInterval, bool instant)
	{
		foreach(UILabel label in labels)
		{
			label.gameObject.SetActive(true);
		}

		int[] magnitudes = new int[startingValues.Length];
		int maxMagnitude = 0;
		for(int i = 0; i < startingValues.Length; i++)
		{
			magnitudes[i] = Mathf.Abs(endValues[i] - startingValues[i]);
			if(magnitudes[i] > maxMagnitude)
			{
				maxMagnitude = magnitudes[i];
			}
		}

		// totalTime is the largest absolute change times timePerValue, divided by the step.
		float totalTime = maxMagnitude * timePerValue / (float)increment;

		float[] maxTimes = new float[startingValues.Length];
		for(int i = 0; i < startingValues.Length; i++)
		{
			// If every change is zero, totalTime is 0 and the loop below never runs, so the NaN
			// shares are never read.
			maxTimes[i] = magnitudes[i] / (float)maxMagnitude * 1.0f * totalTime;
		}

		float time = 0.0f;
		float nextDingTime = 0.0f;

		// Instant mode skips the loop entirely, but the final text is still written after it.
		while (!instant && time < totalTime)
		{
			// Dings once per dingInterval of animation time, starting on the first frame.
			if (dingClip != null && time >= nextDingTime)
			{
				Util.PlaySound(dingClip);
				nextDingTime += dingInterval;
			}
			for(int i = 0; i < labels.Length; i++)
			{
				// Don't tween or play zero animations
				int delta = endValues[i] - startingValues[i];
				// A label with no change gets its raw end value without formatValue; the pass
				// after the loop formats it.
				if(delta == 0)
				{
					labels[i].text = endValues[i].ToString();
				}
				else
				{
					float adjustedTime = Mathf.Min(maxTimes[i], time);
					int value = (int)(startingValues[i] + ((endValues[i] - startingValues[i]) * (adjustedTime / maxTimes[i])));
					// Integer division truncates to a multiple of the step, for example 137 with
					// step 20 shows 120.
					value = (value / increment) * increment;
					labels[i].text = formatValue( value );
				}
			}

			// Time advances by the frame delta, so the duration follows real time whatever the
			// frame rate.
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// force the end text
		for(int i = 0; i < labels.Length; i++)
		{
			labels[i].text = formatValue( endValues[i] );
		}
	}

	/// <summary>
	/// Reveals the stat heading, waits 0.5 s, reveals the symbols, then waits 0.3 s. Instant mode
	/// skips both sounds and both waits.
	/// </summary>
	private IEnumerator IntroduceStat(VictoryScreenStat stat, bool instant)
	{
		//activate the label
		stat.Label.gameObject.SetActive(true);

		if(!instant)
		{
			Util.PlaySound( m_sfx.LabelAppear );
			yield return new WaitForSeconds(0.5f);
		}

		//activate the symbols
		foreach(UISprite sprite in stat.Symbols)
		{
			sprite.gameObject.SetActive(true);
		}

		if(!instant)
		{
			Util.PlaySound( m_sfx.ImageAppear );
			yield return new WaitForSeconds(0.3f);
		}
	}

    /// <summary>
    /// Header and callback for InterruptAnimation's instant replay; they are cleared once it
    /// starts.
    /// </summary>
    private BackendGameHeader m_gameHeader;
    private Action m_onAnimationsComplete;
    /// <summary>
    /// Enumerators kept so CoroutineKeeper can stop these exact coroutines.
    /// </summary>
    private IEnumerator m_animateEnumerator;
    private IEnumerator m_statsEnumerator;
    /// <summary>
    /// These make each fanfare appear at most once on this screen, so a replay uses the explosion
    /// path instead.
    /// </summary>
    private bool m_levelUpShown;
    private bool m_leagueUpShown;

	public override void OnDestroy()
	{
		// Pops both tracks because either one may have been pushed; the null check covers a
		// MusicManager that is already gone.
		if (Singleton<MusicManager>.Instance != null)
		{
			Singleton<MusicManager>.Instance.PopLoopedTrack(DefeatLoopingAudio);
			Singleton<MusicManager>.Instance.PopLoopedTrack(VictoryLoopingAudio);
		}
	}
}
