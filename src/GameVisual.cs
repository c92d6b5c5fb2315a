/*
 * Builds one row of the games list from a game header. Initialize stores the header and callbacks,
 * picks one of four layouts (waiting for a ranked opponent, pending challenge, local pass-and-play
 * or single-player game, online game) and fills two Player slots, either through SetupPlayer or
 * with direct Player calls. SetupPlayer reads game status, results, turn state and scores from the
 * stored header, so Initialize must set m_gameHeader before any slot is filled. Player groups the
 * widgets of one side of the row: its Initialize hides them all, and each Show method turns one on
 * and sets it. Taps on the row and on the play button are forwarded to the stored callbacks
 * together with the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameVisual : MonoBehaviour
{
    /// <summary>
    /// Background sprite names that Player.SetupColors swaps between: the light one for an active
    /// side, the dark one otherwise.
    /// </summary>
    protected const string ActivePlayerBackgroundSprite = "GamesList_Bg_Light";
    protected const string InactivePlayerBackgroundSprite = "GamesList_BG_Dark";
    /// <summary>
    /// Prefix for ranked skill text; Player.ShowSkillPoints turns 1200 into "Skill: 1200".
    /// </summary>
    protected const string SkillPointsString = "Skill: ";

    /// <summary>
    /// Header of the game this row shows; Initialize sets it first, and SetupPlayer and both press
    /// handlers read it.
    /// </summary>
    BackendGameHeader m_gameHeader = null;

    /// <summary>
    /// Receives the header when play is pressed; when it is null, Initialize hides the play button.
    /// </summary>
    Action<BackendGameHeader> m_onPlayPressed = null;

    /// <summary>
    /// Receives this row, its header and the drop menu buttons when the row is tapped; when it is
    /// null, taps do nothing.
    /// </summary>
    Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>> m_onGameTapped = null;

    [SerializeField]
    GameObject m_whirligig = null;

    [SerializeField]
    GameObject m_playButton = null;

    [SerializeField]
    GameObject m_buttonOffset = null;

    /// <summary>
    /// The two display slots. In the online and challenge layouts slot 0 is the local player and
    /// slot 1 the opponent; in pass-and-play and single-player games slot i shows the i-th account
    /// of the header's PlayerOrder.
    /// </summary>
    [SerializeField]
    Player[] m_players = new Player[2];

    /// <summary>
    /// Buttons passed to Initialize as params and handed unchanged to the tap callback; this is an
    /// empty array when the caller passes none.
    /// </summary>
    IEnumerable<GameListPanel.GameListButtonData> m_dropMenuButtons = null;

    #region Properties

    public GameObject ButtonOffset { get { return m_buttonOffset; } }
    /// <summary>
    /// Initialize resets these to 0 and false; nothing else in this class reads or writes them.
    /// </summary>
    public float ExpansionAmount { get; set; }
    public bool IsGameExpanded { get; set; }
    public GameListDropMenu DropMenu { get; set; }

    #endregion

    #region Lifecycle

    /// <summary>
    /// Resets the row and fills it for one game. Branches are tested in order: a local display
    /// status of WaitingForRankedMatch wins over a pending challenge, which wins over the
    /// pass-and-play and skirmish modes, and every other case is laid out as an online game.
    /// </summary>
    public void Initialize(BackendGameHeader gameHeader, GameModeEnum mode, Action<BackendGameHeader> onPlayPressed, Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>> onGameTapped, params GameListPanel.GameListButtonData[] dropMenuButtons)
    {
        m_gameHeader = gameHeader;

        // store off the on play method for later
        m_onPlayPressed = onPlayPressed;

        // turn off the play button if there is no on play method
        m_playButton.SetActive(m_onPlayPressed != null);

        // store off the game tap for later
        m_onGameTapped = onGameTapped;

        // store off the drop menu buttons
        m_dropMenuButtons = dropMenuButtons;

        IsGameExpanded = false;

        ExpansionAmount = 0.0f;

        // m_whirligig starts hidden, and only the ranked-waiting branch turns it back on.
        m_whirligig.SetActive(false);

        // This is the status as seen by the local account; it selects the branch and, in the
        // online branch, also gates the turn labels.
        BackendGameStatus localStatus = m_gameHeader.GetDisplayStatus(GameSession.LocalAccountId);

        if (localStatus == BackendGameStatus.WaitingForRankedMatch)
        {
            // The local player goes into slot 0 with inactive colours and no score, while slot 1
            // becomes a placeholder with the unknown avatar and active colours.
            SetupPlayer(gameHeader.Players[GameSession.LocalAccountId], m_players[0], GameDefinition.UIColors[0], false, false, false);

            m_players[1].Initialize();
            m_players[1].ShowAvatar(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().UnknownAvatar, false);
            m_players[1].AvatarName.text = "Searching...";
            m_players[1].ShowBanner(GameDefinition.UIColors[1]);
            m_players[1].ShowDisplayName("???");
            m_players[1].SetupColors(true);
            m_whirligig.SetActive(true);
        }
        else if (gameHeader.PendingChallenge)
        {
            // Only the first opponent of the local account is shown. Slot 1 gets that opponent's
            // name under the unknown avatar, and its colours are active only when the local player
            // sent the challenge.
            var oppAccId = gameHeader.GetFirstOpponentOf(GameSession.LocalAccountId);
            var playerInfo = gameHeader.Players[oppAccId];

            m_players[1].Initialize();
            m_players[1].ShowAvatar(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().UnknownAvatar, false);
            m_players[1].ShowBanner(GameDefinition.UIColors[1]);
            m_players[1].SetupColors(gameHeader.IsChallengerLocal);
            m_players[1].ShowDisplayName(playerInfo.DisplayName);

            if (gameHeader.IsChallengerLocal)
            {
                // On the challenger's side, the local player gets a full slot and the opponent's
                // slot is labelled as their turn.
                SetupPlayer(gameHeader.Players[GameSession.LocalAccountId], m_players[0], GameDefinition.UIColors[0], false, false, false);
                m_players[0].ShowBigText("CHALLENGE!");
                m_players[1].ShowBigText("THEIR TURN!");
            }
            else
            {
                // On the challenged side, slot 0 is a placeholder with the unknown avatar and the
                // local profile's name, and the opponent's slot carries the challenge label.
                m_players[0].Initialize();
                m_players[0].ShowAvatar(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().UnknownAvatar, false);
                m_players[0].ShowBanner(GameDefinition.UIColors[0]);
                m_players[0].SetupColors(true);
                m_players[0].ShowDisplayName(GameSession.Profile.Backend.DisplayName);
                m_players[1].ShowBigText("CHALLENGE!");
            }

        }
        else if (mode == GameModeEnum.PassAndPlay || mode == GameModeEnum.Skirmish)
        {
            string textPrefix = (mode == GameModeEnum.PassAndPlay) ? "Pass and Play" : "Single Player";

            // Slots follow PlayerOrder by index, so this loop relies on there being no more
            // players than the two slots. Every player is drawn active until a winner is set.
            for(var i = 0; i < gameHeader.Players.Count; ++i)
            {
                var player = gameHeader.PlayerOrder[i];

                bool isActive = gameHeader.WinnerId == null;
                bool showScore = true;

                SetupPlayer(gameHeader.Players[player], m_players[i], GameDefinition.UIColors[i], isActive, showScore, false);

                // show that it is single player
                if(i == 1 && mode == GameModeEnum.Skirmish)
                {
                    // In skirmish mode, the second slot's avatar name is replaced by the text of
                    // the AI value stored for that player.
                    m_players[i].AvatarName.text = gameHeader.Players[player].AI.ToString();
                }
            }

            // Once a winner exists, each slot is labelled in GetOrderedPlayers order: the winning
            // account gets "Winner!" and the other gets the mode name, e.g. "Pass and Play".
            // Before that, only slot 0 shows the mode name.
            if (gameHeader.WinnerId != null)
            {
                var players = gameHeader.GetOrderedPlayers().ToArray();

                for (var i = 0; i < players.Length; ++i)
                {
                    m_players[i].ShowBigText(gameHeader.WinnerId == players[i].AccountId ? "Winner!" : textPrefix);
                }
            }
            else
            {
                m_players[0].ShowBigText(textPrefix);
            }
        }
        else
        {
            for (var i = 0; i < gameHeader.Players.Count; ++i)
            {
                var player = gameHeader.PlayerOrder[i];

                // A slot is active only while the game is Open for the local player and it is that
                // account's turn.
                bool isActive = gameHeader.IsAccountTurnActive(player) && localStatus == BackendGameStatus.Open;
                bool isLocalPlayer = (player == GameSession.LocalAccountId);
                bool showScore = true;

                // The slot follows the account, but the banner colour follows turn order. A local
                // player who moves second therefore sits in slot 0 with UIColors[1].
                Player playerUi = isLocalPlayer ? m_players[0] : m_players[1];

                // Ranked games show skill points and league in place of the level.
                SetupPlayer(gameHeader.Players[player], playerUi, GameDefinition.UIColors[i], isActive, showScore, gameHeader.IsRankedMatch);

                // In Open games the player to move gets big turn text; the other player, after the
                // first turn, gets small text with the age of the last update. Games that are not
                // Open only mark the winner.
                if (localStatus == BackendGameStatus.Open)
                {
                    if (isActive)
                    {
                        playerUi.ShowBigText(isLocalPlayer ? "YOUR TURN!" : "THEIR TURN!");
                    }
                    else if (m_gameHeader.TurnNumber > 0)
                    {

                        // Both players read the same LastUpdateTimestamp, so a game last updated
                        // five minutes ago shows "Their turn was 5 mins ago" or "Your turn was 5
                        // mins ago".
                        playerUi.ShowSmallText((player == GameSession.LocalAccountId ? "Your turn was " : "Their turn was ") + TimeUtil.GetTimeSpan(m_gameHeader.LastUpdateTimestamp));
                    }
                }
                else if (gameHeader.WinnerId == player)
                {
                    playerUi.ShowBigText("WINNER!");
                }
            }
        }

    }

    /// <summary>
    /// Fills one slot from a backend player, hiding all its widgets first so that nothing from an
    /// earlier fill stays visible.
    /// </summary>
    private void SetupPlayer(BackendPlayer player, GameVisual.Player playerVisual, Color bannerColor, bool isActivePlayer, bool showScore, bool isRankedMatch)
    {
        playerVisual.Initialize();

        AvatarDefinition avatarDef = GetAvatarDefinitionOrUnknownAvatar(player.AvatarId);

        BackendGameStatus displayStatus = m_gameHeader.GetDisplayStatus(GameSession.LocalAccountId);

        // For finished games the level comes from the results, which only server games carry;
        // otherwise the current AvatarLevel is used.
        bool isGameOver = (displayStatus == BackendGameStatus.Ended
            || displayStatus == BackendGameStatus.Surrendered) &&
            player.AccountId != null && !String.IsNullOrEmpty(player.AccountId.ToString()) && m_gameHeader.Results != null;

        // The results lookup is keyed by AccountId, which is why the check above requires a
        // non-empty account id before the lookup is attempted.
        int level = isGameOver ? m_gameHeader.Results.PlayerResultValues[player.AccountId].FinishAvatarLevel : player.AvatarLevel;

        playerVisual.ShowAvatar(avatarDef, isRankedMatch);
        playerVisual.ShowBanner(bannerColor);
        playerVisual.ShowDisplayName(player.DisplayName);

        if (isRankedMatch)
        {
            playerVisual.ShowSkillPoints(player.SkillPoints);
            playerVisual.ShowLeagueIcon(player.League);
        }
        else
        {
            playerVisual.ShowLevel(level);
        }

        // During the local player's own turn, once past turn 0, scores come from
        // PreviousMutableValues. At turn 0, on the opponent's turn, or when the game is not Open,
        // the current MutableValues are used.
        bool isGameInProgress = m_gameHeader.IsAccountTurnActive(GameSession.LocalAccountId) && displayStatus == BackendGameStatus.Open && m_gameHeader.TurnNumber != 0;

        var stateToLoadFrom = isGameInProgress ? m_gameHeader.PreviousMutableValues : m_gameHeader.MutableValues;

        // A score appears only when showScore is set and the chosen state has an entry for this
        // account; otherwise the score widgets stay hidden from Initialize.
        if (showScore && player.AccountId != null && !String.IsNullOrEmpty(player.AccountId.ToString()) && stateToLoadFrom != null && stateToLoadFrom.ContainsKey(player.AccountId))
        {
            playerVisual.ShowScore(stateToLoadFrom[player.AccountId].Score);
        }

        // Colours are applied last; they change text colour and background sprite but not
        // visibility.
        playerVisual.SetupColors(isActivePlayer);
    }

    #endregion

    #region Methods - Private

    /// <summary>
    /// Passes this row, the header and the stored drop menu buttons to the tap callback; without a
    /// callback nothing happens.
    /// </summary>
    void OnGamePressed()
    {
        if (m_onGameTapped != null)
        {
            m_onGameTapped(this, m_gameHeader, m_dropMenuButtons);
        }
    }

    /// <summary>
    /// Passes the stored header to the play callback given to Initialize.
    /// </summary>
    void OnPlayPressed()
    {
        m_onPlayPressed(m_gameHeader);
    }

    /// <summary>
    /// Looks the avatar up by id and falls back to the database's UnknownAvatar when no definition
    /// is found.
    /// </summary>
    AvatarDefinition GetAvatarDefinitionOrUnknownAvatar(ItemId itemId)
    {
        AvatarDefinition result = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindById(itemId);
        if (result == null)
        {
            result = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().UnknownAvatar;
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Widgets of one side of the row, serializable so they can be assigned in the Unity inspector.
    /// Any of them may be left null, and every method here skips null widgets.
    /// </summary>
    [Serializable]
    public class Player
    {
        public UISprite BackgroundSprite;
        public UISprite AvatarSprite;
        public UILabel AvatarName;
        public UILabel AvatarLevel;
        public UILabel DisplayName;
        public UISprite Banner;
        public UILabel BigText;
        public UILabel SmallText;
        public UILabel ScoreText;
        public UISprite ScoreSprite;
        public UILabel ScoreNumber;
        public UILabel SkillPoints;
        public UISprite LeagueIcon;

        /// <summary>
        /// Hides every widget except BackgroundSprite, which stays visible and only changes sprite
        /// in SetupColors.
        /// </summary>
        public void Initialize()
        {
            Action<UIWidget> disableObject = (widget) =>
            {
                if (widget != null)
                {
                    widget.gameObject.SetActive(false);
                }
            };

            disableObject(AvatarSprite);
            disableObject(AvatarName);
            disableObject(AvatarLevel);
            disableObject(DisplayName);
            disableObject(Banner);
            disableObject(BigText);
            disableObject(SmallText);
            disableObject(ScoreText);
            disableObject(ScoreSprite);
            disableObject(ScoreNumber);
            disableObject(SkillPoints);
            disableObject(LeagueIcon);
        }

        /// <summary>
        /// Active sides get dark text on the light background, and inactive sides get light text on
        /// the dark background. DisplayName and ScoreNumber keep their colours.
        /// </summary>
        public void SetupColors(bool active)
        {
            var textColor = active ? Util.DarkTextColor : Util.LightTextColor;

            Action<UIWidget> setTextColor = (widget) =>
            {
                if (widget != null)
                {
                    widget.color = textColor;
                }
            };

            setTextColor(AvatarName);
            setTextColor(AvatarLevel);
            setTextColor(BigText);
            setTextColor(SmallText);
            setTextColor(ScoreText);
            setTextColor(SkillPoints);

            if (BackgroundSprite != null)
            {
                BackgroundSprite.spriteName = active ? ActivePlayerBackgroundSprite : InactivePlayerBackgroundSprite;
            }
        }

        public void ShowSmallText(string text)
        {
            if (SmallText != null)
            {
                SmallText.text = text;
                SmallText.gameObject.SetActive(true);
            }
        }

        public void ShowBigText(string text)
        {
            if (BigText != null)
            {
                BigText.text = text;
                BigText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Turns on all three score widgets but writes only the number; ScoreText keeps whatever
        /// text it already had.
        /// </summary>
        public void ShowScore(int score)
        {
            if (ScoreSprite != null)
            {
                ScoreSprite.gameObject.SetActive(true);
            }

            if (ScoreText != null)
            {
                ScoreText.gameObject.SetActive(true);
            }

            if (ScoreNumber != null)
            {
                ScoreNumber.gameObject.SetActive(true);
                ScoreNumber.text = score.ToString();
            }
        }

        /// <summary>
        /// The name is written through Util.TruncateWithEllipses rather than by setting the label
        /// text directly.
        /// </summary>
        public void ShowDisplayName(string text)
        {
            if (DisplayName != null)
            {
                Util.TruncateWithEllipses(DisplayName, text);
                DisplayName.gameObject.SetActive(true);
            }
        }

        public void ShowBanner(Color color)
        {
            if (Banner != null)
            {
                Banner.color = color;
                Banner.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A level of 7 is shown as "LVL.7".
        /// </summary>
        public void ShowLevel(int level)
        {
            if (AvatarLevel != null)
            {
                AvatarLevel.text = string.Format("LVL.{0}", level);
                AvatarLevel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sets the sprite and atlas from the definition. The localized avatar name is shown only
        /// outside ranked matches, so ranked rows show no avatar name.
        /// </summary>
        public void ShowAvatar(AvatarDefinition definition, bool isRankedMatch)
        {
            if (AvatarSprite != null)
            {
                AvatarSprite.spriteName = definition.SpriteName;
                AvatarSprite.atlas = definition.Atlas;
                AvatarSprite.gameObject.SetActive(true);
            }

            if (!isRankedMatch)
            {
                if (AvatarName != null)
                {
                    AvatarName.text = LocalizationManager.Instance.GetString(definition.DisplayName);
                    AvatarName.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Negative points are shown as 0, so -5 gives "Skill: 0".
        /// </summary>
        public void ShowSkillPoints(int points)
        {
            if (SkillPoints != null)
            {
                if (points < 0)
                {
                    points = 0;
                }

                SkillPoints.text = string.Format("{0}{1}", SkillPointsString, points.ToString());
                SkillPoints.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clamps the league into the valid index range before the lookup: with 5 leagues, -1
        /// becomes 0 and 7 becomes 4.
        /// </summary>
        public void ShowLeagueIcon(int league)
        {
            if (LeagueIcon != null)
            {
                if (league < 0)
                {
                    league = 0;
                }
                else if (league >= LeagueInfo.GetNumLeagues())
                {
                    league = LeagueInfo.GetNumLeagues() - 1;
                }

                LeagueIcon.spriteName = LeagueInfo.GetLeagueInfoByIndex(league).SpriteName;
                LeagueIcon.gameObject.SetActive(true);
            }
        }
    }
}
