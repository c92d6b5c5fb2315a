using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The rules of one kind of match: it owns the header, the game definition and the teams, plays
/// the recorded turns and moves from one game state to the next. The current state is ticked each
/// frame; once it has no actions left to perform, OnCurrentTurnComplete runs (once).
/// </summary>
public abstract class GameMode
{
    private GameState m_currentGameState;
    protected int m_turnNumber;

    protected GameMode(BackendGameHeader header, GameDefinition game)
    {
        Header = header;
        Game = game;
    }

    public BackendGameHeader Header { get; private set; }
    public GameDefinition Game { get; private set; }
    public GameTeam[] Teams { get; private set; }

    protected Action OnCurrentTurnComplete { get; set; }

    public GameState CurrentGameState
    {
        get { return m_currentGameState; }
        protected set
        {
            GameState oldState = m_currentGameState;
            if (oldState != null)
            {
                oldState.OnStateEnded();
            }

            // Set before Initialize, which may already look the current state up.
            m_currentGameState = value;
            if (value != null)
            {
                value.Initialize();
            }

            OnGameStateChanged(oldState, value);
        }
    }

    public bool GameIsFinished
    {
        get { return Header.WinnerId != null; }
    }

    /// <summary>
    /// The winning team, or null while there is none (or for a tie).
    /// </summary>
    public GameTeam Victor
    {
        get { return Teams.FirstOrDefault(team => team.AccountId == Header.WinnerId); }
    }

    /// <summary>
    /// The team acting now: the player of the current turn state or of a replay still playing, else
    /// the player whose turn the turn number gives.
    /// </summary>
    public virtual int PlayerTeamIndex
    {
        get
        {
            PlayerTurn playerTurn = CurrentGameState as PlayerTurn;
            ReplayTurn replayTurn = CurrentGameState as ReplayTurn;
            return playerTurn != null ? playerTurn.TeamIndex : replayTurn != null && replayTurn.PerformingActions() ? replayTurn.TeamIndex : CurrentPlayerIndexFromTurnNumber(m_turnNumber, Teams.Length);
        }
    }

    public virtual int VisibleCurrentPlayerIndex
    {
        get { return PlayerTeamIndex; }
    }

    public virtual bool InteractiveMode
    {
        get { return false; }
    }

    public virtual bool AllowVictoryPointScoring
    {
        get { return true; }
    }

    public virtual bool EnablePanToStartPositionOnTurnStart
    {
        get { return true; }
    }

    public virtual CardBackPanel.InitLocation BackOfCardInitLocation
    {
        get { return CardBackPanel.InitLocation.NoCollectionInfo; }
    }

    internal abstract GameModeEnum GetGameMode();

    /// <summary>
    /// Turn 0 holds the opening spawns; the players then alternate from turn 1, the first player
    /// taking turns 0 and 1.
    /// </summary>
    public static int CurrentPlayerIndexFromTurnNumber(int turnNumber, int numPlayers)
    {
        return Mathf.Max(turnNumber - 1, 0) % numPlayers;
    }

    /// <summary>
    /// Builds the teams with their decks on the map already generated, and records the opening
    /// spawns as turn 0 for a game that has no turns yet.
    /// </summary>
    public virtual void Initialize()
    {
        CardInstance.ResetCardDispenser();
        // Entity ids go on from the ones the loaded game has given out, so new spawns never reuse one.
        BaseEntity.ResetDispenserValue(Game.DispenserValueOnLoad);

        Teams = new GameTeam[Header.PlayerOrder.Length];
        for (int i = 0; i < Teams.Length; ++i)
        {
            Teams[i] = new GameTeam(Header.PlayerOrder[i], CreateDeck(i));
        }

        if (Game.Turns.Count == 0)
        {
            HexWorld world = Singleton<HexWorld>.Instance;
            PerformInitialSpawns(world.GetComponentsInChildren<StaticSpawner>(), world.GetComponentsInChildren<DynamicSpawner>());
        }
    }

    public virtual void Update()
    {
        if (CurrentGameState == null)
        {
            return;
        }

        CurrentGameState.Update();
        if (OnCurrentTurnComplete != null && !CurrentGameState.PerformingActions())
        {
            Action onCurrentTurnComplete = OnCurrentTurnComplete;
            OnCurrentTurnComplete = null;
            onCurrentTurnComplete();
        }
    }

    public virtual void SaveGameIfApplicable()
    {
    }

    public virtual Action<GameActionBundle> GetTrashCallback()
    {
        return null;
    }

    public void UpdateHeader(BackendGameHeader header)
    {
        Header = header;
    }

    /// <summary>
    /// Ship tile highlights are shown only in modes that allow them.
    /// </summary>
    public void EnableHighlightTiles(bool enable)
    {
        Singleton<HexWorld>.Instance.BroadcastMessage("UpdateHighlightTiles", enable && AllowHighlightTiles(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Ends the current state when the scene is left.
    /// </summary>
    public void Dispose()
    {
        if (m_currentGameState != null)
        {
            m_currentGameState.OnStateEnded();
            m_currentGameState = null;
        }
        OnCurrentTurnComplete = null;
    }

    protected virtual bool AllowHighlightTiles()
    {
        return false;
    }

    protected virtual void OnGameStateChanged(GameState oldState, GameState newState)
    {
        Singleton<GameManager>.Instance.Selected = null;
    }

    protected virtual DeckInstance CreateDeck(int playerIndex)
    {
        BackendPlayer player = Header.GetOrderedPlayers().ElementAtOrDefault(playerIndex);
        return new DeckInstance(player.DeckConfig, player.ShuffleVersion, player.Seed);
    }

    /// <summary>
    /// Static spawners place their units; each team's dynamic spawners, in speed priority order,
    /// place the avatar's starting fleet. All spawns make up turn 0.
    /// </summary>
    protected virtual void PerformInitialSpawns(StaticSpawner[] staticSpawners, DynamicSpawner[] dynamicSpawners)
    {
        List<GameActionBundle> spawns = new List<GameActionBundle>();
        foreach (StaticSpawner spawner in staticSpawners)
        {
            spawns.Add(spawner.CreateSpawnAction());
        }

        for (int i = 0; i < Teams.Length; ++i)
        {
            Unit[] fleet = Teams[i].Avatar.StartingFleet.Where(unit => unit != null).ToArray();
            DynamicSpawner[] teamSpawners = dynamicSpawners.Where(spawner => spawner.TeamIndex == i).OrderBy(spawner => spawner.SpeedPriority).ToArray();
            for (int j = 0; j < fleet.Length && j < teamSpawners.Length; ++j)
            {
                teamSpawners[j].SetUnitIndex(Teams[i].Deck.Faction.GetSpawnableIndexForPrefab(fleet[j].gameObject));
                spawns.Add(teamSpawners[j].CreateSpawnAction());
            }
        }

        Game.Turns.Add(new TurnDefinition(new IEnumerable<GameActionBundle>[] { spawns.Where(bundle => bundle != null).ToArray() }, 0, 0, 0));
    }

    /// <summary>
    /// Applies a recorded turn at once, without animation, for the player who took it.
    /// </summary>
    protected void DoTurnInstantly(TurnDefinition turn)
    {
        Teams[Mathf.Max(turn.m_playerIndex, 0)].Deck.RefillHand();
        foreach (GameActionBundle bundle in turn.GetFlatGameActionBundleList())
        {
            bundle.PerformLogicalActions();
            bundle.SkipToVisualEnd();
        }
    }

    /// <summary>
    /// The last recorded turn of the given player, or an empty one before their first turn.
    /// </summary>
    protected TurnDefinition GetPreviousTurn(int playerIndex)
    {
        return Game.Turns.LastOrDefault(turn => turn.m_playerIndex == playerIndex) ?? TurnDefinition.CreateEmptyTurn(playerIndex, 0);
    }
}
